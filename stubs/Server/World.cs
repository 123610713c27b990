// Stand-in for the game server: the tables and the starting territory read from data/game.json, and each player's territory state kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

/// <summary>
/// One player's state in one territory. The records are kept in the wire shape of the client's
/// Data_* classes (same member names), so they are sent as they stand.
/// </summary>
public class TerritoryState
{
    public int PlayerID;
    public int Territory;
    /// <summary>Data_Player.</summary>
    public JObject Player;
    /// <summary>Data_Building, one per building.</summary>
    public List<JObject> Buildings = new List<JObject>();
    /// <summary>Data_BuildingUpgrading, one per building under construction or upgrade.</summary>
    public List<JObject> Upgradings = new List<JObject>();
    /// <summary>Data_Military, one per building that houses troops.</summary>
    public List<JObject> Military = new List<JObject>();
    /// <summary>Data_MilitaryProduct, one per building and troop type trained.</summary>
    public List<JObject> Products = new List<JObject>();
    /// <summary>Data_Knight of the player's knights.</summary>
    public List<JObject> Knights = new List<JObject>();
    /// <summary>Data_Knight of the tavern's candidates.</summary>
    public List<JObject> Candidates = new List<JObject>();
    /// <summary>Data_Expedition, one per knight on the road.</summary>
    public List<JObject> Expeditions = new List<JObject>();
    /// <summary>Data_ReportData plus its Status (ReportStatus).</summary>
    public List<JObject> Reports = new List<JObject>();
    /// <summary>Fog masks by scene: one byte a cell (x * height + z), 0 while fogged.</summary>
    public Dictionary<int, byte[]> Fogs = new Dictionary<int, byte[]>();
    public int ExchangeNumber;
    public DateTime CandidateRefreshTime;

    /// <summary>
    /// The server's one ID counter (buildings, knights), shared by every state so that no two
    /// players' records take one ID.
    /// </summary>
    public int NextID
    {
        get { return mNextID; }
        set { mNextID = value; }
    }

    private static int mNextID = 1;
    public long NextReportIndex = 1;
    /// <summary>The cheat window's switches: upgrades last 3 seconds; building costs nothing.</summary>
    public bool TimeCheat;
    public bool ConstructCheat;
    /// <summary>Data_Quest of the player's open quests (nameKey, state, isBrowsed, taskRecordList).</summary>
    public List<JObject> Quests = new List<JObject>();
    public List<string> FinishedQuests = new List<string>();
    /// <summary>"questKey,triggerKey" of the triggers met.</summary>
    public List<string> QuestTriggers = new List<string>();
}

/// <summary>
/// An alliance of one territory, as the JSON API (AllianceList, FormAlliance, ...) reads it.
/// </summary>
public class AllianceState
{
    public class Member
    {
        public int PlayerID;
        public int Title;
        public int Donation;
        public DateTime JoinTime;
    }

    public class Applicant
    {
        public int PlayerID;
        public DateTime ApplyTime;
    }

    public int ID;
    public int Territory;
    public string Name = string.Empty;
    public string Moto = string.Empty;
    public int Level = 1;
    public int Pool;
    public List<Member> Members = new List<Member>();
    public List<Applicant> Applicants = new List<Applicant>();
}

/// <summary>
/// The game server's data file and every territory state. Lock guards all of it: each connection
/// runs on its own thread.
/// </summary>
public static class World
{
    public const int TitleMember = 0;
    public const int TitleLord = 2;

    public static readonly object Lock = new object();

    private static JObject mData;
    private static List<TerritoryState> mStates = new List<TerritoryState>();
    private static List<AllianceState> mAlliances = new List<AllianceState>();
    private static int mNextAllianceID = 1;

    /// <summary>
    /// The end of each ended campaign by territory, as RPC_GS2C_SendRank's map state holds it
    /// (WinPlayerID, WinAllianceID, WinTime): recorded by the battle that ends it (ScoreWin).
    /// </summary>
    public static readonly Dictionary<int, JObject> Ends = new Dictionary<int, JObject>();

    /// <summary>
    /// When the server started (ServerHost.Start): the one start of every campaign, which the web
    /// service's territory list and the game server's StartTime and BeginTime send.
    /// </summary>
    public static DateTime Started;

    /// <summary>
    /// The parsed data/game.json (read once, beside the program).
    /// </summary>
    public static JObject Data
    {
        get
        {
            if (mData == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, "data", "game.json");
                mData = JObject.Parse(File.ReadAllText(path));
            }
            return mData;
        }
    }

    public static List<TerritoryState> States
    {
        get { return mStates; }
    }

    public static List<AllianceState> Alliances
    {
        get { return mAlliances; }
    }

    /// <summary>
    /// The metadata table of that name (a list of Data_* rows).
    /// </summary>
    public static JArray Table(string name)
    {
        return (JArray)Data["metadata"][name] ?? new JArray();
    }

    /// <summary>
    /// Data_Territory for a territory id: the "territories" entry with that ID, else the
    /// "defaultTerritory" entry (the player's own empire).
    /// </summary>
    public static JObject TerritoryData(int territory)
    {
        JObject entry = ((JArray)Data["territories"]).OfType<JObject>().FirstOrDefault(t => (int)t["ID"] == territory);
        JObject result = (JObject)(entry ?? Data["defaultTerritory"]).DeepClone();
        result["ID"] = territory;
        result["StartTime"] = Started;
        return result;
    }

    /// <summary>
    /// The state of that player in that territory; on the first call it is made from the "start"
    /// section of the data file.
    /// </summary>
    public static TerritoryState GetState(int playerID, string playerName, int territory)
    {
        TerritoryState state = mStates.FirstOrDefault(s => s.PlayerID == playerID && s.Territory == territory);
        if (state != null)
        {
            return state;
        }
        state = new TerritoryState();
        state.PlayerID = playerID;
        state.Territory = territory;
        JObject start = (JObject)Data["start"];

        state.Player = (JObject)start["player"].DeepClone();
        state.Player["Territory"] = territory;
        state.Player["PlayerID"] = playerID;
        state.Player["PlayerName"] = playerName;
        state.Player["BalanceDate"] = DateTime.UtcNow;
        state.Player["LastStarvedTime"] = DateTime.UtcNow;
        state.Player["PeacePeriodTime"] = DateTime.UtcNow;
        if (((JArray)Data["territories"]).Any(t => (int)t["ID"] == territory))
        {
            // A campaign starts empty: what the player has there comes from the home territory.
            foreach (string name in new[] { "Gold", "Wood", "Food", "Ore", "PreciousStone", "Population" })
            {
                state.Player[name] = 0;
            }
            mStates.Add(state);
            return state;
        }

        foreach (JObject b in (JArray)start["buildings"])
        {
            JObject building = NewBuilding(state, (int)b["Type"], (int)b["Scene"], (int)b["Position"]);
            building["Level"] = b["Level"];
            building["Status"] = 0;
            if (b["Name"] != null)
            {
                building["Name"] = b["Name"];
            }
        }
        foreach (JObject k in (JArray)start["knights"])
        {
            state.Knights.Add(NewKnight(state, k));
        }
        foreach (JObject m in (JArray)start["military"])
        {
            JObject building = state.Buildings.FirstOrDefault(b => (int)b["Type"] == (int)m["BuildingType"]);
            if (building != null)
            {
                JObject military = GetMilitary(state, (int)building["ID"]);
                foreach (JProperty p in m.Properties().Where(p => p.Name != "BuildingType"))
                {
                    military[p.Name] = p.Value;
                }
            }
        }
        RefreshCandidates(state);
        foreach (JObject r in (JArray)start["reports"])
        {
            JObject report = (JObject)r.DeepClone();
            report["Index"] = state.NextReportIndex++;
            report["Status"] = 1;
            report["CreateTime"] = DateTime.UtcNow;
            if (report["Content"] != null && report["Content"].Type != JTokenType.String)
            {
                report["Content"] = report["Content"].ToString(Newtonsoft.Json.Formatting.None);
            }
            state.Reports.Add(report);
        }
        mStates.Add(state);
        return state;
    }

    /// <summary>
    /// A new Data_Building at level 0 in the LevelUp state, added to the state.
    /// </summary>
    public static JObject NewBuilding(TerritoryState state, int type, int scene, int position)
    {
        JObject typeRow = Table("listBuildingType").OfType<JObject>().FirstOrDefault(t => (int)t["ID"] == type);
        JObject building = new JObject();
        building["ID"] = state.NextID++;
        building["Territory"] = state.Territory;
        building["Owner"] = state.PlayerID;
        building["Type"] = type;
        building["Level"] = 0;
        building["Name"] = typeRow != null ? (string)typeRow["Name"] : string.Empty;
        building["Scene"] = scene;
        building["Position"] = position;
        building["Status"] = 1;
        building["Orientation"] = 0f;
        building["Bounty"] = 0;
        building["BountyCount"] = 0;
        building["BountyPlayer"] = string.Empty;
        building["EncounterRewardID"] = 0;
        state.Buildings.Add(building);
        if (Table("listMilitaryType").Any(m => (int)m["ProductBuildingType"] == type))
        {
            GetMilitary(state, (int)building["ID"]);
        }
        return building;
    }

    /// <summary>
    /// The Data_Military of a building, made empty when missing.
    /// </summary>
    public static JObject GetMilitary(TerritoryState state, int buildingID)
    {
        JObject military = state.Military.FirstOrDefault(m => (int)m["BuildingID"] == buildingID);
        if (military == null)
        {
            military = new JObject();
            military["Territory"] = state.Territory;
            military["Owner"] = state.PlayerID;
            military["BuildingID"] = buildingID;
            foreach (string name in new[] { "BedNumber", "UsedBedNumber", "SwordsmenBedNumber", "SwordsmenUsedBedNumber",
                "ArchersBedNumber", "ArchersUsedBedNumber", "CavalryBedNumber", "CavalryUsedBedNumber" })
            {
                military[name] = 0;
            }
            foreach (string name in MilitaryNames)
            {
                military[name] = 0;
                military[name + "_Assigned"] = 0;
            }
            state.Military.Add(military);
        }
        return military;
    }

    /// <summary>
    /// The beds of a Data_Military from the tables: its building's listBuildingEffectMilitary row
    /// at the building's level. Plain rule: the building's beds are one pool for every troop type
    /// it houses, so each bed number (swordsmen, archers, cavalry) is that pool and each used bed
    /// number counts all of its troops.
    /// </summary>
    public static void SetBeds(TerritoryState state, JObject military)
    {
        JObject building = state.Buildings.FirstOrDefault(b => (int)b["ID"] == (int)military["BuildingID"]);
        int model = (int)TerritoryData(state.Territory)["TerritoryModel"];
        JObject row = building == null ? null : Table("listBuildingEffectMilitary").OfType<JObject>().FirstOrDefault(r =>
            (int)r["NumericalModel"] == model && (int)r["BuildingType"] == (int)building["Type"] && (int)r["BuildingLevel"] == (int)building["Level"]);
        int beds = row != null ? (int)row["BedNumber"] : 0;
        int used = MilitaryNames.Sum(name => (int)military[name]);
        foreach (string prefix in new[] { "", "Swordsmen", "Archers", "Cavalry" })
        {
            military[prefix + "BedNumber"] = beds;
            military[prefix + "UsedBedNumber"] = used;
        }
    }

    /// <summary>
    /// Troop member names by Enum_MilitaryType value (1 Swordsmen ... 8 Barbarians).
    /// </summary>
    public static readonly string[] MilitaryNames = { "Swordsmen", "Halbert", "Archers", "Crossbow", "Cavalry", "Knights", "Cannons", "Barbarians" };

    public static string MilitaryName(int militaryType)
    {
        return militaryType >= 1 && militaryType <= MilitaryNames.Length ? MilitaryNames[militaryType - 1] : null;
    }

    /// <summary>
    /// Resource member names of Data_Player by Enum_ResourceType value (1 Wood ... 6 Population).
    /// </summary>
    public static string ResourceName(int resourceType)
    {
        switch (resourceType)
        {
            case 1: return "Wood";
            case 2: return "Food";
            case 3: return "Ore";
            case 4: return "Gold";
            case 5: return "PreciousStone";
            case 6: return "Population";
        }
        return null;
    }

    /// <summary>
    /// A knight made from a template of the data file, with a fresh id.
    /// </summary>
    public static JObject NewKnight(TerritoryState state, JObject template)
    {
        JObject knight = new JObject();
        knight["Territory"] = state.Territory;
        knight["ID"] = state.NextID++;
        knight["Master"] = state.PlayerID;
        knight["Name"] = string.Empty;
        knight["Level"] = 1;
        knight["Experience"] = 0;
        knight["Upkeep"] = 0f;
        knight["Loyalty"] = 100;
        knight["Status"] = 3;
        knight["CommandPoint"] = 0;
        knight["Medal"] = 0;
        knight["QuarteredPosition"] = 0;
        knight["QuarteredScene"] = 2;
        foreach (string name in MilitaryNames)
        {
            knight[name] = 0;
        }
        knight["Portrait"] = 1;
        // Enum_Scene.None: at home in the player's own land (the knights hall of a territory of
        // type 1 lists those); a campaign's knights belong to its world scene.
        knight["BelongScene"] = 0;
        knight["OriginalKnightID"] = 0;
        // 0: the territory's own knight (the client lists only those in castle and province).
        knight["OriginalTerritory"] = 0;
        knight["Pay"] = 0;
        knight["Speed"] = 1.0;
        foreach (JProperty p in template.Properties())
        {
            knight[p.Name] = p.Value.DeepClone();
        }
        knight["OriginalKnightID"] = knight["ID"];
        return knight;
    }

    /// <summary>
    /// Replaces the tavern's candidates with fresh copies of the data file's candidate knights
    /// (Master 0, status Candidate) and restarts the refresh clock.
    /// </summary>
    public static void RefreshCandidates(TerritoryState state)
    {
        state.Candidates.Clear();
        foreach (JObject k in (JArray)Data["start"]["candidateKnights"])
        {
            JObject knight = NewKnight(state, k);
            knight["Master"] = 0;
            knight["Status"] = 2;
            state.Candidates.Add(knight);
        }
        state.CandidateRefreshTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Subtracts the costs of a table row (FoodCost, WoodCost, ... times count) from the player's
    /// resources; false, and nothing subtracted, when any resource is short.
    /// </summary>
    public static bool PayCosts(TerritoryState state, JObject row, int count)
    {
        string[] names = { "Food", "Wood", "Ore", "Gold", "PreciousStone" };
        foreach (string name in names)
        {
            int cost = row[name + "Cost"] != null ? (int)row[name + "Cost"] * count : 0;
            if ((int)state.Player[name] < cost)
            {
                return false;
            }
        }
        foreach (string name in names)
        {
            int cost = row[name + "Cost"] != null ? (int)row[name + "Cost"] * count : 0;
            state.Player[name] = (int)state.Player[name] - cost;
        }
        return true;
    }

    public static JObject LevelUpRow(TerritoryState state, int buildingType, int level)
    {
        int model = (int)TerritoryData(state.Territory)["TerritoryModel"];
        return Table("listBuildingLevelUp").OfType<JObject>().FirstOrDefault(r =>
            (int)r["BuildingType"] == buildingType && (int)r["Level"] == level && (int)r["NumericalModel"] == model);
    }

    public static JObject MilitaryTypeRow(TerritoryState state, int militaryType)
    {
        int model = (int)TerritoryData(state.Territory)["TerritoryModel"];
        return Table("listMilitaryType").OfType<JObject>().FirstOrDefault(r =>
            (int)r["ID"] == militaryType && (int)r["NumericalModel"] == model);
    }

    public static AllianceState FindAlliance(int allianceID)
    {
        return mAlliances.FirstOrDefault(a => a.ID == allianceID);
    }

    public static AllianceState NewAlliance(int territory, string name, string moto)
    {
        AllianceState alliance = new AllianceState();
        alliance.ID = mNextAllianceID++;
        alliance.Territory = territory;
        alliance.Name = name ?? string.Empty;
        alliance.Moto = moto ?? string.Empty;
        mAlliances.Add(alliance);
        return alliance;
    }

    /// <summary>
    /// The "allianceLevels" row of that level (Level, MemberMax, UpgradeGold).
    /// </summary>
    public static JObject AllianceLevel(int level)
    {
        return ((JArray)Data["allianceLevels"]).OfType<JObject>().FirstOrDefault(l => (int)l["Level"] == level);
    }
}
