/*
 * A dialog for sending one knight on a battle action against a building or map position, with the
 * troops that knight will take and an arrival-time estimate. SetBattleData stores the target,
 * action and army flags; OnShow then lists the troop types the territory can field and the knights
 * sorted by dispatch time, and sets the static click handlers of the row classes, which OnHide
 * clears again. Picking a knight stores a private copy, and every panel is refreshed from that
 * copy. Troop rows open a UI_KnightAssign child window whose result flows back through
 * knight_Assigned. Confirming sends the copy's troop counts to the game logic and then invokes
 * Action with the knight's ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// OnCreate must run before anything else, because every widget field below is only looked up
/// there.
/// </summary>
public class UI_KnightBattleBase : UIGameWindow
{

	private UILabel title ;
	/// <summary>
	/// Its sprite follows the target building and is set through the Building property.
	/// </summary>
	private UIFilledTexture target;
	private UILabel desc;
	/// <summary>
	/// Written only through the ETA property, which puts a translated arrival caption before the
	/// time.
	/// </summary>
	private UILabel eta ;
	
	//fortress
	private UILabel building_name;
    private UIFilledTexture building_pic;
    private UILabel building_position;
    private UILabel label_0;
    private UILabel label_1;
    private UISprite label_bk_0;
	private UISprite label_bk_1;
	
	/// <summary>
	/// A prompt shown only while no knight is selected; its text is set in UpdateLanguage.
	/// </summary>
	private UILabel label_first_select;
	
	
    /// <summary>
    /// Holds the window's own Data_Knight filled from the picked knight, not the list's instance,
    /// so troop edits here stay local until OnFight sends them.
    /// </summary>
    private Data_Knight currentSelectKnight;
	private UILabel selectKnightName;
	private UILabel selectKnightXP;
	private UILabel selectKnightCP;
	
	//btn
	private UIImageButton btn_ok ;
	private UILabel btn_ok_label;

    private UIGrid military_grid;
    private UIGrid knight_military_grid;

    /// <summary>
    /// Used for an assigned count that is larger than the troops the knight's fortress holds, which
    /// also keeps the confirm button disabled.
    /// </summary>
    private UnityEngine.Color red_number = GlobalStyle.MakeColor(233,45,45);
    private UnityEngine.Color normal_number = GlobalStyle.MakeColor(203,255,255);
    

    /// <summary>
    /// Shows the selectable knights and reports a pick through KnightSelectAction, which
    /// InitKnightList points at OnClick.
    /// </summary>
    private KnightListControl knight_list = new KnightListControl();
    private KnightAvatar select_knight_avatar = new KnightAvatar();

	public UI_KnightBattleBase() {
    }

    /// <summary>
    /// Setting a knight keeps it only when its status is BeQuartered; then a new Data_Knight is
    /// filled from it with Data_Knight.Copy. Null or any other status clears the selection. Either
    /// way, every panel is redrawn afterwards.
    /// </summary>
    private Data_Knight CurrentSelectKnight
    {
        get
        {
            return currentSelectKnight;
        }
        set
        {
            if (value != null && (value.Status == Enum_KnightStatus.BeQuartered))
            {
                currentSelectKnight = new Data_Knight();
                Data_Knight.Copy(currentSelectKnight, value);
            }
            else
            {
                currentSelectKnight = null;
            }

            UpDateSelectKnight();
            this.ResetWidget();
        }
    }

	/// <summary>
	/// The action name is written to both the confirm button and the window title, so the title
	/// always matches the button.
	/// </summary>
	private string ButtonText
	{
		get
		{
			return this.btn_ok_label.text;
		}
		set
		{
			this.btn_ok_label.text = value;
			this.title.text = value;
		}
	}

	/// <summary>
	/// Runs once per created window. The widget lookups below must finish before OnShow, which
	/// fills these widgets.
	/// </summary>
	public override void OnCreate()
	{
		base.OnCreate ();

		DeleteAfterHideInSmallMemMode = true;
        this.knight_list.OnCreate(mNGUIPanel.transform);
		this.title = this.mNGUIPanel.transform.FindChild<UILabel>("title");
		this.target = this.mNGUIPanel.transform.FindChild<UIFilledTexture>("target");
		this.desc = this.mNGUIPanel.transform.FindChild<UILabel>("desc");
		this.eta = this.mNGUIPanel.transform.FindChild<UILabel>("ETA");

		// The setter still writes the arrival caption, so the label shows the caption with an
		// empty time until a knight is picked.
		this.ETA = string.Empty;
		
        this.btn_ok = this.mNGUIPanel.transform.FindChild("btn_fight").GetComponent<UIImageButton>();
		this.btn_ok_label = btn_ok.transform.FindChild("Label").GetComponent<UILabel>();
		this.btn_ok.MouseClick(OnFight);
		this.AddChildComponentMouseClick("btn_close", OnClose);
		
		// These defaults stay in force until SetBattleData replaces them.
		this.RequireArmy = true;
		this.ButtonText = "OK";

        // Both init methods look up children of mUIObject and fill the fortress, avatar and grid
        // fields that UpDateSelectKnight uses.
        this.knightMilitaryInit();
        this.militaryListInit();
	}
	
	public override void UpdateLanguage()
	{
		base.UpdateLanguage ();
		// label_first_select is only found in militaryListInit, so this needs OnCreate to have run
		// first.
		this.label_first_select.text = GameData.Language["TEXTID_SelectKnight"];
	}
	
	/// <summary>
	/// Rebuilt on each show because GetKnightList depends on the current game state and on the
	/// action and target given by SetBattleData.
	/// </summary>
	private void InitKnightList()
	{
	    this.knight_list.KnightSelectAction = this.OnClick;
        this.knight_list.KnightList = this.GetKnightList();
	}

    public override void OnUpdate() {
        base.OnUpdate();
        this.knight_list.OnUpdate();
    }

    /// <summary>
    /// The ETA is recomputed after the setter, because it is calculated from the new copy, or shown
    /// as zero when the pick was rejected.
    /// </summary>
    public void OnClick(Data_Knight value)
    {
        this.CurrentSelectKnight = value;
        this.UpdataETA();
    }

	/// <summary>
	/// Runs the military list fill before the knight list, then sets the two static handlers.
	/// Because those handlers are static, they serve every row of their class, and OnHide must
	/// clear them.
	/// </summary>
	public override void OnShow()
	{
		base.OnShow ();
		GameState.Instance.mUIHideController.SetDialogMode(true);
        this.fillMilitaryList();
		this.InitKnightList();
		this.UpdateLanguage();
        // Clicking a row's reset icon sets that troop type on the selected knight back to zero.
        KnightMilitaryItem.DismissAction = (type) =>
        {
            knight_Assigned(type, 0);
        };
        MilitaryItem.MilitaryAction = OnClickMilitary;
	}

	/// <summary>
	/// Undoes the dialog mode and the static handlers set in OnShow, and closes an open
	/// troop-assignment child window so it does not outlive this window.
	/// </summary>
	public override void OnHide()
	{
		base.OnHide();
        GameState.Instance.mUIHideController.SetDialogMode(false);
        KnightMilitaryItem.DismissAction = null;
        MilitaryItem.MilitaryAction = null;

        var children = UIWindowManager.Singleton.GetUIWindow<UI_KnightAssign>();
        if (children != null && children.IsVisible)
        {
            children.HideWindow();
        }
	}

    #region 军队
    /// <summary>
    /// One row per troop type in canUseMilitary, in the same order.
    /// </summary>
    readonly UITableItemManager<MilitaryItem> militaryList = new UITableItemManager<MilitaryItem>();
    List<Data_MilitaryType> canUseMilitary = new List<Data_MilitaryType>();
    private void militaryListInit()
    {
        Transform anchor = this.mUIObject.transform.FindChild("military_list");
        this.building_name = UIToolkits.GetChildComponent<UILabel>(anchor, "building_name");
        this.building_position = UIToolkits.GetChildComponent<UILabel>(anchor, "building_position");
        this.building_pic = UIToolkits.GetChildComponent<UIFilledTexture>(anchor, "building_pic");
        this.label_0 = UIToolkits.GetChildComponent<UILabel>(anchor, "label_0");
        this.label_1 = UIToolkits.GetChildComponent<UILabel>(anchor, "label_1");
        this.label_bk_0 = UIToolkits.GetChildComponent<UISprite>(anchor, "label_bk_0");
        this.label_bk_1 = UIToolkits.GetChildComponent<UISprite>(anchor, "label_bk_1");
        this.label_first_select = UIToolkits.GetChildComponent<UILabel>(anchor, "label_first_select");

        this.military_grid = anchor.FindChild<UIGrid>("military_grid");
        this.militaryList.Init(military_grid.transform.FindChild("military_item"));
    }

    /// <summary>
    /// A troop type is offered only when it matches the territory's numerical model and the
    /// territory has a building of its production type at or above the required level. For example,
    /// a type that needs a level 3 production building is left out when the highest such building
    /// is level 2, and also when there is none.
    /// </summary>
    private void fillMilitaryList()
    {
        this.canUseMilitary.Clear();
        int territoryType = GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel;
        foreach (Data_MilitaryType tmp in GameData.Instance.mMilitaryTypeList)
        {
            // Troop types whose NumericalModel differs from this territory's model are skipped.
            if (tmp.NumericalModel != territoryType) continue;

            Data_Building building = GameData.GameLogic.CurrentTerritory.GetMaxLevelBuilding(tmp.ProductBuildingType);
            if (null != building && (building.Level) >= (tmp.ProductBuildingLevel))
            {
                this.canUseMilitary.Add(tmp);
            }
        }

        // Setting Count sizes the row pool, and each row's MilitaryType setter loads its icon and
        // bonus icons.
        this.militaryList.Count = this.canUseMilitary.Count;
        for (var i = 0; i < this.canUseMilitary.Count; i++)
        {
            this.militaryList[i].MilitaryType = this.canUseMilitary[i].ID;
        }
        this.military_grid.Reposition();

        this.ResetWidget();
    }
    #endregion

    #region knight军队分配

    /// <summary>
    /// Rows for the troops assigned to the selected knight; only types with a positive count get a
    /// row.
    /// </summary>
    readonly UITableItemManager<KnightMilitaryItem> knightMilitary = new UITableItemManager<KnightMilitaryItem>();
    private void knightMilitaryInit()
    {
        Transform anchor = this.mUIObject.transform.FindChild("assign_military");
        this.select_knight_avatar.OnCreate(anchor.FindChild("knight_avatar"));
        // Starts empty; UpDateSelectKnight sets the avatar whenever the selection changes.
        this.select_knight_avatar.Knight = null;
        this.selectKnightName = UIToolkits.GetChildComponent<UILabel>(anchor, "knight_name");
        this.selectKnightXP = UIToolkits.GetChildComponent<UILabel>(anchor, "knight_xp");
        this.selectKnightCP = UIToolkits.GetChildComponent<UILabel>(anchor, "knight_cp");
        this.knight_military_grid = anchor.FindChild<UIGrid>("military_grid");

        // The grid's "military_item" child is handed to Init as the row template for this table.
        knightMilitary.Init(knight_military_grid.transform.FindChild("military_item"));
    }

    /// <summary>
    /// Called by the assignment window and by the reset icons with a new count for one troop type.
    /// An unchanged count returns early, so the player UI is not refreshed needlessly. Otherwise it
    /// edits only the window's copy and then recomputes the ETA.
    /// </summary>
    private void knight_Assigned(Enum_MilitaryType type, int assign)
    {
        if (this.CurrentSelectKnight.GetMilitaryNumber(type) == assign)
        {
            return;
        }

        this.CurrentSelectKnight.SetMilitaryNumber(type, assign);
        GameData.GameLogic.updatePlayerUI();
        this.UpdataETA();
    }
	#endregion

    /// <summary>
    /// Target and action set by SetBattleData and read by the knight list, the ETA and OnFight.
    /// </summary>
    private Data_Building mBuilding;
    int mTargetX;
    int mTargetY;
    Enum_BattleAction mBattaleAction;

    /// <summary>
    /// Builds the pickable knights for the current game state and action, sorted by ascending
    /// dispatch time to the target. The empire-creation and world states use every knight of the
    /// territory. Castle and province use only knights whose OriginalTerritory is 0. The fortress
    /// state uses only knights in the current scene. An unknown state yields an empty list with a
    /// warning.
    /// </summary>
    private List<Data_Knight> GetKnightList()
    {
        List<Data_Knight> knigtList = new List<Data_Knight>();
        switch (Global_Func.GetCurrentGameState())
        {
            case GAMESTATE.CREATEEMPIRE:
                knigtList = GameData.GameLogic.CurrentTerritory.KnightList;
                break;
            case GAMESTATE.CASTLE:
            case GAMESTATE.PROVINCE:
                knigtList = GameData.GameLogic.CurrentTerritory.KnightList.FindAll(p => p.OriginalTerritory == 0);
                break;
            case GAMESTATE.WORLD:
                knigtList = GameData.GameLogic.CurrentTerritory.KnightList;
                break;
            case GAMESTATE.FROTRESS:
                knigtList = GameData.GameLogic.CurrentTerritory.KnightList.FindAll(p => p.BelongScene == GameData.GameLogic.CurrentScene);
                break;
            default:
                Debug.LogWarning("unknown GameState");
                knigtList = new List<Data_Knight>();
                break;
        }

        // In PVP, a defend action hides knights already stationed at the building being defended.
        if (GameData.GameLogic.CurrentTerritory.IsPVP)
        {
            switch (mBattaleAction)
            {
                case Enum_BattleAction.Defend:
                    knigtList = knigtList.FindAll(p => (int)p.BelongScene != mBuilding.ID);
                    break;
            }
        }

        // Parallel arrays: each ETA is the sort key for the knight at the same index.
        int[] etaArray = new int[knigtList.Count];
        Data_Knight[] knigtArray = new Data_Knight[knigtList.Count];
        for (int i = 0; i < knigtList.Count; ++i)
        {
            // The ETA is computed on a throwaway copy, so stripping troops for the troopless
            // actions below leaves the territory's knight untouched.
            Data_Knight knight = new Data_Knight();
            Data_Knight.Copy(knight, knigtList[i]);

            switch(mBattaleAction)
            {
                case Enum_BattleAction.Scout:
                case Enum_BattleAction.Collect:
                case Enum_BattleAction.Stash:
                case Enum_BattleAction.Expedition:
                case Enum_BattleAction.Build:
                    // Every enum value from Swordsmen through Cannons inclusive is zeroed, so the
                    // estimate matches a knight sent without troops.
                    for (Enum_MilitaryType item = Enum_MilitaryType.Swordsmen; item <= Enum_MilitaryType.Cannons; ++item)
                    {
                        knight.SetMilitaryNumber(item, 0);
                    }
                    break;
            }

            int eta = UIConditionManager.CalcKnightDispatchTime(knight, mTargetX, mTargetY);

            etaArray[i] = eta;
            // The array stores the original knight, not the copy used for timing.
            knigtArray[i] = knigtList[i];
        }
        if (knigtArray != null)
        {
            // Array.Sort reorders the knights by their keys. For example, ETAs 120, 45 and 90 put
            // the second knight first, then the third, then the first. Array.Sort is not stable,
            // so knights with equal ETAs may come out in any order.
            Array.Sort<int, Data_Knight>(etaArray, knigtArray);
        }
        else
        {
            return null;
        }

        List<Data_Knight> sortedKnigt = new List<Data_Knight>(knigtArray);
        return sortedKnigt;
    }

    /// <summary>
    /// Opens the assignment slider for one troop type. The slider's upper limit is the smaller of
    /// how many units the knight's whole command points could pay for and how many units the source
    /// pool holds.
    /// </summary>
    private void OnClickMilitary(Enum_MilitaryType type)
    {
        if (this.CurrentSelectKnight == null || !RequireArmy)
        {
            return;
        }

        Data_MilitaryType militaryType = GameData.Instance.FindMilitaryType(type);

        UI_KnightAssign window = UIWindowManager.Singleton.CreateWindow<UI_KnightAssign>();

        window.MilitaryType = militaryType;

        // Integer division: with 100 CP and a cost of 3, at most 33 units.
        int cpMax = this.CurrentSelectKnight.CommandPoint / militaryType.CPCost;
        // This total leaves out the clicked type. For example, 100 CP with 10 archers costing 2
        // each leaves 80 CP for the clicked type.
        int remainingCP = this.CurrentSelectKnight.CommandPoint;
        foreach (Enum_MilitaryType item in Data_Military.KnigthMilitary)
        {
            if (item == type)
            {
                continue;
            }
            remainingCP -= GameData.Instance.FindMilitaryType(item).CPCost * this.CurrentSelectKnight.GetMilitaryNumber(item);
        }

        int cur = this.CurrentSelectKnight.GetMilitaryNumber(type);
        Data_Military data_mil;
        // In the world, troops come from the MilitaryList entry of the building the knight belongs
        // to; elsewhere they come from the protagonist's military.
        if (Global_Func.isWorld())
        {
            data_mil = GameData.GameLogic.CurrentTerritory.MilitaryList.Find(i => i.BuildingID == (int)this.CurrentSelectKnight.BelongScene);
        }
        else
        {
            data_mil = GameData.Instance.mProtagonist.mMilitary;
        }
        int max = Mathf.Min(cpMax, data_mil.GetMilitaryNumber(type));

        window.RemainingCP = remainingCP;
        // The current count is clamped to the limit, so the slider never starts above what the
        // knight could take.
        window.SetSliderValue(Mathf.Min(cur, max), max);
        // The window reports its chosen count through knight_Assigned, which updates the copy and
        // the ETA.
        window.Assigned = knight_Assigned;
        window.ShowAsChildWindow(false, this);
    }

	/// <summary>
	/// Shortens strings longer than len to their first len-2 characters plus "...". For len 10,
	/// "Sir Lancelot du Lac" becomes "Sir Lanc..."; strings of len characters or fewer stay as they
	/// are, and null or empty gives an empty string.
	/// </summary>
	private	string	CutString(string str,int len)
	{
		if(string.IsNullOrEmpty(str)){
			return string.Empty;
		}
		
		return (str.Length > len) ? (str.Substring(0,len - 2) + "...") : (str);
	}
	
	/// <summary>
	/// Redraws everything that depends on the selection: the fortress panel, the knight's name, XP
	/// and CP, the territory's troop stock, the assigned-troop grid and the confirm button. The
	/// button stays disabled unless every check below passes.
	/// </summary>
	private void	UpDateSelectKnight()
	{
        bool isSelectKnight = (null != this.CurrentSelectKnight);
        this.updateMilitary(isSelectKnight);

        this.select_knight_avatar.Knight = this.CurrentSelectKnight;
        selectKnightName.text = isSelectKnight ? this.CutString(this.CurrentSelectKnight.Name, 10) : string.Empty;
        selectKnightXP.text = isSelectKnight ? "XP: " + this.CurrentSelectKnight.Experience : string.Empty;
        selectKnightCP.text = isSelectKnight ? "CP: " + this.CurrentSelectKnight.CommandPoint : string.Empty;


        // With a selected knight and an action that needs troops, each type row shows how many
        // units the knight's fortress holds. Otherwise the stock list is emptied.
        if (this.RequireArmy && isSelectKnight)
        {
            this.militaryList.Count = this.canUseMilitary.Count;
            Data_Military fortress_troop = getCurrentFortressMilitary(this.CurrentSelectKnight.ID);
            for (int i = 0; i < this.militaryList.Count; ++i)
            {
                this.militaryList[i].Number = fortress_troop.GetMilitaryNumber(this.militaryList[i].MilitaryType);
            }
            // Matches the grid's alpha to the title's current alpha.
            this.military_grid.transform.Alpha(this.title.alpha);
        }
        else
        {
			this.militaryList.Count = 0;
        }

        if (isSelectKnight)
        {
            bool canbattle = true;
            // Defend actions show the assigned grid even when no army is required.
            if (RequireArmy || this.DefendCanArmyisNull)
            {
                Data_Military fortress_troop = getCurrentFortressMilitary(this.CurrentSelectKnight.ID);
                knightMilitary.Count = UI_Extensions.Count(Data_Military.KnigthMilitary, (type) =>
                {
                    return this.CurrentSelectKnight.GetMilitaryNumber(type) > 0;
                });
                this.knight_military_grid.Alpha(this.title.alpha);
                this.knight_military_grid.Reposition();

                int index = 0;
                foreach(Enum_MilitaryType type in Data_Military.KnigthMilitary)
                {
                    int count = this.CurrentSelectKnight.GetMilitaryNumber(type);
                    if (count > 0)
                    {
                        knightMilitary[index].MilitaryType = type;
                        knightMilitary[index].Number = count;
                        // An assigned count larger than the fortress stock turns red and blocks
                        // the battle.
                        if (fortress_troop.GetMilitaryNumber(type) < count)
                        {
                            canbattle = false;
                            knightMilitary[index].Color = this.red_number;
                        }
                        else
                        {
                            knightMilitary[index].Color = this.normal_number;
                        }
                        ++index;
                    }
                }
            }

			// Relies on the order of Enum_KnightStatus; the setter only keeps BeQuartered knights,
			// so a fresh selection passes this status check.
			if(canbattle && CurrentSelectKnight.Status <= Enum_KnightStatus.BeQuartered)
			{
                if (RequireArmy)
                {
                    // A defend may start with no troops; other actions that need an army need at
                    // least one assigned unit.
                    if (this.DefendCanArmyisNull)
                    {
                        btn_ok.Enable(true);
                    }
                    else
                    {
                        btn_ok.Enable(this.CurrentSelectKnight.getAllArmyNumber() > 0);
                    }
				}
				else
				{
					btn_ok.Enable(true);
				}
                // Returning here skips the final disable that every other path reaches.
                return;
            }
        }
        else
        {
            knightMilitary.Count = 0;
        }
		
        btn_ok.Enable(false);

	}

    #region 左侧fortress信息

    /// <summary>
    /// The fortress details and the "select a knight" prompt are shown in turn, never both at once.
    /// </summary>
    private void updateMilitary(bool isSelectKnight)
    {
        this.building_name.enabled = isSelectKnight;
        this.building_pic.enabled = isSelectKnight;
        this.building_position.enabled = isSelectKnight;
        this.label_0.enabled = isSelectKnight;
        this.label_1.enabled = isSelectKnight;
        this.label_bk_0.enabled = isSelectKnight;
        this.label_bk_1.enabled = isSelectKnight;

        this.label_first_select.enabled = !isSelectKnight;

        this.updateKnightFortress();
    }

    /// <summary>
    /// In the world, the panel shows the fortress the knight belongs to. In a province, it shows a
    /// fixed town center. In other states, the panel is left unchanged.
    /// </summary>
    private void updateKnightFortress()
    {
		if (Global_Func.isWorld())
        {
            building_pic.spriteName = "Fortress_0";
            if (this.CurrentSelectKnight != null)
            {
                Data_Building fortress = GameData.GameLogic.CurrentTerritory.GetBuildingByID((int)this.CurrentSelectKnight.BelongScene);
                if (fortress != null)
                {
                    // An unnamed building falls back to its type and ID; for example, type
                    // Fortress with ID 12 shows "Fortress_12".
                    building_name.text = (string.IsNullOrEmpty(fortress.Name)) ? (fortress.Type.ToString() + "_" + fortress.ID) : fortress.Name;
                    POSINFO p = Global_Func.GetGridPosition(fortress.Position, false, GAMESTATE.WORLD);
                    // Shown as (x,z) grid coordinates; an unresolved position leaves the field
                    // blank.
                    if (p != null)
                        building_position.text = string.Format("({0},{1})", p.posx, p.posz);
                    else
                        building_position.text = string.Empty;
                    return;
                }
            }
            building_name.text = string.Empty;
            building_position.text = string.Empty;
        }
        else if (Global_Func.isProvince())
        {
            building_name.text = GameData.Language["TEXTID_BUILDING_NAME_TownCenter_pro"];
            building_pic.spriteName = "TownCenter_0";
            building_position.text = string.Empty;
            return;
        }
    }

    /// <summary>
    /// Returns the troop pool checked against the knight's assignment. In the world, a knight ID
    /// not found in the territory gets the sum of all seven unit counts over every MilitaryList
    /// entry. A known knight gets the entry of the selection's BelongScene building, which is why
    /// callers pass the selection's own ID. Outside the world, it returns the protagonist's
    /// military.
    /// </summary>
    private Data_Military getCurrentFortressMilitary(int knightID)
    {
		if(Global_Func.isWorld())
        {
            if (GameData.GameLogic.CurrentTerritory.GetKinghtByID(knightID) == null)
            {
                Data_Military tmp = new Data_Military();
                foreach(Data_Military ss in GameData.GameLogic.CurrentTerritory.MilitaryList)
                {
                    tmp.Swordsmen += ss.Swordsmen;
                    tmp.Archers += ss.Archers;
                    tmp.Crossbow += ss.Crossbow;
                    tmp.Cavalry += ss.Cavalry;
                    tmp.Halbert += ss.Halbert;
                    tmp.Knights += ss.Knights;
                    tmp.Cannons += ss.Cannons;
                }
                return tmp;
            }
            else
            {
                return GameData.GameLogic.CurrentTerritory.MilitaryList.Find(i => i.BuildingID == (int)this.CurrentSelectKnight.BelongScene);
            }
        }
        else
        {
            return GameData.Instance.mProtagonist.mMilitary;
        }
    }
    #endregion

    /// <summary>
    /// Redraws the selection-dependent panels when the window's data is refreshed.
    /// </summary>
    public override void UpdateUIData()
    {
        base.UpdateUIData();
        UpDateSelectKnight();
        this.ResetWidget();
    }

    /// <summary>
    /// For the troopless actions, this zeroes the selection copy itself, so any assigned troops are
    /// dropped before the ETA is calculated. With no selection, it shows FormatTime(0).
    /// </summary>
    private void UpdataETA()
    {
        if (this.CurrentSelectKnight != null)
        {
            switch(mBattaleAction)
            {
                case Enum_BattleAction.Scout:
                case Enum_BattleAction.Collect:
                case Enum_BattleAction.Stash:
                case Enum_BattleAction.Expedition:
                case Enum_BattleAction.Build:
                    for (Enum_MilitaryType item = Enum_MilitaryType.Swordsmen; item <= Enum_MilitaryType.Cannons; ++item )
                    {
                        this.CurrentSelectKnight.SetMilitaryNumber(item, 0);
                    }
                    break;
            }

            int eta = UIConditionManager.CalcKnightDispatchTime(this.CurrentSelectKnight, mTargetX, mTargetY);
            this.ETA = Global_Func.FormatTime(eta);
        }
        else
        {
            this.ETA = Global_Func.FormatTime(0);
        }
    }

    /// <summary>
    /// Sets the target icon from the building's sprite name; it does nothing when the target widget
    /// is missing.
    /// </summary>
    private void UpdateTarget()
    {
        if (null == this.target)
            return;
        this.target.spriteName = this.mBuilding.GetBuildingSpriteName();
    }

    /// <summary>
    /// Only acts when both a callback and a selection exist. It strips troops for the troopless
    /// actions and sends the copy's seven unit counts. When that succeeds, it calls Action with the
    /// knight's ID. The window is closed and the selection is cleared on every path.
    /// </summary>
    private void OnFight(object obj, UIMouseClick.ClickArgs args)
    {
        if (this.Action != null && this.CurrentSelectKnight != null)
        {
            switch (mBattaleAction)
            {
                case Enum_BattleAction.Scout:
                case Enum_BattleAction.Collect:
                case Enum_BattleAction.Stash:
                case Enum_BattleAction.Expedition:
                case Enum_BattleAction.Build:
                    for (Enum_MilitaryType item = Enum_MilitaryType.Swordsmen; item <= Enum_MilitaryType.Cannons; ++item)
                    {
                        this.CurrentSelectKnight.SetMilitaryNumber(item, 0);
                    }
                    break;
            }

            // The callback uses this captured ID, not the selection, which is cleared before
            // OnFight returns.
            int knightID = this.CurrentSelectKnight.ID;
            GameData.GameLogic.ResetKnightMilitary(this.CurrentSelectKnight.ID,
                this.CurrentSelectKnight.Swordsmen,
                this.CurrentSelectKnight.Archers,
                this.CurrentSelectKnight.Crossbow,
                this.CurrentSelectKnight.Cavalry,
                this.CurrentSelectKnight.Halbert,
                this.CurrentSelectKnight.Knights,
                this.CurrentSelectKnight.Cannons,
                0, success =>
                {
                    if (!success)
                    {
                        // A failed request drops the selection instead of invoking the action.
                        this.CurrentSelectKnight = null;
                    }
                    else
                    {
                        this.Action(knightID);
                        // Clearing Action makes it fire at most once per SetBattleData setup.
                        this.Action = null;
                    }
                });
        }

        CurrentSelectKnight = null;
        HideWindow();
    }

    private void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        this.CurrentSelectKnight = null;
        HideWindow();
    }

    #region public
    /// <summary>
    /// Looks up translated text by the action name. For example, Scout reads "KNIGHT_Action_Scout"
    /// for the button and title and "KNIGHT_Action_Desc_Scout" for the description. Null or empty
    /// clears both.
    /// </summary>
    public string ActionText
    {
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                this.ButtonText = string.Empty;
                desc.text = string.Empty;
            }
            else
            {
                this.ButtonText = GameData.Language["KNIGHT_Action_" + value];
                if (null != desc)
                {
                    desc.text = GameData.Language["KNIGHT_Action_Desc_" + value];
                }
            }
        }
    }

    /// <summary>
    /// Another name for Action; getting or setting either one uses the same delegate.
    /// </summary>
    public Action<int> KnightAction 
    {
        get
        {
            return this.Action;
        }
        set
        {
            this.Action = value;
        }
    }

    public Action<int> Action { get; set; }

    protected bool RequireArmy { get; set; }

    protected bool DefendCanArmyisNull { get; set; }

    /// <summary>
    /// True only for a defend action; null or any other action clears it.
    /// </summary>
    protected Enum_BattleAction? CheckDefendAction 
    {
        set
        {
            this.DefendCanArmyisNull = (value.HasValue) && (value.Value == Enum_BattleAction.Defend) ? true : false;
        }
    }

    protected Data_Building Building
    {
        get
        {
            return this.mBuilding;
        }
        set
        {
            this.mBuilding = value;
            this.UpdateTarget();
        }
    }

    protected string ETA
    {
        set
        {
            if (null != this.eta)
            {
                this.eta.text = string.Format("{0} {1}",GameData.Language["TEXTID_LABEL_ConvoyArrival"],value);
            }
        }
    }

    /// <summary>
    /// Must run before OnShow, because the knight list's filtering and ETA sort read the action,
    /// the target position and, for PVP defend, the building. Setting Building also refreshes the
    /// target icon.
    /// </summary>
    public void SetBattleData(BuildingSuper buildingSuper, Enum_BattleAction action, bool requireArmy)
    {
        this.Building = buildingSuper.Data_Building;

        this.ActionText = action.ToString();
        
        this.RequireArmy = requireArmy;

        this.CheckDefendAction = action;

        this.mTargetX = buildingSuper.posX;
        this.mTargetY = buildingSuper.posY;
        mBattaleAction = action;
    }

    /// <summary>
    /// Same as the building version, but for a map position with no building.
    /// </summary>
    public void SetBattleData(int targetX, int targetY, Enum_BattleAction action, bool requireArmy)
    {
        this.Building = null;

        this.ActionText = action.ToString();

        this.RequireArmy = requireArmy;

        this.CheckDefendAction = action;

        this.mTargetX = targetX;
        this.mTargetY = targetY;
        mBattaleAction = action;
    }


	#endregion

    /// <summary>
    /// A row of the territory's troop list; clicking it passes its troop type to the shared static
    /// MilitaryAction.
    /// </summary>
    private class MilitaryItem : UITableItem
    {
        private UILabel num;
        private UISprite military;
        private Enum_MilitaryType militaryType;
        public static Action<Enum_MilitaryType> MilitaryAction;
        private UISprite[] bonus = new UISprite[3];

        public MilitaryItem()
        {
        }

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            this.num = this.transform.FindChild("num").GetComponent<UILabel>();
            this.military = this.transform.FindChild("military").GetComponent<UISprite>();
            this.bonus[0] = this.transform.FindChild("bonus1").GetComponent<UISprite>();
            this.bonus[1] = this.transform.FindChild("bonus2").GetComponent<UISprite>();
            this.bonus[2] = this.transform.FindChild("bonus3").GetComponent<UISprite>();
            this.transform.TouchClick((o, e) =>
            {
                if (MilitaryAction != null)
                {
                    MilitaryAction(this.MilitaryType);
                }
            });
        }

        public int Number
        {
            set
            {
                this.num.text = Global_Func.FormatNumber(value);
            }
        }

        public Enum_MilitaryType MilitaryType
        {
            get
            {
                return this.militaryType;
            }
            set
            {
                this.militaryType = value;
                this.military.spriteName = "UI-knight_" + value;
                Data_MilitaryBonus militaryBonus = GameData.Instance.GetMilitaryBonus(value);
                // Each of up to three bonus icons is shown only for a positive bonus value; the
                // value is cast to Enum_MilitaryType and its name is appended to the sprite
                // prefix.
                this.bonus[0].spriteName = militaryBonus.Bonus1 > 0 ? "UI-Barbarians_" + (Enum_MilitaryType)militaryBonus.Bonus1 : string.Empty;
                this.bonus[1].spriteName = militaryBonus.Bonus2 > 0 ? "UI-Barbarians_" + (Enum_MilitaryType)militaryBonus.Bonus2 : string.Empty;
                this.bonus[2].spriteName = militaryBonus.Bonus3 > 0 ? "UI-Barbarians_" + (Enum_MilitaryType)militaryBonus.Bonus3 : string.Empty;
                this.bonus[0].Visible(militaryBonus.Bonus1 > 0);
                this.bonus[1].Visible(militaryBonus.Bonus2 > 0);
                this.bonus[2].Visible(militaryBonus.Bonus3 > 0);
            }
        }
    }

    /// <summary>
    /// A row of the troops assigned to the selected knight, showing the count, which may be drawn
    /// red. Its reset icon passes the row's type to the shared static DismissAction.
    /// </summary>
    private class KnightMilitaryItem : UITableItem
    {
        private UILabel num;
        private UISprite military;
        private UISprite military_reset;
        private Enum_MilitaryType militaryType;
        public static Action<Enum_MilitaryType> DismissAction;

        public KnightMilitaryItem()
        {
        }

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            this.num = this.transform.FindChild("num").GetComponent<UILabel>();
            this.military = this.transform.FindChild("military").GetComponent<UISprite>();
            this.military_reset = this.transform.FindChild("military_reset").GetComponent<UISprite>();
            this.military_reset.TouchClick((o, e) =>
            {
                if (DismissAction != null)
                {
                    DismissAction(this.MilitaryType);
                }
            });
        }

        public int Number
        {
            set
            {
                this.num.text = Global_Func.FormatNumber(value);
            }
        }

        public UnityEngine.Color Color
        {
            set
            {
                this.num.color = value;
            }
        }

        public Enum_MilitaryType MilitaryType
        {
            private get
            {
                return this.militaryType;
            }
            set
            {
                this.militaryType = value;
                this.military.spriteName = "UI-knight_" + value;
            }
        }
    }
}

/// <summary>
/// A knight portrait entry showing level, portrait and background sprite. When its checkbox becomes
/// checked, it raises the static KnightSelect with its knight. InitForm must run before Knight is
/// set, because UpdateKnight writes to the widgets it finds.
/// </summary>
public class UI_KnightBattle_Item : MonoBehaviour
{
    #region Model
    private Data_Knight mKnight;

    UISprite avatar;
    UISprite knight_bk;
    UICheckbox knight_frame;
    UILabel level;

    public Data_Knight Knight
    {
        get
        {
            return mKnight;
        }
        set
        {
            mKnight = value;
            this.UpdateKnight();
        }
    }

    public void InitForm()
    {
        this.avatar = UIToolkits.GetChildComponent<UISprite>(this.transform, "avatar");
        this.knight_bk = UIToolkits.GetChildComponent<UISprite>(this.transform, "knight_bk");
        this.knight_frame = this.GetComponent<UICheckbox>();
        this.level = UIToolkits.GetChildComponent<UILabel>(this.transform, "level");
    }

    private void UpdateKnight()
    {
        this.level.text = this.Knight.Level.ToString();
        this.avatar.spriteName = this.Knight.Portrait.ToString();

        this.knight_bk.spriteName = Global_Func.GetKnightBKSpriteName(this.Knight);
    }

    public static Action<Data_Knight> KnightSelect { get; set; }

    /// <summary>
    /// Receives the checkbox state; only a checked state reports the selection, so unchecking stays
    /// silent.
    /// </summary>
    private void OnActivate(bool check)
    {
        if (check && KnightSelect != null)
        {
            KnightSelect(this.Knight);
        }
    }
    #endregion
}
