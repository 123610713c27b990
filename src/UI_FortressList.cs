/*
 * Shows the player's fortresses in the current territory as a vertically scrolling list, with
 * harvester and fortress counts above it. OnCreate caches the widgets and ties the scrollbar to
 * the draggable panel, and OnShow and UpdateUIData both refill the list through Init_UI_Data.
 * OnScrollBarChange swaps each up/down arrow between its active and grey sprite as the scroll
 * position changes. Clicking a row either moves the camera to that fortress or switches scenes to
 * it, depending on IsOnWorld.
 */
using UnityEngine;

public class UI_FortressList : UIGameWindow
{
    private UILabel lbl_harvest_data;
    private UILabel lbl_fortress_data;
    private Transform frame;
    private UISprite sprite_down;
    private UISprite sprite_down_grey;
    private UISprite sprite_up;
    private UISprite sprite_up_grey;
    private UIPanel fortress_list;
    private UIGrid table;
    private UIDraggablePanel dropPanel;
    private UIScrollBar scrollbar;
    /// <summary>
    /// One row per fortress, cloned from the "fortress" template under the grid; its Count decides
    /// how many rows exist.
    /// </summary>
    private UITableItemManager<Fortress> mFortress = new UITableItemManager<Fortress>();

    /// <summary>
    /// Rows that fit without scrolling; at this count or fewer, both arrows stay grey.
    /// </summary>
    private const int MaxDisplayCount = 6;

    public UI_FortressList()
    {
        // do nothing
    }

    public override void OnCreate()
    {
        base.OnCreate();
        lbl_harvest_data = this.mNGUIPanel.transform.FindChild("lbl_harvest_data").GetComponent<UILabel>();
        lbl_fortress_data = this.mNGUIPanel.transform.FindChild("lbl_fortress_data").GetComponent<UILabel>();
        frame = mNGUIPanel.transform.FindChild("frame");
        sprite_down = frame.transform.FindChild("sprite_down").GetComponent<UISprite>();
        sprite_down_grey = frame.transform.FindChild("sprite_down_grey").GetComponent<UISprite>();
        sprite_up = frame.transform.FindChild("sprite_up").GetComponent<UISprite>();
        sprite_up_grey = frame.transform.FindChild("sprite_up_grey").GetComponent<UISprite>();

        fortress_list = this.mNGUIPanel.transform.FindChild("fortress_list").GetComponent<UIPanel>();
        dropPanel = this.fortress_list.GetComponent<UIDraggablePanel>();
        table = fortress_list.transform.FindChild("table").GetComponent<UIGrid>();
        scrollbar = this.mNGUIPanel.GetComponent<UIScrollBar>();
        // The scrollbar drives both the arrow sprites through onChange and the list's vertical
        // drag through dropPanel.
        scrollbar.onChange = this.OnScrollBarChange;
        dropPanel.verticalScrollBar = scrollbar;
        mFortress.Init(table.transform.FindChild("fortress"));

		//隐藏领地UI
		GameState.Instance.mUIHideController.hideFortressUI = true;
    }

    public override void OnShow()
    {
        base.OnShow();

        // This reads the row count from the previous fill, because Init_UI_Data refills the list
        // only after the check.
        if (mFortress.Count <= MaxDisplayCount)
        {
            sprite_up.Visible(false);
            sprite_up_grey.Visible(true);
            sprite_down.Visible(false);
            sprite_down_grey.Visible(true);
        }

        Init_UI_Data();
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        Init_UI_Data();
    }

    private GameUser user { get { return GameData.GameLogic.mUser; } }

    /// <summary>
    /// Chooses how ClickFortress reacts: true moves the camera on the world view, false loads the
    /// fortress's scene.
    /// </summary>
    public bool IsOnWorld
    {
        get;
        set;
    }

    void OnScrollBarChange(UIScrollBar sb)
    {
        // With six or fewer rows the list can't scroll, so the grey arrows set in OnShow are left
        // alone.
        if (mFortress.Count <= MaxDisplayCount)
            return;

        float _Value = scrollbar.scrollValue;
        // A value of 0 is the top, so only "down" is live; 1 is the bottom, so only "up" is live;
        // anything between lights both.
        if (_Value == 0f)
        {
            sprite_up.Visible(false);
            sprite_up_grey.Visible(true);
            sprite_down.Visible(true);
            sprite_down_grey.Visible(false);
        }
        else if (_Value == 1f)
        {
            sprite_down.Visible(false);
            sprite_down_grey.Visible(true);
            sprite_up.Visible(true);
            sprite_up_grey.Visible(false);
        }
        else
        {
            sprite_up.Visible(true);
            sprite_down.Visible(true);
            sprite_up_grey.Visible(false);
            sprite_down_grey.Visible(false);
        }
    }

    public void Init_UI_Data()
    {
        // Each label reads "current/max" with thousands separators, e.g. 3 of 10 harvesters shows
        // "3/10" and 1500 shows "1,500".
        lbl_harvest_data.text = string.Format("{0:N0}/{1:N0}", GameData.GameLogic.CurrentTerritory.GetCurrentHarvesterNumber(),
                GameData.GameLogic.CurrentTerritory.GetMaxHarvesterNumber());
        lbl_fortress_data.text = string.Format("{0:N0}/{1:N0}", GameData.GameLogic.CurrentTerritory.GetCurrentFortressNumber(),
                GameData.GameLogic.CurrentTerritory.GetMaxFortressNumber());
        FillFortress();
    }

    private void FillFortress()
    {
        System.Collections.Generic.List<Data_Building> fortress = 
            GameData.GameLogic.CurrentTerritory.FindAllBuilding(i => (i.Owner == user.mPlayer) && (i.Type == BuildingType.Fortress));

        // The row count is set before filling, so rows left from an earlier, longer list go away
        // here.
        mFortress.Count = fortress.Count;
        int index = 0;
        foreach (Data_Building i in fortress)
        {
            // Entries that fail these checks don't advance index, so filled rows stay packed from
            // row 0.
            if (i.Owner != user.mPlayer)
                continue;
            if (i.Type != BuildingType.Fortress)
                continue;

            mFortress[index].BuildingID = i.ID;
            mFortress[index].sprite.spriteName = "Fortress_0";
            // An unnamed fortress falls back to its ID, e.g. ID 42 shows "Fortress_42".
            mFortress[index].lbl_name.text = string.IsNullOrEmpty(i.Name) ? "Fortress_" + i.ID.ToString() : i.Name;
            mFortress[index].lbl_lv_data.text = i.Level.ToString();
            POSINFO pos = Global_Func.GetGridPosition(i.Position, true, GAMESTATE.WORLD);
            // If no grid position comes back, the position label is left empty instead of failing
            // on pos.
            mFortress[index].lbl_position.text = pos != null ? string.Format("({0:N0},{1:N0})", pos.posx, pos.posz) : string.Empty;
            mFortress[index].Click = ClickFortress;

            index++;
        }

        // The grid must be repositioned after the row count changes so rows are laid out again.
        table.Reposition();

        ResetWidget();
    }

    private void ClickFortress(Fortress fortress)
    {
        if (IsOnWorld)
        {
            // The building is looked up first in NewBuildingMgr; if absent there, the view
            // manager's building list is searched, and only if both miss is a warning logged and
            // the click ignored.
            BuildingSuper building = NewBuildingMgr.Mgr.GetBuildingByBuildingID(fortress.BuildingID);
            Vector3 pos = Vector3.zero;
            if (null == building)
            {
                BuildingUnion building2 = GameState.Instance.ViewManager.m_buildingList.Find(item => item.mData.ID == fortress.BuildingID);
                if (null == building2)
                {
                    Debug.LogWarning(string.Format("null == building ID={0}", fortress.BuildingID));
                    return;
                }
                else
                {
                    POSINFO posInfo = Global_Func.GetGridPosition(building2.mData.Position, false);
                    int Scale = GameState.Instance.ViewManager.showGrid.mapGridSize;
                    // Grid cells are scaled to world units, e.g. grid (3,5) with mapGridSize 10
                    // gives (30, 0, 50).
                    pos = new Vector3(posInfo.posx * Scale, 0, posInfo.posz * Scale);
                }
            }
            else
            {
                pos = building.GetCenterPos();
            }
            // The camera moves on the ground plane, so the world z becomes the Vector2's y.
            GameState.Instance.mCameraController.AddMoveDest(new Vector2(pos.x, pos.z));
        }
        else
        {
            // Clicking the fortress whose scene is already current does nothing, avoiding a reload
            // of the same scene.
            if ((int)GameData.GameLogic.CurrentScene == fortress.BuildingID)
                return;

            GameState.Instance.GotoFortress(GameData.GameLogic.CurrentTerritory, fortress.BuildingID);
        }
    }
}
