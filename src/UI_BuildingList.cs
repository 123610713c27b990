/*
 * Shows up to 16 constructible building slots for one terrain and opens a requirements window for
 * the slot the player clicks. OnCreate clones the 00_group template into 16 slots and hides them;
 * assigning Terrain filters building types by CanConstruct and the terrain check, sorts them,
 * fills and activates one slot per type and repositions the table. When the show effect ends, each
 * filled slot gets its lock icon and gray state from its requirement flags. Closing restores the
 * list's starting position and hides the requirements window; hiding clears the view-build mode.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class UI_BuildingList : UIGameWindow
{
    protected UIImageButton close;
    protected UnityEngine.Transform group_list;
    protected Vector3 mBeginPosition = new Vector3();

    private class BuildingItemList
    {
        public UnityEngine.Transform building;
        public UIFilledTexture pic;
        public UILabel name;
        public UIFilledTexture lockPic;
        public BuildingType type;
        public UISlicedSprite bk_sprite_click;
        public bool req;
        public bool lockreq;
    }
    /// <summary>
    /// Fixed at 16 slots, the same count as sortIndex; types past the 16th are not displayed.
    /// </summary>
    private BuildingItemList[] buildingList = new BuildingItemList[16];

    private List<BuildingType> BuildingListData = new List<BuildingType>();

    public int mPosition { get; set; }

    /// <summary>
    /// Display order for known types; any type not listed here sorts after all of them.
    /// </summary>
    private BuildingType[] sortIndex = new[]
    {
        BuildingType.House, BuildingType.Blacksmith,BuildingType.Barracks,BuildingType.KnightsHall,BuildingType.Tavern,
        BuildingType.WarInstitute,BuildingType.Academy,
        BuildingType.ArcheryRange, BuildingType.Stables,
        BuildingType.Temple, 
        BuildingType.Food_Warehouse, BuildingType.Wood_Warehouse, BuildingType.Ore_Warehouse, BuildingType.Preciousstone_Warehouse,
        BuildingType.Market,BuildingType.Embassy
    };

	public override void OnCreate()
	{
	    base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;
		close = this.GetChildComponent<UIImageButton>("close");
        AddChildComponentMouseClick("close", OnClose);
		InitBuildingControl();
	}

	public override void OnHide ()
	{
		base.OnHide ();
		NewBuildingMgr.Mgr.SetViewBuildMode (null);
	}

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();


        for (int i=0;i<buildingList.Length;i++)
        {
            if (i < BuildingListData.Count)
            {
                // The lock icon shows when req is false; the picture is grayed only when req and
                // lockreq are both true.
                buildingList[i].lockPic.enabled = !buildingList[i].req;
                buildingList[i].pic.Gray(buildingList[i].req && buildingList[i].lockreq);
            }
            else
            {
                // Slots beyond the data stay hidden.
                buildingList[i].building.gameObject.SetActiveRecursively(false);
            }
        }
    }

	public void OnClose(object obj, UIMouseClick.ClickArgs args)
	{
		// Restores the position captured in InitBuildingControl before hiding.
		group_list.gameObject.transform.localPosition = mBeginPosition;
		HideWindow ();

	    // Also closes the requirements window that ClickItem opens as a child.
	    UIWindowManager.Singleton.TryToHideWindow<UI_Building_Require>();
	}

	private void InitBuildingControl() 
	{
		group_list = UIToolkits.FindChild(mUIObject.transform, "group_list");
		// Starting local position of the list, used by OnClose to reset it.
		mBeginPosition = group_list.transform.localPosition;

		// create building item
		buildingList [0] = new BuildingItemList ();
        buildingList[0].building= group_list.FindChild("00_group");
        buildingList[0].pic = buildingList[0].building.FindChildRecursively<UIFilledTexture>("bk_house");
        buildingList[0].name = buildingList[0].building.FindChild("lbl_house").GetComponent<UILabel>();
        buildingList[0].lockPic = buildingList[0].building.FindChildRecursively<UIFilledTexture>("pic_lock");
	    buildingList[0].bk_sprite_click =buildingList[0].building.FindChild("bk_sprite_click").GetComponent<UISlicedSprite>();

		// Slot 0 is the scene template; each other slot is a clone parented beside it at zero
		// position and unit scale.
		for (int i = 1; i < buildingList.Length; ++i) {
            UnityEngine.GameObject item = UnityEngine.Object.Instantiate(buildingList[0].building.gameObject) as GameObject;
		    item.transform.parent = buildingList[0].building.parent;
		    item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			// The name is i/3 followed by i: slot 4 becomes 14_group, slot 12 becomes 412_group.
			string index = (i/3).ToString();
			item.name = index + i.ToString() + "_group";
			buildingList[i] = new BuildingItemList();
			buildingList[i].building = item.transform;
            buildingList[i].pic = item.transform.FindChildRecursively<UIFilledTexture>("bk_house");
			buildingList[i].name = item.transform.FindChild("lbl_house").GetComponent<UILabel>();
		    buildingList[i].lockPic = item.transform.FindChildRecursively<UIFilledTexture>("pic_lock");
            buildingList[i].bk_sprite_click = item.transform.FindChild("bk_sprite_click").GetComponent<UISlicedSprite>();
            buildingList[i].building.gameObject.AddChildComponentMousePress(null);
            buildingList[i].building.gameObject.AddChildComponentMouseHover(null);
		}

		// no common item
		foreach (var item in buildingList)
		{
		    // All slots start inactive until Terrain fills them.
		    item.building.gameObject.SetActiveRecursively(false);
		}
	}

	public int Terrain
	{
		set
		{
			// Write-only: assigning a terrain rebuilds the list, so OnCreate must have run first.
			initBuildingListData(value);
		}
	}

	private void initBuildingListData(int terrain)
	{
        BuildingListData.Clear();
         //创建建筑列表数据,可以建造的才显示出来
	    foreach (var data in GameData.Instance.mBuildingTypeInfoList)
	    {
	        if (data.CanConstruct & GameData.GameLogic.CheckGridType(data.ID,terrain))
	        {
	            BuildingListData.Add(data.ID);
	        }
	    }
        //创建建筑列表
        BuildingListData.Sort((l,r) =>
        {
            // The sort key is the position in sortIndex, or the enum value plus 1000 for unlisted
            // types. Example: Barracks gets key 2, while an unlisted type with value 20 gets 1020
            // and lands after Embassy at 15.
            int lk = Array.IndexOf(sortIndex, l);
            int rk = Array.IndexOf(sortIndex, r);
            lk = lk < 0 ? (int) l + 1000 : lk;
            rk = rk < 0 ? (int)r + 1000 : rk;
            if (lk < rk)
            {
                return -1;
            }
            if (lk == rk)
            {
                return 0;
            }
            return 1;
        });
        for (int i=0;i<buildingList.Length;i++)
		{
            if (i < BuildingListData.Count)
            {
                //设置信息
                buildingList[i].name.text = Global_Func.GetBuildingName(BuildingListData[i]);
                buildingList[i].pic.spriteName = Global_Func.GetBuildingSpriteName(BuildingListData[i]);
                buildingList[i].type = BuildingListData[i];
                // req and lockreq come from the building and building-count dependency checks and
                // drive the lock and gray state applied in OnShowEffectPlayOver.
                buildingList[i].req = UIConditionManager.GetBuildingDepend(BuildingListData[i]);
                buildingList[i].lockreq = UIConditionManager.GetBuildingNumberDepend(BuildingListData[i]);
                // Click highlights start off for every filled slot.
                buildingList[i].bk_sprite_click.enabled = false;
                buildingList[i].pic.MakePixelPerfect();

                //触发器
                var mousetouch = buildingList[i].building.gameObject.AddChildComponentMouseTouch(
                    (o, e) =>
                    {
                        // The type comes from UserState, set just below to this slot's type.
                        BuildingType type = (BuildingType) e.UserState;
                        ClickItem(type);
                    });
                mousetouch.UserState = buildingList[i].type;
                var mousehover = buildingList[i].building.gameObject.AddChildComponentMouseHover(
                    (o, e) =>
                    {
                        // UserState is the slot's own GameObject, so the highlight stays within
                        // the hovered slot.
                        GameObject obj = e.UserState as GameObject;
                        HoverItem(obj, e.IsEnter);
                    });
                mousehover.UserState = buildingList[i].building.gameObject;
                //开激活
                buildingList[i].building.gameObject.SetActiveRecursively(true);
            }
            else
            {
                buildingList[i].building.gameObject.SetActiveRecursively(false);
            }
		}

		// Re-lays out the table after slots change visibility.
		group_list.GetComponent<UITable>().Reposition();
	}

	private void ClickItem(BuildingType type)
	{
        // Only slots that hold data are checked; slots whose type matches the click keep the
        // highlight, all others lose it.
        for (var i = 0; i < Math.Min(BuildingListData.Count, buildingList.Length); ++i)
        {
            if (buildingList[i].type == type)
            {
                buildingList[i].bk_sprite_click.enabled = true;
            }
            else
            {
                buildingList[i].bk_sprite_click.enabled = false;
            }
        }

        // The requirements window is shown as a child of this window for the clicked type.
        UI_Building_Require requireWindow = UIWindowManager.Singleton.CreateWindow<UI_Building_Require>();
        requireWindow.BuildingType = type;
        requireWindow.ShowAsChildWindow(false, this);
	}

	private void HoverItem(GameObject obj, bool isEnter)
	{
        // Enables the first UISlicedSprite found under the slot while hovered and disables it on
        // exit.
        UISlicedSprite sp = obj.GetComponentInChildren<UISlicedSprite>();
		sp.enabled = isEnter;
    }
}
