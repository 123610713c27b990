/*
 * Runs the in-game session state: it owns the camera controller, the UI-hide controller and four
 * preallocated game areas (castle, province, world, fortress), and exactly one of them is current
 * at a time. DoInitState must run first: it publishes the static Instance, wires the camera's
 * move-end callbacks, creates the main windows and enters the castle area. Each Goto method writes
 * NextTerritory and NextScene on GameData.GameLogic, calls UpdateEnvironment, then calls
 * ChangeGameArea, which deinitializes the old area and initializes the new one. Touch callbacks
 * sort each pressed finger into a GUI set or a game-area set, and the camera gestures are ignored
 * while any GUI finger is down.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GameState : State
{
    /// <summary>
    /// Set to this in DoInitState and back to null in DoDeInitState; the methods below reach their
    /// own members through it, so they depend on init having run.
    /// </summary>
    public static GameState Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Fingers whose press began where IsInGameArea returned false. While any entry remains, drag,
    /// pinch, two-finger drag and rotate do not move the camera.
    /// </summary>
    private HashSet<int> mFingerOnGUIPressedSet = new HashSet<int>();
    /// <summary>
    /// Fingers whose press began on the game area; only this set is counted by TouchCount.
    /// </summary>
    private HashSet<int> mFingerOnGameAreaPressedSet = new HashSet<int>();

    public UIHideController mUIHideController = new UIHideController();
    public S5CameraController mCameraController = new S5CameraController();

    /// <summary>
    /// Found by name and switched off in DoInitState.
    /// </summary>
    public UnityEngine.GameObject mFogOfWar = null;

    public ViewAreaManager ViewManager = new ViewAreaManager();

    //场景对象
    public UnityEngine.GameObject TerrainProvince;
    public UnityEngine.GameObject TerrainCastle;
    public UnityEngine.GameObject TerrainWorld;

    private UI_KnightList m_KnightList;
    /// <summary>
    /// Created lazily on first read, so reading it in DoDeInitState or CloseAllPopupWindow creates
    /// the window if it was never opened.
    /// </summary>
    public UI_KnightList mKnightList
    {
        get
        {
            if (m_KnightList == null)
            {
                m_KnightList = UIWindowManager.Singleton.CreateWindow<UI_KnightList>(UIWindowManager.Anchor.Left);
            }

            return m_KnightList;
        }
    }

    private UI_FortressList m_FortressList;
    /// <summary>
    /// Lazily created the same way as mKnightList, anchored right.
    /// </summary>
    public UI_FortressList mFortressList
    {
        get
        {
            if (m_FortressList == null)
            {
                m_FortressList = UIWindowManager.Singleton.CreateWindow<UI_FortressList>(UIWindowManager.Anchor.Right);
            }

            return m_FortressList;
        }
    }

    private Tip_BuildingUpgrade m_TipBuildingUpgrade;
    /// <summary>
    /// Lazily created the same way, anchored top-left.
    /// </summary>
    public Tip_BuildingUpgrade mTipBuildingUpgrade
    {
        get
        {
            if (m_TipBuildingUpgrade == null)
            {
                m_TipBuildingUpgrade = UIWindowManager.Singleton.CreateWindow<Tip_BuildingUpgrade>(UIWindowManager.Anchor.TopLeft);
            }

            return m_TipBuildingUpgrade;
        }
    }
    
    /// <summary>
    /// Owned by the application rather than this state, so DoDeInitState does not destroy it.
    /// </summary>
    public UI_Loading mLoading
    {
        get { return AOCApplication.Singleton.mLoadingUI; }
    }
    public UI_Task mTask;
    public UI_TownCenterInfo mTownCenterInfo;
    public UI_QuestList mQuestList;
    public UI_TownCenter mTownCenter;

    public UI_TaskStart mTaskStartUI;
    public UI_TaskEnd mTaskEndUI;
    public UI_FTUETipDrawer mFTUETipDrawer;

    /// <summary>
    /// Points at one of the four area objects below. It is null until the first ChangeGameArea, and
    /// mCurGameAreaEnum records which one it is.
    /// </summary>
    public GameArea mCurGameArea;
    public InGameArea mCurGameAreaEnum;

    /// <summary>
    /// Each area is built once with the state and reused. ChangeGameArea only calls DeInit and Init
    /// on them and never replaces them.
    /// </summary>
    public CastleArea mCastleArea = new CastleArea();
    public ProvinceArea mProvinceArea = new ProvinceArea();
    public WorldArea mWorldArea = new WorldArea();
    public FortressArea mFortressArea = new FortressArea();

    /// <summary>
    /// Set from a building's centre by GotoFortress and zeroed by GotoCastle and GotoProvince. Both
    /// GotoWorld overloads leave it as it was.
    /// </summary>
    public Vector3 mWorldAreaCameraDestPosition = new Vector3();

    public int TouchCount
    {
        get
        {
            return mFingerOnGameAreaPressedSet.Count;
        }
    }

    public override void DoInitState()
    {
        Instance = this;
        // The cheat and debug buttons drawn in OnGUI are shown again on every entry into this
        // state.
        HideGameMasterButton = false;


        UnityEngine.GameObject mainCamera = UnityEngine.GameObject.Find("Main Camera");
        mCameraController.Init(mainCamera);
        // The plain assignment replaces any earlier handler and the += then adds a second one.
        // Each camera move end therefore runs the quest check first and the view refresh second.
        mCameraController.OnMoveOver = () =>
        {
            QuestManager.Singleton.Check_Task_MoveCamera_Over_Finish();
        };
        mCameraController.OnMoveOver += () =>
        {
            ViewManager.OnViewPositionChanged();
        };
        // The main UI is constructed without keeping a reference here.
        new UI_Main();
        mQuestList = UIWindowManager.Singleton.CreateWindow<UI_QuestList>(UIWindowManager.Anchor.Left);
        mTownCenter = UIWindowManager.Singleton.CreateWindow<UI_TownCenter>(UIWindowManager.Anchor.Left);

        mTask = UIWindowManager.Singleton.CreateWindow<UI_Task>();
        mTaskStartUI = UIWindowManager.Singleton.CreateWindow<UI_TaskStart>(UIWindowManager.Anchor.Bottom);
        mTaskEndUI = UIWindowManager.Singleton.CreateWindow<UI_TaskEnd>();
        mFTUETipDrawer = UIWindowManager.Singleton.CreateWindow<UI_FTUETipDrawer>(UIWindowManager.Anchor.TopLeft);
        mTownCenterInfo = UIWindowManager.Singleton.CreateWindow<UI_TownCenterInfo>();

        // In small-memory mode these windows are not created up front.
        if (!AOCSettings.Singleton.IsSmallMemoryMode)
        {
            UIWindowManager.Singleton.CreateWindow<UI_Barracks>(UIWindowManager.Anchor.Left);
            UIWindowManager.Singleton.CreateWindow<UI_Housing>(UIWindowManager.Anchor.Left);
            UIWindowManager.Singleton.CreateWindow<UI_FormBase>(UIWindowManager.Anchor.Left);
            UIWindowManager.Singleton.CreateWindow<UI_KnightsHall>(UIWindowManager.Anchor.Left);
            UIWindowManager.Singleton.CreateWindow<UI_BuildingList>();
            UIWindowManager.Singleton.CreateWindow<UI_Building_Require>();
        }

        mFogOfWar = UnityEngine.GameObject.Find("Fog-Of-War");
        mFogOfWar.SetActiveRecursively(false);

        // The environment is refreshed from the current GameLogic settings before the castle area
        // is initialized, the same order the Goto methods use.
        GameData.GameLogic.UpdateEnvironment();

        QuestManager.Singleton.RefreshCurTaskInfoMap();

        Instance.ChangeGameArea(InGameArea.Castle);

        //加载关卡任务
        GameData.GameLogic.GetEmpire().Session.RPC_C2GS_GetQuestList();
    }

    /// <summary>
    /// Destroys the windows this state created. The lazy properties mKnightList, mFortressList and
    /// mTipBuildingUpgrade create their window first if it was never opened.
    /// </summary>
    public override void DoDeInitState()
    {
        UIWindowManager.Singleton.DestroyWindow(mQuestList);
        UIWindowManager.Singleton.DestroyWindow(mTownCenterInfo);
        UIWindowManager.Singleton.DestroyWindow(mKnightList);
        UIWindowManager.Singleton.DestroyWindow(mTownCenter);
        UIWindowManager.Singleton.DestroyWindow(mTask);
        UIWindowManager.Singleton.DestroyWindow(mFTUETipDrawer);
        UIWindowManager.Singleton.DestroyWindow(mFortressList);
        UIWindowManager.Singleton.DestroyWindow(mTipBuildingUpgrade);
        Instance = null;
    }

    /// <summary>
    /// Runs every frame: the UI-hide controller first, then the camera, then the current area if
    /// one has been entered.
    /// </summary>
    public override void Update()
    {
        mUIHideController.Update();
        mCameraController.Update();

        if (mCurGameArea != null)
        {
            mCurGameArea.Update();
        }

        // Only on Windows: each arrow key press turns the ideal yaw by 3 degrees. Left adds and
        // right subtracts, and because of the else-if, left wins when both are pressed in the same
        // frame.
        if (GameData.gamePlatform == RuntimePlatform.WindowsEditor || GameData.gamePlatform == RuntimePlatform.WindowsPlayer)
        {
            //在电脑上测试方便，按左右键进行地形旋转
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {

                mCameraController.IdealYaw += 3.0f;
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {

                mCameraController.IdealYaw -= 3.0f;
            }
        }
    }
    /// <summary>
    /// Records the target territory and scene on GameLogic, refreshes the environment, then enters
    /// the castle area. The world camera destination is reset to zero first.
    /// </summary>
    public void GotoCastle(Territory territory)
    {
        mWorldAreaCameraDestPosition = Vector3.zero;

        GameData.GameLogic.NextTerritory = territory;
        GameData.GameLogic.NextScene = TerritoryMessage.Enum_Scene.Castle;

        GameData.GameLogic.UpdateEnvironment();

        Instance.ChangeGameArea(InGameArea.Castle);
    }

    public void GotoProvince(Territory territory)
    {
        mWorldAreaCameraDestPosition = Vector3.zero;

        GameData.GameLogic.NextTerritory = territory;
        GameData.GameLogic.NextScene = TerritoryMessage.Enum_Scene.Province;
        GameData.GameLogic.UpdateEnvironment();

        Instance.ChangeGameArea(InGameArea.Province);
    }

    /// <summary>
    /// Does nothing when the ID is not a browse session.
    /// </summary>
    public void GotoWorld(int territoryID)
    {
        if (GameData.GameLogic.IsBrowseSession(territoryID))
        {
            Territory territory = GameData.GameLogic.getBrowseSession(territoryID);
            GotoWorld(territory);
        }
    }

    public void GotoWorld(Territory territory)
    {
        GameData.GameLogic.NextTerritory = territory;
        GameData.GameLogic.NextScene = TerritoryMessage.Enum_Scene.World;
        GameData.GameLogic.UpdateEnvironment();

        Instance.ChangeGameArea(InGameArea.World);
    }

    /// <summary>
    /// Collects the distributed campaign territories that are browse sessions. With none it does
    /// nothing. With more than one it toggles the territory chooser window. With exactly one it may
    /// switch to that territory's world.
    /// </summary>
    public void GoToWorld()
    {
        List<Data_Distribute_TerritoryAndServer> campaignTers = GameData.GameLogic.mUser.mTerritoryDistributeList.FindAll(i => i.Type == DistributeType.Campaign && GameData.GameLogic.IsBrowseSession(i.ID));
        if (campaignTers.Count == 1)
        {
            // Switching to a different territory requires that it exists and that its protagonist
            // has data with a nonzero State; otherwise a message is shown and nothing changes.
            if (campaignTers[0].ID != GameData.GameLogic.CurrentTerritory.ID)
            {
                Territory ter = GameData.GameLogic.GetTerritoryByID(campaignTers[0].ID);
                if (ter == null || ter.mProtagonist.mData == null || ter.mProtagonist.mData.State == 0)
                {
                    //切换地域未发兵
                    TUI.Msg(GameData.Language["TEXTID_NOT_SEND_RESOURXCES"]);
                    return;
                }
            }

            // If the territory is already current and the loaded level is named World, nothing
            // happens. Otherwise the campaign's Start is compared with DateTime.UtcNow, so Start
            // is treated as UTC.
            if (campaignTers[0].ID != GameData.GameLogic.CurrentTerritory.ID
                  || Application.loadedLevelName != "World")
            {
                if (campaignTers[0].Start > DateTime.UtcNow)
                {
                    TUI.Msg(GameData.Language["TEXTID_NOT_START"]);
                }
                else
                {
                    Instance.GotoWorld(campaignTers[0].ID);
                }
            }

        }
        else if (campaignTers.Count > 1)
        {
            // A hidden chooser closes every popup and then opens as a dialog; a visible one is
            // hidden instead.
            UI_WorldTerritory tertoryList = UIWindowManager.Singleton.CreateWindow<UI_WorldTerritory>();
            if (tertoryList.IsVisible == false)
            {
                Instance.CloseAllPopupWindow();
                tertoryList.ShowDialogWindow();
            }
            else
            {
                tertoryList.HideWindow();
            }
        }
    }
    

    /// <summary>
    /// Does nothing when the ID is not a browse session.
    /// </summary>
    public void GotoFortress(int territoryID, int scene)
    {
        if (GameData.GameLogic.IsBrowseSession(territoryID))
        {
            Territory territory = GameData.GameLogic.getBrowseSession(territoryID);
            GotoFortress(territory, scene);
        }
    }

    /// <summary>
    /// The same scene value serves as the building ID for the camera target and, cast to
    /// Enum_Scene, as the next scene. If no building has that ID, the camera destination falls back
    /// to zero.
    /// </summary>
    public void GotoFortress(Territory territory, int scene)
    {
        BuildingSuper bd = NewBuildingMgr.Mgr.GetBuildingByBuildingID(scene);
        if (bd != null)
        {
            mWorldAreaCameraDestPosition = bd.GetCenterPos();
        }
        else
        {
            mWorldAreaCameraDestPosition = Vector3.zero;
        }

        GameData.GameLogic.NextTerritory = territory;
        GameData.GameLogic.NextScene = (TerritoryMessage.Enum_Scene)scene;
        GameData.GameLogic.UpdateEnvironment();

        Instance.ChangeGameArea(InGameArea.Fortress);
    }
    //获取当前场景所有骑士
    public List<Data_Knight> GetCurKnightList()
    {
        if (GameData.GameLogic.CurrentTerritory.TerritoryData.Type == 1)
        {
            return GameData.GameLogic.CurrentTerritory.KnightList.FindAll(i => i.OriginalTerritory == 0);
        }
        else if (GameData.GameLogic.CurrentScene == TerritoryMessage.Enum_Scene.World)
        {
            return GameData.GameLogic.CurrentTerritory.KnightList;
        }
        else
        {
            List<Data_Knight> temp = new List<Data_Knight>();
            foreach (Data_Knight dk in GameData.GameLogic.CurrentTerritory.KnightList)
            {
                if (dk.BelongScene == GameData.GameLogic.CurrentScene)
                {
                    temp.Add(dk);
                }
            }
            return temp;
        }
    }

    /// <summary>
    /// The old area is deinitialized before the new one is chosen. A value no case matches leaves
    /// mCurGameArea unchanged, so that same area is deinitialized and then initialized again.
    /// </summary>
    public void ChangeGameArea(InGameArea gameArea)
    {
        if (mCurGameArea != null)
        {
            mCurGameArea.DeInit();
        }

        switch (gameArea)
        {
            case InGameArea.Castle:
                {
                    mCurGameArea = mCastleArea;
                    break;
                }
            case InGameArea.Fortress:
                {
                    mCurGameArea = mFortressArea;
                    break;
                }
            case InGameArea.Province:
                {
                    mCurGameArea = mProvinceArea;
                    break;
                }
            case InGameArea.World:
                {
                    mCurGameArea = mWorldArea;
                    break;
                }
        }
        mCurGameAreaEnum = gameArea;
        mCurGameArea.Init();

        // In small-memory mode, every switch unloads unused assets and forces a garbage
        // collection.
        if (AOCSettings.Singleton.IsSmallMemoryMode)
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }

    /// <summary>
    /// Leaves building-view mode first, then hides the three list windows (the lazy properties may
    /// create two of them). Finally it closes the windows carrying each of the flag values 1, 2 and
    /// 4, one call per value.
    /// </summary>
    public void CloseAllPopupWindow()
    {
        if (mUIHideController.ViewBuildingMode)
        {
            NewBuildingMgr.Mgr.SetViewBuildMode(null);
        }
        Instance.mKnightList.HideWindow();
        Instance.mQuestList.HideWindow();
        Instance.mFortressList.HideWindow();

        UIWindowManager.Singleton.CloseWindowsWithFlag(1);
        UIWindowManager.Singleton.CloseWindowsWithFlag(2);
        UIWindowManager.Singleton.CloseWindowsWithFlag(4);
    }

    /// <summary>
    /// Offsets the look-at point before handing it to the camera. In castle or fortress a target at
    /// (10, 0, 10) becomes (2, 5, 10) with 70 as the last argument. In other areas it becomes (10,
    /// 7, 10) with 80.
    /// </summary>
    public void SetCameraStareTarget(Vector3 newPos)
    {
        if (mCurGameAreaEnum == InGameArea.Castle || mCurGameAreaEnum == InGameArea.Fortress)
        {
            mCameraController.StareAt(newPos + new Vector3(-8.0f, 5.0f, 0f), 25, 35, 70);
        }
        else
        {
            mCameraController.StareAt(newPos + new Vector3(-0.0f, 7.0f, 0f), 25, 35, 80);
        }
        
    }

    //---------------------------------------------------

    private bool IsInGameArea(Vector2 fingerPos)
    {
        if (UIWindowManager.Singleton.ClickEvent == true)
        {
            return false;
        }

        if (mCameraController.IsStareMode())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Schedules local notifications when the game pauses. Each upgrading building with more than
    /// 10 seconds left gets one, with the delay truncated to whole seconds.
    /// </summary>
    public override void OnPauseGame()
    {
        foreach (KeyValuePair<int, BuildingUnion> kvp in GameData.GameLogic.CurrentTerritory.mBuildingMap)
        {
            BuildingUpgrading upgrading = kvp.Value.mUpgrading;
            if (upgrading == null)
            {
                continue;
            }

            if (upgrading.GetLeftTime() > 10.0f)
            {
                string localText = string.Format(GameData.Language["TEXT_BUILDING_IS_Finished"], upgrading.mUnion.GetTypeData().DisplayName);
                S5NotificationManager.Singleton.scheduleLocalNotification((int)upgrading.GetLeftTime(), localText, string.Empty, 0, string.Empty, string.Empty, string.Empty);
            }
        }

        foreach (Data_Knight dk in GameData.GameLogic.CurrentTerritory.KnightList)
        {
            if (dk.Status == Enum_KnightStatus.Return)
            {
                Data_Expedition exp = GameData.GameLogic.CurrentTerritory.GetExpeditionKinghtByID(dk.ID);
                // Remaining time is Duration minus the seconds elapsed since BeginTime in server
                // time, truncated toward zero. For example, 600 with 150.5 elapsed gives 449.
                int leftTime = (int)(exp.Duration - (TerritoryTime.GetServerTime() - exp.BeginTime).TotalSeconds);
                string localText = string.Format(GameData.Language["TEXT_Knight_Return_HallTown"], dk.Name);
                S5NotificationManager.Singleton.scheduleLocalNotification(leftTime, localText, string.Empty, 0, string.Empty, string.Empty, string.Empty);
            }
        }
    }

    public override void OnQuitGame()
    {

    }

    /// <summary>
    /// Nothing happens while UI input is locked. A quit confirmation appears only when GoBack
    /// reports that no window was closed, and only on Android.
    /// </summary>
    public override void OnBackKey()
    {
        base.OnBackKey();

        if (Instance.mUIHideController.mLockUIInput == true)
        {
            return;
        }

        if (UIGameWindow.GoBack() == false)// 如果所有窗口都关闭的
        {
            if (GameData.gamePlatform == RuntimePlatform.Android)
            {
                UI_MessageBox2.ShowWindow(string.Empty, GameData.Language["UI_ConfirmQuitGame"], (obj) =>
                    {
                        Application.Quit();
                    });
            }
        }
    }

    public override void OnTap(Vector2 fingerPos)
    {
        // Flips y so the origin is at the top. With a screen height of 1080, a tap at y 100
        // becomes 980. Only the quest check uses the flipped value; the terrain grid receives the
        // original position.
        Vector2 newFingerPos = new Vector2(fingerPos.x, Screen.height - fingerPos.y);

        // 防治新手引导任务(任务目标（点击坐标）完成后,触发下一个类型新手引导任务(比如是点击按钮))里面的点击操作两次
        QuestManager.Singleton.CheckTargetAutoClickFreeClick(newFingerPos);

        if (IsInGameArea(fingerPos) == false)
        {
            return;
        }

        if (Instance.mCurGameArea != null && Instance.mCurGameArea.mTerrainGrid != null)
        {
            Instance.mCurGameArea.mTerrainGrid.OnTap(fingerPos);
        }
    }

    public override void OnDoubleTap(Vector2 fingerPos)
    {
        if (IsInGameArea(fingerPos) == false)
        {
            return;
        }

        // Unlike OnTap, this checks only the terrain grid for null, not the current area.
        if (Instance.mCurGameArea.mTerrainGrid != null)
        {
            Instance.mCurGameArea.mTerrainGrid.OnDoubleTap(fingerPos);
        }
    }

    /// <summary>
    /// Each camera gesture below is ignored while a GUI finger is held or camera movement is
    /// locked.
    /// </summary>
    public override void OnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (mFingerOnGUIPressedSet.Count > 0)
        {
            return;
        }

        if (mUIHideController.lockCameraMove == true)
        {
            return;
        }

        mCameraController.OnDragMove(fingerPos, delta);
    }

    /// <summary>
    /// Refreshes the visible area once the drag ends. The pinch handler below refreshes on every
    /// step instead.
    /// </summary>
    public override void OnDrawEnd(Vector2 fingerPos)
    {
        if (mFingerOnGUIPressedSet.Count > 0)
        {
            return;
        }

        if (mUIHideController.lockCameraMove == true)
        {
            return;
        }

        ViewManager.OnViewPositionChanged();
    }

    public override void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (mFingerOnGUIPressedSet.Count > 0)
        {
            return;
        }

        if (mUIHideController.lockCameraMove == true)
        {
            return;
        }

        mCameraController.OnPinchMove(fingerPos1, fingerPos2, delta);

        ViewManager.OnViewPositionChanged();
    }

    public override void OnTwoFingerDragMove(Vector2 fingerPos, Vector2 delta)
    {
        if (mFingerOnGUIPressedSet.Count > 0)
        {
            return;
        }

        if (mUIHideController.lockCameraMove == true)
        {
            return;
        }

        mCameraController.OnTwoFingerDragMove(fingerPos, delta);
    }

    /// <summary>
    /// After a two-finger drag or a rotation ends, the current area resets the camera direction.
    /// </summary>
    public override void OnTwoFingerDragMoveEnd(Vector2 fingerPos)
    {
        mCurGameArea.ResetCameraDir();
    }

    public override void OnRotateEnd(Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle)
    {
        mCurGameArea.ResetCameraDir();
    }

    /// <summary>
    /// A finger's category is fixed at press time, so a drag that starts on the UI keeps blocking
    /// the camera until that finger is lifted.
    /// </summary>
    public override void OnPressDown(int fingerIndex, Vector2 fingerPos)
    {
        if (IsInGameArea(fingerPos) == false)
        {
            mFingerOnGUIPressedSet.Add(fingerIndex);
        }
        else
        {
            mFingerOnGameAreaPressedSet.Add(fingerIndex);
        }
    }

    /// <summary>
    /// Removes the finger from whichever set holds it, so unknown indices are ignored.
    /// </summary>
    public override void OnPressUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (mFingerOnGUIPressedSet.Contains(fingerIndex) == true)
        {
            mFingerOnGUIPressedSet.Remove(fingerIndex);
        }

        if (mFingerOnGameAreaPressedSet.Contains(fingerIndex) == true)
        {
            mFingerOnGameAreaPressedSet.Remove(fingerIndex);
        }
    }

    public override void OnRotate(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta)
    {
        if (mFingerOnGUIPressedSet.Count > 0)
        {
            return;
        }

        if (Instance.mUIHideController.lockCameraMove == true)
        {
            return;
        }

        mCameraController.OnFingerRotate(fingerPos1, fingerPos2, rotationAngleDelta);
    }

    /// <summary>
    /// Reset to false in DoInitState.
    /// </summary>
    public bool HideGameMasterButton{ get; set; }

    public override void OnGUI()
    {
        // The Cheat button reuses an existing cheat window when there is one. ShowDebug flips the
        // debug-window flag on each click.
        if (GameData.Instance.mCanCheat && !HideGameMasterButton)
        {
            if (GUI.Button(new Rect(150, Screen.height - 50, 100, 50), "Cheat"))
            {
                UI_CheatWindow w = UIWindowManager.Singleton.GetUIWindow<UI_CheatWindow>();
                if (w == null)
                {
                    w = UIWindowManager.Singleton.CreateWindow<UI_CheatWindow>();
                }
                w.ShowWindow();
            }

            if (GUI.Button(new Rect(50, Screen.height - 50, 100, 50), "ShowDebug"))
            {
                GameData.Instance.mShowDebugWindow = !GameData.Instance.mShowDebugWindow;
            }
        }

        if (mCurGameArea != null)
        {
            // The building manager draws only on Repaint events, while the terrain grid and the
            // area receive every OnGUI event, including layout and input.
            if (Event.current.type == EventType.Repaint)
            {
                mCurGameArea.mBuildingManager.OnGUI();
            }
            mCurGameArea.mTerrainGrid.OnGUI();
            mCurGameArea.OnGUI();
        }
    }
}
