/*
 * Acts as the hub between local game data and the game servers. Callers hand work in through
 * PostMessage and PostAction, which queue under locks so they can be called from other threads.
 * Update then drains one message and the whole action batch each frame, and once
 * ActiveEnvironmentProcess has been called it also pumps ClientSession and the once-per-second
 * territory refresh. Open territories sit in a list guarded by a ReaderWriterLock and are looked
 * up by ID. The current territory and scene change only when UpdateEnvironment promotes the
 * pending NextTerritory and NextScene, and most game requests go out on the current territory's
 * session.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SessionMessage;
using TerritoryMessage;
using UnityEngine;
using ZalviTix;

/// <summary>
/// gamelogic 是本地(gameData)和服务器沟通中枢
/// </summary>
public class GameLogic : MonoBehaviour, MessageProxy
{
    /// <summary>
    /// 玩家详细信息。
    /// </summary>
    public GameUser mUser = null;

    /// <summary>
    /// Update 中网络更新和 OnUpdate 调用的开关。
    /// </summary>
    private volatile bool mEnableNextProcess = false;

    /// <summary>
    /// Handler and session pairs queued by PostMessage and locked on the queue itself; Update takes
    /// at most one per frame, so a burst of five messages needs five frames.
    /// </summary>
    private System.Collections.Generic.Queue<NetMessage> mMessageList = new Queue<NetMessage>();
    /// <summary>
    /// Callbacks queued by PostAction and locked on the list itself; all of them run together in
    /// the next Update and the list is then emptied.
    /// </summary>
    private List<System.Action> mActionList = new List<System.Action>();

    private SessionMessage.GSRequesterManager RManager = null;

    /// <summary>
    /// Holds the troops of every open territory; RemoveTerritoryByID and Cleanup remove them
    /// together with their territories.
    /// </summary>
    public DispatchKnightControl mBattleContorl = new DispatchKnightControl(GameData.Instance);

    /// <summary>
    /// Guards mBrowseTerritory; every acquire in this class passes -1, which waits without a
    /// timeout.
    /// </summary>
    private ReaderWriterLock mTerritoryLock = new ReaderWriterLock();

    /// <summary>
    /// 当前已有领土.
    /// list包括完成的领土(empire等),浏览的领土。
    /// </summary>
    private List<Territory> mBrowseTerritory = new List<Territory>();

    /// <summary>
    /// 下一个要切换到的领土.
    /// </summary>
    public Territory NextTerritory { private get; set; }

    /// <summary>
    /// 当前聚焦地(屏幕上正显示的..).
    /// </summary>
    public Territory CurrentTerritory { get; private set; }

    /// <summary>
    /// 下一个要切换到的场景。
    /// </summary>
    public TerritoryMessage.Enum_Scene NextScene { get; set; }
    /// <summary>
    /// 当前设置的场景。
    /// </summary>
    public TerritoryMessage.Enum_Scene CurrentScene { get; private set; }

    /// <summary>
    /// Both this and IsQuestUsable forward to the current territory and read false while none is
    /// set.
    /// </summary>
    public bool IsViewerMode
    {
        get
        {
            if (CurrentTerritory != null)
                return CurrentTerritory.IsViewerMode;
            else
                return false;
        }
    }

    public bool IsQuestUsable
    {
        get
        {
            if (CurrentTerritory != null)
                return CurrentTerritory.IsQuestUsable;
            else
                return false;
        }
    }

    /// <summary>
    /// 对游戏情形。进行环节变更。比如Castle类型的Territory到Province类型。
    /// </summary>
    public void UpdateEnvironment()
    {
        // Promotes the pending territory. A previous viewer-mode territory is torn down once a
        // different one replaces it, while non-viewer territories stay in the list.
        if (NextTerritory != null)
        {
            Territory previousTerritory = CurrentTerritory;
            CurrentTerritory = NextTerritory;
            NextTerritory = null;

            if (previousTerritory != null)
            {
                if (previousTerritory.IsViewerMode &&
                    previousTerritory != CurrentTerritory)
                {
                    RemoveTerritoryByID(previousTerritory.ID);
                }
            }
        }

        // Enum_Scene.Error marks that no scene is pending, so the current scene is kept unless
        // NextScene was set since the last call.
        if (NextScene != Enum_Scene.Error)
        {
            CurrentScene = NextScene;
            NextScene = Enum_Scene.Error;
        }

        // Runs on every call, even when nothing changed, so the current scene's window is shown
        // again; a current territory must exist by this point.
        CurrentTerritory.OnShowWindow(CurrentScene);
    }

    /// <summary>
    /// 判断下一个（或当前）领土的会话是否已成功建立。
    /// </summary>
    public bool IsEnvironmentReady()
    {
        bool ready = false;

        // A pending territory takes precedence, so readiness reflects the session being switched
        // to rather than the one on screen; with neither set the result is false.
        if (NextTerritory != null)
        {
            ready = NextTerritory.Session.IsSuccessed();
        }
        else
        {
            if (CurrentTerritory != null)
                ready = CurrentTerritory.Session.IsSuccessed();
        }

        return ready;
    }

    public void ActiveEnvironmentProcess()
    {
        // Opens the second half of Update (session pumping and OnUpdate); nothing in this class
        // sets the flag back to false.
        mEnableNextProcess = true;
    }

    public Data_SceneModel GetCurrentSceneModel()
    {
        // Null when there is no current territory or the scene value is negative.
        if (CurrentTerritory == null ||
            CurrentScene < 0)
            return null;

        // Translates the scene enum into the integer key that GetSceneModel takes: for example
        // Castle gives 2, and any scene other than the four listed gives 5.
        int sceneType_Deprecated = 0;

        switch (CurrentScene)
        {
            case Enum_Scene.None: sceneType_Deprecated = -1; break;
            case Enum_Scene.Castle: sceneType_Deprecated = 2; break;
            case Enum_Scene.Province: sceneType_Deprecated = 3; break;
            case Enum_Scene.World: sceneType_Deprecated = 4; break;
            default: sceneType_Deprecated = 5; break;
        }

        return GameData.Instance.GetSceneModel(sceneType_Deprecated);
    }

    /// <summary>
    /// Both lookups go straight to the current territory and need one to be set.
    /// </summary>
    public Data_Military GetMilitaryByBuildingID(int BuildingID)
    {
        return CurrentTerritory.GetMilitaryByBuildingID(BuildingID);
    }
    public Data_Knight GetKinghtByID(int KnightID)
    {
        return CurrentTerritory.GetKinghtByID(KnightID);
    }

    /// <summary>
    /// Awake installs the protocol map and the requester manager; mUser is only created in Start,
    /// so Startup and Cleanup depend on Start having run.
    /// </summary>
    void Awake()
    {
        // 设置网络协议的映射关系。
        ClientSession.MessageMap = TerritoryMessageMap.Map;

        // 准备请求管理器.
        RManager = new GSRequesterManager();

    }

    void Start()
    {
        // 准备个人信息
        mUser = new GameUser(GameData.Instance);
    }

    /// <summary>
    /// Only sends a clear request on each open session; territories are removed later, one per
    /// call, in ClearComplete.
    /// </summary>
    public void ClearAllPlayerData()
    {
        mTerritoryLock.AcquireReaderLock(-1);
        try
        {
            foreach (var browseSession in mBrowseTerritory)
            {
                browseSession.Session.Request(new RPC_C2GS_ClearPlayerAllData());
            }
        }
        finally
        {
            mTerritoryLock.ReleaseReaderLock();
        }
    }
    /// <summary>
    /// Removes the finished territory. When none are left, calls the hosting page's QueryLoginPage
    /// function through Application.ExternalCall.
    /// </summary>
    public void ClearComplete(BrowseSession session)
    {
        RemoveTerritoryByID(session.Territory.ID);

        mTerritoryLock.AcquireReaderLock(-1);
        int count = mBrowseTerritory.Count;
        mTerritoryLock.ReleaseReaderLock();

        if (count == 0)
        {
            Application.ExternalCall("QueryLoginPage");
        }

    }

    /// <summary>
    /// Linear search by ID under the reader lock; null when the ID is not open.
    /// </summary>
    public Territory GetTerritoryByID(int territory)
    {
        mTerritoryLock.AcquireReaderLock(-1);
        try
        {
            foreach (var browseSession in mBrowseTerritory)
            {
                if (browseSession.ID == territory)
                    return browseSession;
            }

            return null;
        }
        finally
        {
            mTerritoryLock.ReleaseReaderLock();
        }
    }

    /// <summary>
    /// Tears a territory down in order: its troops leave the dispatch control, its data is reset,
    /// its session closed, and only then is it dropped from the list. Returns false and changes
    /// nothing for an unknown ID. Removing inside the foreach works only because the method returns
    /// straight afterwards.
    /// </summary>
    public bool RemoveTerritoryByID(int territory)
    {
        mTerritoryLock.AcquireWriterLock(-1);
        try
        {
            foreach (var browseSession in mBrowseTerritory)
            {
                if (browseSession.ID == territory)
                {
                    mBattleContorl.RemoveTerritoryTroop(territory);
                    browseSession.ResetData();
                    browseSession.Session.Close();
                    mBrowseTerritory.Remove(browseSession);
                    return true;
                }
            }
            return false;
        }
        finally
        {
            mTerritoryLock.ReleaseWriterLock();
        }
    }

    /// <summary>
    /// Returns the first territory with TerritoryModel 1 (the empire, as marked in AddBuilding)
    /// that is not in viewer mode, so a viewed copy of an empire is skipped; logs a warning and
    /// returns null otherwise.
    /// </summary>
    public Territory GetEmpire()
    {
        mTerritoryLock.AcquireReaderLock(-1);
        try
        {
            foreach (var browseSession in mBrowseTerritory)
            {
                if (browseSession.TerritoryData.TerritoryModel == 1 && !browseSession.IsViewerMode)
                {
                    return browseSession;
                }
            }

            Debug.LogWarning("No EmpireTerritory");
            return null;
        }
        finally
        {
            mTerritoryLock.ReleaseReaderLock();
        }
    }

    /// <summary>
    /// Both overloads forward to the user's session, so mUser must already exist.
    /// </summary>
    public void Startup(string url, Action<AocCode> action)
    {
        mUser.mSession.Startup(url, action);
    }

    public void Startup(string url, string sessionKey)
    {
        mUser.mSession.Startup(url, sessionKey);
    }

    void Update()
    {
        // While login blocks game messages the whole frame is skipped: no message, no actions, no
        // session pumping.
        if (LoginState.BlockGameMessage)
            return;

        NetMessage Message = null;

        // The message is only taken under the lock and handled after it is released, so
        // PostMessage is not held up while a handler runs.
        lock (mMessageList)
        {
            if (mMessageList.Count > 0)
            {
                Message = mMessageList.Dequeue();
            }
        }
        // The whole action batch runs in this frame and the list is emptied afterwards. An exception
        // is logged and drops the rest of the batch, without reaching the handler-level error display.
        lock (mActionList)
        {
            try
            {
                if (mActionList.Count > 0)
                {
                    foreach (System.Action item in mActionList)
                    {
                        if (item != null)
                            item();
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("[Action Update] " + ex.Message + " " + ex.StackTrace);
            }
            finally
            {
                mActionList.Clear();
            }
        }

        if (Message != null)
        {
            bool broadcast = false;

            bool sucessed = true;
            float time = Time.time;
            string handlerName = Message.mHandler.GetType().Name;

            // Handlers whose type name contains RPC_Response are not bracketed with begin and end
            // log lines; all others are.
            broadcast = !handlerName.Contains("RPC_Response");

            if (broadcast)
            {
                Debug.Log("[Process Begin]: " + handlerName);
            }
            // A failing handler is shown to the player through UIGameInformation and logged, and
            // the next queued message is still handled in a later frame.
            try
            {
                Message.mHandler.Handle(Message.mSession);
            }
            catch (System.Exception ex)
            {
                sucessed = false;

                UIGameInformation.DisplayMessage(ex.Message);

                Debug.LogError("[Message Handle] " + ex.Message + " " + ex.StackTrace);
            }
            if (broadcast)
            {
                Debug.Log("[Process End]: " + handlerName + " ,Successed=" + sucessed + " ,useTime=" + (Time.time - time));
            }

        }

        // Until ActiveEnvironmentProcess is called, only queued messages and actions are
        // processed.
        if (!mEnableNextProcess)
            return;

        try
        {
            // Session pumping and OnUpdate share one try block, so an exception in
            // ClientSession.Update skips OnUpdate for that frame.
            ClientSession.Update();

            OnUpdate();

        }
        catch (System.Exception ex)
        {
            UIGameInformation.DisplayMessage(ex.Message);

            Debug.LogError("[GUI Update] " + ex.Message + " " + ex.StackTrace);
        }
    }

    /// <summary>
    /// 清理子画面。包括网络数据，缓存数据
    /// </summary>
    public void Cleanup()
    {
        // Teardown order: territories get OnApplicationQuit and the list is emptied, all troops
        // are removed, pending messages and actions are discarded, buildings are cleared if their
        // manager exists, and the user's session and data go last.
        mTerritoryLock.AcquireReaderLock(-1);
        try
        {
            foreach (var browseSession in mBrowseTerritory)
            {
                browseSession.OnApplicationQuit();
            }
            mBrowseTerritory.Clear();
        }
        finally
        {
            mTerritoryLock.ReleaseReaderLock();
        }
        mBattleContorl.RemoveAllTroop();
        lock (mMessageList)
        {
            mMessageList.Clear();
        }
        lock (mActionList)
        {
            mActionList.Clear();
        }
        if (NewBuildingMgr.Mgr != null)
        {
            NewBuildingMgr.Mgr.ClearAll();
        }
        mUser.mSession.Cleanup();
        mUser.Clean();
    }

    void OnApplicationQuit()
    {
        Cleanup();
        Debug.Log("OnApplicationQuit");
    }


    /// <summary>
    /// Returns a snapshot array, so callers such as GetTownCenterLevel and MaxReportID iterate a
    /// copy rather than the live list.
    /// </summary>
    public Territory[] BrowseTerritory
    {
        get
        {
            return mBrowseTerritory.ToArray();
        }
    }

    /// <summary>
    /// Returns the open territory with this ID, or else creates one, adds it and returns it; the
    /// new Territory is built outside the lock and only the Add takes the writer lock.
    /// </summary>
    public Territory getBrowseSession(int nTerritory)
    {
        mTerritoryLock.AcquireReaderLock(-1);
        try
        {
            foreach (Territory existing in mBrowseTerritory)
            {
                if (existing.ID == nTerritory)
                {
                    return existing;
                }
            }
        }
        finally
        {
            mTerritoryLock.ReleaseReaderLock();
        }

        Territory created = new Territory(nTerritory, GameData.Instance);

        mTerritoryLock.AcquireWriterLock(-1);
        mBrowseTerritory.Add(created);
        mTerritoryLock.ReleaseWriterLock();

        return created;
    }

    /// <summary>
    /// Applies to TerritoryModel 2 only: when no building there is a Fortress owned by the player,
    /// the combat failure report is shown. If the territory is not the one on screen, the display
    /// is queued as an init action carrying the territory as user state; otherwise the window is
    /// shown at once. An existing window is reused.
    /// </summary>
    public void OnBuildingChanged(Territory territory)
    {
        if (territory != null
            && territory.TerritoryData != null
            && territory.TerritoryData.TerritoryModel == 2)
        {
            BuildingUnion fortress = territory.FindBuilding(
                (i) =>
                {
                    return i.Owner == mUser.mPlayer &&
                        i.Type == BuildingType.Fortress;
                });

            if (fortress == null)
            {
                if (GameData.GameLogic == null ||
                    GameData.GameLogic.CurrentTerritory == null ||
                    territory.ID != GameData.GameLogic.CurrentTerritory.ID)
                {
                    territory.InitTerritoryActions.Add(new InitActionData()
                    {
                        Action = (userState) =>
                        {
                            UI_CombatFailureReport debugWindow = UIWindowManager.Singleton.GetUIWindow<UI_CombatFailureReport>();
                            if (debugWindow == null)
                            {
                                debugWindow = UIWindowManager.Singleton.CreateWindow<UI_CombatFailureReport>();
                            }

                            debugWindow.SetTerritory(userState as Territory);

                            debugWindow.ShowDialogWindow();
                        },
                        UserState = territory
                    });
                }
                else
                {
                    UI_CombatFailureReport debugWindow = UIWindowManager.Singleton.GetUIWindow<UI_CombatFailureReport>();
                    if (debugWindow == null)
                    {
                        debugWindow = UIWindowManager.Singleton.CreateWindow<UI_CombatFailureReport>();
                    }

                    debugWindow.SetTerritory(territory);

                    debugWindow.ShowDialogWindow();
                }
            }
        }
    }

    /// <summary>
    /// Shows the incoming-attack tip only for the current territory with TerritoryModel 2, and only
    /// if some Battle expedition by another player targets a position whose building the user owns.
    /// </summary>
    public void OnLoadPlayerExpedition(Territory territory)
    {
        if (CurrentTerritory != null &&
            territory.TerritoryData.TerritoryModel == 2
            && territory.ID == CurrentTerritory.ID)
        {
            List<Territory.Data_ExpeditionData> expeditionList = territory.PlayerExpeditionList;
            bool IsShowTrue = false;
            // Without a view manager building list, the building manager's objects are searched,
            // reaching the building data through mUnion.
            if (GameState.Instance.ViewManager.m_buildingList == null)
            {
                //这种在原有城市显示远征的处理，只要远征序列里存在：作战，玩家不是自己，目标位置的建筑是自己的
                foreach (Territory.Data_ExpeditionData TempPexped in expeditionList)
                {
                    if (TempPexped.Data.SchemaAction != ExpeditionSchemaAction.Battle) continue;
                    if (TempPexped.Data.PlayerID == GameData.GameLogic.mUser.mPlayer) continue;

                    var targetBuilding = NewBuildingMgr.Mgr.mBuildingSuperList.Find(
                            (t) =>
                            {
                                return t.mUnion.mData.Position == TempPexped.Data.TargetPosition;
                            });
                    if (targetBuilding != null && targetBuilding.mUnion.mData.Owner == GameData.GameLogic.mUser.mPlayer)
                    {
                        IsShowTrue = true;
                        break;
                    }
                }
            }
            else
            {
                //这种在非原有城市显示远征的处理，只要远征序列里存在：作战，玩家不是自己，目标位置的建筑是自己的
                foreach (Territory.Data_ExpeditionData TempPexped in expeditionList)
                {
                    if (TempPexped.Data.SchemaAction != ExpeditionSchemaAction.Battle) continue;
                    if (TempPexped.Data.PlayerID == GameData.GameLogic.mUser.mPlayer) continue;

                    var targetBuilding = GameState.Instance.ViewManager.m_buildingList.Find(
                            (t) =>
                            {
                                return t.mData.Position == TempPexped.Data.TargetPosition;
                            });
                    if (targetBuilding != null && targetBuilding.mData.Owner == GameData.GameLogic.mUser.mPlayer)
                    {
                        IsShowTrue = true;
                        break;
                    }
                }
            }

            // The first matching expedition is enough; otherwise nothing is shown.
            if (!IsShowTrue) { return; }

            // The tip window is reused if present, else created at the top-right anchor.
            UI_AttackComingTip debugWindow = UIWindowManager.Singleton.GetUIWindow<UI_AttackComingTip>();
            if (debugWindow == null)
            {
                debugWindow = UIWindowManager.Singleton.CreateWindow<UI_AttackComingTip>(UIWindowManager.Anchor.TopRight);
            }

            debugWindow.SetTipMsg(territory);

            debugWindow.ShowWindow();
        }
    }

    /// <summary>
    /// Same lookup as getBrowseSession, but never creates a territory.
    /// </summary>
    public bool IsBrowseSession(int nTerritory)
    {
        mTerritoryLock.AcquireReaderLock(-1);
        try
        {
            foreach (Territory existing in mBrowseTerritory)
            {
                if (existing.ID == nTerritory)
                {
                    return true;
                }
            }
            return false;
        }
        finally
        {
            mTerritoryLock.ReleaseReaderLock();
        }
    }

    /// <summary>
    /// MessageProxy所要求的方法。
    /// </summary>
    public void PostMessage(MessageHandler handler, ClientSession session)
    {
        // Only queues; Update runs the handler later with the session it came from.
        lock (mMessageList)
        {
            mMessageList.Enqueue(new NetMessage()
            {
                mHandler = handler,
                mSession = session
            });
        }
    }

    public void PostAction(System.Action action)
    {
        lock (mActionList)
        {
            // Null entries are accepted here and skipped when the batch runs.
            mActionList.Add(action);
        }
    }
    /// <summary>
    /// 验证地形是否符合.
    /// 不是 不让建。
    /// </summary>
    public bool CheckGridType(BuildingType modeltype, int state)
    {
        // True when any row of the terrain table pairs this building type with the given terrain
        // value; an empty table rejects every build.
        int count = GameData.Instance.mTerrainTypeForBuilding.Count;
        for (int i = 0; i < count; i++)
        {
            Data_TerrainTypeForBuilding tmp = GameData.Instance.mTerrainTypeForBuilding[i];
            if (tmp.BuildingType == modeltype &&
                tmp.TerrainType == state)
                return true;
        }
        return false;
    }

    /// <summary>
    /// These request helpers all send on the current territory's session and need one to be set.
    /// </summary>
    public void RecruitKnight(int candidateKnight, int cost)
    {
        CurrentTerritory.Session.Request(new RPC_C2GS_RecruitKnight() { candidateKnight = candidateKnight, cost = cost });
    }

    public void SetTimeCheat(bool beTimeCheat)
    {
        CurrentTerritory.Session.Request(new RPC_C2GS_SetCheatTime() { beTimeCheat = beTimeCheat });
    }
    public void SetCheatData(string expression)
    {
        CurrentTerritory.Session.Request(new RPC_C2GS_SetCheatData() { expression = expression });
    }

    public void RecalculateBuildingEffect()
    {
        CurrentTerritory.Session.Request(new RPC_C2GS_RecalculatePlayerBuildingEffect());
    }

    public void SetConstructCheat(bool beCheat)
    {
        CurrentTerritory.Session.Request(new RPC_C2GS_SetCheatConstructBuilding() { beCheat = beCheat });
    }

    public void ResetKnightMilitary(int knight, int nSwordsmen, int nArchers, int nCrossbow, int nCavalry, int nHalbert, int nKnights, int nCannons, int nBarbarians, Action<bool> action)
    {
        RPC_C2GS_ResetKnightMilitary reset = new RPC_C2GS_ResetKnightMilitary()
        {
            knight = knight,
            nSwordsmen = nSwordsmen,
            nArchers = nArchers,
            nCrossbow = nCrossbow,
            nCavalry = nCavalry,
            nHalbert = nHalbert,
            nKnights = nKnights,
            nCannons = nCannons,
            nBarbarians = nBarbarians
        };

        // The hook reports true only when the context is a BrowseSession and the response is an
        // RPC_Response with result 0; any other case, including a different response type, reports
        // false. With a null action no hook is attached.
        if (action != null)
            reset.responseHook = (context, responsePackage) =>
            {
                var browseSession = context as BrowseSession;
                var response = responsePackage as RPC_Response;

                if (browseSession == null ||
                    response == null ||
                    response.result != 0)
                {
                    action(false);
                }
                else
                {
                    action(true);
                }
                action = null;
            };

        CurrentTerritory.Session.Request(reset);
    }

    public void RPC_C2GS_Colonize(int knightID, int targetPosition, int targetScene, int buildingType)
    {
        CurrentTerritory.Session.Request(new RPC_C2GS_Colonize() { knight = knightID, targetPosition = targetPosition, targetScene = targetScene, buildingType = buildingType });
    }

    public void RPC_C2GS_DispatchKnight(int knightID, int targetPosition, ExpeditionSchemaAction schemaAction)
    {
        // Goes through the global GameData.GameLogic rather than this instance.
        GameData.GameLogic.CurrentTerritory.Session.Request(new RPC_C2GS_DispatchKnight() { knight = knightID, targetPosition = targetPosition, schemaAction = (int)schemaAction });
    }

    /// <summary>
    /// CreateTroop and RemoveTroop ignore expeditions whose territory is not open, logging instead.
    /// </summary>
    public void CreateTroop(Data_Expedition expedition)
    {
        Territory territory = GetTerritoryByID(expedition.Territory);
        if (territory == null)
        {
            Debug.Log("CreateTroop no territory");
            return;
        }
        mBattleContorl.CreateTroop(expedition);
    }
    public void RemoveTroop(Data_Expedition expedition)
    {
        Territory territory = GetTerritoryByID(expedition.Territory);
        if (territory == null)
        {
            Debug.Log("RemoveTroop no territory");
            return;
        }
        mBattleContorl.RemoveTroop(expedition);
    }

    public void RemoveTerritoryTroop(int TerritoryId)
    {
        mBattleContorl.RemoveTerritoryTroop(TerritoryId);
    }

    /// <summary>
    /// Each expedition the territory drops for that scene is passed back so its troop also leaves
    /// the dispatch control.
    /// </summary>
    public void RemoveTroopByBelongScene(int territoryID, int scene)
    {
        Territory territory = GetTerritoryByID(territoryID);
        if (territory == null)
        {
            Debug.Log("RemoveTroopByBelongScene no territory");
            return;
        }
        territory.RemoveExpeditionByScene(scene, (obj) =>
            {
                mBattleContorl.RemoveTroop(obj);
            });
    }

    /// <summary>
    /// Same as by scene, but for expeditions quartered at the given position.
    /// </summary>
    public void RemoveTroopByQuarteredPosition(int territoryID, int position)
    {
        Territory territory = GetTerritoryByID(territoryID);
        if (territory == null)
        {
            Debug.Log("RemoveTroopByQuarteredPosition no territory");
            return;
        }
        territory.RemoveExpeditionByPosition(position, (obj) =>
        {
            mBattleContorl.RemoveTroop(obj);
        });
    }

    public void ShowNotify(string content)
    {
        TUI.Msg(content);
    }


    public void updatePlayerUI()
    {
        UIWindowManager.Singleton.UpdateUIData();
    }

    public void NotifyLanguageChange()
    {

    }

    public void SetPlayerData(Protagonist player)
    {
    }


    public void AddBuildingUpgrading(Data_BuildingUpgrading buildingUpgrading)
    {
        NewBuildingMgr.Mgr.ConstructionBuildingIDQueue(buildingUpgrading.Building);
    }


    /// <summary>
    /// Returns early if the building manager does not exist yet or the building belongs to a
    /// territory other than the current one.
    /// </summary>
    public void AddBuilding(Territory territory, BuildingUnion buildingUnion)
    {
        if (NewBuildingMgr.Mgr == null)
        {
            Debug.LogWarning("AddBuilding is too early! Territory:" + buildingUnion.mData.Territory + " Building:" + buildingUnion.mData.ID);
            return;
        }

        if (GameData.GameLogic.CurrentTerritory.ID != buildingUnion.mData.Territory)
            return;

        // In the empire only buildings of the scene on screen are instantiated; in any other
        // territory every building is.
        if (territory.TerritoryData.TerritoryModel == 1/* Empire */)
        {
            if (GameData.GameLogic.CurrentScene == buildingUnion.mData.Scene)
            {
                NewBuildingMgr.Mgr.AsyncCreateBuilding(buildingUnion);
            }
        }
        else
        {
            NewBuildingMgr.Mgr.AsyncCreateBuilding(buildingUnion);
        }

        // Province and World buildings also join the view manager's list when it exists, whether
        // or not they were instantiated above.
        if (buildingUnion.mData.Scene == Enum_Scene.Province || buildingUnion.mData.Scene == Enum_Scene.World)
        {
            if (GameState.Instance.ViewManager.m_buildingList != null)
            {
                GameState.Instance.ViewManager.m_buildingList.Add(buildingUnion);
            }
        }
    }

    public void OpenLoginPage(string strAddress)
    {
        Application.OpenURL(strAddress);
        TUI.Msg(strAddress);
    }

    /// <summary>
    /// requireExecuteMessage counts LaunchExecuteMessage calls not yet matched by
    /// CompleteExecuteMessage; the retry timer runs while it is above zero.
    /// </summary>
    int countExecuteMessage = 0;
    int requireExecuteMessage = 0;

    public void RequestExecuteMessage()
    {
        // Sends at once only when no retry cycle is pending; with the counter at 1 the request is
        // left to the timer.
        if (requireExecuteMessage < 1)
        {
            Territory empire = GetEmpire();
            if (empire != null)
                empire.Session.Request(new RPC_C2GS_ExecuteMessage());
        }
    }

    public void LaunchExecuteMessage()
    {
        // Only the step from 0 to 1 starts the timer, with the first retry after 10 seconds and
        // then every 10 seconds; further calls just raise the count.
        if (++requireExecuteMessage == 1)
        {
            InvokeRepeating("DealDelayExecuteMessage", 10f, 10f);
        }
    }

    /// <summary>
    /// The retry timer that LaunchExecuteMessage starts: the empire is asked again until
    /// CompleteExecuteMessage stops it.
    /// </summary>
    private void DealDelayExecuteMessage()
    {
        Territory empire = GetEmpire();
        if (empire != null)
        {
            empire.Session.Request(new RPC_C2GS_ExecuteMessage());
        }
    }

    public void CompleteExecuteMessage(int territoryID)
    {
        // Only completions from an open territory with TerritoryModel 1 count. Each one lowers the
        // count once, so two launches need two completions before the timer stops, and the clamp
        // keeps extra completions from taking it below 0.
        Territory territory = GetTerritoryByID(territoryID);
        if (territory == null ||
            territory.TerritoryData.TerritoryModel != 1)
        {
            return;
        }

        countExecuteMessage = 0;
        if (--requireExecuteMessage <= 0)
        {
            requireExecuteMessage = 0;
            CancelInvoke("DealDelayExecuteMessage");
        }
    }

    public bool isShowReconnectButton()
    {
        return true;
    }

    private float lastUpdateTime;

    /// <summary>
    /// Territories are refreshed at most once per second; lastUpdateTime starts at 0, so the first
    /// pass comes once Time.time passes 1. While ReConnectedFinish holds, the dialog is hidden and
    /// loading ended on every such pass. Troops update every frame.
    /// </summary>
    private void OnUpdate()
    {
        if (lastUpdateTime + 1.0f < Time.time)
        {
            lastUpdateTime = Time.time;
            foreach (var territory in mBrowseTerritory)
            {
                territory.OnUpdate();
            }
            if (LoginState.ReConnectedFinish)
            {
                UI_DailogWindows.Hide();
                GameData.Loading.EndLoad();
            }
        }

        mBattleContorl.Update();
    }

    /// <summary>
    /// With a width of 100, position 250 gives row 2 and column 50, so the text "2,50"; without a
    /// current territory the result is "--".
    /// </summary>
    public string GetCoordinate(int position)
    {
        Territory tor = CurrentTerritory;
        if (tor != null)
        {
            int width = 100;
            // The empire uses scene config 3 (the province), others 4 (the world); its mHeight is
            // used as row width, falling back to 102 if not positive.
            width = Global_Func.GetSceneConfig(tor.TerritoryData.TerritoryModel == 1/* Empire */ ? (int)GAMESTATE.PROVINCE : (int)GAMESTATE.WORLD).mHeight;
            POSINFO posInfo = new POSINFO();
            if (width <= 0)
                width = 102;
            posInfo.posz = position / width;
            posInfo.posx = position % width;
            return posInfo.posz + "," + posInfo.posx;
        }
        return "--";
    }

    /// <summary>
    /// Set by OnEmpireLoadCompleted, cleared by OnEmpireConnectionLost and read through
    /// IsmEmpireValidate.
    /// </summary>
    private volatile bool mEmpireValidate = false;

    public bool IsmEmpireValidate
    {
        get { return mEmpireValidate; }
    }

    public void OnEmpireLoadCompleted()
    {
        mEmpireValidate = true;
    }

    public void OnEmpireConnectionLost()
    {
        mEmpireValidate = false;
    }

    /// <summary>
    /// Uses the first territory with TerritoryModel 1 whether in viewer mode or not, unlike
    /// GetEmpire. Returns 0 when there is no such territory or it has no town center.
    /// </summary>
    public int GetTownCenterLevel()
    {
        Territory empire = null;
        foreach (var territory in BrowseTerritory)
        {
            if (territory.TerritoryData.TerritoryModel == 1)
            {
                empire = territory;
                break;
            }
        }
        if (empire == null)
        {
            return 0;
        }
        BuildingUnion townCenter = empire.FindBuilding((i) => { return i.Type == BuildingType.TownCenter; });
        return townCenter == null ? 0 : townCenter.mData.Level;
    }

    /// <summary>
    /// Largest report index across the report title lists of all open territories: indices 3 and 7
    /// give 7. With no reports the -1 seed survives and Int64.MaxValue is returned instead.
    /// </summary>
    public long MaxReportID
    {
        get
        {
            var max = -1L;

            foreach (var territory in BrowseTerritory)
            {
                if (territory.ReportTitleList == null)
                {
                    continue;
                }

                foreach (var data in territory.ReportTitleList)
                {
                    if (data.Index > max)
                    {
                        max = data.Index;
                    }
                }
            }

            return max == -1 ? Int64.MaxValue : max;
        }
    }

    /// <summary>
    /// Keeps a handler together with the session it arrived on, so Update can call Handle with that
    /// session.
    /// </summary>
    private class NetMessage
    {
        public MessageHandler mHandler;
        public ClientSession mSession;
    }

    public delegate void LanguageChangeEventHandle();
};
