/*
 * Tavern building screen that lists candidate knights for hire. UpdateUIData reads the building
 * level, looks up the current and next tavern limits for the seat count and upgrade benefit, and
 * fills one row per candidate from GameData's list. A row click goes through the static
 * KnightItem.KnightAction, set in OnShow and cleared in OnHide, to OnClickKnight. That method
 * highlights the row and opens a recruit dialog whose OK checks gold, knights hall and beds before
 * recruiting. UpdateUI shows the refresh countdown and requests new candidates once it expires.
 * The lineup button opens a use-item window for refresh items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 酒馆界面
/// </summary>
public class UI_Tavern : UI_FormBase
{
    /// <summary>
    /// One list row bound to a Data_Knight. KnightAction is static and shared by every row, so only
    /// the window that set it last receives clicks.
    /// </summary>
    public class KnightItem : UITableItem
    {
        protected UILabel name;
        protected UILabel attack;
        protected UILabel Defense;
        protected UILabel loyalty;
        protected UILabel Speed;
        protected KnightAvatar avatar;
        protected UILabel Upkeep;
        protected UISlicedSprite knight_select;
        protected Data_Knight knight;
        public static System.Action<KnightItem> KnightAction;
        /// <summary>
        /// Write-only; it swaps the frame sprite between the selected and unselected looks.
        /// </summary>
        public bool Selected
        {
            set
            {
                knight_select.spriteName = value ? "Option_Window_frame_language_selected" : "Option_Window_frame_language_up";
            }
        }
        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            name = transform.FindChild("Knight").GetComponent<UILabel>();
            attack = transform.FindChild("attack").GetComponent<UILabel>();
            Defense = transform.FindChild("Defense").GetComponent<UILabel>();
            loyalty = transform.FindChild("loyalty").GetComponent<UILabel>();
            avatar = new KnightAvatar();
            avatar.OnCreate(transform.FindChild("knight_avatar"));

            Speed = transform.FindChild("Speed").GetComponent<UILabel>();
            Upkeep = transform.FindChild("Upkeep").GetComponent<UILabel>();
            knight_select = transform.FindChild("knight_select").GetComponent<UISlicedSprite>();
            UIToolkits.AddChildComponentTouchClick(gameObject, OnClickKnight);
        }

        private void OnClickKnight(object sender, UITouchClick.ClickArgs args)
        {
            if (KnightAction != null)
            {
                KnightAction(this);
            }
        }

        public Data_Knight Knight
        {
            get
            {
                return knight;
            }
            set
            {
                knight = value;
                name.text = knight.Name;
                // Attack, defense and speed always show 100%; only the name, loyalty, avatar and
                // upkeep come from the knight.
                attack.text = string.Format("{0}%", Global_Func.FormatNumber(100));
                Defense.text = string.Format("{0}%", Global_Func.FormatNumber(100));
                loyalty.text = Global_Func.FormatNumber(value.Loyalty);
                avatar.Knight = knight;

                Speed.text = string.Format("{0}%", Global_Func.FormatNumber(100));
                // Upkeep is multiplied by 3600 and truncated for the gold-per-hour text; for
                // example, 0.01 gives 36.
                Upkeep.text = string.Format("{0} {1}/{2}", (int)(value.Upkeep * 3600), GameData.Language["Gold"], GameData.Language["Hour"]);
            }
        }
    }

    private UIImageButton btn_nowLineup;
    private UILabel KnightsAvailable;
    private UILabel seats;
	private UITableItemManager<KnightItem> knightList = new UITableItemManager<KnightItem>();
	private UIGrid table;
    private UILabel refresh;
    private const int MaxKnightSeats = 10;
    private Data_TavernLimit mCurrentLimit = new Data_TavernLimit();
    private Data_TavernLimit mNextLimit = new Data_TavernLimit();
    private List<Data_Knight> candidateKnightList = new List<Data_Knight>();
    private KnightItem lastSelectKnightItem;

    public override void OnCreate()
    {
        CreateBenefits(-200);
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        btn_nowLineup = mNGUIPanel.transform.FindChild("btn_nowLineup").GetComponent<UIImageButton>();
        KnightsAvailable = mNGUIPanel.transform.FindChild("KnightsAvailable").GetComponent<UILabel>();
        seats = mNGUIPanel.transform.FindChild("seats").GetComponent<UILabel>();
        Transform panel = mNGUIPanel.transform.FindChild("panel");
        table = panel.FindChild("table").GetComponent<UIGrid>();
        knightList.Init(table.transform.FindChild("KnightItem"));
        refresh = mNGUIPanel.transform.FindChild("refresh").GetComponent<UILabel>();
        btn_nowLineup.gameObject.AddChildComponentMouseClick(OnClickNewLineup);
    }

    public override void OnShow()
    {
        base.OnShow();

        // The list scroll position is reset on every showing.
        table.transform.LocalPositionY(140);
        KnightItem.KnightAction = OnClickKnight;
        // Clears the highlight left from the previous showing.
        if (lastSelectKnightItem != null)
        {
            lastSelectKnightItem.Selected = false;
            lastSelectKnightItem = null;
        }
        if (building == null)
            return;
        UpdateUI();
    }

    public override void OnHide()
    {
        base.OnHide();
        KnightItem.KnightAction = null;
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        btn_nowLineup.Enable((btn_nowLineup.gameObject.active) && IsNotViewerMode);
    }

    protected override void UpdateUI()
    {
        base.UpdateUI();
        int t;
        // Seconds since the refresh timer began. The time remaining is the refresh period minus
        // this; for example, a period of 600 and 550.4 elapsed gives (int)49.6 = 49.
        float curTime = Time.realtimeSinceStartup - GameData.GameLogic.CurrentTerritory.mTavernRefreshBeginTime;
        if ((int)(GameData.GameLogic.CurrentTerritory.mTavernRefreshTime - curTime) > 0)
        {
            t = (int)(GameData.GameLogic.CurrentTerritory.mTavernRefreshTime - curTime);
        }
        else
        {
            // The timer has run out: the full period is displayed and the session is asked for new
            // candidates.
            t = GameData.GameLogic.CurrentTerritory.mTavernRefreshTime;
            GameData.GameLogic.CurrentTerritory.Session.GetPlayerCandidateKnight(1);
        }
        refresh.text = "Refresh In:[cbfafa]" + TTools.CalcLeftTime(t);
    }

    public override void UpdateUIData()
    {
        if (building == null)
            return;

        int level = building.GetBuildingLevel();
        // Level 0 uses the level-1 limits.
        if (level == 0)
            level = 1;
        mCurrentLimit = GameData.Instance.mTavernLimit.Find(i => i.Level == level);
        mNextLimit = GameData.Instance.mTavernLimit.Find(i => i.Level == level + 1);
        seats.text = "Tavern Seats:[cbfafa]" + mCurrentLimit.CandidateNumber;
        UpdateCandidateKnight();
        // The seat gain from upgrading is the next level's candidate number minus the current one,
        // for example 4 - 3 gives "+1". It is 0 when no next-level entry exists.
        int increaseTavernSeat = mNextLimit != null && mCurrentLimit != null ?
            mNextLimit.CandidateNumber - mCurrentLimit.CandidateNumber : 0;
        SetBenefits(new string[] { 
            string.Format("+{0} {1}",Global_Func.FormatNumber(increaseTavernSeat), GameData.Language["BUILDING_TAVERN_UpgradeSeats"]), 
        });
        ResetWidget();
    }

    public void UpdateCandidateKnight()
    {
        // Uses the candidate list from the GameData component on GlobalObject.
        candidateKnightList = GameObject.Find("GlobalObject").GetComponent<GameData>().mCandidateKnightList;
        // Setting Count resizes the row pool to the candidate count. Each row is then rebound, and
        // Reposition lays out the grid again.
        knightList.Count = candidateKnightList.Count;
        for (int i = 0; i < candidateKnightList.Count; i++)
        {
            knightList[i].Knight = candidateKnightList[i];
        }
        table.Reposition();
    }

    private void OnClickKnight(KnightItem item)
    {
        // A row without a knight only clears the current highlight; it opens no dialog.
        if (item == null || item.Knight == null)
        {
            if (lastSelectKnightItem != null)
            {
                lastSelectKnightItem.Selected = false;
            }
            return;
        }
        if (lastSelectKnightItem != null)
        {
            lastSelectKnightItem.Selected = false;
        }
        lastSelectKnightItem = item;
        lastSelectKnightItem.Selected = true;
        // Reuses the recruit window if one exists, otherwise creates it.
        UI_Tavern_RecruitKnight tavern_RecruitKnight = UIWindowManager.Singleton.GetUIWindow<UI_Tavern_RecruitKnight>();
        if (tavern_RecruitKnight == null)
            tavern_RecruitKnight = UIWindowManager.Singleton.CreateWindow<UI_Tavern_RecruitKnight>();
        tavern_RecruitKnight.Knight = item.Knight;
        tavern_RecruitKnight.ShowWindow();
        // The recruit window clears OK after one call, so a new handler is attached on every
        // click. Checks run in order: enough gold, a knights hall limit exists, and the knight
        // count is below its EmptyBeds. The first check that fails shows a message and stops the
        // recruit.
        tavern_RecruitKnight.OK = (Data_Knight recruitKnight) =>
        {
            if(item.Knight.Pay > GameData.Instance.mProtagonist.GetGold())
            {
                TUI.Msg(GameData.Language["BUILDING_TAVERN_LockGold"]);
                return;
            }
            Data_KnightsHallLimit limit = GameData.GameLogic.CurrentTerritory.FindKnightsHallLimit();
            if (limit == null)
            {
                TUI.Msg(GameData.Language["BUILDING_TAVERN_NeedKnightHall"]);
                return;
            }
            if (GameData.GameLogic.CurrentTerritory.KnightList.Count >= limit.EmptyBeds)
            {
                TUI.Msg(GameData.Language["BUILDING_TAVERN_MaxKnights"]);
                return;
            }
            GameData.GameLogic.RecruitKnight(item.Knight.ID, item.Knight.Pay);
            // The candidate rows are rebuilt after recruiting.
            UpdateCandidateKnight();
        };
    }

    private void OnClickNewLineup(object sender, UIMouseClick.ClickArgs args)
    {
        UI_UseItem useItem = UIWindowManager.Singleton.GetUIWindow<UI_UseItem>();
        if (useItem == null)
            useItem = UIWindowManager.Singleton.CreateWindow<UI_UseItem>();

        useItem.Title.text = "Speed Up";
        useItem.Init(ItemCategory.SpeedUp, ItemEffectType.RefreshKnight, building.ID);
        useItem.ShowAsChildWindow(false);
        // Each handler is removed before it is added, so opening the window again does not stack
        // duplicate handlers.
        useItem.OnItemBuyClick -= OnItemBuyClick;
        useItem.OnItemBuyClick += OnItemBuyClick;
        useItem.OnItemUseClick -= OnItemUseClick;
        useItem.OnItemUseClick += OnItemUseClick;
        useItem.OnClose -= OnClose;
        useItem.OnClose += OnClose;
    }

    private void OnClose(object ssender, System.EventArgs se)
    {
        // Detaches all three handlers from the window that closed.
        UI_UseItem uiUseItem = ssender as UI_UseItem;
        uiUseItem.OnItemBuyClick -= OnItemBuyClick;
        uiUseItem.OnItemUseClick -= OnItemUseClick;
        uiUseItem.OnClose -= OnClose;
    }

    private void OnItemUseClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        // The chosen item's ID is sent to the session; the window then hides and the list is
        // rebuilt.
        GameData.GameLogic.CurrentTerritory.Session.UseItemForRefreshKnight(es.Data.Data.ItemID);

        UI_UseItem useItem = ssender as UI_UseItem;
        if (useItem != null)
        {
            useItem.HideWindow();
        }
        UpdateCandidateKnight();
    }

    private void OnItemBuyClick(object ssender, UI_UseItem.ItemClickArgs es)
    {
        // Buying only passes the item to the session; the candidate list is not refreshed here.
        GameData.GameLogic.mUser.mSession.BuyMarketItem(es.Data.Data.ItemID, es.Data);
    }
}
