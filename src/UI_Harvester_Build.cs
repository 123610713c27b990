/*
 * Shows the construction offer for a harvester at the selected grid cell FACESELECT.m_x/m_z.
 * SetData must store the type, level and position before the window is shown, because OnShow reads
 * them. OnCreate clones a template row into five resource-cost rows. OnShow points the camera at
 * the cell, fills the text and costs, and shortens the backgrounds when the build requirement is
 * met. After the show effect finishes, Init_UI_Interface enables the build button or displays the
 * requirement error. Pressing build opens knight selection, and its callback sends the colonize
 * request.
 */
using UnityEngine;
using System;

public class UI_Harvester_Build : UIGameWindow
{
    protected BuildingType mBuildingType;
    protected int mLevel;
    protected int mBuildPosition;

    protected UILabel lbl_title;
    protected UILabel lbl_tex_describe;
    protected UILabel lbl_constructionquirement;
    protected UILabel lbl_tex_time;
    protected UILabel lbl_tex_repurie;
    protected UISprite lbl_line;

    //layout
    protected UILabel lbl_tex_message;
    protected UISprite message_notice;
    protected UISlicedSprite require_bk;
    protected UISlicedSprite windows_bk;
    protected UISlicedSprite message_bk;

    //button group
    protected UIImageButton Image_Button_construction;
    protected UIImageButton Image_Button_cancle;
    protected Transform require_list;

    /// <summary>
    /// Original background scales, captured once in Init_UI_Form, so each show subtracts 40 from
    /// the original size instead of shrinking again and again.
    /// </summary>
    protected Vector3 ScaleRequire;
    protected Vector3 ScaleWindows;


    /// <summary>
    /// Row order for the cost list: mResourcesItemList[i] holds sortIndex[i], so both arrays must
    /// stay the same length (five).
    /// </summary>
    Enum_ResourceType[] sortIndex = {
                    Enum_ResourceType.Gold,
                    Enum_ResourceType.Food,
                    Enum_ResourceType.Wood,
                    Enum_ResourceType.Ore,
                    Enum_ResourceType.PreciousStone
                };
    ResourceItem[] mResourcesItemList = new ResourceItem[5];

    /// <summary>
    /// 数量可用颜色
    /// </summary>
    protected readonly Color red_number = GlobalStyle.MakeColor(255, 0, 0);
    /// <summary>
    /// normal_number colors costs that GetRequireResources reports as visable; red_number colors
    /// the rest.
    /// </summary>
    protected readonly Color normal_number = GlobalStyle.MakeColor(203, 250, 250);


    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        mUIFlag |= 1;
        Init_UI_Form();

    }

    public override void OnShow()
    {
        base.OnShow();

        // Focuses the camera on the center of the selected cell at height 0.
        Vector3 worldPos = FACESELECT.GetUnGridedLocationCenter(new Vector3(FACESELECT.m_x, 0.0f, FACESELECT.m_z));
        GameState.Instance.SetCameraStareTarget(worldPos);

        Init_UI_Data();
        Init_UI_Size();

        Transform messagePanel = UIToolkits.FindChild(mUIObject.transform, "messagePanel");
        // The message panel starts hidden; Init_UI_Interface shows it after the show effect if the
        // requirement fails.
        messagePanel.gameObject.SetActiveRecursively(false);

    }

    public override void OnHide()
    {
        base.OnHide();
        NewBuildingMgr.Mgr.SetViewBuildMode(null);
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        Init_UI_Interface();
    }


    /// <summary>
    /// Must be called before the window is shown; OnShow and OnBuild use these values.
    /// </summary>
    public void SetData(BuildingType type, int level, int positionID)
    {
        mBuildingType = type;
        mLevel = level;
        mBuildPosition = positionID;
    }

    protected void Init_UI_Form()
    {
        lbl_title = GetChildComponent<UILabel>("lbl_title");
        lbl_tex_describe = GetChildComponent<UILabel>("lbl_tex_describe");
        lbl_constructionquirement = GetChildComponent<UILabel>("lbl_constructionquirement");
        lbl_tex_time = GetChildComponent<UILabel>("lbl_tex_time");
        lbl_tex_repurie = GetChildComponent<UILabel>("lbl_tex_repurie");
        lbl_line = GetChildComponent<UISprite>("lbl_line");

        lbl_tex_message = GetChildComponent<UILabel>("lbl_tex_message");
        message_notice = GetChildComponent<UISprite>("message_notice");
        require_bk = GetChildComponent<UISlicedSprite>("require_bk");
        windows_bk = GetChildComponent<UISlicedSprite>("windows_bk");
        message_bk = GetChildComponent<UISlicedSprite>("message_bk");

        ScaleRequire = require_bk.gameObject.transform.localScale;
        ScaleWindows = windows_bk.gameObject.transform.localScale;

        Image_Button_construction = GetChildComponent<UIImageButton>("Image_Button_construction");
        Image_Button_cancle = GetChildComponent<UIImageButton>("Image_Button_cancle");

        AddChildComponentMouseClick("Image_Button_construction", new System.EventHandler<UIMouseClick.ClickArgs>(OnBuild));
        AddChildComponentMouseClick("Image_Button_cancle", new System.EventHandler<UIMouseClick.ClickArgs>(OnClose));

        InitResourcesItemListData();
    }

    /// <summary>
    /// 初始化资源位置
    /// </summary>
    protected void InitResourcesItemListData()
    {
        // If the list or the template is missing, the method returns early with null rows;
        // Init_UI_Data then stops at the first null row.
        require_list = UIToolkits.FindChild(mUIObject.transform, "require_list");
        if (null == require_list)
        {
            return;
        }
        // The existing "require_gold" child becomes row 0 (Gold), and its sprite and label are
        // renamed to match the row type.
        GameObject originalResource = require_list.FindChild("require_gold").gameObject;
        if (null == originalResource)
        {
            return;
        }
        mResourcesItemList[0] = new ResourceItem();
        mResourcesItemList[0].resourcesTrans = originalResource.transform;
        mResourcesItemList[0].pic = originalResource.GetComponentInChildren<UISprite>();
        if (null != mResourcesItemList[0].pic)
        {
            mResourcesItemList[0].pic.gameObject.name = "Pic_" + sortIndex[0].ToString().ToLower();
        }
        mResourcesItemList[0].number = originalResource.GetComponentInChildren<UILabel>();
        if (null != mResourcesItemList[0].number)
        {
            mResourcesItemList[0].number.gameObject.name = "lbl_tex_" + sortIndex[0].ToString().ToLower();
        }
        mResourcesItemList[0].type = sortIndex[0];

        for (int i = 1; i < mResourcesItemList.Length; i++)
        {
            // Each clone is parented beside the template at the zero position and unit scale;
            // UITable.Reposition arranges the rows later.
            GameObject resourcesGo = (GameObject)UnityEngine.Object.Instantiate(originalResource);

            resourcesGo.transform.parent = originalResource.transform.parent;
            resourcesGo.transform.localPosition = Vector3.zero;
            resourcesGo.transform.localScale = Vector3.one;

            resourcesGo.name = "require_" + sortIndex[i].ToString().ToLower();
            mResourcesItemList[i] = new ResourceItem();
            mResourcesItemList[i].resourcesTrans = resourcesGo.transform;
            mResourcesItemList[i].pic = resourcesGo.GetComponentInChildren<UISprite>();
            if (null != mResourcesItemList[i].pic)
            {
                mResourcesItemList[i].pic.gameObject.name = "Pic_" + sortIndex[i].ToString().ToLower();
            }
            mResourcesItemList[i].number = resourcesGo.GetComponentInChildren<UILabel>();
            if (null != mResourcesItemList[i].number)
            {
                mResourcesItemList[i].number.gameObject.name = "lbl_tex_" + sortIndex[i].ToString().ToLower();
            }
            mResourcesItemList[i].type = sortIndex[i];
        }
        //close all
        foreach (ResourceItem resourceItem in mResourcesItemList)
        {
            resourceItem.resourcesTrans.gameObject.SetActiveRecursively(false);
        }
    }
    protected void Init_UI_Size()
    {
        // isVisable true means the building can be placed with this type and level at this cell;
        // strError holds the reason when it cannot.
        bool result = UIConditionManager.BuildRequire(mBuildingType, mLevel, FACESELECT.m_x, FACESELECT.m_z).isVisable;
        string message = UIConditionManager.BuildRequire(mBuildingType, mLevel, FACESELECT.m_x, FACESELECT.m_z).strError;

        lbl_tex_repurie.text = message;

            if (null != require_bk && null != windows_bk)
            {
                Vector3 scaleVector;
                scaleVector = new Vector3();

                // When the requirement is met, both backgrounds become 40 units shorter than their
                // originals. For example, a y of 200 becomes 160; otherwise the original y is
                // restored.
                scaleVector = new Vector3(ScaleRequire.x, result ? ScaleRequire.y - 40 : ScaleRequire.y, ScaleRequire.z);
                require_bk.transform.localScale = scaleVector;

                scaleVector = new Vector3(ScaleWindows.x, result ? ScaleWindows.y - 40 : ScaleWindows.y, ScaleWindows.z);
                windows_bk.transform.localScale = scaleVector;

            }

    }

    protected void Init_UI_Data()
    {
        lbl_title.text = UIConditionManager.GetUITitleName(mBuildingType, mLevel, mBuildPosition);
        lbl_tex_describe.text = Global_Func.GetBuildingDescription(mBuildingType);
        lbl_tex_time.text = Global_Func.FormatTime(UIConditionManager.GetRequireDuration(mBuildingType, mLevel));

        for (int i = 0; i < mResourcesItemList.Length; i++)
        {
            // A null row ends the loop and also skips the table reposition below.
            if(mResourcesItemList[i]==null)
            {
                return;
            }
            int number = UIConditionManager.GetRequireResources(mBuildingType, mLevel, mResourcesItemList[i].type).number;
            bool result = UIConditionManager.GetRequireResources(mBuildingType, mLevel, mResourcesItemList[i].type).visable;
            // A cost of 0 deactivates the row. Otherwise the row gets the "Icon_" sprite for its
            // type and the amount, red when GetRequireResources does not mark it visable.
            if (0 != number)
            {
                if (null != mResourcesItemList[i].pic)
                {
                    mResourcesItemList[i].pic.spriteName = "Icon_" + (mResourcesItemList[i]).type.ToString();
                }
                if (null != mResourcesItemList[i].number)
                {
                    mResourcesItemList[i].number.text = number.ToString();
                    mResourcesItemList[i].number.color = result ? normal_number : red_number;
                }
            }
            else if (null != mResourcesItemList[i].resourcesTrans)
            {
                mResourcesItemList[i].resourcesTrans.gameObject.SetActiveRecursively(false);
            }
        }
        // Lays out the rows again after costs were filled.
        require_list.GetComponent<UITable>().Reposition();
    }

    protected void Init_UI_Interface()
    {
        bool result = UIConditionManager.BuildRequire(mBuildingType, mLevel, FACESELECT.m_x, FACESELECT.m_z).isVisable;
        string message = UIConditionManager.BuildRequire(mBuildingType, mLevel, FACESELECT.m_x, FACESELECT.m_z).strError;

        UI_Extensions.Enable(Image_Button_construction, result);
        // The divider is hidden when the requirement is met and shown alongside the error message
        // otherwise.
        lbl_line.enabled = result ? false : true;

        Transform messagePanel = UIToolkits.FindChild(mUIObject.transform, "messagePanel");

        if (result)
        {
            messagePanel.gameObject.SetActiveRecursively(false);
        }
        else
        {
            lbl_tex_message.text = message;
            float width = 0;
            Vector3 scaleVector;
            scaleVector = new Vector3();
            // Same layout as the harvester window: a label scaled width of 200 gives a background
            // 260 wide, the notice at -120 and the text at -90 when message_bk sits at x 0.
            width = lbl_tex_message.gameObject.transform.localScale.x * lbl_tex_message.relativeSize.x + 60;

            scaleVector = message_bk.gameObject.transform.localScale;
            scaleVector = new Vector3(width, scaleVector.y, scaleVector.z);
            message_bk.gameObject.transform.localScale = scaleVector;

            width = - width / 2 + message_bk.gameObject.transform.localPosition.x + 10.0f;
            scaleVector = message_notice.gameObject.transform.localPosition;
            scaleVector = new Vector3(width, scaleVector.y, scaleVector.z);
            message_notice.gameObject.transform.localPosition = scaleVector;

            width = message_notice.gameObject.transform.localPosition.x + 30;
            scaleVector = lbl_tex_message.gameObject.transform.localPosition;
            scaleVector = new Vector3(width, scaleVector.y, scaleVector.z);
            lbl_tex_message.gameObject.transform.localPosition = scaleVector;

            messagePanel.gameObject.SetActiveRecursively(true);
        }
    }

    private void OnBuild(object obj, UIMouseClick.ClickArgs args)
    {
        //knight build
        UI_KnightBattleBase dialog = UIWindowManager.Singleton.CreateWindow<UI_KnightBattleBase>();
        // Knight selection targets the selected cell in Build mode.
        dialog.SetBattleData(FACESELECT.m_x, FACESELECT.m_z, Enum_BattleAction.Build, false);
        dialog.KnightAction = (int knightID) =>
            {
                //dispatch knight to build
                GameData.GameLogic.RPC_C2GS_Colonize(knightID, mBuildPosition, (int)GameData.GameLogic.CurrentScene, (int)mBuildingType);
                HideWindow();
            };
        // This window hides before the knight dialog appears.
        HideWindow();
        dialog.Visible = true;
    }
    private void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }
    /// <summary>
    /// One cost row: its root transform, icon, amount label and the resource type it shows.
    /// </summary>
    private class ResourceItem
    {
        public Transform resourcesTrans;
        public UISprite pic;
        public UILabel number;
        public Enum_ResourceType type;
    }
}
