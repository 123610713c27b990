/*
 * Lists the current territory's knights in a scrollable window and opens a detail window,
 * UI_KnightListInfo, for the knight clicked. UpdateUIData picks the knights from the current game
 * state and hands them to KnightListControl, whose selection callback opens the detail window as a
 * child; hiding the list also hides the detail. Up and down arrow sprites switch between active
 * and grey versions as the scrollbar moves. Any click or scroll resets an idle timer that turns on
 * the quest display after 30 seconds. The detail window shows status or a countdown, location,
 * destination, experience and troop counts, refreshes every frame while visible, and can recall
 * the knight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_KnightList : UIGameWindow
{
    /// <summary>
    /// With five or fewer knights nothing scrolls, so OnShow greys both arrows.
    /// </summary>
    private const int MaxDisplayCount = 5;
    /// <summary>
    /// Idle time in seconds, compared against Time.time.
    /// </summary>
    private readonly int Idle = 30;
    Transform frame;
    KnightListControl knight_list = new KnightListControl(-2f);
    UIDraggablePanel dropPanel;
    UIScrollBar scrollbar;
    UISprite sprite_up;
    UISprite sprite_up_grey;
    UISprite sprite_down;
    UISprite sprite_down_grey;
    
    /// <summary>
    /// Time.time of the last click or scroll, set by userAction.
    /// </summary>
    float lastActionTime;
    public System.Action<int> KnightAction;
    public bool RequireArmy;

    public override void OnCreate()
    {
        mNGUIPanel.LocalPositionZ(10f);
        base.OnCreate();
        mUIFlag += (long)UIWindowFlag.UIFLAG_SHOWUP_MULTIWND;
        knight_list.OnCreate(mNGUIPanel.transform);
        Init_UI_Form();
    }

    public override void OnShow()
    {
        base.OnShow();
        // Only the short-list case is handled here; longer lists keep whatever arrow state
        // OnScrollBarChange last set.
        if (knight_list.getListCount <= MaxDisplayCount)
        {
            sprite_up.Visible(false);
            sprite_up_grey.Visible(true);
            sprite_down.Visible(false);
            sprite_down_grey.Visible(true);
        }
        userAction();
    }

    public override void OnHide()
    {
        base.OnHide();
        // The detail window opens as a child of this list, so it is hidden along with it.
        UIWindowManager.Singleton.TryToHideWindow<UI_KnightListInfo>();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        knight_list.OnUpdate();

        // Checked every frame: with a last action at 100 seconds, the quest display is turned on
        // from just after 130 seconds and set again each frame until the player acts.
        if (Visible && (lastActionTime + Idle) < Time.time)
        {
            UI_Main.LeftUI.ShowQuest = true;
        }
    }

    void userAction()
    {
        this.lastActionTime = Time.time;
    }

    public string ActionText { get; set; }

    public void OnClose()
    {
        this.HideWindow();
    }

    void Init_UI_Form()
    {
        frame = mNGUIPanel.transform.FindChild("frame");
        sprite_up = frame.transform.FindChild("sprite_up").GetComponent<UISprite>();
        sprite_up_grey = frame.transform.FindChild("sprite_up_grey").GetComponent<UISprite>();
        sprite_down = frame.transform.FindChild("sprite_down").GetComponent<UISprite>();
        sprite_down_grey = frame.transform.FindChild("sprite_down_grey").GetComponent<UISprite>();

        scrollbar = mNGUIPanel.GetComponent<UIScrollBar>();
        scrollbar.onChange = OnScrollBarChange;
    }

    void OnScrollBarChange(UIScrollBar sb)
    {
        userAction();
        // The comparisons are exact. 0 means scrolled to the top, so only down is active. 1 means
        // the bottom, so only up is active. Any value in between, even 0.999, lights both arrows.
        float value = scrollbar.scrollValue;
        if (value == 0)
        {
            sprite_up.Visible(false);
            sprite_up_grey.Visible(true);
            sprite_down.Visible(true);
            sprite_down_grey.Visible(false);
        }
        else
            if (value == 1)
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
    /// <summary>
    /// CREATEEMPIRE and WORLD return the territory's own list object. CASTLE and PROVINCE keep
    /// knights whose OriginalTerritory is 0. FROTRESS keeps knights whose BelongScene equals the
    /// current scene. FindAll builds a new list, and an unknown state logs a warning and yields an
    /// empty one.
    /// </summary>
    List<Data_Knight> GetKnightList()
    {
        GAMESTATE state = Global_Func.GetCurrentGameState();
        switch (state)
        {
            case GAMESTATE.CREATEEMPIRE:
                return GameData.GameLogic.CurrentTerritory.KnightList;

            case GAMESTATE.CASTLE:
            case GAMESTATE.PROVINCE:
                return GameData.GameLogic.CurrentTerritory.KnightList.FindAll(i => i.OriginalTerritory == 0);

            case GAMESTATE.WORLD:
                return GameData.GameLogic.CurrentTerritory.KnightList;

            case GAMESTATE.FROTRESS:
                return GameData.GameLogic.CurrentTerritory.KnightList.FindAll(item => item.BelongScene == GameData.GameLogic.CurrentScene);

            default:
                Debug.LogWarning("unknown GameState");
                return new List<Data_Knight>();

        }
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        // The selection callback is set again on each refresh, before the new list is assigned.
        knight_list.KnightSelectAction = OnClickKnight;
        knight_list.KnightList = GetKnightList();

        ResetWidget();
    }

    void OnClickKnight(Data_Knight knight)
    {
        // The idle timer resets even for a null selection, which otherwise does nothing.
        userAction();
        if (knight == null)
        {
            return;
        }
        // A new detail window, anchored left, is created on each click and shown as a child of
        // this list; assigning Knight fills it before it appears.
        var win = UIWindowManager.Singleton.CreateWindow<UI_KnightListInfo>(UIWindowManager.Anchor.Left);
        ActionText = "OK";
        win.Knight = knight;
        win.ShowAsChildWindow(false, this);
    }
}

/// <summary>
/// A row of the troop table: a count label and a unit sprite found under the row's transform, plus
/// the military type the row shows.
/// </summary>
class TroopList : UITableItem
{
    public UILabel lbl_num;
    public UISprite sprite;
    public Enum_MilitaryType type;
	
	public override void OnCreate(UnityEngine.Transform trans)
	{
        base.OnCreate(trans);
		lbl_num = transform.FindChild("lbl_num").GetComponent<UILabel>();
		sprite = transform.FindChild("sprite").GetComponent<UISprite>();
	}
}

/// <summary>
/// Detail pop-up for one knight, opened from UI_KnightList; a touch on the panel's collider closes
/// it.
/// </summary>
public class UI_KnightListInfo : UIGameWindow
{ 
    public static readonly string[] KnigthName = new string[]{ "UI-knight_Swordsmen",   "UI-knight_Halbertmen", "UI-knight_Archers",
                                                               "UI-knight_Crossbow",    "UI-knight_Cavalry",    "UI-knight_Lancers",
                                                               "UI-knight_Cannons"};

    Transform knight_info;
    UILabel lbl_name_data;
    UILabel lbl_loyalty_data;
    UILabel lbl_status_data;
    UILabel lbl_location_data;
    UILabel lbl_destination_data;
    UILabel lbl_experience_data;
    UILabel lbl_experience;
    UISlider slider;

    Transform troops_info;
    UIPanel troop_list;
    UIGrid table;
    UITableItemManager<TroopList> mTroopList = new UITableItemManager<TroopList>();

    UIImageButton btn_recall;
    BoxCollider boxCollider;
    Data_Knight mKnight;
    /// <summary>
    /// The getter is private. The setter runs setKnight, which refreshes when the knight changes,
    /// then UpdateUIData, which refreshes again and also resets the recall button.
    /// </summary>
    public Data_Knight Knight
    {
        private get
        {
            return mKnight;
        }
        set
        {
            setKnight(value);
            UpdateUIData();
        }
    }
	
	public override void OnCreate()
	{
	    base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        knight_info = mNGUIPanel.transform.FindChild("knight_info");

        lbl_name_data = (knight_info.transform.FindChild("lbl_name_data")).GetComponent<UILabel>();
        lbl_loyalty_data = (knight_info.transform.FindChild("lbl_loyalty_data")).GetComponent<UILabel>();
        lbl_status_data = (knight_info.transform.FindChild("lbl_status_data")).GetComponent<UILabel>();
        lbl_location_data = (knight_info.transform.FindChild("lbl_location_data")).GetComponent<UILabel>();
        lbl_destination_data = (knight_info.transform.FindChild("lbl_destination_data")).GetComponent<UILabel>();
        lbl_experience = (knight_info.transform.FindChild("lbl_experience")).GetComponent<UILabel>();
        lbl_experience_data = (knight_info.transform.FindChild("lbl_experience_data")).GetComponent<UILabel>();
        slider = (knight_info.transform.FindChild("slider")).GetComponent<UISlider>();

        troops_info = mNGUIPanel.transform.FindChild("troops_info");
        troop_list = (troops_info.FindChild("troop_list")).GetComponent<UIPanel>();
        table = (troop_list.transform.FindChild("table")).GetComponent<UIGrid>();

        // Any touch on the panel's own BoxCollider hides the window through ClickBox.
        boxCollider = mNGUIPanel.transform.GetComponent<BoxCollider>();
        UIToolkits.AddChildComponentMouseTouch(boxCollider.gameObject, (o,e)=>
        {
            ClickBox();
        });
        btn_recall = GetChildComponent<UIImageButton>("btn_recall");
        btn_recall.MouseClick(OnRecall);
        // The table's troop child is the template that mTroopList uses for its rows.
        mTroopList.Init(table.transform.FindChild("troop"));
	}

    public override void OnShow()
	{
	    base.OnShow();
	}
	
	public override void OnHide()
	{
	    base.OnHide();
	}

    public override void OnUpdate()
    {
        base.OnUpdate();
        // While visible the whole window is rebuilt every frame, which keeps the countdown in the
        // status label ticking.
        if (!Visible)
            return;

        UpdateUIData();
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        SetRecallStatus();
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        InitKnightInfo();
        SetRecallStatus();
    }

    public void ClickBox()
    {
        HideWindow();
    }

    public void setKnight(Data_Knight knight)
    {
        // The same non-null knight is ignored. A null knight is stored, after which InitKnightInfo
        // does nothing.
        if (mKnight != null && knight == mKnight)
        {
            return;
        }
        mKnight = knight;  
        InitKnightInfo();
    }

    private string getKnightAvailability(Data_Knight knight)
    {
        // A countdown is shown only for status values above 3, except Defense, and only when
        // GameData has an expedition for the knight; every other case shows the localized status
        // name.
        if ((int)knight.Status > 3 &&
            knight.Status != Enum_KnightStatus.Defense)
        {
            Data_Expedition e = GameData.Instance.FindExpedition(knight.ID);
            if (e != null)
            {
                // If the expedition Status is not 2 and its action is not DeDefense, the time left
                // is Delay + 2 × Duration minus the time since floatBeginTime: Delay 10 and
                // Duration 60, begun 50 seconds ago, give 10 + 120 - 50 = 80 seconds. Otherwise it
                // is Duration minus elapsed, 10 seconds for the same numbers. The int cast
                // truncates before CalcLeftTime formats the result.
                if (e.Status != 2 && e.SchemaAction != ExpeditionSchemaAction.DeDefense)
                    return TTools.CalcLeftTime((int)(e.Delay + e.Duration * 2 - (SafeTime.ServerElapseTime - e.floatBeginTime)));
                else
                    return TTools.CalcLeftTime((int)(e.Duration - (SafeTime.ServerElapseTime - e.floatBeginTime)));
            }
        }
        return GameData.Language["KnightStatus_" + knight.Status];
    }

    public void InitKnightInfo()
    {
        if (mKnight == null)
            return;

        // Unlike UI_KnightInfo, the name goes through the language table rather than being cut to
        // length.
        lbl_name_data.text = GameData.Language[mKnight.Name];
        lbl_loyalty_data.text = Global_Func.FormatNumber(mKnight.Loyalty);
        lbl_status_data.text = getKnightAvailability(mKnight);
        lbl_location_data.text = Global_Func.GetKnightLocation(mKnight);
        lbl_experience.text = "Exp:[cbfafa]" + Global_Func.FormatNumber(mKnight.Experience);
        Data_KnightLevelUp levelUpData = GameData.Instance.FindKnightLevelUpByLevel(mKnight.Level + 1);
        // Same next-level progress as UI_KnightInfo: 450 of 1000 gives 45%, and no next-level
        // entry gives 0%.
        float value = levelUpData != null ? (float)mKnight.Experience / levelUpData.EXP : 0;
        lbl_experience_data.text = string.Format("{0}%", Mathf.FloorToInt(value * 100 + 0.25f));
        slider.sliderValue = value;
        // Destination uses the territory's expedition, while the status countdown uses the one in
        // GameData.
        Data_Expedition e = GameData.GameLogic.CurrentTerritory.FindExpedition(mKnight.ID);
        lbl_destination_data.text = Global_Func.GetKnightTargetPosition(e);

        // Eight rows are allocated, and each type goes to the row at its integer value minus one,
        // so a type with value 1 fills row 0.
        mTroopList.Count = 8;
        for (Enum_MilitaryType i = Enum_MilitaryType.Swordsmen; (int)i < 8; i++)
        {
            int indx = (int)i - 1;
            mTroopList[indx].type = i;
            mTroopList[indx].lbl_num.text = mKnight.GetMilitaryNumber(i).ToString();
            mTroopList[indx].sprite.spriteName = Global_Func.GetMilitarySpriteName(i);
        }
    }

    /// <summary>
    /// mKnight is read without a null check, so a knight must be set first. Recall is disabled for
    /// a quartered knight or an expedition with Status 2; unlike UI_KnightInfo, PVP is not checked.
    /// </summary>
    private void SetRecallStatus()
    {
        Data_Expedition e = GameData.GameLogic.CurrentTerritory.FindExpedition(mKnight.ID);
        lbl_status_data.text = getKnightAvailability(mKnight);
        if (e == null)
        {
            if (mKnight.Status == Enum_KnightStatus.BeQuartered)
                btn_recall.Enable(false);
            else
                btn_recall.Enable(true);
        }
        else
        {
            if (mKnight.Status == Enum_KnightStatus.BeQuartered ||
                        e.Status == 2)
                btn_recall.Enable(false);
            else
                btn_recall.Enable(true);
            // Destination is refreshed here only when an expedition exists; otherwise the label
            // keeps its last text.
            lbl_destination_data.text = Global_Func.GetKnightTargetPosition(e);
        }
    }

    void OnRecall(object sender, UIMouseClick.ClickArgs args)
    {
        // Same rules as UI_KnightInfo.OnRecall: a defending knight is recalled with DeDefense,
        // others by their expedition's SchemaAction, a missing expedition only logs a warning, and
        // the window hides unless the knight is null.
        if (mKnight == null)
            return;

        if (mKnight.Status == Enum_KnightStatus.Defense)
        {
            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
              new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.DeDefense });
        }
        else
        {
            Data_Expedition data = new Data_Expedition();
            data = GameData.Instance.FindExpedition(mKnight.ID);
            if (data != null)
            {
                // Actions outside these five cases send no request.
                switch (data.SchemaAction)
                {
                    case ExpeditionSchemaAction.Battle: // 进攻
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                            new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.Battle });
                        break;
                    case ExpeditionSchemaAction.Build:  // 建筑
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                             new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.Build });
                        break;
                    case ExpeditionSchemaAction.Scout:  // 侦查
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                              new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.Scout });
                        break;
                    case ExpeditionSchemaAction.DeDefense:  // 防御
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                             new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.DeDefense });
                        break;
                    case ExpeditionSchemaAction.Expedition:  // 远征
                        GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_RecallKnight>(
                             new TerritoryMessage.RPC_C2GS_RecallKnight() { knight = mKnight.ID, schemaAction = (int)ExpeditionSchemaAction.Expedition });
                        break;
                }
            }
            else
                Debug.LogWarning(" Expedition is  NULL.");
        }
        HideWindow();
    }
}
