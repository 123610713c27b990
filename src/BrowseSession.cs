/*
 * Client-side session for one territory that turns gameplay actions into outgoing request
 * messages. Most public methods fill one message object from their arguments and hand it to the
 * inherited Request call, with no checks on the values. When the connection comes up, OnConnected
 * requests the server time and posts a StatusHandler message, whose handler then calls
 * LoginTerritorySession on a first connect or VerifySession on a reconnect. OnGameStart reacts to
 * the game starting on this territory, and NotifyConnectionLost passes a disconnect on to the
 * owning Territory. SyncMorale is the one sender that uses other territories' sessions rather than
 * this one.
 */
using System;
using SessionMessage;
using TerritoryMessage;
using ZalviTix;

/// <summary>
/// Binds a ClientSession to one Territory, whose ID is the identity that the login and verify
/// requests carry.
/// </summary>
public class BrowseSession : ClientSession
{
    public BrowseSession(GameData gamedata, Territory territory) : base(gamedata)
    {
        Territory = territory;
    }
    /// <summary>
    /// Publicly settable. LoginTerritorySession, VerifySession, OnGameStart and
    /// NotifyConnectionLost all dereference it, so it must be non-null before any of them run.
    /// </summary>
    public Territory Territory { get; set; }


    /// <summary>
    /// Sends an AdjustTime request stamped with the client's clock at send time; any reply is
    /// handled outside this class.
    /// </summary>
    public void RPC_C2GS_GetServerTime()
    {
        RPC_C2GS_AdjustTime rpc = new RPC_C2GS_AdjustTime();
        // UTC rather than local time, so the stamp does not depend on the device's time zone.
        rpc.clientTime = DateTime.UtcNow;
        this.Request(rpc);
    }

    /// <summary>
    /// The login data request carries no fields.
    /// </summary>
    public void RPC_C2GS_GetLoginData()
    {
        RPC_C2GS_LoginData rpc = new RPC_C2GS_LoginData();
        this.Request(rpc);
    }

    /// <summary>
    /// Walks every browsed territory except those whose session is this one. For each, one
    /// SyncMorale request goes out on that territory's session, and that territory's protagonist
    /// morale is written locally without waiting for a reply. With no other territories, nothing is sent.
    /// </summary>
    public void RPC_C2GS_SyncMorale(int morale)
    {
        foreach (Territory territory in GameData.GameLogic.BrowseTerritory)
        {
            if (this == territory.Session)
                continue;

            RPC_C2GS_SyncMorale rpc = new RPC_C2GS_SyncMorale();
            rpc.Morale = morale;
            territory.Session.Request(rpc);
            territory.mProtagonist.mData.Morale = morale;
        }
    }

    /// <summary>
    /// Asks for a building of typeID in the given scene. The position is a single int index, not a
    /// coordinate pair.
    /// </summary>
    public void RPC_C2GS_CreateBuilding(int typeID, int scene, int position)
    {
        RPC_C2GS_CreateBuilding rpc = new RPC_C2GS_CreateBuilding();
        rpc.buildingType = typeID;
        rpc.scene = scene;
        rpc.position = position;
        this.Request(rpc);
    }

    public void RPC_C2GS_ProductMilitaryCancel(int building, Enum_MilitaryType militaryType)
    {
        RPC_C2GS_ProductMilitaryCancel rpc = new RPC_C2GS_ProductMilitaryCancel();
        rpc.nBuildingID = building;
        // The message field is an int, so the enum's numeric value is what goes over the wire;
        // renumbering Enum_MilitaryType would change what the server receives.
        rpc.nMilitaryType = (int)militaryType;
        this.Request(rpc);
    }

    public void RPC_C2GS_ProductMilitaryComplete(int building, Enum_MilitaryType militaryType)
    {
        RPC_C2GS_ProductMilitaryComplete rpc = new RPC_C2GS_ProductMilitaryComplete();
        rpc.nBuildingID = building;
        rpc.nMilitaryType = (int)militaryType;
        this.Request(rpc);
    }

    /// <summary>
    /// Dismiss and ProductMilitary carry a unit count in addition to the building and type; Cancel
    /// and Complete do not.
    /// </summary>
    public void RPC_C2GS_DismissMilitary(int building, Enum_MilitaryType militaryType, int militaryNum)
    {
        RPC_C2GS_DismissMilitary rpc = new RPC_C2GS_DismissMilitary();
        rpc.nBuildingID = building;
        rpc.nMilitaryType = (int)militaryType;
        rpc.nMilitaryNumber = militaryNum;
        this.Request(rpc);
    }

    public void RPC_C2GS_ProductMilitary(int building, Enum_MilitaryType militaryType, int militaryNum)
    {
        RPC_C2GS_ProductMilitary rpc = new RPC_C2GS_ProductMilitary();
        rpc.nBuildingID = building;
        rpc.nMilitaryType = (int)militaryType;
        rpc.nMilitaryNumber = militaryNum;
        this.Request(rpc);
    }

    /// <summary>
    /// Demolish, upgrade and upgrade-cancel carry only the building id.
    /// </summary>
    public void RPC_C2GS_BuildingDemolish(int building)
    {
        RPC_C2GS_BuildingDemolish rpc = new RPC_C2GS_BuildingDemolish();
        rpc.buildingid = building;
        this.Request(rpc);
    }

    public void RPC_C2GS_BuildingUpgrade(int building)
    {
        RPC_C2GS_BuildingUpgrade rpc = new RPC_C2GS_BuildingUpgrade();
        rpc.buildingid = building;
        this.Request(rpc);
    }

    public void RPC_C2GS_BuildingUpgradeCancel(int building)
    {
        RPC_C2GS_BuildingUpgradeCancel rpc = new RPC_C2GS_BuildingUpgradeCancel();
        rpc.buildingid = building;
        this.Request(rpc);
    }

    /// <summary>
    /// Reports the level the client considers the building to have reached, alongside its id.
    /// </summary>
    public void RPC_C2GS_BuildingUpgradeCompleted(int building, int level)
    {
        RPC_C2GS_BuildingUpgradeCompleted rpc = new RPC_C2GS_BuildingUpgradeCompleted();
        rpc.buildingid = building;
        rpc.level = level;
        this.Request(rpc);
    }

    /// <summary>
    /// 购买建筑的升级加速
    /// </summary>
    public void RPC_C2GS_BuildingUpgradeSpeedUp(int building)
    {
        // The speed-up goes through the generic Pay request rather than a building message: type
        // holds a fixed pay code and param1 the building id.
        RPC_C2GS_Pay pay = new RPC_C2GS_Pay();
        pay.type = 10000001;//建筑快速升级ID
        pay.param1 = building;
        this.Request(pay);
    }

    /// <summary>
    /// An arrival report carries the scene; the return report below carries only the knight and
    /// target position.
    /// </summary>
    public void RPC_C2GS_KnightArrivedTarget(int knight, int targetPosition, int scene)
    {
        RPC_C2GS_KnightArrivedTarget rpc = new RPC_C2GS_KnightArrivedTarget();
        rpc.knight = knight;
        rpc.targetPosition = targetPosition;
        rpc.scene = scene;
        this.Request(rpc);
    }

    public void RPC_C2GS_KnightReturned(int knight, int targetPosition)
    {
        RPC_C2GS_KnightReturned rpc = new RPC_C2GS_KnightReturned();
        rpc.knight = knight;
        rpc.targetPosition = targetPosition;
        this.Request(rpc);
    }

    /// <summary>
    /// OpenFog targets one position in a scene, while ClearFog takes the whole scene.
    /// </summary>
    public void RPC_C2GS_OpenFog(int scene, int position)
    {
        RPC_C2GS_OpenFog rpc = new RPC_C2GS_OpenFog();
        rpc.scene = scene;
        rpc.position = position;
        this.Request(rpc);
    }

    public void RPC_C2GS_ClearFog(int scene)
    {
        RPC_C2GS_ClearFog rpc = new RPC_C2GS_ClearFog();
        rpc.scene = scene;
        this.Request(rpc);
    }

    public void RPC_C2GS_ClearPlayerAllData(int playerid)
    {
        RPC_C2GS_ClearPlayerAllData rpc = new RPC_C2GS_ClearPlayerAllData();
        rpc.playerID = playerid;
        this.Request(rpc);
    }
    /// <summary>
    /// Sell and buy share the same two fields: a resource type code and an amount.
    /// </summary>
    public void RPC_C2GS_SellResource(int nResourceType, int nResourceNumber)
    {
        RPC_C2GS_SellResource rpc = new RPC_C2GS_SellResource();
        rpc.nResourceType = nResourceType;
        rpc.nResourceNumber = nResourceNumber;
        this.Request(rpc);
    }

    public void RPC_C2GS_BuyResource(int nResourceType, int nResourceNumber)
    {
        RPC_C2GS_BuyResource rpc = new RPC_C2GS_BuyResource();
        rpc.nResourceType = nResourceType;
        rpc.nResourceNumber = nResourceNumber;
        this.Request(rpc);
    }

    /// <summary>
    /// The request carries no fields.
    /// </summary>
    public void RPC_C2GS_ExchangeNumber()
    {
        RPC_C2GS_ExchangeNumber rpc = new RPC_C2GS_ExchangeNumber();
        this.Request(rpc);
    }

    /// <summary>
    /// Runs when the base session reports a connection. The time request is issued first, so it
    /// goes out ahead of the login or verify request that the posted StatusHandler message leads
    /// to.
    /// </summary>
    protected override void OnConnected()
    {
        RPC_C2GS_GetServerTime();

        NetworkEvent.StatusHandler statusHandler = new NetworkEvent.StatusHandler();
        // IsReconnected picks the status code. OnTerritorySessionConnected makes StatusHandler
        // send LoginTerritorySession, and OnTerritorySessionReconnected makes it send
        // VerifySession.
        if (!IsReconnected())
        {
            statusHandler.status = NetworkEvent.StatusHandler.OnTerritorySessionConnected;
        }
        else
        {
            statusHandler.status = NetworkEvent.StatusHandler.OnTerritorySessionReconnected;
        }
        // Posted with this session as the context. StatusHandler.Handle reads it back as a
        // ClientSession and casts it to BrowseSession.
        this.mMessageProxy.PostMessage(statusHandler, this);
    }

    /// <summary>
    /// Decides what the client does when the game starts on this territory, branching first on
    /// reconnect and then on territory type. nScene is used only on the Nation, non-viewer path.
    /// </summary>
    public void OnGameStart(int nScene)
    {
        if (IsReconnected())
        {
            // Compared by ID, so a reconnect for a territory that is not currently shown leaves
            // the view untouched.
            if (GameData.GameLogic.CurrentTerritory.ID == Territory.ID)
            {
                GameState.Instance.mCurGameArea.Refresh();
            }
        }
        else
        {
            // The type is stored as an int, so the enum is cast for the comparison. Types other
            // than Nation and FengShi fall through with no action.
            if (Territory.TerritoryData.Type == (int)TerritoryMessage.Enum_TerritoryType.Enum_TerritoryType_Nation)
            {
                // Viewer mode opens the province view at once. Otherwise the territory and scene
                // are only recorded in NextTerritory and NextScene, and no transition happens in
                // this method.
                if (IsViewerMode)
                {
                    GameState.Instance.GotoProvince(Territory);
                }
                else
                {
                    GameData.GameLogic.NextTerritory = Territory;
                    // A C# enum cast accepts any int, so a value outside Enum_Scene's members is
                    // stored unchanged.
                    GameData.GameLogic.NextScene = (TerritoryMessage.Enum_Scene)nScene;
                }
            }
            else if (Territory.TerritoryData.Type == (int)TerritoryMessage.Enum_TerritoryType.Enum_TerritoryType_FengShi)
            {
                // The null check makes a territory without a first-join callback a no-op.
                if (Territory.FirstJoinTerritory != null)
                {
                    Territory.FirstJoinTerritory();
                }
            }
        }
    }

    /// <summary>
    /// Works like the other senders, but also writes a debug log line naming the message type once
    /// the request has been issued.
    /// </summary>
    public void Send_RPC_C2GS_Incoming()
    {
        RPC_C2GS_Incoming rpc = new RPC_C2GS_Incoming();
        this.Request(rpc);

        UnityEngine.Debug.Log("Request" + typeof(RPC_C2GS_Incoming).ToString());
    }

    /// <summary>
    /// The report queries cover the title list, one report's data by its long index, removal by
    /// that index, a count of new reports, and scout report data looked up by map position.
    /// </summary>
    public void RPC_C2GS_QueryReportTitle()
    {
        RPC_C2GS_QueryReportTitle rpc = new RPC_C2GS_QueryReportTitle();
        this.Request(rpc);
    }

    public void RPC_C2GS_QueryReportData(long index)
    {
        RPC_C2GS_QueryReportData rpc = new RPC_C2GS_QueryReportData();
        rpc.index = index;
        this.Request(rpc);
    }

    public void RPC_C2GS_RemoveReport(long index)
    {
        RPC_C2GS_RemoveReport rpc = new RPC_C2GS_RemoveReport();
        rpc.index = index;
        this.Request(rpc);
    }

    public void RPC_C2GS_QueryReportNewCount()
    {
        RPC_C2GS_QueryReportNewCount rpc = new RPC_C2GS_QueryReportNewCount();
        this.Request(rpc);
    }

    public void RPC_C2GS_QueryReportDataForScout(int position)
    {
        RPC_C2GS_QueryReportDataForScout rpc = new RPC_C2GS_QueryReportDataForScout();
        rpc.position = position;
        this.Request(rpc);
    }

    /// <summary>
    /// The new name string is passed through unchanged with the knight id.
    /// </summary>
    public void RPC_C2GS_RenameKnight(int knightID, string knightName)
    {
        RPC_C2GS_RenameKnight rpc = new RPC_C2GS_RenameKnight();
        rpc.knightID = knightID;
        rpc.knightName = knightName;
        this.Request(rpc);
    }

    public void RPC_C2GS_DismissKnight(int knightID)
    {
        // Uses an object initializer. The message field is named knight, not knightID.
        this.Request(new RPC_C2GS_DismissKnight() { knight = knightID });
    }

    /// <summary>
    /// Identifies the fortress by building id and scene.
    /// </summary>
    public void RPC_C2GS_RenameFortress(string newName, int buildingID, int scene)
    {
        RPC_C2GS_RenameFortress rpc = new RPC_C2GS_RenameFortress();
        rpc.newName = newName;
        rpc.buildingID = buildingID;
        rpc.scene = scene;
        this.Request(rpc);
    }

    /// <summary>
    /// Moves building bid to position within scene; the message calls the position targetPosition.
    /// </summary>
    public void RPC_C2GS_BuildingTeleport(int bid, int position, int scene)
    {
        RPC_C2GS_BuildingTeleport rpc = new RPC_C2GS_BuildingTeleport();
        rpc.buildingID = bid;
        rpc.targetPosition = position;
        rpc.scene = scene;
        this.Request(rpc);
    }

    #region Quest
    /// <summary>
    /// All quest requests key on the quest's string key. The AddTask family also names the task by
    /// its index within the quest, and each member reports progress for one kind of task.
    /// </summary>
    public void RPC_C2GS_GetQuestList()
    {
        RPC_C2GS_GetQuestList rpc = new RPC_C2GS_GetQuestList();
        this.Request(rpc);
    }

    public void RPC_C2GS_AcceptQuest(string questKey)
    {
        RPC_C2GS_AcceptQuest rpc = new RPC_C2GS_AcceptQuest();
        rpc.questKey = questKey;
        this.Request(rpc);
    }

    public void RPC_C2GS_PickupReward(string questKey)
    {
        RPC_C2GS_PickupReward rpc = new RPC_C2GS_PickupReward();
        rpc.questKey = questKey;
        this.Request(rpc);
    }

    public void RPC_C2GS_BrowseQuest(string questKey)
    {
        RPC_C2GS_BrowseQuest rpc = new RPC_C2GS_BrowseQuest();
        rpc.questKey = questKey;
        this.Request(rpc);
    }
    
    /// <summary>
    /// Carries a second string key naming the trigger within the quest.
    /// </summary>
    public void RPC_C2GS_TriggerQuest(string questKey, string triggerKey)
    {
        RPC_C2GS_TriggerQuest rpc = new RPC_C2GS_TriggerQuest();
        rpc.questKey = questKey;
        rpc.triggerKey = triggerKey;
        this.Request(rpc);
    }

    public void RPC_C2GS_OpenNewQuest(string questKey)
    {
        RPC_C2GS_OpenNewQuest rpc = new RPC_C2GS_OpenNewQuest();
        rpc.questKey = questKey;
        this.Request(rpc);
    }

    public void RPC_C2GS_CheckQuestFinish(string questKey)
    {
        RPC_C2GS_CheckQuestFinish rpc = new RPC_C2GS_CheckQuestFinish();
        rpc.questKey = questKey;
        this.Request(rpc);
    }

    /// <summary>
    /// Sends the action event index together with the quest key.
    /// </summary>
    public void RPC_C2GS_AddQuestEncounter(string questKey, int actionEventIdex)
    {
        RPC_C2GS_AddQuestEncounter rpc = new RPC_C2GS_AddQuestEncounter();
        rpc.questKey = questKey;
        rpc.actionEventIdex = actionEventIdex;
        this.Request(rpc);
    }

    public void RPC_C2GS_FinishTask(string questKey, int taskIndex)
    {
        RPC_C2GS_FinishTask rpc = new RPC_C2GS_FinishTask();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        this.Request(rpc);
    }

    public void RPC_C2GS_AddTask_Rename(string questKey, int taskIndex, int objID)
    {
        RPC_C2GS_AddTask_Rename rpc = new RPC_C2GS_AddTask_Rename();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objID = objID;
        this.Request(rpc);
    }

    public void RPC_C2GS_AddTask_Build(string questKey, int taskIndex, int objID, int objLevel)
    {
        RPC_C2GS_AddTask_Build rpc = new RPC_C2GS_AddTask_Build();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objID = objID;
        rpc.objLevel = objLevel;
        this.Request(rpc);
    }

    public void RPC_C2GS_AddTask_Demolish(string questKey, int taskIndex, int objID, int objLevel)
    {
        RPC_C2GS_AddTask_Demolish rpc = new RPC_C2GS_AddTask_Demolish();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objID = objID;
        rpc.objLevel = objLevel;
        this.Request(rpc);
    }

    /// <summary>
    /// Train, Kill and Collect report an addCount increment. Build, Demolish, Recruit and Number
    /// report an objLevel instead of a count.
    /// </summary>
    public void RPC_C2GS_AddTask_Train(string questKey, int taskIndex, int objID, int addCount)
    {
        RPC_C2GS_AddTask_Train rpc = new RPC_C2GS_AddTask_Train();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objID = objID;
        rpc.addCount = addCount;
        this.Request(rpc);
    }

    public void RPC_C2GS_AddTask_Recruit(string questKey, int taskIndex, int objID, int objLevel)
    {
        RPC_C2GS_AddTask_Recruit rpc = new RPC_C2GS_AddTask_Recruit();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objID = objID;
        rpc.objLevel = objLevel;
        this.Request(rpc);
    }

    public void RPC_C2GS_AddTask_Visit(string questKey, int taskIndex, int objID)
    {
        RPC_C2GS_AddTask_Visit rpc = new RPC_C2GS_AddTask_Visit();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objID = objID;
        this.Request(rpc);
    }

    /// <summary>
    /// Reports a friend total through friendCount rather than an object id.
    /// </summary>
    public void RPC_C2GS_AddTask_AddFriend(string questKey, int taskIndex, int count)
    {
        RPC_C2GS_AddTask_AddFriend rpc = new RPC_C2GS_AddTask_AddFriend();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.friendCount = count;
        this.Request(rpc);
    }

    /// <summary>
    /// The fog tasks carry only the quest key and task index.
    /// </summary>
    public void RPC_C2GS_AddTask_OpenFog(string questKey, int taskIndex)
    {
        RPC_C2GS_AddTask_OpenFog rpc = new RPC_C2GS_AddTask_OpenFog();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        this.Request(rpc);
    }

    public void RPC_C2GS_AddTask_ExploreFog(string questKey, int taskIndex)
    {
        RPC_C2GS_AddTask_ExploreFog rpc = new RPC_C2GS_AddTask_ExploreFog();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        this.Request(rpc);
    }

    public void RPC_C2GS_AddTask_Kill(string questKey, int taskIndex, int objType, int objID, int objLevel, int addCount)
    {
        RPC_C2GS_AddTask_Kill rpc = new RPC_C2GS_AddTask_Kill();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objType = objType;
        rpc.objID = objID;
        rpc.objLevel = objLevel;
        rpc.addCount = addCount;
        this.Request(rpc);
    }

    /// <summary>
    /// Same fields as AddTask_Kill plus where the kill happened: sceneID and integer x and z
    /// coordinates, with no y.
    /// </summary>
    public void RPC_C2GS_AddTask_KillAtPos(string questKey, int taskIndex, int objType, int objID, int objLevel, int sceneID, int posx, int posz, int addCount)
    {
        RPC_C2GS_AddTask_KillAtPos rpc = new RPC_C2GS_AddTask_KillAtPos();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objType = objType;
        rpc.objID = objID;
        rpc.objLevel = objLevel;
        rpc.sceneID = sceneID;
        rpc.posx = posx;
        rpc.posz = posz;
        rpc.addCount = addCount;
        this.Request(rpc);
    }

    public void RPC_C2GS_AddTask_Collect(string questKey, int taskIndex, int objType, int objID, int objLevel, int addCount)
    {
        RPC_C2GS_AddTask_Collect rpc = new RPC_C2GS_AddTask_Collect();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objType = objType;
        rpc.objID = objID;
        rpc.objLevel = objLevel;
        rpc.addCount = addCount;
        this.Request(rpc);
    }

    /// <summary>
    /// Positional counterpart of AddTask_Collect, with the same sceneID, posx and posz as
    /// KillAtPos.
    /// </summary>
    public void RPC_C2GS_AddTask_CollectAtPos(string questKey, int taskIndex, int objType, int objID, int objLevel, int sceneID, int posx, int posz, int addCount)
    {
        RPC_C2GS_AddTask_CollectAtPos rpc = new RPC_C2GS_AddTask_CollectAtPos();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objType = objType;
        rpc.objID = objID;
        rpc.objLevel = objLevel;
        rpc.sceneID = sceneID;
        rpc.posx = posx;
        rpc.posz = posz;
        rpc.addCount = addCount;
        this.Request(rpc);
    }

    public void RPC_C2GS_AddTask_Number(string questKey, int taskIndex, int objType, int objID, int objLevel)
    {
        RPC_C2GS_AddTask_Number rpc = new RPC_C2GS_AddTask_Number();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objType = objType;
        rpc.objID = objID;
        rpc.objLevel = objLevel;
        this.Request(rpc);
    }

    /// <summary>
    /// Same fields as AddTask_Number; only the message type differs.
    /// </summary>
    public void RPC_C2GS_AddTask_Number_MinLevel(string questKey, int taskIndex, int objType, int objID, int objLevel)
    {
        RPC_C2GS_AddTask_Number_MinLevel rpc = new RPC_C2GS_AddTask_Number_MinLevel();
        rpc.questKey = questKey;
        rpc.taskIndex = taskIndex;
        rpc.objType = objType;
        rpc.objID = objID;
        rpc.objLevel = objLevel;
        this.Request(rpc);
    }
    #endregion

    /// <summary>
    /// Sent by StatusHandler after a first connection. Player, session key and client version come
    /// from shared data, and the territory id and the device name from settings are added to them.
    /// </summary>
    public void LoginTerritorySession()
    {
        RPC_C2GS_LoginTerritorySession rpc = new RPC_C2GS_LoginTerritorySession();
        rpc.player = GameData.GameLogic.mUser.mPlayer;
        rpc.territory = Territory.ID;
        rpc.sessionKey = GameData.GameLogic.mUser.mSessionKey;
        rpc.version = Version.current;
        rpc.device = AOCSettings.Singleton.GetDeviceName();

        this.Request(rpc);
    }

    /// <summary>
    /// Sent by StatusHandler after a reconnection in place of a new login. Adds the session id,
    /// type and security code held by the base session to the login identity fields, and sends no
    /// device name.
    /// </summary>
    public void VerifySession()
    {
        RPC_C2GS_VerifySession rpc = new RPC_C2GS_VerifySession();
        rpc.sessionID = mSessionID;
        rpc.sessionType = mSessionType;
        rpc.securityCode = mSecutiryCode;
        rpc.player = GameData.GameLogic.mUser.mPlayer;
        rpc.territory = Territory.ID;
        rpc.sessionKey = GameData.GameLogic.mUser.mSessionKey;
        rpc.version = Version.current;
        
        this.Request(rpc);
    }

    /// <summary>
    /// Called from StatusHandler when this session is disconnected; the handling itself belongs to
    /// the territory.
    /// </summary>
    public void NotifyConnectionLost()
    {
        Territory.OnConnectionLost();
    }

    /// <summary>
    /// Asks for one fortress's details by its building id.
    /// </summary>
    public void RequestFortressInfo(int buiildingID)
    {
        RPC_C2GS_RequestFortressInfo rpc = new RPC_C2GS_RequestFortressInfo();
        rpc.buildingID = buiildingID;
        this.Request(rpc);
    }

    /// <summary>
    /// The status int code is passed straight through.
    /// </summary>
    public void UpdatePlayerStatus(int status)
    {
        RPC_C2GS_UpdatePlayerStatus rpc = new RPC_C2GS_UpdatePlayerStatus();
        rpc.status = status;
        this.Request(rpc);
    }

    public void GetOutRecord()
    {
        RPC_C2GS_GetPlayerOutRecord rpc = new RPC_C2GS_GetPlayerOutRecord();
        this.Request(rpc);
    }

    /// <summary>
    /// Sends the gold amount for a morale boost; GetMorale below asks for the current value.
    /// </summary>
    public void BoostMorale(int gold)
    {
        RPC_C2GS_BoostMorale rpc = new RPC_C2GS_BoostMorale();
        rpc.gold = gold;
        this.Request(rpc);
    }

    public void GetMorale()
    {
        RPC_C2GS_GetMorale rpc = new RPC_C2GS_GetMorale();
        this.Request(rpc);
    }

    /// <summary>
    /// Logs the message name before sending, unlike most senders here.
    /// </summary>
    public void Send_RPC_C2GS_EncounterEvent()
    {
        UnityEngine.Debug.Log("TerritoryMessage.RPC_C2GS_EncounterEvent");
        TerritoryMessage.RPC_C2GS_EncounterEvent rpc = new RPC_C2GS_EncounterEvent();
        this.Request(rpc);
    }

    /// <summary>
    /// refreshStatus is forwarded unchanged.
    /// </summary>
    public void GetPlayerCandidateKnight(int refreshStatus)
    {
        TerritoryMessage.RPC_C2GS_GetPlayerCandidateKnight rpc = new RPC_C2GS_GetPlayerCandidateKnight();
        rpc.refreshStatus = refreshStatus;
        this.Request(rpc);
    }

    /// <summary>
    /// Internal, so it is callable only within this assembly.
    /// </summary>
    internal void RequestRPC_C2GS_GetRankVictory()
    {
        TerritoryMessage.RPC_C2GS_GetRankVictory rpc = new RPC_C2GS_GetRankVictory();
        this.Request(rpc);
    }

    /// <summary>
    /// The UseItem senders share one message type. Only the building speed-up variant sets type to
    /// UseItemType.Building and param1 to the building id. The territory, knight and market
    /// variants set itemid alone, so all three produce identical requests.
    /// </summary>
    public void UseItemForTerritory(int itemid)
    {
        TerritoryMessage.RPC_C2GS_UseItem rpc = new RPC_C2GS_UseItem();
        rpc.itemid = itemid;
        this.Request(rpc);
    }

    public void UseItemForBuildingUpgradeSpeedUp(int itemid, int building)
    {
        TerritoryMessage.RPC_C2GS_UseItem rpc = new RPC_C2GS_UseItem();
        rpc.itemid = itemid;
        rpc.type = UseItemType.Building;
        rpc.param1 = building;
        this.Request(rpc);
    }

    public void UseItemForRefreshKnight(int itemid)
    {
        TerritoryMessage.RPC_C2GS_UseItem rpc = new RPC_C2GS_UseItem();
        rpc.itemid = itemid;
        this.Request(rpc);
    }

    public void UserItemForRefreshMarket(int itemid)
    {
        TerritoryMessage.RPC_C2GS_UseItem rpc = new RPC_C2GS_UseItem();
        rpc.itemid = itemid;
        this.Request(rpc);
    }

    /// <summary>
    /// The request carries no fields.
    /// </summary>
    public void StopPraceTreaty()
    {
        TerritoryMessage.RPC_C2GS_StopPraceTreaty rpc = new RPC_C2GS_StopPraceTreaty();
        this.Request(rpc);
    }
}
