/*
 * Shows what one building type costs to build and lets the player confirm it. Assigning
 * BuildingType or showing the window runs Init_UI_Data. That method fills the picture, name,
 * description and build time, adds one tinted row per resource with a non-zero cost, and shows
 * either the build/cancel buttons or an error label, depending on the dependency check. Confirming
 * sends a create-building request through the current territory session. The position in that
 * request comes from the UI_BuildingList window.
 */
using UnityEngine;

public class UI_Building_Require : UIGameWindow
{
    /// <summary>
    /// Each resource amount is drawn in normal_number when its requirement reports visable and in
    /// red_number when it does not.
    /// </summary>
    private readonly Color red_number = GlobalStyle.MakeColor(255, 0, 0);
    private readonly Color normal_number = GlobalStyle.MakeColor(255, 255, 255);
    private UIImageButton close;
    private UIImageButton btn_cancel;
    private UIImageButton btn_build;
    private Transform lbl_panel;
    private UIFilledTexture lbl_pic;
    private UILabel lbl_req;
    private UILabel lbl_text;
    private UILabel lbl_title;
    private Transform group_panel;
    private UIGrid group_list;
    /// <summary>
    /// Shows the build duration. It sits under group_panel, not in the resource grid, so it is not
    /// one of the resourceReq rows.
    /// </summary>
    private ResourceReq group_time = new ResourceReq ();
    private UITableItemManager<ResourceReq> resourceReq = new UITableItemManager<ResourceReq>();
    protected BuildingType mBuildingType
    {
        get;
        set;
    }

    /// <summary>
    /// This property can only be written. Setting it refreshes every widget at once, so it needs
    /// the widgets that OnCreate looks up.
    /// </summary>
    public BuildingType BuildingType
    {
        set
        {
            mBuildingType = value;
			Init_UI_Data();
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        this.DeleteAfterHideInSmallMemMode = true;

        close = FindChild<UIImageButton>(mNGUIPanel.transform, "close");
        lbl_panel = mNGUIPanel.transform.FindChild("lbl_panel");
        lbl_pic = FindChild<UIFilledTexture>(lbl_panel.transform, "lbl_pic");
        lbl_req = FindChild<UILabel>(lbl_panel.transform, "lbl_req");
        lbl_text = FindChild<UILabel>(lbl_panel.transform, "lbl_text");
        lbl_title = FindChild<UILabel>(lbl_panel.transform, "lbl_title");
        btn_cancel = FindChild<UIImageButton>(mNGUIPanel.transform, "btn_cancel");
        btn_build = FindChild<UIImageButton>(mNGUIPanel.transform, "btn_build");
        group_panel = mNGUIPanel.transform.FindChild("group_panel");
        group_list = FindChild<UIGrid>(group_panel.transform, "group_list");

        resourceReq.Init(group_list.transform.FindChild("resource"));

        group_time.OnCreate(group_panel.transform.FindChild("group_time"));

        MouseClick(close, OnClose);
        MouseClick(btn_cancel, OnClose);
        MouseClick(btn_build, OnBuild);
    }

    public override void OnShow()
    {
        base.OnShow();

		Init_UI_Data();
    }

	protected void Init_UI_Data()
	{
		lbl_pic.spriteName = Global_Func.GetBuildingSpriteName(mBuildingType);
		lbl_title.text = Global_Func.GetBuildingName(mBuildingType);
		lbl_text.text = Global_Func.GetBuildingDescription(mBuildingType);

		// The duration, the resources and the dependency check are all queried for level 1 of the
		// building.
		group_time.text = Global_Func.FormatTime(UIConditionManager.GetRequireDuration(mBuildingType, 1));

		int index = 0;
		foreach (Enum_ResourceType enumResourceType in Data_BuildingType.ResourceType)
		{
			int number = UIConditionManager.GetRequireResources(mBuildingType, 1, enumResourceType).number;
			bool bVisable = UIConditionManager.GetRequireResources(mBuildingType, 1, enumResourceType).visable;
			// A resource that costs nothing gets no row, and index counts only the rows shown.
			// With wood 0 and ore 200, ore goes into row 0 and Count becomes 1.
			if (number == 0)
				continue;

			resourceReq.Count = index + 1;
			resourceReq[index].text = Global_Func.FormatNumber(number);
			resourceReq[index].spriteName = Global_Func.GetResourceIcon(enumResourceType);
			resourceReq[index].color = (bVisable) ? normal_number : red_number;
			++index;
		}
		group_list.GetComponent<UIGrid>().Reposition();

		ResetWidget();

		// If the dependency check fails, both buttons are hidden and lbl_req is shown in their
		// place. lbl_req gets strError in both cases.
		bool bOKVisable = UIConditionManager.BuildingDependCondition(mBuildingType, 1).isVisable;
		string strError = UIConditionManager.BuildingDependCondition(mBuildingType, 1).strError;
		if (!bOKVisable)
		{
			UI_Extensions.Visible(btn_build, false);
			UI_Extensions.Visible(btn_cancel, false);
			UI_Extensions.Visible(lbl_req, true);
		}
		else
		{
			UI_Extensions.Visible(btn_build, true);
			UI_Extensions.Visible(btn_cancel, true);
			UI_Extensions.Visible(lbl_req, false);
		}
		lbl_req.text = strError;
	}

    private void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

    /// <summary>
    /// Clears the map selection and hides the building list, then hides this window and sends the
    /// request.
    /// </summary>
    private void OnBuild(object obj, UIMouseClick.ClickArgs args)
    {
        // clear select
        NewBuildingMgr.Mgr.SetSelectBuilding(null);

        UIWindowManager.Singleton.TryToHideWindow<UI_BuildingList>();

        HideWindow();
        Build();

    }

    protected void Build()
    {
        // No request is sent if the list window is not found. The building type and the current
        // scene are sent as ints, together with that window's mPosition.
        var window = UIWindowManager.Singleton.GetUIWindow<UI_BuildingList>();

        if (window != null)
            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_CreateBuilding>
                (new TerritoryMessage.RPC_C2GS_CreateBuilding()
                {
                    buildingType = (int) mBuildingType,
                    scene = (int) GameData.GameLogic.CurrentScene,
                    position = window.mPosition
                }
            );
    }

}
