// Stand-in for the game server: one client's territory session, its requests, the RPC_Response replies and the RPC_GS2C_* pushes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

/// <summary>
/// Reads the client's requests (Command = request class name), answers each with an RPC_Response
/// carrying its contextHandle, and pushes the RPC_GS2C_* messages its handlers need. A second
/// timer ends troop training whose end time has passed.
/// </summary>
public partial class GameConnection
{
    private TcpClient mClient;
    private NetworkStream mStream;
    private readonly object mSendLock = new object();
    private Timer mTimer;
    private TerritoryState mState;

    public GameConnection(TcpClient client)
    {
        mClient = client;
        mStream = client.GetStream();
        Register(this, true);
    }

    public void Close()
    {
        if (mTimer != null)
        {
            mTimer.Dispose();
        }
        Register(this, false);
        mClient.Close();
    }

    public void Run()
    {
        mTimer = new Timer(OnTick, null, 1000, 1000);
        try
        {
            while (true)
            {
                byte[] body = GameServer.ReadFrame(mStream);
                if (body == null)
                {
                    break;
                }
                JObject request = GameServer.ParseJson(GameServer.BodyToString(body));
                lock (World.Lock)
                {
                    Dispatch(request);
                }
            }
        }
        catch (Exception e)
        {
            if (!(e is IOException) && !(e is ObjectDisposedException))
            {
                Console.WriteLine("[game] " + e);
            }
        }
        Close();
    }

    /// <summary>
    /// Sends one message: the object with its Command field first.
    /// </summary>
    private void Send(string command, JObject message)
    {
        JObject root = new JObject();
        root["Command"] = command;
        foreach (JProperty p in message.Properties())
        {
            root[p.Name] = p.Value;
        }
        byte[] frame = GameServer.StringToFrame(root.ToString(Newtonsoft.Json.Formatting.None));
        lock (mSendLock)
        {
            try
            {
                mStream.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
            }
        }
    }

    private void Push(string command, string field, JToken value)
    {
        JObject message = new JObject();
        message[field] = value;
        Send(command, message);
    }

    private void Respond(JObject request, int result, string contextString = "")
    {
        JObject response = new JObject();
        response["contextHandle"] = request["contextHandle"] ?? 0;
        response["contextString"] = contextString;
        response["result"] = result;
        Send("RPC_Response", response);
    }

    private static List<JToken> Copies(IEnumerable<JObject> records)
    {
        return records.Select(r => r.DeepClone()).ToList();
    }

    private void Dispatch(JObject q)
    {
        string command = (string)q["Command"];
        if (command == "RPC_C2GS_LoginTerritorySession" || command == "RPC_C2GS_VerifySession")
        {
            Login(q);
            return;
        }
        if (command == "RPC_C2GS_AdjustTime")
        {
            Respond(q, 0);
            JObject time = new JObject();
            time["territoryTime"] = DateTime.UtcNow;
            time["clientTime"] = q["clientTime"];
            Send("RPC_GS2C_AdjustTime", time);
            return;
        }
        if (mState == null)
        {
            // Nothing but the time and the login is served before the login.
            Respond(q, 1);
            return;
        }
        switch (command)
        {
            case "RPC_C2GS_LoginData": Respond(q, 0); Push("RPC_GS2C_LoginData", "player", mState.Player.DeepClone()); break;
            case "RPC_C2GS_CreateBuilding": CreateBuilding(q); break;
            case "RPC_C2GS_BuildingUpgrade": BuildingUpgrade(q); break;
            case "RPC_C2GS_BuildingUpgradeCompleted": Respond(q, 0); CompleteUpgrade((int)q["buildingid"]); break;
            case "RPC_C2GS_BuildingUpgradeCancel": BuildingUpgradeCancel(q); break;
            case "RPC_C2GS_BuildingDemolish": BuildingDemolish(q); break;
            case "RPC_C2GS_BuildingTeleport": BuildingTeleport(q); break;
            // Plain rule: the quick speed-up, which the client offers only within QuickTimeLine seconds
            // of the end, is free.
            case "RPC_C2GS_BuildingQuickSpeedUp": Respond(q, 0); CompleteUpgrade((int)q["buildingId"]); break;
            case "RPC_C2GS_ProductMilitary": ProductMilitary(q); break;
            case "RPC_C2GS_ProductMilitaryComplete": Respond(q, 0); CompleteProduct((int)q["nBuildingID"], (int)q["nMilitaryType"]); break;
            case "RPC_C2GS_ProductMilitaryCancel": ProductMilitaryCancel(q); break;
            case "RPC_C2GS_DismissMilitary": DismissMilitary(q); break;
            case "RPC_C2GS_GetPlayerKnight": Respond(q, 0); Push("RPC_GS2C_LoadPlayerKnightList", "listKnight", new JArray(Copies(mState.Knights))); break;
            case "RPC_C2GS_GetPlayerCandidateKnight": GetCandidateKnight(q); break;
            case "RPC_C2GS_RecruitKnight": RecruitKnight(q); break;
            case "RPC_C2GS_DismissKnight": DismissKnight(q); break;
            case "RPC_C2GS_RenameKnight": RenameKnight(q); break;
            case "RPC_C2GS_ResetKnightMilitary": ResetKnightMilitary(q); break;
            case "RPC_C2GS_DispatchKnight": DispatchKnight(q); break;
            case "RPC_C2GS_RecallKnight": RecallKnight(q); break;
            // Arrivals are settled on the server's clock (UpdateExpeditions).
            case "RPC_C2GS_KnightArrivedTarget": Respond(q, 0); break;
            case "RPC_C2GS_Colonize": Colonize(q); break;
            case "RPC_C2GS_QueryReportDataForScout": QueryReportDataForScout(q); break;
            case "RPC_C2GS_OpenFog": OpenFog(q); break;
            case "RPC_C2GS_BountyModify": BountyModify(q); break;
            case "RPC_C2GS_BountyEvent": BountyEvent(q); break;
            case "RPC_C2GS_Incoming": Incoming(q); break;
            case "RPC_C2GS_KnightReturned": KnightReturned(q); break;
            case "RPC_C2GS_SellResource": Trade(q, true); break;
            case "RPC_C2GS_BuyResource": Trade(q, false); break;
            case "RPC_C2GS_ExchangeNumber": Respond(q, mState.ExchangeNumber); break;
            case "RPC_C2GS_ResetTaxRate": ResetTaxRate(q); break;
            case "RPC_C2GS_RenameFortress": RenameFortress(q); break;
            case "RPC_C2GS_UseItem": UseItem(q); break;
            case "RPC_C2GS_QueryReportTitle": Respond(q, 0); PushReportTitles(); break;
            case "RPC_C2GS_QueryReportData": QueryReportData(q); break;
            case "RPC_C2GS_RemoveReport": RemoveReport(q); break;
            case "RPC_C2GS_QueryReportNewCount": QueryReportNewCount(q); break;
            case "RPC_C2GS_GetMorale": Respond(q, 0); Push("RPC_GS2C_UpdateMorale", "moraleBonus", Morale()); break;
            case "RPC_C2GS_SyncMorale": SyncMorale(q); break;
            case "RPC_C2GS_JsonRequest": JsonRequest(q); break;
            case "RPC_C2GS_SendResourcesToCampaign": SendResourcesToCampaign(q); break;
            case "RPC_C2GS_GetPlayerOutRecord": Respond(q, 0); PushOutRecords(); break;
            case "RPC_C2GS_PullOutPlayer": PullOutPlayer(q); break;
            case "RPC_C2GS_ExecuteMessage": ExecuteMessage(q); break;
            case "RPC_C2GS_UpdatePlayerStatus": UpdatePlayerStatus(q); break;
            case "RPC_C2GS_GetRankVictory": GetRankVictory(q); break;
            case "RPC_C2GS_ClearPlayerAllData":
                // The player's territories start over from the data file at the next login.
                World.States.RemoveAll(st => st.PlayerID == mState.PlayerID);
                mState = null;
                Respond(q, 0);
                break;
            case "RPC_C2GS_Test": Respond(q, 0); break;
            case "RPC_C2GS_SetCheatData": SetCheatData(q); break;
            case "RPC_C2GS_SetCheatTime": SetCheatTime(q); break;
            case "RPC_C2GS_SetCheatConstructBuilding": SetCheatConstructBuilding(q); break;
            case "RPC_C2GS_ClearFog": ClearFog(q); break;
            case "RPC_C2GS_RecalculatePlayerBuildingEffect": if (Cheater(q)) { Respond(q, 0); PushPlayer(); } break;
            case "RPC_C2GS_BoostMorale": BoostMorale(q); break;
            case "RPC_C2GS_StopPraceTreaty": Respond(q, 0); mState.Player["PeacePeriodTime"] = DateTime.UtcNow; PushPlayer(); break;
            case "RPC_C2GS_GetQuestList": Respond(q, 0); PushQuests(); break;
            case "RPC_C2GS_AcceptQuest": AcceptQuest(q); break;
            case "RPC_C2GS_BrowseQuest": BrowseQuest(q); break;
            case "RPC_C2GS_TriggerQuest": TriggerQuest(q); break;
            case "RPC_C2GS_OpenNewQuest": OpenNewQuest(q); break;
            case "RPC_C2GS_CheckQuestFinish": CheckQuestFinish(q); break;
            case "RPC_C2GS_FinishTask": FinishTask(q); break;
            case "RPC_C2GS_PickupReward": PickupReward(q); break;
            case "RPC_C2GS_AddQuestEncounter": AddQuestEncounter(q); break;
            default:
                if (command.StartsWith("RPC_C2GS_AddTask_"))
                {
                    AddTask(q);
                    break;
                }
                // A request this stand-in does not know: an error reply and a log line.
                Console.WriteLine("[game] unknown request " + command);
                Respond(q, -1);
                break;
        }
    }

    /// <summary>
    /// Login or verify with the web session key: the reply, then the session information, the
    /// tables and the whole territory, the first scene, and LoadDataOver last.
    /// </summary>
    private void Login(JObject q)
    {
        int territory = (int)q["territory"];
        int playerID;
        string playerName;
        bool cheater;
        Account owner = null;
        lock (Accounts.Lock)
        {
            Account account = Accounts.FindBySessionKey((string)q["sessionKey"]);
            if (account == null)
            {
                Respond(q, 1);
                return;
            }
            playerID = account.UserID;
            playerName = account.UserName;
            cheater = account.Cheater;
            // Another player's home territory (-UserID): that player's castle, shown to a visitor.
            if (territory < 0 && -territory != playerID)
            {
                owner = Accounts.FindByID(-territory);
                if (owner == null)
                {
                    Respond(q, 1);
                    return;
                }
                playerName = owner.UserName;
            }
        }
        mState = World.GetState(owner != null ? owner.UserID : playerID, playerName, territory);
        mSessionPlayerID = playerID;
        mState.Player["PlayerName"] = playerName;
        JoinCampaign();
        Respond(q, 0);

        JObject information = new JObject();
        // SessionType.ActorSession for the player's own session, ViewSession for a visitor.
        information["sessionType"] = owner != null ? 1 : 2;
        information["sessionID"] = playerID;
        information["securityCode"] = (string)q["sessionKey"];
        information["priviledge"] = cheater ? PRIVILEDGE_CHEAT : 0;
        information["config"] = World.Data["config"].DeepClone();
        Send("RPC_GS2C_SessionInformation", information);

        // Every campaign's start-up rows: the home session's window lists what a join sends.
        JObject metadata = (JObject)World.Data["metadata"].DeepClone();
        Send("RPC_GS2C_MetadataData", metadata);

        Push("RPC_GS2C_LoadTerritory", "territoryData", World.TerritoryData(territory));
        Push("RPC_GS2C_LoginData", "player", mState.Player.DeepClone());
        Push("RPC_GS2C_LoadBuildingList", "listBuilding", new JArray(Copies(mState.Buildings.Concat(OthersWorldBuildings()))));
        Push("RPC_GS2C_LoadBuildingUpgradingList", "listBuildingUpgrading", new JArray(Copies(mState.Upgradings)));
        mState.Military.ForEach(m => World.SetBeds(mState, m));
        Push("RPC_GS2C_LoadMilitary", "listMilitary", new JArray(Copies(mState.Military)));
        Push("RPC_GS2C_LoadMilitaryProduction", "listMilitaryProduct", new JArray(Copies(mState.Products)));
        Push("RPC_GS2C_LoadPlayerKnightList", "listKnight", new JArray(Copies(mState.Knights)));
        Push("RPC_GS2C_LoadPlayerCandidateKnightList", "listCandidateKnight", new JArray(Copies(mState.Candidates)));
        Push("RPC_GS2C_LoadPlayerCandidateKnightRefreshTime", "refreshTime", CandidateRefreshLeft());
        Push("RPC_GS2C_LoadPlayerExpeditionList", "listExpedition", new JArray(Copies(mState.Expeditions.Concat(IncomingAttacks()))));
        PushReportTitles();
        Push("RPC_GS2C_LoadAllPlayerList", "listPlayer", PlayerList(territory));
        Push("RPC_GS2C_LoadAllianceList", "listAlliance", new JArray(World.Alliances.Where(a => a.Territory == territory)
            .Select(a => new JObject(new JProperty("AllianceID", a.ID), new JProperty("AllianceName", a.Name)))));
        PushAlliance();
        Push("RPC_GS2C_UpdateMorale", "moraleBonus", Morale());
        PushFog();
        PushEmbassy();
        Push("RPC_GS2C_DefaultFirstScene", "scene", World.Data["firstScene"]);
        Send("RPC_GS2C_LoadDataOver", new JObject());
    }

    private JArray PlayerList(int territory)
    {
        JArray list = new JArray();
        foreach (TerritoryState state in World.States.Where(s => s.Territory == territory))
        {
            JObject player = new JObject();
            player["PlayerID"] = state.PlayerID;
            player["PlayerName"] = state.Player["PlayerName"];
            player["VictoryPoint"] = state.Player["TerritoryPoint"] ?? 0;
            player["AllianceID"] = state.Player["AllianceID"] ?? 0;
            player["PeacePeriodTime"] = state.Player["PeacePeriodTime"];
            list.Add(player);
        }
        return list;
    }

    /// <summary>
    /// Seconds until the tavern's next refresh (counted from the last refresh).
    /// </summary>
    private int CandidateRefreshLeft()
    {
        int period = (int)World.Data["candidateRefreshSeconds"];
        int passed = (int)(DateTime.UtcNow - mState.CandidateRefreshTime).TotalSeconds;
        return Math.Max(0, period - passed);
    }

    private JObject Morale()
    {
        JObject morale = new JObject();
        morale["Territory"] = mState.Territory;
        morale["PlayerID"] = mState.PlayerID;
        morale["GoldForGetBonus"] = 0;
        morale["Morale"] = (double)(int)mState.Player["Morale"];
        // A temple bonus (BoostMorale) lasts until its end time.
        double left = mState.Player["MoraleBonusEnd"] != null ? ((DateTime)mState.Player["MoraleBonusEnd"] - DateTime.UtcNow).TotalSeconds : 0;
        morale["MoraleBonus"] = left > 0 ? (double)mState.Player["MoraleBonus"] : 0.0;
        morale["MoraleBonusRemainingTime"] = Math.Max(0, left);
        return morale;
    }

    private void PushPlayer()
    {
        Push("RPC_GS2C_UpdatePlayerInfo", "player", mState.Player.DeepClone());
    }

    private JObject FindBuilding(int buildingID)
    {
        return mState.Buildings.FirstOrDefault(b => (int)b["ID"] == buildingID);
    }

    private JObject FindKnight(int knightID)
    {
        return mState.Knights.FirstOrDefault(k => (int)k["ID"] == knightID);
    }

    #region buildings
    /// <summary>
    /// -5 for an occupied tile, -6 without a level-1 row, 1 when resources are short; else the
    /// level-0 building and its construction timer.
    /// </summary>
    private void CreateBuilding(JObject q)
    {
        int type = (int)q["buildingType"];
        int scene = (int)q["scene"];
        int position = (int)q["position"];
        if (mState.Buildings.Any(b => (int)b["Scene"] == scene && (int)b["Position"] == position))
        {
            Respond(q, -5);
            return;
        }
        JObject row = World.LevelUpRow(mState, type, 1);
        if (row == null)
        {
            Respond(q, -6);
            return;
        }
        if (!mState.ConstructCheat && !World.PayCosts(mState, row, 1))
        {
            Respond(q, 1);
            return;
        }
        JObject building = World.NewBuilding(mState, type, scene, position);
        JObject upgrading = StartUpgrading(building, row);
        Respond(q, 0);
        PushPlayer();
        Push("RPC_GS2C_AddBuilding", "building", building.DeepClone());
        JObject military = mState.Military.FirstOrDefault(m => (int)m["BuildingID"] == (int)building["ID"]);
        if (military != null)
        {
            Push("RPC_GS2C_LoadMilitary", "listMilitary", new JArray(Copies(mState.Military)));
        }
        Push("RPC_GS2C_AddBuildingUpgrading", "buildingUpgrading", upgrading.DeepClone());
    }

    private JObject StartUpgrading(JObject building, JObject row)
    {
        JObject upgrading = new JObject();
        upgrading["Territory"] = mState.Territory;
        upgrading["Building"] = building["ID"];
        upgrading["BeginTime"] = DateTime.UtcNow;
        upgrading["Duration"] = mState.TimeCheat ? 3 : row["Duration"];
        upgrading["PreviousStatus"] = building["Status"];
        upgrading["NextStatus"] = row["NextLevelInitialStatus"] ?? 0;
        building["Status"] = 1;
        mState.Upgradings.Add(upgrading);
        return upgrading;
    }

    /// <summary>
    /// 2 when resources are short; else the timer to the next level.
    /// </summary>
    private void BuildingUpgrade(JObject q)
    {
        JObject building = FindBuilding((int)q["buildingid"]);
        if (building == null || mState.Upgradings.Any(u => (int)u["Building"] == (int)building["ID"]))
        {
            Respond(q, 1);
            return;
        }
        JObject row = World.LevelUpRow(mState, (int)building["Type"], (int)building["Level"] + 1);
        if (row == null)
        {
            Respond(q, -6);
            return;
        }
        if (!mState.ConstructCheat && !World.PayCosts(mState, row, 1))
        {
            Respond(q, 2);
            return;
        }
        JObject upgrading = StartUpgrading(building, row);
        Respond(q, 0);
        PushPlayer();
        Push("RPC_GS2C_UpdateBuilding", "building", building.DeepClone());
        Push("RPC_GS2C_AddBuildingUpgrading", "buildingUpgrading", upgrading.DeepClone());
    }

    /// <summary>
    /// Ends a building's timer: one level up, the state the level-up row names, and the
    /// BuildingUpgradeCompleted push. Nothing when it has no timer.
    /// </summary>
    private void CompleteUpgrade(int buildingID)
    {
        JObject upgrading = mState.Upgradings.FirstOrDefault(u => (int)u["Building"] == buildingID);
        JObject building = FindBuilding(buildingID);
        if (upgrading == null || building == null)
        {
            return;
        }
        mState.Upgradings.Remove(upgrading);
        building["Level"] = (int)building["Level"] + 1;
        building["Status"] = upgrading["NextStatus"];
        JObject military = mState.Military.FirstOrDefault(m => (int)m["BuildingID"] == buildingID);
        if (military != null)
        {
            // Its beds follow the new level.
            World.SetBeds(mState, military);
            Push("RPC_GS2C_LoadMilitary", "listMilitary", new JArray(Copies(mState.Military)));
        }
        Push("RPC_GS2C_BuildingUpgradeCompleted", "building", building.DeepClone());
        QuestBuilt(building);
    }

    /// <summary>
    /// Drops the timer; a building still at level 0 goes with it (the client removes both on
    /// result 0). Costs are not given back.
    /// </summary>
    private void BuildingUpgradeCancel(JObject q)
    {
        int buildingID = (int)q["buildingid"];
        JObject upgrading = mState.Upgradings.FirstOrDefault(u => (int)u["Building"] == buildingID);
        JObject building = FindBuilding(buildingID);
        if (upgrading == null || building == null)
        {
            Respond(q, 1);
            return;
        }
        mState.Upgradings.Remove(upgrading);
        if ((int)building["Level"] == 0)
        {
            RemoveBuilding(buildingID);
        }
        else
        {
            building["Status"] = upgrading["PreviousStatus"];
        }
        Respond(q, 0);
    }

    private void RemoveBuilding(int buildingID)
    {
        mState.Buildings.RemoveAll(b => (int)b["ID"] == buildingID);
        mState.Upgradings.RemoveAll(u => (int)u["Building"] == buildingID);
        mState.Military.RemoveAll(m => (int)m["BuildingID"] == buildingID);
        mState.Products.RemoveAll(p => (int)p["Building"] == buildingID);
    }

    private void BuildingDemolish(JObject q)
    {
        int buildingID = (int)q["buildingid"];
        JObject building = FindBuilding(buildingID);
        if (building == null)
        {
            Respond(q, 1);
            return;
        }
        RemoveBuilding(buildingID);
        Respond(q, 0);
        Push("RPC_GS2C_RemoveBuilding", "buildingID", buildingID);
    }

    /// <summary>
    /// Target 0 is the fortress teleport (UI_MineFortressInfo): it uses up a teleport item and the
    /// fortress moves to the first free cell of the data file's fortressPositions (a plain rule);
    /// every session of the territory gets the moved building.
    /// </summary>
    private void BuildingTeleport(JObject q)
    {
        JObject building = FindBuilding((int)q["buildingID"]);
        int scene = (int)q["scene"];
        int position = (int)q["targetPosition"];
        if (building != null && position == 0)
        {
            List<int> taken = World.States.Where(s => s.Territory == mState.Territory)
                .SelectMany(s => s.Buildings).Where(b => (int)b["Scene"] == scene).Select(b => (int)b["Position"]).ToList();
            position = ((JArray)World.Data["fortressPositions"]).Select(p => (int)p).FirstOrDefault(p => !taken.Contains(p));
            if (position == 0)
            {
                Respond(q, 1);
                return;
            }
            if (!TakeItemOfEffect(q, EFFECT_TELEPORT_BUILDING))
            {
                return;
            }
            building["Position"] = position;
            Respond(q, 0);
            foreach (GameConnection session in Sessions(mState.Territory, 0))
            {
                session.Push("RPC_GS2C_UpdateBuilding", "building", building.DeepClone());
            }
            return;
        }
        if (building == null || mState.Buildings.Any(b => (int)b["Scene"] == scene && (int)b["Position"] == position))
        {
            Respond(q, 1);
            return;
        }
        building["Position"] = position;
        building["Scene"] = scene;
        Respond(q, 0);
        Push("RPC_GS2C_UpdateBuilding", "building", building.DeepClone());
    }

    private void RenameFortress(JObject q)
    {
        JObject building = FindBuilding((int)q["buildingID"]);
        if (building == null)
        {
            Respond(q, 1);
            return;
        }
        if (!TakeItemOfEffect(q, EFFECT_RENAME_FORTRESS))
        {
            return;
        }
        building["Name"] = q["newName"];
        Respond(q, 0);
    }
    #endregion

    #region troops
    /// <summary>
    /// 3 when resources are short; else the troops join the building's training batch (its timer
    /// restarts for the whole batch: ProductTime each).
    /// </summary>
    private void ProductMilitary(JObject q)
    {
        int buildingID = (int)q["nBuildingID"];
        int militaryType = (int)q["nMilitaryType"];
        int number = (int)q["nMilitaryNumber"];
        JObject row = World.MilitaryTypeRow(mState, militaryType);
        if (FindBuilding(buildingID) == null || row == null || number <= 0)
        {
            Respond(q, 1);
            return;
        }
        if (!World.PayCosts(mState, row, number))
        {
            Respond(q, 3);
            return;
        }
        JObject product = GetProduct(buildingID, militaryType);
        product["ProductingNumber"] = (int)product["ProductingNumber"] + number;
        product["Number"] = product["ProductingNumber"];
        product["BeginTime"] = DateTime.UtcNow;
        product["Duration"] = (float)((int)row["ProductTime"] * (int)product["ProductingNumber"]);
        Respond(q, 0);
        PushPlayer();
        Push("RPC_GS2C_ProductMilitary", "militaryProduct", product.DeepClone());
    }

    private JObject GetProduct(int buildingID, int militaryType)
    {
        JObject product = mState.Products.FirstOrDefault(p => (int)p["Building"] == buildingID && (int)p["MilitaryType"] == militaryType);
        if (product == null)
        {
            product = new JObject();
            product["Territory"] = mState.Territory;
            product["Building"] = buildingID;
            product["MilitaryType"] = militaryType;
            product["Number"] = 0;
            product["ProductingNumber"] = 0;
            product["BeginTime"] = DateTime.UtcNow;
            product["Duration"] = 0f;
            mState.Products.Add(product);
        }
        return product;
    }

    /// <summary>
    /// Ends a training batch: the troops join the building's garrison, and the
    /// ProductMilitaryComplete push carries both records and the number made.
    /// </summary>
    private void CompleteProduct(int buildingID, int militaryType)
    {
        JObject product = mState.Products.FirstOrDefault(p => (int)p["Building"] == buildingID && (int)p["MilitaryType"] == militaryType);
        string name = World.MilitaryName(militaryType);
        if (product == null || name == null || (int)product["ProductingNumber"] <= 0)
        {
            return;
        }
        int processed = (int)product["ProductingNumber"];
        JObject military = World.GetMilitary(mState, buildingID);
        military[name] = (int)military[name] + processed;
        World.SetBeds(mState, military);
        product["ProductingNumber"] = 0;
        product["Number"] = 0;
        product["Duration"] = 0f;
        JObject message = new JObject();
        message["military"] = military.DeepClone();
        message["militaryProduct"] = product.DeepClone();
        message["processedNumber"] = processed;
        Send("RPC_GS2C_ProductMilitaryComplete", message);
    }

    private void ProductMilitaryCancel(JObject q)
    {
        JObject product = GetProduct((int)q["nBuildingID"], (int)q["nMilitaryType"]);
        product["ProductingNumber"] = 0;
        product["Number"] = 0;
        product["Duration"] = 0f;
        Respond(q, 0);
        Push("RPC_GS2C_UpdateMilitaryProduction", "militaryProduct", product.DeepClone());
    }

    private void DismissMilitary(JObject q)
    {
        int buildingID = (int)q["nBuildingID"];
        int militaryType = (int)q["nMilitaryType"];
        int number = (int)q["nMilitaryNumber"];
        string name = World.MilitaryName(militaryType);
        JObject military = mState.Military.FirstOrDefault(m => (int)m["BuildingID"] == buildingID);
        if (military == null || name == null)
        {
            Respond(q, 1);
            return;
        }
        int dismissed = Math.Min(number, (int)military[name] - (int)military[name + "_Assigned"]);
        military[name] = (int)military[name] - dismissed;
        World.SetBeds(mState, military);
        Respond(q, 0);
        JObject message = new JObject();
        message["military"] = military.DeepClone();
        message["militaryType"] = militaryType;
        message["militaryNumber"] = dismissed;
        Send("RPC_GS2C_DismissMilitary", message);
    }

    /// <summary>
    /// Every second: training batches whose end time has passed are completed (the client does
    /// not ask for it). A visitor's session leaves the castle's timers to the owner's own session.
    /// </summary>
    private void OnTick(object unused)
    {
        lock (World.Lock)
        {
            if (mState == null)
            {
                return;
            }
            DeliverConvoys();
            if (mSessionPlayerID != mState.PlayerID)
            {
                return;
            }
            DateTime now = DateTime.UtcNow;
            foreach (JObject product in mState.Products.ToList())
            {
                if ((int)product["ProductingNumber"] > 0
                    && ((DateTime)product["BeginTime"]).AddSeconds((float)product["Duration"]) <= now)
                {
                    CompleteProduct((int)product["Building"], (int)product["MilitaryType"]);
                }
            }
            UpdateExpeditions(now);
        }
    }
    #endregion

    #region knights
    /// <summary>
    /// Refresh 2 (paid) or an elapsed refresh time gives new candidates; the list and the time
    /// left are pushed either way.
    /// </summary>
    private void GetCandidateKnight(JObject q)
    {
        if ((int)q["refreshStatus"] == 2 || CandidateRefreshLeft() == 0)
        {
            World.RefreshCandidates(mState);
        }
        Respond(q, 0);
        Push("RPC_GS2C_LoadPlayerCandidateKnightList", "listCandidateKnight", new JArray(Copies(mState.Candidates)));
        Push("RPC_GS2C_LoadPlayerCandidateKnightRefreshTime", "refreshTime", CandidateRefreshLeft());
    }

    /// <summary>
    /// The candidate becomes the player's knight under the same id, free; its cost is paid in
    /// gold.
    /// </summary>
    private void RecruitKnight(JObject q)
    {
        int candidateID = (int)q["candidateKnight"];
        int cost = (int)q["cost"];
        JObject knight = mState.Candidates.FirstOrDefault(k => (int)k["ID"] == candidateID);
        if (knight == null)
        {
            Respond(q, 1);
            return;
        }
        if ((int)mState.Player["Gold"] < cost)
        {
            Respond(q, 2);
            return;
        }
        mState.Player["Gold"] = (int)mState.Player["Gold"] - cost;
        mState.Candidates.Remove(knight);
        knight["Master"] = mState.PlayerID;
        // BeQuartered, as the hall and the knight list count a knight at home.
        knight["Status"] = 3;
        mState.Knights.Add(knight);
        Respond(q, 0);
        PushPlayer();
        Push("RPC_GS2C_AddKnight", "knight", knight.DeepClone());
    }

    private void DismissKnight(JObject q)
    {
        int knightID = (int)q["knight"];
        if (FindKnight(knightID) == null)
        {
            Respond(q, 1);
            return;
        }
        mState.Knights.RemoveAll(k => (int)k["ID"] == knightID);
        mState.Expeditions.RemoveAll(e => (int)e["Knight"] == knightID);
        Respond(q, 0);
    }

    private void RenameKnight(JObject q)
    {
        JObject knight = FindKnight((int)q["knightID"]);
        if (knight == null)
        {
            Respond(q, 1);
            return;
        }
        if (!TakeItemOfEffect(q, EFFECT_RENAME_KNIGHT))
        {
            return;
        }
        knight["Name"] = q["knightName"];
        Respond(q, 0);
        Push("RPC_GS2C_UpdateKnightData", "knight", knight.DeepClone());
    }

    /// <summary>
    /// The knight's troop numbers become the asked ones (the client sets them on result 0).
    /// </summary>
    private void ResetKnightMilitary(JObject q)
    {
        JObject knight = FindKnight((int)q["knight"]);
        if (knight == null)
        {
            Respond(q, 1);
            return;
        }
        foreach (string name in World.MilitaryNames)
        {
            knight[name] = q["n" + name] ?? 0;
        }
        Respond(q, 0);
    }

    /// <summary>
    /// The knight sets out: an expedition from the province's town center to the target, lasting its
    /// march time (MarchSeconds).
    /// </summary>
    private void DispatchKnight(JObject q)
    {
        JObject knight = FindKnight((int)q["knight"]);
        if (knight == null)
        {
            Respond(q, 1);
            return;
        }
        mState.Expeditions.RemoveAll(e => (int)e["Knight"] == (int)knight["ID"]);
        JObject expedition = new JObject();
        expedition["Territory"] = mState.Territory;
        expedition["Scene"] = TargetScene((int)q["targetPosition"]);
        expedition["PlayerID"] = mState.PlayerID;
        expedition["Knight"] = knight["ID"];
        expedition["OriginPosition"] = DispatchOrigin((int)expedition["Scene"]);
        expedition["TargetPosition"] = q["targetPosition"];
        expedition["Duration"] = MarchSeconds(knight, (int)q["targetPosition"]);
        expedition["Delay"] = 0f;
        expedition["BeginTime"] = DateTime.UtcNow;
        expedition["SchemaAction"] = SchemaAction((int)expedition["Scene"], (int)q["schemaAction"]);
        expedition["ActionData"] = 0;
        expedition["Status"] = 1;
        foreach (string name in new[] { "Gold", "Wood", "Food", "Ore", "PreciousStone", "Population" })
        {
            expedition[name] = 0;
        }
        mState.Expeditions.Add(expedition);
        knight["Status"] = 4;
        Respond(q, 0);
        Push("RPC_GS2C_LoadExpedition", "expedition", expedition.DeepClone());
        PushToDefender(expedition, (int)expedition["TargetPosition"]);
    }

    private void SetKnightStatus(JObject q, int knightID, int status)
    {
        JObject knight = FindKnight(knightID);
        if (knight == null)
        {
            Respond(q, 1);
            return;
        }
        knight["Status"] = status;
        Respond(q, 0);
        Push("RPC_GS2C_UpdateKnightData", "knight", knight.DeepClone());
    }

    /// <summary>
    /// The knight is home: its expedition ends and it is quartered again. One still on the road by
    /// the server's clock is left to UpdateExpeditions (the client's timer may run ahead).
    /// </summary>
    private void KnightReturned(JObject q)
    {
        int knightID = (int)q["knight"];
        if (mState.Expeditions.Any(e => (int)e["Knight"] == knightID && ((int)e["Status"] == 1 || ((DateTime)e["BeginTime"]).AddSeconds((float)e["Duration"]) > DateTime.UtcNow)))
        {
            Respond(q, 0);
            return;
        }
        JObject knight = FindKnight(knightID);
        mState.Expeditions.RemoveAll(e => (int)e["Knight"] == knightID);
        if (knight != null)
        {
            knight["Status"] = 3;
        }
        Respond(q, 0);
    }
    #endregion

    #region player
    /// <summary>
    /// Sell: the resource goes, gold comes at SellPrice each; buy: the reverse at BuyPrice. The
    /// exchange count grows by the number traded either way.
    /// </summary>
    private void Trade(JObject q, bool sell)
    {
        int resourceType = (int)q["nResourceType"];
        int number = (int)q["nResourceNumber"];
        string name = World.ResourceName(resourceType);
        JObject price = World.Table("listExchangePrice").OfType<JObject>().FirstOrDefault(p => (int)p["ResourceType"] == resourceType);
        if (name == null || price == null || number <= 0)
        {
            Respond(q, 1);
            return;
        }
        if (sell)
        {
            if ((int)mState.Player[name] < number)
            {
                Respond(q, 2);
                return;
            }
            mState.Player[name] = (int)mState.Player[name] - number;
            mState.Player["Gold"] = (int)mState.Player["Gold"] + number * (int)price["SellPrice"];
        }
        else
        {
            int gold = number * (int)price["BuyPrice"];
            if ((int)mState.Player["Gold"] < gold)
            {
                Respond(q, 2);
                return;
            }
            mState.Player["Gold"] = (int)mState.Player["Gold"] - gold;
            mState.Player[name] = (int)mState.Player[name] + number;
        }
        mState.ExchangeNumber += number;
        Respond(q, 0);
        PushPlayer();
    }

    private void ResetTaxRate(JObject q)
    {
        mState.Player["TaxRate"] = q["taxRate"];
        Respond(q, 0);
    }

    private void SyncMorale(JObject q)
    {
        mState.Player["Morale"] = q["Morale"];
        Respond(q, 0);
    }

    /// <summary>
    /// One of the account's items is used up (UpdateItem carries the quantity left) and its effect
    /// applies (data/game.json listItemEffect, by the item's effectid in data/web.json): a
    /// speed-up (type 1, param1 the building) takes its Amount of seconds off the building's timer
    /// (AddBuildingUpgrading carries the new end) and ends it when nothing is left; a resource
    /// pack adds its Amount of its ResourceType; a knight refresh gives new tavern candidates; a
    /// market refresh starts the exchange count over. Result 1 for an item not held, 2 for one not
    /// used so (a rename or teleport item goes with its own request).
    /// </summary>
    private void UseItem(JObject q)
    {
        int itemID = (int)q["itemid"];
        JObject effect = ItemEffect(itemID);
        int type = effect != null ? (int)effect["Type"] : 0;
        bool speedUp = type == EFFECT_TIME_SPEED && (int)q["type"] == 1
            && mState.Upgradings.Any(u => (int)u["Building"] == (int)q["param1"]);
        if (!speedUp && type != EFFECT_RESOURCE && type != EFFECT_REFRESH_KNIGHT && type != EFFECT_REFRESH_MARKET)
        {
            Respond(q, 2);
            return;
        }
        if (!TakeItem(itemID))
        {
            Respond(q, 1);
            return;
        }
        Respond(q, 0);
        switch (type)
        {
            case EFFECT_TIME_SPEED:
                JObject upgrading = mState.Upgradings.First(u => (int)u["Building"] == (int)q["param1"]);
                upgrading["Duration"] = (double)upgrading["Duration"] - (int)effect["Amount"];
                if ((DateTime)upgrading["BeginTime"] + TimeSpan.FromSeconds((double)upgrading["Duration"]) <= DateTime.UtcNow)
                {
                    CompleteUpgrade((int)q["param1"]);
                }
                else
                {
                    Push("RPC_GS2C_AddBuildingUpgrading", "buildingUpgrading", upgrading.DeepClone());
                }
                break;
            case EFFECT_RESOURCE:
                string name = World.ResourceName((int)effect["ResourceType"]);
                mState.Player[name] = (int)mState.Player[name] + (int)effect["Amount"];
                PushPlayer();
                break;
            case EFFECT_REFRESH_KNIGHT:
                World.RefreshCandidates(mState);
                Push("RPC_GS2C_LoadPlayerCandidateKnightList", "listCandidateKnight", new JArray(Copies(mState.Candidates)));
                Push("RPC_GS2C_LoadPlayerCandidateKnightRefreshTime", "refreshTime", CandidateRefreshLeft());
                break;
            case EFFECT_REFRESH_MARKET:
                mState.ExchangeNumber = 0;
                break;
        }
    }

    /// <summary>ItemEffectType values that the stand-in applies.</summary>
    private const int EFFECT_TIME_SPEED = 2;
    private const int EFFECT_RESOURCE = 3;
    private const int EFFECT_REFRESH_KNIGHT = 4;
    private const int EFFECT_REFRESH_MARKET = 5;
    private const int EFFECT_RENAME_KNIGHT = 6;
    private const int EFFECT_RENAME_FORTRESS = 7;
    private const int EFFECT_TELEPORT_BUILDING = 11;

    /// <summary>
    /// The listItemEffect row of a shop item, null when it has none.
    /// </summary>
    private static JObject ItemEffect(int itemID)
    {
        JObject item = WebData.Load().FindItem(itemID);
        int effectID = item != null ? (int)item["effectid"] : 0;
        return World.Table("listItemEffect").OfType<JObject>().FirstOrDefault(e => (int)e["EffectID"] == effectID && effectID != 0);
    }

    /// <summary>
    /// One of the account's items goes and UpdateItem pushes the quantity left; false when it
    /// holds none.
    /// </summary>
    private bool TakeItem(int itemID)
    {
        int left;
        lock (Accounts.Lock)
        {
            Account account = Accounts.FindByID(mSessionPlayerID);
            int quantity;
            if (account == null || !account.Inventory.TryGetValue(itemID, out quantity) || quantity <= 0)
            {
                return false;
            }
            left = quantity - 1;
            if (left > 0)
            {
                account.Inventory[itemID] = left;
            }
            else
            {
                account.Inventory.Remove(itemID);
            }
        }
        JObject item = new JObject();
        item["itemID"] = itemID;
        item["quantity"] = left;
        Send("RPC_GS2C_UpdateItem", item);
        return true;
    }

    /// <summary>
    /// Uses up one held item of that effect type (a rename); else result 2 and false.
    /// </summary>
    private bool TakeItemOfEffect(JObject q, int effectType)
    {
        List<int> held;
        lock (Accounts.Lock)
        {
            Account account = Accounts.FindByID(mSessionPlayerID);
            held = account != null ? account.Inventory.Where(i => i.Value > 0).Select(i => i.Key).ToList() : new List<int>();
        }
        foreach (int itemID in held)
        {
            JObject effect = ItemEffect(itemID);
            if (effect != null && (int)effect["Type"] == effectType && TakeItem(itemID))
            {
                return true;
            }
        }
        Respond(q, 2);
        return false;
    }
    #endregion

    #region reports
    private void PushReportTitles()
    {
        JArray titles = new JArray();
        foreach (JObject report in mState.Reports)
        {
            JObject title = new JObject();
            title["Index"] = report["Index"];
            title["Type"] = report["Type"];
            title["Status"] = report["Status"];
            title["Location"] = report["Location"];
            title["TargetID"] = report["TargetID"];
            title["CreateTime"] = report["CreateTime"];
            titles.Add(title);
        }
        Push("RPC_GS2C_ReportTitle", "listReportTitle", titles);
    }

    /// <summary>
    /// The report's data, and it counts as read from now on.
    /// </summary>
    private void QueryReportData(JObject q)
    {
        long index = (long)q["index"];
        JObject report = mState.Reports.FirstOrDefault(r => (long)r["Index"] == index);
        if (report == null)
        {
            Respond(q, 1);
            return;
        }
        report["Status"] = 2;
        Respond(q, 0);
        JObject data = (JObject)report.DeepClone();
        data.Remove("Status");
        Push("RPC_GS2C_ReportData", "reportData", data);
    }

    private void RemoveReport(JObject q)
    {
        long index = (long)q["index"];
        mState.Reports.RemoveAll(r => (long)r["Index"] == index);
        Respond(q, 0);
    }

    private void QueryReportNewCount(JObject q)
    {
        List<JObject> unread = mState.Reports.Where(r => (int)r["Status"] == 1).ToList();
        Respond(q, 0);
        JObject message = new JObject();
        message["count"] = unread.Count;
        message["index"] = unread.Count > 0 ? unread.Max(r => (long)r["Index"]) : 0L;
        Send("RPC_GS2C_ReportNewCount", message);
    }
    #endregion
}
