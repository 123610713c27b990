/*
 * Game-wide application object, derived from S5Application. It owns the loading screen, message
 * boxes, message logic, quests and payments, and it reacts to connection and lifecycle events. The
 * launcher builds it once and calls Init. DoInit then picks quality and atlas textures, seeds
 * default sound prefs, registers UIDrawer prefabs and creates the shared windows. Per-frame work
 * sits in the DoUpdate and DoOnGUI overrides, and states are built through CreateState, starting
 * with login on the first frame. ChangeConnectState raises OnConnectStateChange, and the handler
 * shows reconnect or disconnect dialogs only while a game is joined.
 */
using System;

using UnityEngine;


using SessionMessage;

public sealed class AOCApplication : S5Application
{
	public UIGameInformation					mUIGameInfomation = new UIGameInformation();
    public UI_Loading mLoadingUI;
    public UI_MessageBox mMessageBox;
    public UI_MessageBox2 mMessageBox2;

	public delegate void ChangeLevelEventHandler<T>(T level);
	public event ChangeLevelEventHandler<InGameArea> OnChangeLevelEvent;
	
	public	event	EventHandler<ConnectionStateChangeArgs>		OnConnectStateChange;

    private MessageLogic mMessageLogic = new MessageLogic();
    private QuestManager mQuest = new QuestManager();
    public Loading loading = new Loading();
    public PaymentManager mPaymentManager = new PaymentManager();

    public void OpenTermURL()
    {
    }

    public void OpenPrivacyURL()
    {
    }

    /// <summary>
    /// Enforces one instance: the first construction sets Singleton and any later construction
    /// throws, so the launcher must create it only once.
    /// </summary>
    public AOCApplication()
    {
        if (Singleton == null)
        {
            Singleton = this;
        }
        else
            throw new System.Exception();
    }

    public static AOCApplication Singleton
    {
        get;
        private set;
    }

    protected override void DoUpdate()
    {
        ProcessShortKey();
        mQuest.Update();
        loading.Update();
        SafeTime.UpdateTime();
    }

    /// <summary>
    /// After the base handling, the exception message and stack trace are also shown on screen
    /// through UIGameInformation.
    /// </summary>
    protected override void ExceptionProcessor(System.Exception e)
    {
        base.ExceptionProcessor(e);
       
        UIGameInformation.DisplayMessage(e.Message + "  " + e.StackTrace);
    }
    GameObject comAtlas;
    GameObject buttonAtlas;
    protected override void DoInit()
    {
        // Small-memory mode lowers quality to level 1 and puts compressed textures on the sprite
        // materials of two atlas prefabs, so sprites drawn from those atlases use the smaller
        // textures. Other devices instead get a 60 frame-rate target.
        if (AOCSettings.Singleton.IsSmallMemoryMode)
        {
            QualitySettings.SetQualityLevel(1, true);
            comAtlas = Resources.Load("CommonAtlasPrefab") as GameObject;
            UIAtlas atlas= comAtlas.GetComponent<UIAtlas>();
            atlas.spriteMaterial.mainTexture = Resources.Load("CommonAtlasCompress") as Texture;
            buttonAtlas = Resources.Load("MainButtonAtlasPrefab") as GameObject;
            atlas = buttonAtlas.GetComponent<UIAtlas>();
            atlas.spriteMaterial.mainTexture = Resources.Load("MainButtonAtlasCompress") as Texture;
        }
        else
            Application.targetFrameRate = 60;

        if (!AOCSettings.Singleton.IsSamsungApp)
            SWavesUnity.Instance.Initialize("YOUR_APP_ID", "YOUR_APP_SECRET");
        else
            SWavesUnity.Instance.Initialize("YOUR_STORE_APP_ID", "YOUR_STORE_APP_SECRET");

        // Defaults are written only when a key is absent, so saved choices survive restarts. Sound
        // and Music are stored as percentages.
        if (!PlayerPrefs.HasKey("Sound"))
            PlayerPrefs.SetInt("Sound", 100);
        if (!PlayerPrefs.HasKey("Music"))
            PlayerPrefs.SetInt("Music", 100);
        if (!PlayerPrefs.HasKey("NotificationMessages"))
            PlayerPrefs.SetString("NotificationMessages", string.Empty);

        // The looping music source is added to the scene object named GlobalObject, and
        // ChangeMusic later finds it there by name, so that object must exist before Init. A Music
        // value of 100 gives volume 1.0, and 50 gives 0.5.
        AudioSource au = GameObject.Find("GlobalObject").AddComponent<AudioSource>();
        au.loop = true;
        au.volume = PlayerPrefs.GetInt("Music") / 100.0f;
        // Label and sprite prefabs are registered under numeric ids. The defaults below point at
        // id 1 for text and id 4 for sprites, so those two entries must stay registered.
        UIDrawer.Singleton.AddPrefab(0, Resources.Load("BaseTextLabel") as GameObject);
        UIDrawer.Singleton.AddPrefab(2, Resources.Load("OutlineTextLabel") as GameObject);
        UIDrawer.Singleton.AddPrefab(1, Resources.Load("ShadowTextLabel") as GameObject);
        UIDrawer.Singleton.AddPrefab(3, Resources.Load("BigOutlineTextLabel") as GameObject);
        UIDrawer.Singleton.AddPrefab(4, Resources.Load("BaseSpriteCommonAtlas") as GameObject);
        UIDrawer.Singleton.AddPrefab(5, Resources.Load("BaseSpliceSpriteCommonAtlas") as GameObject);
        UIDrawer.Singleton.AddPrefab(6, Resources.Load("BaseAvatarSpriteAtlas") as GameObject);
        UIDrawer.Singleton.fontDefaultPrefabID = 1;
        UIDrawer.Singleton.spriteDefaultPrefabID = 4;
        
        // The shared loading and message-box windows are created once here, and other code reaches
        // them through these fields.
        mLoadingUI = UIWindowManager.Singleton.CreateWindow<UI_Loading>();
        mMessageBox = UIWindowManager.Singleton.CreateWindow<UI_MessageBox>();
        mMessageBox2 = UIWindowManager.Singleton.CreateWindow<UI_MessageBox2>();
        GameData.Loading = loading;
        // Removing the handler before adding it keeps only one copy attached, even if DoInit runs
        // more than once.
        Singleton.OnConnectStateChange -= Instance_OnConnectStateChange;
        Singleton.OnConnectStateChange += Instance_OnConnectStateChange;
    }

    /// <summary>
    /// 连接状态改变 - [回调]
    /// </summary>
    void Instance_OnConnectStateChange(object sender, ConnectionStateChangeArgs e)
    {
        // This handler ignores connection changes unless a game is joined.
        if (!this.IsJoinGame)
        {
            return;
        }

        // Any handled change clears the reconnect-finished flag. Reconnecting shows a retry
        // notice. Disconnect or failure shows a server-lost message when the device has a network,
        // or a no-connection message when it has none.
        LoginState.ReConnectedFinish = false;

        if (e.State == GameConnectionState.ReConnectioning)
        {
            UI_DailogWindows.ShowMessage(GameData.Language["UI_TryingToReconnectingServer"]);
        }

        if (e.State == GameConnectionState.Disconnect || e.State == GameConnectionState.Failure)
        {
            if (HaveInternet)
            {
                UI_DailogWindows.ShowMessage(GameData.Language["UI_DisconnectFromServer"]);
            }
            else
            {
                UI_DailogWindows.ShowMessage(GameData.Language["UI_ERR_NoConnection"]);
            }
        }
    }
  
    /// <summary>
    /// 是否游戏中
    /// </summary>
    public bool IsJoinGame
    {
        get
        {
            return (GameState.Instance != null) && (GameState.Instance is GameState);
        }
    }

	protected override void DoOnGUI()
	{
		mUIGameInfomation.OnGUI();
        mMessageLogic.OnGUI();
	}

	protected override void InitWhenFirstFrame()
	{
		// The first frame always enters the login state.
		ChangeState(GameStateEnum.GameState_Login);
	}

	/// <summary>
	/// Each call returns a fresh state object. Any enum value other than login or game yields null.
	/// </summary>
	protected override State CreateState(GameStateEnum statEnum)
	{
        switch(statEnum)
		{
		case GameStateEnum.GameState_Login:
            return new LoginState();
		case GameStateEnum.GameState_Game:
            return new GameState();
		}
		
		return null;
	}

    public void AddMessage(MessageType type, string message)
    {
        mMessageLogic.AddMessage(type, message);
    }

    /// <summary>
    /// In small-memory mode music never changes. Ids 1, 2 and 3 pick the PVP, castle and province
    /// tracks. Any other id only logs, leaving the current clip and playback untouched.
    /// </summary>
    public void ChangeMusic(int musicID)
    {
        if (AOCSettings.Singleton.IsSmallMemoryMode)
            return;
        AudioSource au = GameObject.Find("GlobalObject").GetComponent<AudioSource>();
        switch (musicID)
        {
            case 1:
                au.clip = GameData.GetMusicByName("SFX_BackGround_PVP");
                break;

            case 2:
                au.clip = GameData.GetMusicByName("SFX_BackGround_Castle");
                break;

            case 3:
                au.clip = GameData.GetMusicByName("SFX_BackGround_Province");
                break;

            default:
                Debug.Log("Unknown Scene!");
                return;
        }

        au.playOnAwake = true;
        au.Play();
    }

    /// <summary>
    /// Debug hotkeys work only when mCanCheat is set. The else-if chain handles at most one key per
    /// frame, checked in the order F6, F8, F7: F6 toggles the debug window, F8 opens the cheat
    /// window (creating it on first use), and F7 flips NPC dialog mode while hiding or showing the
    /// game-master button to match.
    /// </summary>
    private void ProcessShortKey()
    {
        if (false == GameData.Instance.mCanCheat)
        {
            return;
        }

        if(Input.GetKeyDown(KeyCode.F6))
        {
            GameData.Instance.mShowDebugWindow = !GameData.Instance.mShowDebugWindow;
        }
        else if (Input.GetKeyDown(KeyCode.F8))
        {
            UI_CheatWindow wnd = UIWindowManager.Singleton.GetUIWindow<UI_CheatWindow>();
            if (null == wnd)
            {
                wnd = UIWindowManager.Singleton.CreateWindow<UI_CheatWindow>();
            }

            wnd.ShowWindow();
        }
        else if (Input.GetKeyDown(KeyCode.F7))
        {
            bool dialogMode = !GameState.Instance.mUIHideController.NPCDialogMode;
            GameState.Instance.mUIHideController.SetDialogMode(dialogMode);
            GameState.Instance.HideGameMasterButton = dialogMode;
        }
    }

    /// <summary>
    /// Only level index 1 is reported, as InGameArea.Castle. Other levels, or a call with no
    /// subscribers, do nothing. Copying the event to a local keeps the null check and the invoke on
    /// the same delegate.
    /// </summary>
    public override void OnChangeLevelFinish(int level)
    {
        ChangeLevelEventHandler<InGameArea> handler = OnChangeLevelEvent;
        if (null == handler)
        {
            return;
        }

        if (level == 1)
        {
            handler.Invoke(InGameArea.Castle);
            return;
        }
    }

    /// <summary>
    /// Two localized reminder notifications are scheduled first. Then the current state and the
    /// notification manager are told the app is quitting.
    /// </summary>
    public void OnApplicationQuit()
    {
        S5NotificationManager.Singleton.scheduleLocalNotification(28800, GameData.Language["TEXT_Your_Knight_Need_TO_Command"], string.Empty, 0, string.Empty, string.Empty, string.Empty);
        S5NotificationManager.Singleton.scheduleLocalNotification(86400, GameData.Language["TEXT_Your_People_Need_You"], string.Empty, 0, string.Empty, string.Empty, string.Empty);

        if (mCurGameState != null)
        {
            mCurGameState.OnQuitGame();
        }
        S5NotificationManager.Singleton.OnQuitApp();
    }

    /// <summary>
    /// Pausing tells the current state before the notification manager, and resuming follows the
    /// same order. A missing state is skipped, but the manager is always told.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (mCurGameState != null)
            {
                mCurGameState.OnPauseGame();
            }
            S5NotificationManager.Singleton.OnPauseApp();
        }
        else
        {
            if (mCurGameState != null)
            {
                mCurGameState.OnResume();
            }
            S5NotificationManager.Singleton.OnResumeApp();
        }
    }
    /// <summary>
    /// Open dialogs are hidden and game logic is cleaned up before the outdated-version box
    /// appears. The box's OK callback opens urlCheckUpdate from the settings.
    /// </summary>
    public void ShowVersionErrorDialog()
    {
        UI_DailogWindows.Hide(true);
        GameData.GameLogic.Cleanup();
        Debug.Log(string.Format("You are using a old version. The version is {0}",Version.Text));
        UI_MessageBox.ShowWindow(500, "You are using an old version, click ok to check the game's update", () =>
        {
            Application.OpenURL(AOCSettings.Singleton.urlCheckUpdate);
        });
    }
    /// <summary>
    /// Each subscriber gets the session and the new state. An exception from a subscriber is logged
    /// as a warning and not rethrown, but the subscribers after it in the invocation list do not
    /// run for that change.
    /// </summary>
    public void ChangeConnectState(ZalviTix.ClientSession bSession, GameConnectionState state)
    {
        Debug.Log(string.Format("state:{0} session:{1}", state, bSession));
        EventHandler<ConnectionStateChangeArgs> handler = OnConnectStateChange;

        if (null != handler)
        {
            try
            {
                handler.Invoke(this, new ConnectionStateChangeArgs { Session = bSession, State = state });
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex);
            }
        }
        
    }
    /// <summary>
    /// 是否联网
    /// </summary>
    public bool HaveInternet
    {
        get
        {
            // Both carrier data and local-area network count as online, so only NotReachable gives
            // false.
            return (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) ||
                   (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
        }
    }
}
