/*
 * Keeps training state for each troop type in a barracks and drives the barracks window, the
 * training effect and the server requests for training. Production records from territory data
 * enter through SetMilitaryProduct and ProductMilitary, which copy them into mUIDataArray via
 * TransportData. Update then advances each timer every frame and removes the training effect when
 * a timer runs out. RequestTrainMilitary checks the player's stock before sending a production
 * RPC, and ProductMilitaryComplete resets the entry, refreshes the bed count and hides the effect.
 * The isStopAnimation flag is rebuilt on each Update and keeps StopAnimation from halting the base
 * animation while any type is training.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;

/// <summary>
/// Training state for one military type; the barracks keeps one entry per type in mUIDataArray.
/// </summary>
public class BuildingBarracksUIData
{
    public Enum_MilitaryType Id;

    public bool isTraining = false;
    /// <summary>
    /// Seconds a training run lasts, copied from the production record; Update forces it to 1 while
    /// the time cheat flag is set.
    /// </summary>
    public float trainMilitaryDuration = 0;
    /// <summary>
    /// Seconds elapsed in the current run; Update adds frame time to it, and TransportData seeds it
    /// from server time, clamped to 0..duration.
    /// </summary>
    public float trainMilitaryTimer;

    /// <summary>
    /// True while no training effect is shown for this entry. It starts true, so the first show
    /// request in AddComponentScript starts the effect and clears it, and repeated per-frame calls
    /// do not restart it.
    /// </summary>
    public bool isTrainingOver = true;

    /// <summary>
    /// Units in the current run; TransportData treats zero or less as not training.
    /// </summary>
    public int trainMilitaryNum = 0;
}

public class BuildingBarracks : BuildingSuper
{
    /// <summary>
    /// Entries are looked up by Id; SetMilitaryProduct adds at most one entry per type.
    /// </summary>
    public List<BuildingBarracksUIData> mUIDataArray = new List<BuildingBarracksUIData>();

    /// <summary>
    /// True when no entry is training; StopAnimation only stops the base animation while this is
    /// true.
    /// </summary>
    private bool isStopAnimation = true;

    public BuildingBarracks()
        : base()
    {
    }

    /// <summary>
    /// Opens the left-anchored barracks window bound to this building, then refreshes its bed
    /// count; the window lookup in UpdateEmptyBed finds the one just created.
    /// </summary>
    public override void ShowGUI()
    {
        UI_Barracks window = UIWindowManager.Singleton.CreateWindow<UI_Barracks>(UIWindowManager.Anchor.Left);
        window.RegisterSelf(this);
        window.ShowDialogWindow();

        UpdateEmptyBed();
    }

    /// <summary>
    /// Barracks report false here, while the BuildingMine override reports true.
    /// </summary>
    public override bool VisterOperate()
    {
        return false;
    }

    /// <summary>
    /// Empty beds for this building's type at its current level, read from game data.
    /// </summary>
    public int GetCurrentBeds()
    {
        return GameData.Instance.GetAllEmptyBedsByBuildingType(GetBuildingType(), GetBuildingLevel());
    }

    /// <summary>
    /// Refreshes the bed display only when a barracks window is open; with no window nothing
    /// happens.
    /// </summary>
    public void UpdateEmptyBed()
    {
        UI_Barracks barracks = UIWindowManager.Singleton.GetUIWindow<UI_Barracks>();
        if (barracks != null)
            barracks.UpdateEmptyBed();
    }

    public override void Update(float elapseSecond)
    {
        base.Update(elapseSecond);

        // Reset every frame so that only entries still training in this pass can keep the
        // animation running.
        isStopAnimation = true;
        for (int i = 0; i < mUIDataArray.Count; i++)
        {
            BuildingBarracksUIData uiData = mUIDataArray[i];

            // Called every frame while training; the isTrainingOver check inside
            // AddComponentScript makes the effect start only once per run.
            if (uiData.isTraining)
                AddComponentScript(true, uiData.Id);

            if (uiData == null) continue;
            if (uiData.isTraining)
            {
                if (GameData.Instance.mBeTimeCheat)
                    uiData.trainMilitaryDuration = 1; //作弊时间
                uiData.trainMilitaryTimer += elapseSecond;
                isStopAnimation = false;
                // Training ends once elapsed time reaches the duration: with a duration of 30 and
                // 0.5-second frames starting from 0, it ends on the 60th frame.
                if (uiData.trainMilitaryTimer >= uiData.trainMilitaryDuration)
                {
                    // Only the flag and the effect change here; trainMilitaryNum keeps its value
                    // until ProductMilitaryComplete sets it to 0.
                    uiData.isTraining = false;

                    if (!uiData.isTrainingOver)
                    {
                        sceneObj.GetComponent<ShowBarrackTrain>().RemoveTrainingFPX();
						sceneObj.GetComponent<ShowBarrackTrain>().m_barrackBuilding = this;
                        uiData.isTrainingOver = true;

                        Debug.Log("____________________1__");
                    }
                }
            }
            else
            {
                // An idle entry whose effect is still shown loses it here. This happens, for
                // example, after TransportData copies a zero count, because that path leaves the
                // effect flag alone.
                if (!uiData.isTrainingOver)
                {
                    sceneObj.GetComponent<ShowBarrackTrain>().RemoveTrainingFPX();
					sceneObj.GetComponent<ShowBarrackTrain>().m_barrackBuilding = this;
                    uiData.isTrainingOver = true;

                    Debug.Log("____________________2__");
                }
            }
        }
    }

    public Protagonist GetPlayerData()
    {
        return GameData.Instance.mProtagonist;
    }

    /// <summary>
    /// Each Check helper tests one requirement against the protagonist's stock, with per-unit costs
    /// multiplied by militaryNum, and shows no message. CheckProductElement runs the same
    /// comparisons with messages.
    /// </summary>
    public bool CheckBuildingLevel(Data_MilitaryType militaryType, int militaryNum)
    {
        return GetBuildingLevel() >= militaryType.ProductBuildingLevel;
    }

    public bool CheckGold(Data_MilitaryType militaryType, int militaryNum)
    {
        return GetPlayerData().GetGold() >= militaryType.GoldCost * militaryNum;
    }

    public bool CheckFood(Data_MilitaryType militaryType, int militaryNum)
    {
        return GetPlayerData().GetFood() >= militaryType.FoodCost * militaryNum;
    }

    public bool CheckWood(Data_MilitaryType militaryType, int militaryNum)
    {
        return GetPlayerData().GetWood() >= militaryType.WoodCost * militaryNum;
    }

    public bool CheckOre(Data_MilitaryType militaryType, int militaryNum)
    {
        return GetPlayerData().GetOre() >= militaryType.OreCost * militaryNum;
    }

    public bool CheckPopulation(Data_MilitaryType militaryType, int militaryNum)
    {
        return GetPlayerData().GetPopulation() >= militaryType.PopulationCost * militaryNum;
    }

    public bool CheckPreciousStone(Data_MilitaryType militaryType, int militaryNum)
    {
        return GetPlayerData().GetPreciousStone() >= militaryType.PreciousStoneCost * militaryNum;
    }

    /// <summary>
    /// Only forwards the event when the open barracks window is showing this building, so another
    /// barracks' window is left untouched.
    /// </summary>
    public void BuildingUpgradeCompleted()
    {

        Debug.Log("BuildingBarracks.BuildingUpgradeCompleted");
        UI_Barracks window = UIWindowManager.Singleton.GetUIWindow<UI_Barracks>();
        if (window != null && window.Building == this)
        {
            window.BuildingUpgradeCompleted();
        }
    }

    //检查建筑物是否可以生产此军队
    public bool CheckProductElement(Data_MilitaryType militaryType, int militaryNum)
    {
        Protagonist player = GameData.GlobalObject.GetComponent<GameData>().mProtagonist;

        // The checks run in a fixed order: level, wood, food, ore, gold, precious stone, then
        // population. The first shortfall shows its message and returns false, so the player sees
        // one message per attempt. Costs are per unit times militaryNum, so a WoodCost of 5 for 10
        // units needs 50 wood.
        if (GetBuildingLevel() < militaryType.ProductBuildingLevel)
        {
            TUI.Msg(GameData.Language["TEXTID_LABEL_LACK_BUILD_LEVEL"]);
            Debug.Log(GameData.Language["TEXTID_LABEL_LACK_BUILD_LEVEL"] + GetBuildingLevel() + "  "+
                militaryType.ProductBuildingLevel);
            return false;
        }

        if (player.GetWood() < militaryType.WoodCost * militaryNum)
        {
            TUI.Msg(GameData.Language["TEXTID_LABEL_LACK_WOOD"]);
            Debug.Log(GameData.Language["TEXTID_LABEL_LACK_WOOD"]);
            return false;
        }

        if (player.GetFood() < militaryType.FoodCost * militaryNum)
        {
            TUI.Msg(GameData.Language["TEXTID_LABEL_LACK_FOOD"]);
            Debug.Log(GameData.Language["TEXTID_LABEL_LACK_FOOD"]);
            return false;
        }
        if (player.GetOre() < militaryType.OreCost * militaryNum)
        {
            TUI.Msg(GameData.Language["TEXTID_LABEL_LACK_ORE"]);
            Debug.Log("TEXTID_LABEL_LACK_ORE");
            return false;
        }

        if (player.GetGold() < militaryType.GoldCost * militaryNum)
        {
            TUI.Msg(GameData.Language["TEXTID_LABEL_LACK_GOLD"]);
            Debug.Log("TEXTID_LABEL_LACK_GOLD");
            return false;
        }
        if (player.GetPreciousStone() < militaryType.PreciousStoneCost * militaryNum)
        {
            TUI.Msg(GameData.Language["TEXTID_LABEL_LACK_STONE"]);
            Debug.Log("TEXTID_LABEL_LACK_STONE");
            return false;
        }
        if (player.GetPopulation() < militaryType.PopulationCost * militaryNum)
        {
            TUI.Msg(GameData.Language["TEXTID_LABEL_LACK_POPULATION"]);
            Debug.Log("TEXTID_LABEL_LACK_POPULATION");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the first entry with this Id, or null when there is none.
    /// </summary>
    private BuildingBarracksUIData GetMilitaryUIData(Enum_MilitaryType militaryID)
    {
        return mUIDataArray.Find(uiData => uiData.Id == militaryID);
    }

    /// <summary>
    /// Copies a server production record into an entry. The timer is the server's elapsed time
    /// minus the record's begin time, clamped to 0..Duration. For example, a begin time of 100, a
    /// server time of 130 and a Duration of 20 give 30, clamped to 20, so the next Update ends the
    /// run. A begin time ahead of server time gives 0.
    /// </summary>
    private void TransportData(BuildingBarracksUIData uiData, Data_MilitaryProduct militaryProduct)
    {
        uiData.Id = militaryProduct.MilitaryType;
        uiData.trainMilitaryNum = militaryProduct.ProductingNumber;
        if (uiData.trainMilitaryNum > 0)
        {
            uiData.isTraining = true;
            // A training entry keeps the building animation from being stopped until the next
            // Update recomputes the flag.
            isStopAnimation = false;
            uiData.trainMilitaryTimer = SafeTime.ServerElapseTime - militaryProduct.floatBeginTime;
            uiData.trainMilitaryDuration = militaryProduct.Duration;
            if (uiData.trainMilitaryTimer < 0)
            {
                uiData.trainMilitaryTimer = 0f;
            }
            else if (uiData.trainMilitaryTimer > uiData.trainMilitaryDuration)
            {
                uiData.trainMilitaryTimer = uiData.trainMilitaryDuration;
            }
        }
        else
        {
            // A count of zero or less marks the entry idle; any effect still shown is removed by
            // the next Update.
            uiData.isTraining = false;
            uiData.trainMilitaryTimer = 0;
            uiData.trainMilitaryDuration = 0;
        }
    }

    /// <summary>
    /// Adds an entry only for a type that is not yet listed; an existing entry is left as it is,
    /// and ProductMilitary refreshes it instead.
    /// </summary>
    public void SetMilitaryProduct(Data_MilitaryProduct militaryProduct)
    {
        BuildingBarracksUIData uiData = GetMilitaryUIData(militaryProduct.MilitaryType);
        if (uiData == null)
        {
            uiData = new BuildingBarracksUIData();
            TransportData(uiData, militaryProduct);
            mUIDataArray.Add(uiData);
            if (uiData.isTraining)
            {
                AddComponentScript(true, uiData.Id);
                isStopAnimation = false;
            }
        }
    }

    /// <summary>
    /// Stock is checked locally, or skipped while the construct cheat flag is set, and an entry for
    /// the type must already exist. Only the server request is sent here; no local training state
    /// changes.
    /// </summary>
    public void RequestTrainMilitary(Enum_MilitaryType militaryTypeID, int militaryNum)
    {
        Data_MilitaryType militaryType = GameData.Instance.FindMilitaryType(militaryTypeID);
        if (militaryType == null)
        {
            return;
        }

        if (GameData.Instance.mBeConstructCheat || CheckProductElement(militaryType, militaryNum))
        {
            BuildingBarracksUIData uiData = GetMilitaryUIData(militaryTypeID);
            if (uiData == null)
            {
                Debug.Log("impossible! militaryTypeID:" + militaryTypeID);
                return;
            }
            Debug.Log("duration time: " + uiData.trainMilitaryDuration + "Pruduct time: " + militaryType.ProductTime);
            GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_ProductMilitary(GetID(), militaryTypeID, militaryNum);
        }
        else
        {
            Debug.Log(" can't produce military, check element failed!");
        }
    }

    

    /// <summary>
    /// Sends the dismiss request for this building; DismissMilitary later refreshes the bed
    /// display.
    /// </summary>
    public void DismissTrainMilitary(Enum_MilitaryType militaryTypeID, int militaryNum)
    {
        GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_DismissMilitary(base.ID, militaryTypeID, militaryNum);
    }

    public void CancelTrainMilitary(Enum_MilitaryType militaryTypeID)
    {
        GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_ProductMilitaryCancel(base.ID, militaryTypeID);
    }

    /// <summary>
    /// Refreshes an existing entry from the territory's production record for this building and
    /// type; nothing changes when either one is missing.
    /// </summary>
    public void ProductMilitary(Enum_MilitaryType militaryType, int nMilitaryNumber)
    {
        BuildingBarracksUIData uiData = mUIDataArray.Find((BuildingBarracksUIData i) => { return i.Id == militaryType;});
        if (uiData != null)
        {
            Data_MilitaryProduct militaryProductData = GameData.GameLogic.CurrentTerritory.FindMilitaryProductInBuilding(base.ID, militaryType);
            if (militaryProductData != null)
            {
                TransportData(uiData, militaryProductData);
            }
        }
    }

    /// <summary>
    /// Shows or hides the training effect on the scene object. The isTrainingOver check makes each
    /// show or hide take effect once. The component is enabled when showing, and its enabled state
    /// is left unchanged when hiding.
    /// </summary>
    public void AddComponentScript(bool IsShow, Enum_MilitaryType militaryType)
    {
        if (sceneObj == null)
        {
            return;
        }

        sceneObj.GetComponent<ShowBarrackTrain>().mIsShow = IsShow;
        if (IsShow)
            sceneObj.GetComponent<ShowBarrackTrain>().enabled = IsShow;

        BuildingBarracksUIData uiData = GetMilitaryUIData(militaryType);

        if (IsShow)
        {
            if (uiData.isTrainingOver)
            {
                sceneObj.GetComponent<ShowBarrackTrain>().ShowTrainingFPX();
                sceneObj.GetComponent<ShowBarrackTrain>().m_barrackBuilding = this;
                uiData.isTrainingOver = false;
            }
        }
        else
        {
            if (!uiData.isTrainingOver)
            {
                sceneObj.GetComponent<ShowBarrackTrain>().RemoveTrainingFPX();
				sceneObj.GetComponent<ShowBarrackTrain>().m_barrackBuilding = this;
                uiData.isTrainingOver = true;
            }
        }
        
    }

    /// <summary>
    /// Clears the entry's training state, refreshes the beds, shows the processed-number popup at
    /// the building centre, then removes the effect.
    /// </summary>
    public void ProductMilitaryComplete(Enum_MilitaryType militaryType, int nProcessedNumber)
    {
        BuildingBarracksUIData uiData = GetMilitaryUIData(militaryType);
        uiData.isTraining = false;
        uiData.trainMilitaryNum = 0;

        UpdateEmptyBed();

        Global_Func.AddProcessedNumber(GetCenterPos(), nProcessedNumber);

        AddComponentScript(false, militaryType);
    }

    public void DismissMilitary(Enum_MilitaryType nMilitaryType, int nMilitaryNumber)
    {
        UpdateEmptyBed();
    }

    /// <summary>
    /// Registers one production slot in the territory for each military type that this building's
    /// type can produce.
    /// </summary>
    public void BuildingConstructed()
    {
        List<Data_MilitaryType> militaryTypeList = GameData.Instance.FindAllMilitaryTypeByBuildingType(mUnion.mData.Type);
        foreach (Data_MilitaryType militaryType in militaryTypeList)
        {
            GameData.GameLogic.CurrentTerritory.AddMilitaryProduction(ID, militaryType.ID);
        }
    }

    /// <summary>
    /// Skipped while any entry was training in the last Update, so the building keeps animating
    /// during training.
    /// </summary>
    public override void StopAnimation()
    {
        if (isStopAnimation)
            base.StopAnimation();
    }

    public override void StartAnimation()
    {
        base.StartAnimation();
    }

    /// <summary>
    /// Destroys the scene object's training component before the base release.
    /// </summary>
    public override void Release()
    {
		sceneObj.GetComponent<ShowBarrackTrain>().Destroy();

        base.Release();
    }
};
