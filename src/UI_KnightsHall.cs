/*
 * Shows the knights hall building panel: a grid of the territory's knights, counts of them by
 * status, bed usage and the bed gain of the next level. OnCreate caches the labels, the grid and
 * the item template. OnShow and OnShowEffectPlayOver both lead to UpdateCurrentKnight, which
 * reloads the limit rows and the knight list, fills the grid items, and then refreshes the title
 * counts and the benefits text. A click on an item goes through the static KnightItem.Action hook
 * to OnClickKnight, which keeps one item selected and opens a knight info child window for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_KnightsHall : UI_FormBase
{
    UILabel lbl_room_availability;
    UILabel room_availability;

    UILabel lbl_on_conquest;
    UILabel lbl_total_knight;
    UILabel lbl_on_duty;
    UILabel lbl_available;

    UILabel on_conquest;
    UILabel total_knight;
    UILabel on_duty;
    UILabel available;

	public UI_KnightsHall() : base()
	{
	}

    public override void OnCreate()
    {
		CreateBenefits(-200);
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        lbl_room_availability = mNGUIPanel.transform.FindChild("lbl_room_availability").GetComponent<UILabel>();
        room_availability = mNGUIPanel.transform.FindChild("room_availability").GetComponent<UILabel>();
        lbl_on_conquest = mNGUIPanel.transform.FindChild("lbl_on_conquest").GetComponent<UILabel>();
        lbl_total_knight = mNGUIPanel.transform.FindChild("lbl_total_knight").GetComponent<UILabel>();
        lbl_on_duty = mNGUIPanel.transform.FindChild("lbl_on_duty").GetComponent<UILabel>();
        lbl_available = mNGUIPanel.transform.FindChild("lbl_available").GetComponent<UILabel>();
        on_conquest = mNGUIPanel.transform.FindChild("on_conquest").GetComponent<UILabel>();
        total_knight = mNGUIPanel.transform.FindChild("total_knight").GetComponent<UILabel>();
        on_duty = mNGUIPanel.transform.FindChild("on_duty").GetComponent<UILabel>();
        available = mNGUIPanel.transform.FindChild("available").GetComponent<UILabel>();

		var panel = mNGUIPanel.transform.FindChild("panel");

        table = panel.FindChild("table").GetComponent<UIGrid>();
        // The KnightItem child of the grid is handed to the item manager as its template;
        // UpdateCurrentKnight later sizes the manager through Count.
        knightListControl.Init( table.transform.FindChild("KnightItem") );
    }

    public override void OnShow()
    {
        base.OnShow();

        // The grid is put back at a local Y of 140 on every show, so each opening starts with the
        // grid at the same height.
        table.transform.LocalPositionY(140f);

        // Items call this static hook on click. It points at this window while the window is shown
        // and is cleared in OnHide, so clicks reach only an open hall.
        KnightItem.Action = OnClickKnight;

        if (null == building)
        {
            return;
        }

        // Passing null clears any item still selected from an earlier showing. OnClickKnight
        // returns before opening the info window when it gets null.
        OnClickKnight(null);
        
        UpdateUI();
    }

    public override void OnHide()
    {
        base.OnHide();

        KnightItem.Action = null;
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        // Knight data is reloaded once the show effect has finished, in addition to the refresh
        // that UpdateUIData triggers.
        this.UpdateCurrentKnight();
    }

    /// <summary>
    /// Refreshes only when a building is attached; the list itself is rebuilt by
    /// UpdateCurrentKnight.
    /// </summary>
    public override void UpdateUIData()
    {
        if (null == building)
        {
            return;
        }
        int lv = building.GetBuildingLevel();
        if (lv == 0)
            lv = 1;

        UpdateCurrentKnight();
    }

    /// <summary>
    /// Writes the bed usage line and the three status counts from mKnightList and mCurrentLimit, so
    /// UpdateCurrentKnight must fill both first. With no matching limit row it logs a warning and
    /// leaves every label unchanged.
    /// </summary>
    private void updateTitle()
    {
        if (mCurrentLimit == null)
        {
            Debug.LogWarning("mCurrentLimit is null");
            return;
        }

        // When knights outnumber free beds, the count is wrapped in an NGUI color tag. For
        // example, 12 knights and 10 beds shows 12/10 with the 12 colored, while 8 knights and 10
        // beds shows a plain 8/10.
        if (mKnightList.Count <= mCurrentLimit.EmptyBeds)
        {
            room_availability.text = string.Format("{0:N0}/{1:N0}", mKnightList.Count.ToString(), mCurrentLimit.EmptyBeds);
        }
        else
        {
            room_availability.text = string.Format("[e92d2d]{0:N0}[-]/{1:N0}", mKnightList.Count.ToString(), mCurrentLimit.EmptyBeds);
        }
        // The value label is placed 5 units right of its caption's right edge, so it follows the
        // caption's width.
        room_availability.Left(lbl_room_availability.Right() + 5);

        total_knight.text = Global_Func.FormatNumber(mKnightList.Count);

        int nAvailable = 0;
        int nOnDuty = 0;
        int oOnConquest = 0;
        // Each knight adds to at most one counter. Statuses the switch does not list are counted
        // only in the total, so the three counts can sum to less than total_knight.
        foreach (var i in mKnightList)
        {
            switch (i.Status)
            {
                case Enum_KnightStatus.BeQuartered:
                    ++nAvailable;
                    break;

                case Enum_KnightStatus.Expedition:
                case Enum_KnightStatus.Return:
                case Enum_KnightStatus.Construct:
                case Enum_KnightStatus.KnightScout:
                case Enum_KnightStatus.Defense:
                    ++nOnDuty;
                    break;

                case Enum_KnightStatus.PVP:
                    ++oOnConquest;
                    break;
            }
        }

        available.text = Global_Func.FormatNumber(nAvailable);
        on_duty.text = Global_Func.FormatNumber(nOnDuty);
        on_conquest.text = Global_Func.FormatNumber(oOnConquest);
    }
    /// <summary>
    /// The benefit line shows the bed gain of the next level: a next row with 30 EmptyBeds and a
    /// current row with 20 gives +10 with the localized suffix. When no next row exists, Find has
    /// returned null and the line shows +0.
    /// </summary>
    private void updateBenefits()
    {
        if (mNextLimit != null && mCurrentLimit != null)
        {
                mLimit = mNextLimit.EmptyBeds - mCurrentLimit.EmptyBeds;
        }
        else
        {
                mLimit = 0;
        }
        string sl = string.Format("+{0} {1}", Global_Func.FormatNumber(mLimit), GameData.Language[ "BUILDING_KNIGHTSHALL_UpgradeRoom"]);
        SetBenefits( new string[] { sl });
    }

    /// <summary>
    /// Owns the grid items; its Count is set to the knight count before any item is indexed.
    /// </summary>
    UITableItemManager<KnightItem> knightListControl = new UITableItemManager<KnightItem>();

    private UIGrid table;
    protected List<Data_KnightsHallLimit> mKnightsHallLimit = new List<Data_KnightsHallLimit>();
    /// <summary>
    /// Replaced on each UpdateCurrentKnight by the row for the current level, or by null when none
    /// matches.
    /// </summary>
    protected Data_KnightsHallLimit mCurrentLimit = new Data_KnightsHallLimit();
    protected Data_KnightsHallLimit mNextLimit = new Data_KnightsHallLimit();

    /// <summary>
    /// Bed gain from the current to the next level, written by updateBenefits.
    /// </summary>
    private int mLimit = 0;
    /// <summary>
    /// Knights shown in the grid. Rebuilt from the current territory on each UpdateCurrentKnight,
    /// and read by the title counts and by OnDemolish.
    /// </summary>
    private List<Data_Knight> mKnightList = new List<Data_Knight>();

    /// <summary>
    /// Rebuilds everything in order: find the limit rows, filter and sort the knights, fill the
    /// grid items, reposition the grid, then refresh the title and benefits. The last two steps
    /// read what the earlier steps wrote.
    /// </summary>
    public void UpdateCurrentKnight()
    {
        mKnightsHallLimit = GameData.Instance.mKnightsHallLimit;
        int mKnightsHallLevel = building.mUnion.mData.Level;
        // A row must match both the hall level and the territory's numerical model. List.Find
        // returns null when no row matches, which updateTitle and updateBenefits check for.
        mCurrentLimit = mKnightsHallLimit.Find(i => i.Level == mKnightsHallLevel && i.NumericalModel == GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel);
        mNextLimit = mKnightsHallLimit.Find(i => i.Level == mKnightsHallLevel + 1 && i.NumericalModel == GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel);

        mKnightList.Clear();

        // Territory type 1 keeps knights whose BelongScene is 0, and type 2 keeps those in the
        // current scene. Any other type leaves the list empty.
        if(GameData.GameLogic.CurrentTerritory.TerritoryData.Type == 1)
        {
            foreach (Data_Knight knight in GameData.GameLogic.CurrentTerritory.KnightList)
            {
                if ( knight.BelongScene == 0 )
                {
                    mKnightList.Add(knight);
                }
            }
        }
        else if(GameData.GameLogic.CurrentTerritory.TerritoryData.Type == 2)
        {
            foreach (Data_Knight knight in GameData.GameLogic.CurrentTerritory.KnightList)
            {
                if (knight.BelongScene == GameData.GameLogic.CurrentScene)
                {
                    mKnightList.Add(knight);
                }
            }
        }

        // Orders available knights first, then the duty statuses, then PVP.
        mKnightList.Sort(KnightStatusComparer);

        // Setting Count first makes the manager hold one item per knight, so every index in the
        // loop below exists.
        knightListControl.Count = mKnightList.Count;
        for (int i = 0; i < mKnightList.Count; i++)
        {
            knightListControl[i].Knight = mKnightList[i];
        }
        // Reposition lays the grid out again after items were added or removed.
        table.Reposition();

        updateTitle();
        updateBenefits();

        ResetWidget();
    }

    /// <summary>
    /// Among the listed statuses, BeQuartered sorts first, PVP sorts last, and the five duty
    /// statuses fall between them. Equal statuses, and pairs the switch does not settle, compare as
    /// 0. For example, Defense against PVP gives -1 and Defense against BeQuartered gives 1.
    /// List.Sort is not stable, so knights that share a status can change order between refreshes.
    /// </summary>
    int KnightStatusComparer(Data_Knight l, Data_Knight r)
    {
        if (l.Status == r.Status)
        {
            return 0;
        }
        switch (l.Status)
        {
            case Enum_KnightStatus.BeQuartered:
                return -1;

            case Enum_KnightStatus.Expedition:
            case Enum_KnightStatus.Return:
            case Enum_KnightStatus.Construct:
            case Enum_KnightStatus.KnightScout:
            case Enum_KnightStatus.Defense:
                if (r.Status == Enum_KnightStatus.BeQuartered) return 1;
                if (r.Status == Enum_KnightStatus.PVP) return -1;
                break;

            case Enum_KnightStatus.PVP:
                return 1;
        }
        return 0;
    }

    private void UpdataGroup_BenefitsData()
    {
        if (mNextLimit != null && mCurrentLimit != null)
        {
            mLimit = mNextLimit.EmptyBeds - mCurrentLimit.EmptyBeds;
        }
        else
        {
            mLimit = 0;
        }
    }

    /// <summary>
    /// Grid row for one knight that adds a location label and a selection frame to the base item. A
    /// click on the row passes the row itself to the static Action.
    /// </summary>
    public class KnightItem : KnightInfoItem
    {
        UISlicedSprite knight_select;
        UILabel location;

        /// <summary>
        /// Shared by every item; UI_KnightsHall sets it on show and clears it on hide.
        /// </summary>
        public static Action<KnightItem> Action;
        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);

            knight_select = UI_Extensions.FindChild<UISlicedSprite>(transform, "knight_select");
            location = UI_Extensions.FindChild<UILabel>(transform, "location");

            transform.TouchClick((o, e) => {
                Action(this);
            });
        }

        Data_Knight knight;

        /// <summary>
        /// The setter keeps its own copy, passes the knight to the base item and refreshes the
        /// location text from the new value.
        /// </summary>
        public override Data_Knight Knight
        {
            get
            {
                return knight;
            }
            set
            {
                knight = value;
                base.Knight = value;
                location.text = Global_Func.GetKnightLocation(value);
            }
        }


        bool select;
        /// <summary>
        /// The setter swaps the frame sprite between the selected and the normal frame name.
        /// </summary>
        public bool Select
        {
            get
            {
                return select;
            }

            set
            {
                select = value;
                knight_select.spriteName = value ? "Option_Window_frame_language_selected" : "Option_Window_frame_language_up";
            }
        }
    }

    /// <summary>
    /// The one item currently shown as selected, or null when none is.
    /// </summary>
    KnightItem lastSelectKnight;

    /// <summary>
    /// Unselects the previous item, then selects the new one and opens the knight info window for
    /// its knight, creating that window on first use. With null it only clears the selection.
    /// </summary>
    private void OnClickKnight(KnightItem knight)
    {
        if (lastSelectKnight != null)
        {
            lastSelectKnight.Select = false;
        }

        lastSelectKnight = knight;

        if (null == lastSelectKnight)
        {
            return;
        }

        lastSelectKnight.Select = true;

        var inst = UIWindowManager.Singleton.GetUIWindow<UI_KnightInfo>();
        if (null == inst)
        {
            inst = UIWindowManager.Singleton.CreateWindow<UI_KnightInfo>(UIWindowManager.Anchor.Left);
        }
        inst.Knight = lastSelectKnight.Knight;
        inst.ShowAsChildWindow(false, this);
    }

    /// <summary>
    /// While no upgrade is shown, a hall that still holds knights is not demolished: the window
    /// hides and a message box appears, whose callback shows the window again. Otherwise the base
    /// demolish runs.
    /// </summary>
    protected override void OnDemolish(object sender, UIMouseClick.ClickArgs args)
    {
        if (!ShowUpgrading && mKnightList.Count != 0)
        {
            HideWindow();
            UI_MessageBox.ShowWindow(400, GameData.Language[ "TEXTID_BUTTON_Demolish_KnightHall"], delegate {
                ShowWindow();
            } );
            return;
        }
        base.OnDemolish(sender, args);
    }
}
