using System;
using System.Collections.Generic;
using org.vxwo.csharp.json;
using UnityEngine;

/// <summary>
/// The client's model of one territory (the empire or a browsed campaign map): its buildings,
/// knights, troops, expeditions, players, alliances, reports and fog, and the session that talks
/// to its game server. Message handlers change it through the Add/Update/Remove methods below; the
/// windows read it and ask the rules.
/// </summary>
public class Territory : ITerritoryFogLogic
{
    /// <summary>
    /// One expedition (army march) of the territory.
    /// </summary>
    public class Data_ExpeditionData
    {
        public Data_ExpeditionData(Data_Expedition data)
        {
            Data = data;
        }

        private Data_Expedition mData;

        /// <summary>
        /// Setting it also works out EndTime.
        /// </summary>
        public Data_Expedition Data
        {
            get { return mData; }
            set
            {
                mData = value;
                DateTime arrival = mData.BeginTime.AddSeconds(mData.Duration);
                EndTime = Time.realtimeSinceStartup + (float)(arrival - TerritoryTime.GetServerTime()).TotalSeconds;
            }
        }

        /// <summary>
        /// When the march reaches its target, on the realtimeSinceStartup clock.
        /// </summary>
        public float EndTime { get; private set; }
    }

    public Territory(int id, GameData gameData)
    {
        ID = id;
        mProtagonist = new Protagonist(gameData);
        mProtagonist.mTerritory = this;
    }

    #region data
    public int ID { get; private set; }

    /// <summary>
    /// Set by whoever opens the territory's connection.
    /// </summary>
    public BrowseSession Session { get; set; }

    public Data_Territory TerritoryData { get; set; }

    public Protagonist mProtagonist;

    /// <summary>
    /// Buildings by building ID.
    /// </summary>
    public Dictionary<int, BuildingUnion> mBuildingMap = new Dictionary<int, BuildingUnion>();

    public List<Data_Knight> KnightList = new List<Data_Knight>();

    /// <summary>
    /// Knights the tavern offers for recruiting.
    /// </summary>
    public List<Data_Knight> CandidateKnightList = new List<Data_Knight>();

    public List<Data_Military> MilitaryList = new List<Data_Military>();

    public List<Data_MilitaryProduct> MilitaryProductionList = new List<Data_MilitaryProduct>();

    public List<Data_ExpeditionData> PlayerExpeditionList = new List<Data_ExpeditionData>();

    public List<Data_PlayerSimple> PlayerList = new List<Data_PlayerSimple>();

    public List<Data_Alliance> AllianceList = new List<Data_Alliance>();

    public List<Report.Data_ReportTitle> ReportTitleList = new List<Report.Data_ReportTitle>();

    /// <summary>
    /// Scout reports received for this territory, newest last.
    /// </summary>
    public List<Report.Data_ReportData> ScoutReportList = new List<Report.Data_ReportData>();

    /// <summary>
    /// The player's alliance page and member list, cached for the alliance windows.
    /// </summary>
    public JsonSyn.SyncAllianceResult AllianceData = new JsonSyn.SyncAllianceResult();

    public PvpMapState MapState { get; set; }

    /// <summary>
    /// Campaign start-up resources and troops sent with the metadata.
    /// </summary>
    public List<Data_CampaignInitialize> CampaignInitializeList = new List<Data_CampaignInitialize>();

    /// <summary>
    /// Actions to run once this territory's scene is built (WorldArea runs and clears them).
    /// </summary>
    public List<InitActionData> InitTerritoryActions = new List<InitActionData>();

    /// <summary>
    /// Called once when the player first enters this campaign territory.
    /// </summary>
    public Action FirstJoinTerritory;

    /// <summary>
    /// Fog masks by scene (Enum_Scene value); one byte a grid cell, 0 meaning fogged.
    /// </summary>
    private Dictionary<int, Data_Fog> mFogMap = new Dictionary<int, Data_Fog>();

    public bool mCanCheat;
    public bool mBeConstructCheat;
    public bool mBeTimeCheat;

    /// <summary>
    /// Temple morale bonus: seconds left when received, and when it was received on the
    /// realtimeSinceStartup clock.
    /// </summary>
    public double MoraleBonusRemainingTime;
    public double MoraleBouusBeginTime;

    /// <summary>
    /// Tavern refresh period in seconds and when it started on the realtimeSinceStartup clock.
    /// </summary>
    public int mTavernRefreshTime;
    public float mTavernRefreshBeginTime;

    /// <summary>
    /// Bounty helps the player made with the embassy.
    /// </summary>
    public int nBountyCount;
    #endregion

    #region state
    public bool IsViewerMode
    {
        get { return Session.IsViewerMode; }
    }

    public bool IsPVE
    {
        get { return TerritoryData != null && TerritoryData.TerritoryModel == (int)TerritoryModel.TerritoryModelPVE; }
    }

    public bool IsPVP
    {
        get { return TerritoryData != null && TerritoryData.TerritoryModel == (int)TerritoryModel.TerritoryModelPVP; }
    }

    /// <summary>
    /// Quests run only in the player's own (PVE) territory.
    /// </summary>
    public bool IsQuestUsable
    {
        get { return IsPVE && !IsViewerMode; }
    }

    /// <summary>
    /// Level of the player's town center, which limits what the castle grid allows.
    /// </summary>
    public int mCastleLevel
    {
        get
        {
            Data_Building townCenter = GetMaxLevelBuilding(BuildingType.TownCenter);
            return townCenter == null ? 0 : townCenter.Level;
        }
    }
    #endregion

    #region buildings
    private bool IsMine(Data_Building building)
    {
        return building.Owner == mProtagonist.mID;
    }

    public Data_Building GetBuildingByID(int buildingID)
    {
        BuildingUnion union;
        if (mBuildingMap.TryGetValue(buildingID, out union))
        {
            return union.mData;
        }
        return null;
    }

    public Data_Building GetBuildingByPosition(int position)
    {
        foreach (BuildingUnion union in mBuildingMap.Values)
        {
            if (union.mData.Position == position)
            {
                return union.mData;
            }
        }
        return null;
    }

    /// <summary>
    /// The player's first building of that type, or null.
    /// </summary>
    public Data_Building GetBuildingByType(BuildingType type)
    {
        foreach (BuildingUnion union in mBuildingMap.Values)
        {
            if (union.mData.Type == type && IsMine(union.mData))
            {
                return union.mData;
            }
        }
        return null;
    }

    /// <summary>
    /// The player's buildings of that type.
    /// </summary>
    public List<Data_Building> GetAllBuildingByTypeID(BuildingType type)
    {
        return FindAllBuilding(i => i.Type == type && IsMine(i));
    }

    /// <summary>
    /// The player's highest-level building of that type, or null.
    /// </summary>
    public Data_Building GetMaxLevelBuilding(BuildingType type)
    {
        Data_Building max = null;
        foreach (BuildingUnion union in mBuildingMap.Values)
        {
            Data_Building building = union.mData;
            if (building.Type == type && IsMine(building) && (max == null || building.Level > max.Level))
            {
                max = building;
            }
        }
        return max;
    }

    public BuildingUnion FindBuilding(Predicate<Data_Building> match)
    {
        foreach (BuildingUnion union in mBuildingMap.Values)
        {
            if (match(union.mData))
            {
                return union;
            }
        }
        return null;
    }

    public List<Data_Building> FindAllBuilding(Predicate<Data_Building> match)
    {
        List<Data_Building> list = new List<Data_Building>();
        foreach (BuildingUnion union in mBuildingMap.Values)
        {
            if (match(union.mData))
            {
                list.Add(union.mData);
            }
        }
        return list;
    }

    public int CountBuilding(Predicate<Data_Building> match)
    {
        int count = 0;
        foreach (BuildingUnion union in mBuildingMap.Values)
        {
            if (match(union.mData))
            {
                count++;
            }
        }
        return count;
    }

    public BuildingUpgrading GetBuildingUpgradingByID(int buildingID)
    {
        BuildingUnion union;
        if (mBuildingMap.TryGetValue(buildingID, out union))
        {
            return union.mUpgrading;
        }
        return null;
    }

    /// <summary>
    /// Adds a building, or updates the one with the same ID (its scene object is refreshed).
    /// Returns its union; showing a new one is left to GameLogic.AddBuilding.
    /// </summary>
    public BuildingUnion UpdateBuilding(Data_Building data)
    {
        BuildingUnion union;
        if (mBuildingMap.TryGetValue(data.ID, out union))
        {
            union.UpdateData(data);
        }
        else
        {
            union = new BuildingUnion(data);
            mBuildingMap.Add(data.ID, union);
        }
        return union;
    }

    /// <summary>
    /// Removes the building; when it is shown, its scene object goes too.
    /// </summary>
    public void RemoveBuilding(int buildingID)
    {
        BuildingUnion union;
        if (!mBuildingMap.TryGetValue(buildingID, out union))
        {
            return;
        }
        mBuildingMap.Remove(buildingID);
        if (union.mSurface != null && NewBuildingMgr.Mgr != null)
        {
            NewBuildingMgr.Mgr.RemoveBuilding(buildingID);
        }
    }

    /// <summary>
    /// Starts the upgrade timer of a building; null when the building is unknown.
    /// </summary>
    public BuildingUpgrading AddBuildingUpgrading(Data_BuildingUpgrading data)
    {
        BuildingUnion union;
        if (!mBuildingMap.TryGetValue(data.Building, out union))
        {
            return null;
        }
        return new BuildingUpgrading(union, data);
    }

    public void RemoveBuildingUpgrading(BuildingUpgrading upgrading)
    {
        upgrading.Remove(false);
        if (upgrading.mUnion.mUpgrading == upgrading)
        {
            upgrading.mUnion.SetUpgrading(null);
        }
    }
    #endregion

    #region rules
    /// <summary>
    /// The dependency rows for building (or upgrading to) this level that the player's buildings do
    /// not meet yet; empty when it may be built.
    /// </summary>
    public List<Data_BuildingDependent> CheckBuildingDependent(BuildingType buildingType, int level)
    {
        List<Data_BuildingDependent> unmet = new List<Data_BuildingDependent>();
        foreach (Data_BuildingDependent dependent in GameData.Instance.FindBuildingDependent(buildingType, level, TerritoryData.TerritoryModel))
        {
            Data_Building building = GetMaxLevelBuilding((BuildingType)dependent.DependOnBuildingType);
            if (building == null || building.Level < dependent.DependOnBuildingLevel)
            {
                unmet.Add(dependent);
            }
        }
        return unmet;
    }

    public bool CheckBuildingDependent(BuildingType buildingType, int level, ref string strError)
    {
        List<Data_BuildingDependent> unmet = CheckBuildingDependent(buildingType, level);
        if (unmet.Count == 0)
        {
            return true;
        }
        strError = string.Empty;
        foreach (Data_BuildingDependent dependent in unmet)
        {
            if (strError.Length > 0)
            {
                strError += "\n";
            }
            strError += string.Format("Requires {0} level {1}", Global_Func.GetBuildingName((BuildingType)dependent.DependOnBuildingType), dependent.DependOnBuildingLevel);
        }
        return false;
    }

    /// <summary>
    /// How many buildings of this type the player may have: the largest limit among the number-limit
    /// rows whose building is present at the required level (0 when none is); -1 when the type has
    /// no limit rows.
    /// </summary>
    private int GetBuildingNumberLimit(BuildingType buildingType)
    {
        List<Data_BuildingNumberLimit> limits = GameData.Instance.FindBuildingNumberDependent(buildingType, TerritoryData.TerritoryModel);
        if (limits.Count == 0)
        {
            return -1;
        }
        int max = 0;
        foreach (Data_BuildingNumberLimit limit in limits)
        {
            Data_Building building = GetMaxLevelBuilding((BuildingType)limit.DependOnBuildingType);
            if (building != null && building.Level >= limit.DependOnBuildingLevel && limit.DependentBuildingMaxLimit > max)
            {
                max = limit.DependentBuildingMaxLimit;
            }
        }
        return max;
    }

    /// <summary>
    /// The number-limit rows of this type when the player already has as many as they allow; empty
    /// when one more may be built.
    /// </summary>
    public List<Data_BuildingNumberLimit> CheckBuildingNumberDependent(BuildingType buildingType)
    {
        int limit = GetBuildingNumberLimit(buildingType);
        if (limit < 0 || GetAllBuildingByTypeID(buildingType).Count < limit)
        {
            return new List<Data_BuildingNumberLimit>();
        }
        return GameData.Instance.FindBuildingNumberDependent(buildingType, TerritoryData.TerritoryModel);
    }

    public bool CheckBuildingNumberDependent(BuildingType buildingType, ref string strError)
    {
        if (CheckBuildingNumberDependent(buildingType).Count == 0)
        {
            return true;
        }
        strError = string.Format("{0} limit reached ({1})", Global_Func.GetBuildingName(buildingType), GetBuildingNumberLimit(buildingType));
        return false;
    }

    /// <summary>
    /// Resource collectors built on the province map.
    /// </summary>
    public bool isHarvester(BuildingType buildingType)
    {
        return buildingType == BuildingType.LumberMill
            || buildingType == BuildingType.Mine
            || buildingType == BuildingType.CropField
            || buildingType == BuildingType.PreciousstoneMine;
    }

    private bool IsMyHarvester(Data_Building building)
    {
        return isHarvester(building.Type) && building.Scene == TerritoryMessage.Enum_Scene.Province && IsMine(building);
    }

    public int GetCurrentHarvesterNumber()
    {
        return CountBuilding(IsMyHarvester);
    }

    /// <summary>
    /// Harvesters allowed by the knights hall's level; 0 without a hall.
    /// </summary>
    public int GetMaxHarvesterNumber()
    {
        Data_KnightsHallLimit limit = FindKnightsHallLimit();
        return limit == null ? 0 : limit.HarvestersAllowed;
    }

    /// <summary>
    /// A new harvester needs a free harvester slot; other types always pass.
    /// </summary>
    public bool CheckHarvestersNumber(BuildingType buildingType, ref string strError)
    {
        if (!isHarvester(buildingType))
        {
            return true;
        }
        int max = GetMaxHarvesterNumber();
        if (GetCurrentHarvesterNumber() < max)
        {
            return true;
        }
        strError = string.Format("Harvester limit reached ({0})", max);
        return false;
    }

    /// <summary>
    /// Workers all the player's harvesters need, from the building workers table.
    /// </summary>
    public int GetHarvesterPopRequirement()
    {
        int workers = 0;
        foreach (Data_Building building in FindAllBuilding(IsMyHarvester))
        {
            Data_Building_Workers worker = GameData.Instance.GetBuildingWorker(building.Type, building.Level);
            if (worker != null)
            {
                workers += worker.Workers;
            }
        }
        return workers;
    }

    public int GetCurrentFortressNumber()
    {
        return CountBuilding(i => i.Type == BuildingType.Fortress && IsMine(i));
    }

    /// <summary>
    /// Fortresses allowed by the building number limits; 0 when the table has none.
    /// </summary>
    public int GetMaxFortressNumber()
    {
        int limit = GetBuildingNumberLimit(BuildingType.Fortress);
        return limit < 0 ? 0 : limit;
    }

    /// <summary>
    /// The knights hall limit row for the player's knights hall level, or null without a hall.
    /// </summary>
    public Data_KnightsHallLimit FindKnightsHallLimit()
    {
        Data_Building hall = GetMaxLevelBuilding(BuildingType.KnightsHall);
        if (hall == null)
        {
            return null;
        }
        return GameData.Instance.mKnightsHallLimit.Find(i => i.Level == hall.Level && i.NumericalModel == TerritoryData.TerritoryModel);
    }

    /// <summary>
    /// False while the player's own peace treaty runs.
    /// </summary>
    public bool IsPlayerCanInvasion()
    {
        return mProtagonist.mData.PeacePeriodTime <= TerritoryTime.GetServerTime();
    }

    /// <summary>
    /// True when the building's owner is under a peace treaty.
    /// </summary>
    public bool IsTargetInPeaceTime(Data_Building building)
    {
        Data_PlayerSimple owner = GetPlayerByID(building.Owner);
        return owner != null && owner.PeacePeriodTime > TerritoryTime.GetServerTime();
    }

    /// <summary>
    /// True when the building's owner is in the player's alliance (0 is no alliance).
    /// </summary>
    public bool IsTargetAlliance(Data_Building building)
    {
        Data_PlayerSimple owner = GetPlayerByID(building.Owner);
        return owner != null && owner.AllianceID != 0 && owner.AllianceID == mProtagonist.mData.AllianceID;
    }
    #endregion

    #region military
    public Data_Military GetMilitaryByBuildingID(int buildingID)
    {
        return MilitaryList.Find(i => i.BuildingID == buildingID);
    }

    /// <summary>
    /// Adds a garrison record or replaces the one of the same building and owner.
    /// </summary>
    public void UpdateMilitary(Data_Military military)
    {
        int index = MilitaryList.FindIndex(i => i.BuildingID == military.BuildingID && i.Owner == military.Owner);
        if (index >= 0)
        {
            MilitaryList[index] = military;
        }
        else
        {
            MilitaryList.Add(military);
        }
    }

    public Data_MilitaryProduct FindMilitaryProductInBuilding(int buildingID, Enum_MilitaryType militaryType)
    {
        return MilitaryProductionList.Find(i => i.Building == buildingID && i.MilitaryType == militaryType);
    }

    /// <summary>
    /// The training record of that troop type in that building, created empty when missing. The
    /// barracks keep the object, so updates change it in place.
    /// </summary>
    public Data_MilitaryProduct AddMilitaryProduction(int buildingID, Enum_MilitaryType militaryType)
    {
        Data_MilitaryProduct product = FindMilitaryProductInBuilding(buildingID, militaryType);
        if (product == null)
        {
            product = new Data_MilitaryProduct();
            product.Territory = ID;
            product.Building = buildingID;
            product.MilitaryType = militaryType;
            MilitaryProductionList.Add(product);
        }
        return product;
    }

    /// <summary>
    /// Copies a training batch from the server into the building's record.
    /// </summary>
    public Data_MilitaryProduct UpdateMilitaryProduction(Data_MilitaryProduct data)
    {
        Data_MilitaryProduct product = AddMilitaryProduction(data.Building, data.MilitaryType);
        product.Number = data.Number;
        product.ProductingNumber = data.ProductingNumber;
        product.BeginTime = data.BeginTime;
        product.Duration = data.Duration;
        product.IsCompleteRequestSended = false;
        return product;
    }
    #endregion

    #region knights
    public Data_Knight FindKnight(int knightID)
    {
        return KnightList.Find(i => i.ID == knightID);
    }

    public Data_Knight GetKinghtByID(int knightID)
    {
        return FindKnight(knightID);
    }

    /// <summary>
    /// Adds a knight or copies the data into the known one.
    /// </summary>
    public void UpdateKnight(Data_Knight knight)
    {
        Data_Knight known = FindKnight(knight.ID);
        if (known != null)
        {
            Data_Knight.Copy(known, knight);
        }
        else
        {
            KnightList.Add(knight);
        }
    }

    public void UpdataKnight(int knightID, Enum_KnightStatus status)
    {
        Data_Knight knight = FindKnight(knightID);
        if (knight != null)
        {
            knight.Status = status;
        }
    }

    public void DismissKnight(int knightID)
    {
        KnightList.RemoveAll(i => i.ID == knightID);
    }

    /// <summary>
    /// Moves a tavern candidate into the player's knights, free for orders.
    /// </summary>
    public void RecruitedKnight(int candidateKnightID)
    {
        Data_Knight knight = CandidateKnightList.Find(i => i.ID == candidateKnightID);
        if (knight == null)
        {
            return;
        }
        CandidateKnightList.Remove(knight);
        knight.Master = mProtagonist.mID;
        knight.Status = Enum_KnightStatus.Free;
        UpdateKnight(knight);
    }
    #endregion

    #region expeditions
    public Data_Expedition FindExpedition(int knightID)
    {
        Data_ExpeditionData data = PlayerExpeditionList.Find(i => i.Data.Knight == knightID);
        return data == null ? null : data.Data;
    }

    public Data_Expedition GetExpeditionKinghtByID(int knightID)
    {
        return FindExpedition(knightID);
    }

    /// <summary>
    /// Adds an expedition or replaces the one of the same knight.
    /// </summary>
    public Data_ExpeditionData AddExpedition(Data_Expedition expedition)
    {
        Data_ExpeditionData data = PlayerExpeditionList.Find(i => i.Data.Knight == expedition.Knight);
        if (data != null)
        {
            data.Data = expedition;
        }
        else
        {
            data = new Data_ExpeditionData(expedition);
            PlayerExpeditionList.Add(data);
        }
        return data;
    }

    public void RemoveExpedition(int knightID)
    {
        PlayerExpeditionList.RemoveAll(i => i.Data.Knight == knightID);
    }

    /// <summary>
    /// Removes the expeditions of a scene, handing each to removed first.
    /// </summary>
    public void RemoveExpeditionByScene(int scene, Action<Data_Expedition> removed)
    {
        RemoveExpeditions(i => (int)i.Scene == scene, removed);
    }

    /// <summary>
    /// Removes the expeditions that set out from a position, handing each to removed first.
    /// </summary>
    public void RemoveExpeditionByPosition(int position, Action<Data_Expedition> removed)
    {
        RemoveExpeditions(i => i.OriginPosition == position, removed);
    }

    private void RemoveExpeditions(Predicate<Data_Expedition> match, Action<Data_Expedition> removed)
    {
        List<Data_ExpeditionData> list = PlayerExpeditionList.FindAll(i => match(i.Data));
        foreach (Data_ExpeditionData data in list)
        {
            if (removed != null)
            {
                removed(data.Data);
            }
            PlayerExpeditionList.Remove(data);
        }
    }

    /// <summary>
    /// World position of a map position of the current scene, for troop paths.
    /// </summary>
    public Vector3 GetPosByPosition(int position)
    {
        POSINFO pos = Global_Func.GetGridPosition(position, true);
        return FACESELECT.GetUnGridedLocation(new Vector3(pos.posx, 0f, pos.posz));
    }
    #endregion

    #region players and alliances
    public Data_PlayerSimple GetPlayerByID(int playerID)
    {
        return PlayerList.Find(i => i.PlayerID == playerID);
    }

    /// <summary>
    /// Adds a player or replaces the one with the same ID.
    /// </summary>
    public void UpdatePlayer(Data_PlayerSimple player)
    {
        int index = PlayerList.FindIndex(i => i.PlayerID == player.PlayerID);
        if (index >= 0)
        {
            PlayerList[index] = player;
        }
        else
        {
            PlayerList.Add(player);
        }
    }

    public Data_Alliance GetAllianceByID(int allianceID)
    {
        return AllianceList.Find(i => i.AllianceID == allianceID);
    }

    #endregion

    #region reports
    /// <summary>
    /// Keeps a scout report (type ScoutReport) for the scout look-ups; others are ignored.
    /// </summary>
    public void AddScoutReport(Report.Data_ReportData report)
    {
        if (report.Type != Report.ReportType.ScoutReport)
        {
            return;
        }
        ScoutReportList.RemoveAll(i => i.Index == report.Index);
        ScoutReportList.Add(report);
    }

    /// <summary>
    /// The newest scout report of a map position, with its time; null when there is none.
    /// </summary>
    public Report.Data_ReportScout GetScoutByLocation(int position, out DateTime time)
    {
        return GetScout(i => i.Location == position, out time);
    }

    /// <summary>
    /// The newest scout report of a target building, with its time; null when there is none.
    /// </summary>
    public Report.Data_ReportScout GetScoutByTargetID(int targetID, out DateTime time)
    {
        return GetScout(i => i.TargetID == targetID, out time);
    }

    private Report.Data_ReportScout GetScout(Predicate<Report.Data_ReportData> match, out DateTime time)
    {
        time = DateTime.MinValue;
        Report.Data_ReportData newest = null;
        foreach (Report.Data_ReportData report in ScoutReportList)
        {
            if (match(report) && (newest == null || report.CreateTime >= newest.CreateTime))
            {
                newest = report;
            }
        }
        if (newest == null)
        {
            return null;
        }
        time = newest.CreateTime;
        return JsonTool.Deserialize<Report.Data_ReportScout>(newest.Content);
    }
    #endregion

    #region campaign, morale
    public void OnLoadCampaignInitialize(List<Data_CampaignInitialize> list)
    {
        CampaignInitializeList = list ?? new List<Data_CampaignInitialize>();
    }

    /// <summary>
    /// The campaign start-up row the server sent with this territory's metadata, or null.
    /// </summary>
    public Data_CampaignInitialize FindCampaignInitialize()
    {
        return CampaignInitializeList.Count > 0 ? CampaignInitializeList[0] : null;
    }

    public void UpdateMoraleBonus(Data_MoraleBonus bonus)
    {
        MoraleBonusRemainingTime = bonus.MoraleBonusRemainingTime;
        MoraleBouusBeginTime = Time.realtimeSinceStartup;
    }
    #endregion

    #region fog
    /// <summary>
    /// Map height (cells a column) of a scene, which turns x/z into a position.
    /// </summary>
    private static int GetSceneHeight(int scene)
    {
        GAMESTATE state = GAMESTATE.CASTLE;
        if (scene == (int)TerritoryMessage.Enum_Scene.Province)
        {
            state = GAMESTATE.PROVINCE;
        }
        else if (scene == (int)TerritoryMessage.Enum_Scene.World)
        {
            state = GAMESTATE.WORLD;
        }
        return Global_Func.GetSceneConfig((int)state).mHeight;
    }

    /// <summary>
    /// Sets the whole fog mask of a scene.
    /// </summary>
    public void SetFog(int scene, Data_Fog fog)
    {
        mFogMap[scene] = fog;
    }

    /// <summary>
    /// Applies changed cells of a scene's fog mask.
    /// </summary>
    public void UpdateFog(int scene, List<Data_FogUpdate> updates)
    {
        Data_Fog fog;
        if (!mFogMap.TryGetValue(scene, out fog))
        {
            return;
        }
        foreach (Data_FogUpdate update in updates)
        {
            if (update.Pos >= 0 && update.Pos < fog.Mask.Length)
            {
                fog.Mask[update.Pos] = update.Mask;
            }
        }
    }

    /// <summary>
    /// True while the cell is fogged. Scenes without a fog mask (the castle) have no fog, and the
    /// fog cheat clears it all.
    /// </summary>
    public bool GetGridFogStatus(int scene, int x, int z)
    {
        Data_Fog fog;
        if (GameData.Instance.mFogCheat || !mFogMap.TryGetValue(scene, out fog))
        {
            return false;
        }
        int position = x * GetSceneHeight(scene) + z;
        if (position < 0 || position >= fog.Mask.Length)
        {
            return false;
        }
        return fog.Mask[position] == 0;
    }

    /// <summary>
    /// Opens a fogged cell of a scene and tells the server.
    /// </summary>
    public void OpenFog(int scene, int position)
    {
        Data_Fog fog;
        if (!mFogMap.TryGetValue(scene, out fog) || position < 0 || position >= fog.Mask.Length || fog.Mask[position] != 0)
        {
            return;
        }
        fog.Mask[position] = 1;
        Session.RPC_C2GS_OpenFog(scene, position);
    }

    public void OpenFog(int scene, int x, int z)
    {
        OpenFog(scene, x * GetSceneHeight(scene) + z);
    }
    #endregion

    #region life cycle
    /// <summary>
    /// Called when this territory becomes the one on screen: the loading shown since the login or
    /// the last change of territory ends, and the player's bars show this territory.
    /// </summary>
    public void OnShowWindow(TerritoryMessage.Enum_Scene scene)
    {
        GameData.Loading.EndLoad();
        GameData.GameLogic.updatePlayerUI();
    }

    /// <summary>
    /// Once a second: drives the building upgrade timers.
    /// </summary>
    public void OnUpdate()
    {
        foreach (BuildingUnion union in new List<BuildingUnion>(mBuildingMap.Values))
        {
            if (union.mUpgrading != null)
            {
                union.mUpgrading.Procedure(Session);
            }
        }
    }

    public void ShowNotifyText(string message)
    {
        GameData.Instance.ShowNotifyText(message);
    }

    /// <summary>
    /// Drops everything received from the server.
    /// </summary>
    public void ResetData()
    {
        mBuildingMap.Clear();
        KnightList.Clear();
        CandidateKnightList.Clear();
        MilitaryList.Clear();
        MilitaryProductionList.Clear();
        PlayerExpeditionList.Clear();
        PlayerList.Clear();
        AllianceList.Clear();
        ReportTitleList.Clear();
        ScoutReportList.Clear();
        CampaignInitializeList.Clear();
        InitTerritoryActions.Clear();
        mFogMap.Clear();
        MapState = null;
    }

    /// <summary>
    /// Losing the empire's connection marks the empire data as no longer valid.
    /// </summary>
    public void OnConnectionLost()
    {
        if (TerritoryData != null && TerritoryData.TerritoryModel == (int)TerritoryModel.TerritoryModelPVE && !IsViewerMode)
        {
            GameData.GameLogic.OnEmpireConnectionLost();
        }
    }

    public void OnApplicationQuit()
    {
        ResetData();
        Session.Close();
    }
    #endregion
}
