/*
 * Drives the building window for Barracks, ArcheryRange and Stables. It shows bed usage, the
 * current troop counts, a training row for each military type that building type produces in the
 * current territory model, and the gains from the next upgrade. InternalRegisterSelf lays out the
 * widgets for the building type and fills militaryTypeList. UpdateUIData then builds the title
 * rows, the benefits text and one TrainMilitaryItem per type, and UpdateUI calls UpdateTrainData
 * to set each row's state. Rows report clicks through static delegates, which OnShow points at
 * this window and OnHide clears; they lead to the train dialog, the cancel prompt, or training
 * requests that may be split across several barracks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 兵营
/// </summary>
public class UI_Barracks : UI_FormBase
{
    /// <summary>
    /// Opens the UI_Barracks_Dismiss child window; it is placed on the same bottom row as the
    /// upgrade and demolish buttons.
    /// </summary>
    private UIImageButton btn_dismiss;
    private UISlicedSprite title_bk;
    private Transform title_group;
    private UILabel total_used_beds;
    private UILabel knights_available;
    private UISlicedSprite title_group_bk;
    private UIGrid title_group_table;
    private UILabel lbl_total_used_beds;
    /// <summary>
    /// Holds one row per entry of Building.mUIDataArray, each showing a troop name and the player's
    /// count of that troop.
    /// </summary>
    private UITableItemManager<MilitaryNumberItem> title_military_list = new UITableItemManager<MilitaryNumberItem>();

    private Transform military_group;
    private UISlicedSprite military_group_bk;
    private UIGrid military_group_table;
    /// <summary>
    /// Row i always shows militaryTypeList[i]; UpdateTrainData indexes both lists with the same i,
    /// so Count must be set from militaryTypeList first, as UpdateUIData does.
    /// </summary>
    private UITableItemManager<TrainMilitaryItem> militaryList = new UITableItemManager<TrainMilitaryItem>();
    /// <summary>
    /// Stays null until InternalRegisterSelf runs, so UpdateUIData, UpdateTrainData and
    /// OnTrainAction all need registration to have happened first.
    /// </summary>
    List<Data_MilitaryType> militaryTypeList;

    /// <summary>
    /// 士兵升级后的最大建造数
    /// </summary>
    int nTrainingLimit;
    /// <summary>
    /// Number of beds the next level adds over the current level, shown as "+N" in the benefits
    /// text.
    /// </summary>
    int nTotalBeds;
    /// <summary>
    /// True when the next level yields 0 beds; the benefits area is then cleared instead of listing
    /// gains.
    /// </summary>
    bool isMaxLevel = false;
    /// <summary>
    /// Language key of the military type unlocked at the next building level, or empty when none is
    /// unlocked.
    /// </summary>
    string nextProductMilitaryName = string.Empty;

    /// <summary>
    /// Finds every widget by child name; if a name is missing from the prefab, FindChild returns
    /// null and the following GetComponent call throws.
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();

        CreateBenefits(-180);

        DeleteAfterHideInSmallMemMode = true;

        btn_dismiss = mNGUIPanel.transform.FindChild("btn_dismiss").GetComponent<UIImageButton>();

        //武将列表
        title_bk = mNGUIPanel.transform.FindChild("title_bk").GetComponent<UISlicedSprite>();
        title_group = mNGUIPanel.transform.FindChild("title_group");
        total_used_beds = title_group.transform.FindChild("total_used_beds").GetComponent<UILabel>();
        knights_available = title_group.transform.FindChild("knights_available").GetComponent<UILabel>();
        title_group_bk = title_group.transform.FindChild("title_group_bk").GetComponent<UISlicedSprite>();
        title_group_table = title_group.transform.FindChild("title_group_table").GetComponent<UIGrid>();

        // Binds the title list to the military_item child under the title grid; its rows are
        // addressed by index only after UpdateTitleData sets Count.
        title_military_list.Init(title_group_table.transform.FindChild("military_item"));

        lbl_total_used_beds = title_group.transform.FindChild("lbl_total_used_beds").GetComponent<UILabel>();

        //军队列表
        military_group = mNGUIPanel.transform.FindChild("military_group");
        military_group_bk = military_group.transform.FindChild("military_group_bk").GetComponent<UISlicedSprite>();
        military_group_table = military_group.transform.FindChild("military_group_table").GetComponent<UIGrid>();

        militaryList.Init(military_group_table.transform.FindChild("military"));

        UI_Extensions.MouseClick(btn_dismiss, OnDismiss);
    }

    /// <summary>
    /// The two static delegates are shared by every TrainMilitaryItem, so the window shown most
    /// recently receives the train and cancel clicks.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        TrainMilitaryItem.TrainAction = OnTrainAction;
        TrainMilitaryItem.CancelTrainAction = OnCancelTrainAction;
    }

    /// <summary>
    /// Clearing the delegates turns row clicks into no-ops, because the click handlers in
    /// TrainMilitaryItem check for null before invoking them.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        TrainMilitaryItem.TrainAction = null;
        TrainMilitaryItem.CancelTrainAction = null;
    }

    /// <summary>
    /// Hands the building's DismissTrainMilitary to the dismiss window as its callback, along with
    /// the same type list the training rows use.
    /// </summary>
    private void OnDismiss(object sender, UIMouseClick.ClickArgs args)
    {
        var wnd = UIWindowManager.Singleton.CreateWindow<UI_Barracks_Dismiss>();
        wnd.DismissAction = Building.DismissTrainMilitary;
        wnd.ShowAsChildWindow(false, this);
        wnd.MilitaryTypeList = militaryTypeList;
    }

    public void UpdateEmptyBed()
    {
    }

    public void BuildingUpgradeCompleted()
    {
    }

    /// <summary>
    /// Uses fixed layouts for each building type. Stables gets a window 100 units taller, 640
    /// instead of 540; its title, title group and close button move up 50, and the bottom buttons
    /// move down 50 (-235 to -285). Any other building type keeps the prefab layout.
    /// </summary>
    protected override void InternalRegisterSelf(BuildingSuper bp)
    {
        windows_bk.transform.localPosition = Vector2.zero;

        switch (bp.GetBuildingType())
        {
            case BuildingType.ArcheryRange:
            case BuildingType.Barracks:
                windows_bk.transform.localScale = new Vector3(500, 540, 1);
                title.transform.localPosition = new Vector3(0, 250);
                title_bk.transform.localPosition = title.transform.localPosition;

                title_group.transform.localPosition = new Vector3(0, 180, 0);
                title_group_bk.transform.localScale = new Vector3(460, 80, 0);
                title_group_bk.transform.localPosition = Vector3.zero;

                military_group.transform.localPosition = new Vector3(0, 20, 0);
                military_group_bk.transform.localPosition = new Vector3(0, 25, 0);
                military_group_bk.transform.localScale = new Vector3(460, 170, 1);
                military_group_table.transform.localPosition = new Vector3(-135, 35, 0);

                upgradeBenefits.upgrade_benefits.transform.localPosition = new Vector3(0, -130, 0);
                close.transform.localPosition = new Vector3(235, 255, 0);
                btn_upgrade.transform.localPosition = new Vector3(-150, -235, 0);
                btn_demolish.transform.localPosition = new Vector3(0, -235, 0);
                btn_dismiss.transform.localPosition = new Vector3(150, -235, 0);
                break;
            case BuildingType.Stables:
                windows_bk.transform.localScale = new Vector3(500, 640, 1);
                title.transform.localPosition = new Vector3(0, 300);
                title_bk.transform.localPosition = title.transform.localPosition;

                title_group.transform.localPosition = new Vector3(0, 230, 0);
                title_group_bk.transform.localScale = new Vector3(460, 100, 1);
                title_group_bk.transform.localPosition = new Vector3(0, -10, 0);

                military_group.transform.localPosition = new Vector3(0, 30, 0);
                military_group_bk.transform.localPosition = new Vector3(0, 5, 0);
                military_group_bk.transform.localScale = new Vector3(460, 250, 1);
                military_group_table.transform.localPosition = new Vector3(-135, 50, 0);

                upgradeBenefits.upgrade_benefits.transform.localPosition = new Vector3(0, -180, 0);
                
                close.transform.localPosition = new Vector3(235, 305, 0);
                btn_upgrade.transform.localPosition = new Vector3(-150, -285, 0);
                btn_demolish.transform.localPosition = new Vector3(0, -285, 0);
                btn_dismiss.transform.localPosition = new Vector3(150, -285, 0);
                break;
            default:
                break;
        }

        ClearSavePosition();
        base.InternalRegisterSelf(bp);

        // The filter keeps types produced by this building type whose NumericalModel matches the
        // current territory. It reads the building field, so it runs after the base call.
        militaryTypeList = GameData.Instance.mMilitaryTypeList.FindAll(i => i.ProductBuildingType == building.GetBuildingType() && i.NumericalModel == GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel);
    }

    /// <summary>
    /// This is a direct cast, so it throws InvalidCastException if the registered building is not a
    /// BuildingBarracks.
    /// </summary>
    public BuildingBarracks Building
    {
        get { return (BuildingBarracks)building; }
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        UpdateTitleData();

        UpdateUpgradeBenefits();

        // Setting a row's MilitaryType hides both of its panels, so the UpdateUI call below is
        // what makes the train or progress panel visible again.
        militaryList.Count = militaryTypeList.Count;
        for (int i = 0; i < militaryTypeList.Count; i++)
        {
            militaryList[i].MilitaryType = militaryTypeList[i];
        }
        military_group_table.Reposition();

        //update data
        UpdateUI();
        ResetWidget();
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    protected override void UpdateUI()
    {
        UI_Extensions.Enable(btn_demolish, true);
        base.UpdateUI();

        bool findTraining = UpdateTrainData();
        if (findTraining)
        {
            UI_Extensions.Enable(btn_upgrade, false);
            UI_Extensions.Enable(btn_demolish, false);
        }

        if (building == null)
            return;

        if (building.mUnion.BeUpgrading())
        {
            return;
        }
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();
        UpdateLanguageUpgradeBenefits();
    }

    /// <summary>
    /// Blocks demolition while anything is in progress. UpdateTrainData returns true in that case,
    /// and the call also refreshes the rows. It also blocks the last building of this type in the
    /// current scene while it still holds troops. For example, a single barracks with 30 swordsmen
    /// hides itself and shows a message that reopens the window when dismissed, while one of two
    /// barracks goes on to the base demolish.
    /// </summary>
    protected override void OnDemolish(object sender, UIMouseClick.ClickArgs args)
    {
        List<Data_Building> buildings = new List<Data_Building>();
        buildings = GameData.GameLogic.CurrentTerritory.FindAllBuilding(
            i => i.Type
                == this.building.mUnion.mData.Type 
                && i.Scene == GameData.GameLogic.CurrentScene);
        
        int num = 0;
        for (int i = 0; i < Building.mUIDataArray.Count; i++)
        { 
            // Adds up the player's troop counts for every type listed in this building's UI data;
            // any positive total counts as still holding troops.
            num += GameData.Instance.mProtagonist.mMilitary.GetMilitaryNumber(Building.mUIDataArray[i].Id);
        }

        if (this.UpdateTrainData())
        {
            return;
        }

        if (buildings.Count == 1 && num > 0)
        {
            HideWindow();
            UI_MessageBox.ShowWindow(400, 
                GameData.Language["TEXTID_LABEL_Demolish_TheLastBarrack"],
                () => { ShowWindow(); });
            return;
        }

        base.OnDemolish(sender, args);
    }

    /// <summary>
    /// 更新标题
    /// </summary>
    private void UpdateTitleData()
    {
        switch (Building.GetBuildingType())
        {
            case BuildingType.Barracks:
                //更新剑卒总维护人数
                if (GameData.Instance.mProtagonist.mMilitary.SwordsmenUsedBedNumber <= GameData.Instance.mProtagonist.mMilitary.SwordsmenBedNumber)
                {
                    total_used_beds.text = string.Format("{0:N0}/{1:N0}", 
                        GameData.Instance.mProtagonist.mMilitary.SwordsmenUsedBedNumber,
                        GameData.Instance.mProtagonist.mMilitary.SwordsmenBedNumber);
                }
                else
                {
                    total_used_beds.text = string.Format("[e92d2d]{0:N0}[-]/{1:N0}", 
                        GameData.Instance.mProtagonist.mMilitary.SwordsmenUsedBedNumber, 
                        GameData.Instance.mProtagonist.mMilitary.SwordsmenBedNumber);
                }
                
                break;
            case BuildingType.ArcheryRange:
                //更新弓弩总维护人数
                if (GameData.Instance.mProtagonist.mMilitary.ArchersUsedBedNumber <= GameData.Instance.mProtagonist.mMilitary.ArchersBedNumber)
                {
                    total_used_beds.text = string.Format("{0:N0}/{1:N0}",
                        GameData.Instance.mProtagonist.mMilitary.ArchersUsedBedNumber,
                        GameData.Instance.mProtagonist.mMilitary.ArchersBedNumber);
                }
                else
                {
                    total_used_beds.text = string.Format("[e92d2d]{0:N0}[-]/{1:N0}",
                        GameData.Instance.mProtagonist.mMilitary.ArchersUsedBedNumber,
                        GameData.Instance.mProtagonist.mMilitary.ArchersBedNumber);
                }
                break;
            case BuildingType.Stables:
                //更新骑兵总维护人数
                if (GameData.Instance.mProtagonist.mMilitary.CavalryUsedBedNumber <= GameData.Instance.mProtagonist.mMilitary.CavalryBedNumber)
                {
                    total_used_beds.text = string.Format("{0:N0}/{1:N0}",
                        GameData.Instance.mProtagonist.mMilitary.CavalryUsedBedNumber,
                        GameData.Instance.mProtagonist.mMilitary.CavalryBedNumber);
                }
                else
                {
                    total_used_beds.text = string.Format("[e92d2d]{0:N0}[-]/{1:N0}",
                        GameData.Instance.mProtagonist.mMilitary.CavalryUsedBedNumber,
                        GameData.Instance.mProtagonist.mMilitary.CavalryBedNumber);
                }
                break;
            default:
                break;
        }
        
        // Resizes the title list to the UI data entries; each name comes from the language table
        // with a colon appended.
        title_military_list.Count = Building.mUIDataArray.Count;
        for(int i = 0; i < Building.mUIDataArray.Count;i++)
        {
            Data_MilitaryType data = GameData.Instance.FindMilitaryType(Building.mUIDataArray[i].Id);
            title_military_list[i].Name = GameData.Language[data.Name] + ":";
            title_military_list[i].Number = Global_Func.FormatNumber(GameData.Instance.mProtagonist.mMilitary.GetMilitaryNumber(Building.mUIDataArray[i].Id));
        }
        title_group_table.Reposition();
    }

    /// <summary>
    /// Returns true when the building is upgrading or any UI data entry is training. Each row then
    /// gets its state: ReachTrainCondition when the building level is at least the type's
    /// ProductBuildingLevel, its matching UI data entry (null if none), and a train button enabled
    /// only when the level is reached and nothing is in progress. For example, a level 3 building
    /// with a type that needs level 5 shows the condition panel and a disabled button.
    /// </summary>
    private bool UpdateTrainData()
    {
        bool findTraining = building.mUnion.BeUpgrading();
        if(!findTraining)
            findTraining = Building.mUIDataArray.Exists(e => e.isTraining);

        for (int i = 0; i < militaryTypeList.Count; ++i)
        {
            // Must be set before TrainMilitary, because that setter calls ShowProcess, which reads
            // ReachTrainCondition to choose between the passable and impassable panels.
            militaryList[i].ReachTrainCondition = militaryTypeList[i].ProductBuildingLevel <= building.GetBuildingLevel();
            militaryList[i].TrainMilitary = Building.mUIDataArray.Find(e => e.Id == militaryTypeList[i].ID);
            militaryList[i].EnableTrainButton = !findTraining && !(militaryTypeList[i].ProductBuildingLevel > building.GetBuildingLevel());
        }

        return findTraining;
    }

    /// <summary>
    /// Ignores the click while any troop is training. Otherwise it opens the train dialog for the
    /// clicked type, and the dialog reports its choice back through RequestTrainMilitary.
    /// </summary>
    private void OnTrainAction(Enum_MilitaryType type)
    {
        if(Building.mUIDataArray.Exists(e=>e.isTraining))
        {
            return;
        }

        var wnd = UIWindowManager.Singleton.CreateWindow<UI_Barracks_Train>();
        wnd.MilitaryType = militaryTypeList.Find(e => e.ID == type);
        wnd.BuildingSuper = building;
        wnd.TrainAction = RequestTrainMilitary;
        wnd.BuildingName = building.GetDisplayName();
        wnd.ShowAsChildWindow(false, this);
    }

    /// <summary>
    /// With useAll, the amount is split over the barracks returned by FindCanTrainBarracks using
    /// integer division. Every other barracks gets an equal share, and this building gets what
    /// remains. For example, 100 troops over a list holding this building and two others gives diff
    /// 33, so the others get 33 each and this one gets 34.
    /// </summary>
    private void RequestTrainMilitary(Enum_MilitaryType type, int value, bool useAll)
    {
        Data_MilitaryType m = GameData.Instance.FindMilitaryType(type);

        if (useAll && m != null)
        {
            var bb = UIConditionManager.FindCanTrainBarracks(m,this.building);
            int remain = value;
            int diff = remain / bb.Count;
            foreach (BuildingBarracks b in bb)
            {
                // Skips this building here so that the remainder, rounding included, is requested
                // from it once after the loop.
                if (b == building)
                    continue;

                remain -= diff;
                b.RequestTrainMilitary(type, diff);
            }
            Building.RequestTrainMilitary(type, remain);
        }
        else
        {
            Building.RequestTrainMilitary(type, value);
        }
    }

    /// <summary>
    /// Logs a warning and does nothing when the row is not training. Otherwise it asks for
    /// confirmation, and only the confirm callback cancels the training by id.
    /// </summary>
    private void OnCancelTrainAction(BuildingBarracksUIData uiData)
    {

        if (!uiData.isTraining)
        {
            Debug.LogWarning(string.Format("{0} is Not Train", uiData.Id));
            return;
        }

        UI_MessageBox2.ShowWindow("Cancel Train",string.Empty, o => Building.CancelTrainMilitary(uiData.Id));
    }

    /// <summary>
    /// Rebuilds the benefits text from the stored fields only, which lets UpdateLanguage refresh
    /// the wording without recomputing bed numbers. A second line naming the unlocked troop is
    /// added only when nextProductMilitaryName is set.
    /// </summary>
    private void UpdateLanguageUpgradeBenefits()
    {
        if (isMaxLevel)
        {
            SetBenefits();
            return;
        }

        string s1 = string.Format("+{0:N0} {1:N0}",
            nTotalBeds,
            GameData.Language["TEXTID_LABEL_Barrack_BedsToTotal"]);

        if(string.IsNullOrEmpty(nextProductMilitaryName))
        {
            SetBenefits(s1);
        }
        else
        {
            string s2 = GameData.Language["TEXTID_LABEL_Allows"] + " " + GameData.Language[nextProductMilitaryName];
            SetBenefits(s1, s2);
        }       
    }

    /// <summary>
    /// Compares the empty-bed totals at the current level and the next one. For example, 500 now
    /// and 800 next gives nTotalBeds 300, and 0 next marks the maximum level. It then looks up the
    /// type whose ProductBuildingLevel equals the next level in this territory's model.
    /// </summary>
    private void UpdateUpgradeBenefits()
    {
        int nCurrentNumerical = GameData.Instance.GetAllEmptyBedsByBuildingType(
            Building.GetBuildingType(),
            Building.GetBuildingLevel());
        int nNextNumerical = GameData.Instance.GetAllEmptyBedsByBuildingType(
            Building.GetBuildingType(),
            Building.GetBuildingLevel() + 1);

        isMaxLevel = nNextNumerical == 0;

        nTotalBeds = nNextNumerical - nCurrentNumerical;

        //兵营的训练上限是床位最大数
        nTrainingLimit = nNextNumerical - nCurrentNumerical;

        Data_MilitaryType m1 = GameData.Instance.mMilitaryTypeList.Find(
            x => x.ProductBuildingType == Building.GetBuildingType()
                && x.ProductBuildingLevel == Building.GetBuildingLevel() + 1
            && x.NumericalModel == GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel);
        if (m1 != null)
        {
            nextProductMilitaryName = m1.Name;
        }
        else
        {
            nextProductMilitaryName = string.Empty;
        }

        UpdateLanguageUpgradeBenefits();
        // Keeps btn_dismiss on the same row as btn_demolish, copying only the demolish button's Y
        // at the time of this call.
        btn_dismiss.transform.LocalPositionY(btn_demolish.transform.localPosition.y);
    }

    /// <summary>
    /// Title-row widget; its two properties only write label text and have no getters.
    /// </summary>
    private class MilitaryNumberItem:UITableItem
    {
        UILabel military_name;
        UILabel military_num;

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            military_name = transform.FindChild("military_name").GetComponent<UILabel>();         
            military_num = transform.FindChild("military_num").GetComponent<UILabel>();
        }

        public string Name
        {
            set 
            {
                military_name.text = value;
            }
        }

        public string Number 
        {
            set 
            {
                military_num.text = value;
            }
        }
    }

    /// <summary>
    /// Row for one military type with two panels. military_train holds either the passable part
    /// (description, counter icons, train button) or the impassable part (level requirement).
    /// military_process shows count, remaining time, progress and a cancel button while training.
    /// ShowProcess keeps exactly one of the two panels active.
    /// </summary>
    private class TrainMilitaryItem:UITableItem
    {
        /// <summary>
        /// Matches the two bonus icon children, bonus1 and bonus2, that OnCreate fetches.
        /// </summary>
        private const int MaxBonusCount = 2;

        Transform military_train;
        UILabel lbl_bonus_against;
        UISprite[] bonus = new UISprite[MaxBonusCount];
        UISprite pic;
        UILabel desc;
        UILabel lbl_desc;
        UIImageButton btn_train;
        Transform military_process;
        Transform passable;
        Transform impassable;
        UISprite pic_big;
        UILabel military_process_info;
        UISlider slider;
        UILabel process_label;
        Transform time;
        UILabel time_num;
        UISprite time_type;
        UIImageButton train_cancel;
        bool mFitCondition = false;
        Data_MilitaryType militaryType;
        int bonusCount;

        /// <summary>
        /// Read only by ShowProcess, and only at the moment the train panel becomes active.
        /// </summary>
        public bool ReachTrainCondition;

        BuildingBarracksUIData uiData;

        /// <summary>
        /// Static, so all rows of every window share them; the owning window assigns them in
        /// OnShow.
        /// </summary>
        public static Action<Enum_MilitaryType> TrainAction;
        public static Action<BuildingBarracksUIData> CancelTrainAction;

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);

            military_train = transform.FindChild("military_train");
            pic = military_train.transform.FindChild("pic").GetComponent<UISprite>();
            passable = military_train.FindChild("passable");
            desc = passable.transform.FindChild("desc").GetComponent<UILabel>();
            lbl_bonus_against = passable.transform.FindChild("lbl_bonus_against").GetComponent<UILabel>();
            bonus[0] = passable.transform.FindChild("bonus1").GetComponent<UISprite>();
            bonus[1] = passable.transform.FindChild("bonus2").GetComponent<UISprite>();
            btn_train = passable.transform.FindChild("btn_train").GetComponent<UIImageButton>();
            impassable = military_train.FindChild("impassable");
            lbl_desc = impassable.transform.FindChild("lbl_desc").GetComponent<UILabel>();

            //正在训练中
            military_process = transform.FindChild("military_process");
            military_process_info = military_process.transform.FindChild("military_process_info").GetComponent<UILabel>();
            pic_big = military_process.transform.FindChild("pic_big").GetComponent<UISprite>();
            time = military_process.transform.FindChild("time");
            time_num = time.transform.FindChild("time_num").GetComponent<UILabel>();
            time_type = time.transform.FindChild("time_type").GetComponent<UISprite>();
            train_cancel = military_process.transform.FindChild("train_cancel").GetComponent<UIImageButton>();
            pic_big = military_process.transform.FindChild("pic_big").GetComponent<UISprite>();
            slider = military_process.transform.FindChild("slider").GetComponent<UISlider>();
            process_label = slider.transform.Find("process_label").GetComponent<UILabel>();

            // The handlers read militaryType and uiData when clicked, so they always act on the
            // most recently assigned values.
            UI_Extensions.MouseClick(btn_train, (o, e) => { if (TrainAction != null)TrainAction(militaryType.ID); });
            UI_Extensions.MouseClick(train_cancel, (o, e) => { if (CancelTrainAction != null)CancelTrainAction(uiData);});            
        }

        /// <summary>
        /// Sets icons, the description (key "Barracks_Military_" plus the type name) and the level
        /// requirement text. Then it fills up to MaxBonusCount counter icons. When no bonus data
        /// exists, it returns before bonusCount and the panel visibility are touched.
        /// </summary>
        public Data_MilitaryType MilitaryType
        {
            set 
            {
                militaryType = value;

                pic_big.spriteName = Global_Func.GetMilitaryBigSpriteName(value.ID);
                pic.spriteName = Global_Func.GetMilitarySpriteName(value.ID);

                desc.text = GameData.Language["Barracks_Military_" + value.Name];
                lbl_desc.text = string.Format(GameData.Language["TEXTID_LABEL_Barrack_TrainCondition"], 
                    militaryType.ProductBuildingLevel,
                    militaryType.ProductBuildingType);

                Data_MilitaryBonus bonusData = GameData.Instance.GetMilitaryBonus(value.ID);
                if (bonusData == null)
                {
                    return;
                }

                int n = 0;
                // Unknown types are skipped without using a slot. For example, bonus ids [A,
                // unknown, B, C] put A in slot 0 and B in slot 1, and the loop stops at C because
                // n has reached 2.
                foreach (var s in bonusData.MilitaryBonus)
                {
                    Enum_MilitaryType t = (Enum_MilitaryType)s;
                    if (n >= MaxBonusCount)
                        break;

                    Data_MilitaryType m = GameData.Instance.FindMilitaryType(t);
                    if (m == null)
                        continue;

                    bonus[n].spriteName = Global_Func.GetMilitarySpriteName(m.ID);
                    bonus[n].gameObject.SetActiveRecursively(true);
                    ++n;
                }

                // ShowProcess uses this count to hide the slots from bonusCount up to
                // MaxBonusCount.
                bonusCount = n;

                // Hiding both panels puts the row in a known state, so the next ShowProcess(false)
                // sees the train panel inactive and rebuilds its passable/impassable parts.
                this.military_process.gameObject.SetActiveRecursively(false);
                this.military_train.gameObject.SetActiveRecursively(false);
            }
        }

        /// <summary>
        /// Sets the process panel to show and the train panel to the opposite. The
        /// passable/impassable choice and the unused bonus slots are refreshed only when the train
        /// panel switches from inactive to active, so a ReachTrainCondition change on an already
        /// visible train panel is not applied until the panel is hidden again.
        /// </summary>
        private void ShowProcess(bool show)
        {
            if (this.military_process.gameObject.active != show)
            {
                this.military_process.gameObject.SetActiveRecursively(show);     
            }

            if (this.military_train.gameObject.active == show)
            {
                this.military_train.gameObject.SetActiveRecursively(!show); 

                if (this.military_train.gameObject.active)
                {
                    impassable.gameObject.SetActiveRecursively(!ReachTrainCondition);
                    passable.gameObject.SetActiveRecursively(ReachTrainCondition);

                    for (int i = bonusCount;i<MaxBonusCount;++i)
                    {
                        bonus[i].gameObject.SetActiveRecursively(false);
                    }
                }
            }

            if (military_process.gameObject.active)
            {
                military_process.Alpha(1);
            }

            if (military_train.gameObject.active)
            {
                military_train.Alpha(1);
            }
        }
        
        /// <summary>
        /// Enabling or disabling the button is done through UI_Extensions.Enable; there is no
        /// getter.
        /// </summary>
        public bool EnableTrainButton
        {
            set { UI_Extensions.Enable(btn_train, value); }
        }

        /// <summary>
        /// Assigning a value, including null, immediately redraws the row through
        /// UpdateTrainMilitary.
        /// </summary>
        public BuildingBarracksUIData TrainMilitary
        {
            get { return uiData; }
            set 
            {
                uiData = value;
                UpdateTrainMilitary();
            }
        }

        /// <summary>
        /// Null data shows the train panel. Training data shows the progress panel with the count,
        /// the remaining time and a fraction.
        /// </summary>
        private void UpdateTrainMilitary()
        {
            if (uiData == null)
            {
                ShowProcess(false);
                return;
            }

            ShowProcess(uiData.isTraining);
            Data_MilitaryType m = GameData.Instance.FindMilitaryType(uiData.Id);
            if (uiData.isTraining)
            {
                military_process_info.text = string.Format("[c9c575]{0}[-][cbfafa]{1:N0}", 
                    GameData.Language["TEXTID_LABEL_Barrack_Train"] + ":  ",
                    uiData.trainMilitaryNum);
                                                       
                int remainTime = (int)(uiData.trainMilitaryDuration - uiData.trainMilitaryTimer);
                // Splits the remaining seconds into hours, minutes and seconds; for example, 3725
                // becomes "01:02:05".
                time_num.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainTime/3600, remainTime%3600/60,remainTime%60);

                // Treats a zero duration as no progress. For example, timer 30 of duration 120
                // gives 0.25 and the label "25%", while 5% would read "05%" because of D2.
                float value = uiData.trainMilitaryDuration != 0 ? uiData.trainMilitaryTimer / uiData.trainMilitaryDuration : 0;
                slider.sliderValue = value;
                process_label.text = string.Format("{0:D2}%", (int)(value * 100));
            }
        }
    }
}
