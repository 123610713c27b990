/*
 * A login state that chooses a login way from the runtime platform, builds the background, login
 * and loginless-start windows, and asks a version server for the suggested version and the
 * resource and web service URLs. When that reply arrives, or at once for web players,
 * DoInitStateCompleted runs a single time; in loginless mode it either authenticates with
 * credentials saved in PlayerPrefs or shows the first-time dialog. Update polls every frame: it
 * offers a retry if the version query stalls, shows the login window for regular login, or starts
 * a session login once a URL and session key exist. It then waits for the config and data loading
 * flags and data readiness before switching to the game state.
 */
using System;
using UnityEngine;
using Network;

public class LoginState : State {
    public static bool IsFirstLoad = true;
    /// <summary>
    /// Set in DoInitState and cleared in DoDeInitState, so it is null whenever this state is not
    /// active.
    /// </summary>
    public static LoginState Instance { get; private set; }

    /// <summary>
    /// Read by Update only when the login way is ERegularLogin; Update clears it after showing the
    /// login window, so the window is shown once per request.
    /// </summary>
    private bool needShowLoginWindow = false;
    public bool needShowAccouunt = true;

    private ServerSet mServerSet = new ServerSet();
    private UIWindow mBackgroundWnd = null;
    private UI_Login mLoginWnd = null;
    private UI_LoginLessStart mLoginLessStart = null;
    /// <summary>
    /// Update sets this to false once both loading threads report finished, even on frames where
    /// the data is not yet ready.
    /// </summary>
    public static bool BlockGameMessage = false;
    public static bool ReConnectedFinish = false;
    /// <summary>
    /// Keeps Update from calling the session Startup more than once; OnLoginFailed clears it so a
    /// later session key can start a new attempt.
    /// </summary>
    bool hasLogin = false;
    string saveAccount;
    string savePassword;
    string saveUserName;
    /// <summary>
    /// Stays null until the version server replies, and OnVersionValidate skips its check while it
    /// is null, as it is for web players.
    /// </summary>
    string mSuggestVersion;
    
    /// <summary>
    /// False only for web players, where ConnectToVersionServer goes straight to
    /// DoInitStateCompleted.
    /// </summary>
    bool isNeedVersionQuery = true;
    
    /// <summary>
    /// Until this is true, Update does nothing but run the version-query timeout.
    /// </summary>
    bool mInitStateCompleted = false;
    /// <summary>
    /// Time the current version query was sent; Update sets it to float.MaxValue while the retry
    /// box is open, so the elapsed time is negative and no second box appears.
    /// </summary>
    float startConnectToVerServerTime = 0;
    
    public override void DoInitState()
    {
        Instance = this;

        // Mobile platforms are always loginless with no session key. Desktop platforms pick
        // regular login if the login window is configured, otherwise session login if a session
        // key is present, otherwise loginless. Any platform not listed keeps its previous login
        // way.
        switch( GameData.gamePlatform )
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                AOCSettings.Singleton.mLoginWay = LoginWay.ELoginLessLogin;
                AOCSettings.Singleton.sessionKey = string.Empty;
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                // Only the Windows standalone player drops the session key here; the two editors
                // keep theirs and can therefore reach ESessionLogin.
                if (GameData.gamePlatform == RuntimePlatform.WindowsPlayer)
                {
                    AOCSettings.Singleton.sessionKey = string.Empty;
                }
                if( AOCSettings.Singleton.mBNeedLoginWnd )
                {
                    AOCSettings.Singleton.mLoginWay = LoginWay.ERegularLogin;
                    needShowLoginWindow = true;
                }
                else if( AOCSettings.Singleton.sessionKey != string.Empty )
                {
                    AOCSettings.Singleton.mLoginWay = LoginWay.ESessionLogin;
                }
                else
                {
                    AOCSettings.Singleton.mLoginWay = LoginWay.ELoginLessLogin;
                }
                break;
            // Web players skip the version query, clear both URLs and the session key, and ask the
            // hosting page for them. Update waits until the web service URL and session key are
            // both non-empty before starting the session login.
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                AOCSettings.Singleton.mBLoginWithFaceBook = true;
                isNeedVersionQuery = false;
                
                AOCSettings.Singleton.urlResource = string.Empty;
                AOCSettings.Singleton.urlWebService = string.Empty;
                AOCSettings.Singleton.sessionKey = String.Empty;
                AOCSettings.Singleton.mLoginWay = LoginWay.EWebLogin;

                Application.ExternalCall( "QueryResourceAddress" );
                Application.ExternalCall( "QueryWebServiceInformation" );
                break;
        }

        mBackgroundWnd = UIWindowManager.Singleton.CreateNGUIWindow("UI_LoginBackGround", UIWindowManager.Anchor.Center);
        // The "bk" child gets one of two textures depending on the web-login flag and is scaled to
        // the screen size in pixels.
        Transform tran = mBackgroundWnd.mUIObject.transform.FindChild("bk") ;
        if( tran != null )
        {
			UITexture obj = tran.GetComponent<UITexture>();
			Texture tt = Resources.Load( !AOCSettings.Singleton.mBLoginWithFaceBook ? "ui_loading_bk" : "ui_loading_w_bk" ) as Texture;
            obj.SetTexture( tt );
            tran.localScale = new Vector3( Screen.width, Screen.height, 1 );
        }

        mLoginLessStart = UIWindowManager.Singleton.CreateWindow<UI_LoginLessStart>();
        mBackgroundWnd.ShowWindow();
        mBackgroundWnd.ChangePositionZ(255);

        mServerSet.Init();
        OnResourceUrlInited();
        mLoginWnd = UIWindowManager.Singleton.CreateWindow<UI_Login>();


        // With the web-login flag set, a waiting page is shown, reusing an existing one, and the
        // loading screen is ended; OnLoginFailed and the final step of Update hide that page
        // again.
        if (AOCSettings.Singleton.mBLoginWithFaceBook) {
            UI_WaitingPage oWaitingPage = UIWindowManager.Singleton.GetUIWindow<UI_WaitingPage>();
            if (oWaitingPage == null)
            {
                oWaitingPage = UIWindowManager.Singleton.CreateWindow<UI_WaitingPage>();
            }
            oWaitingPage.ShowWindow();

            GameData.Loading.EndLoad();
        }
        // Runs last, once every window it may touch has been created.
        ConnectToVersionServer();
    }

    public string GetMacAddressName()
    {
        // The device identifier with an "A" prefix serves as the email for anonymous registration,
        // so an identifier "xyz" gives "Axyz".
        string strAccount = "A" + SystemInfo.deviceUniqueIdentifier;
        Debug.Log("Mac Account = " + strAccount);
        return strAccount;
    }
    
    public override void OnBackKey()
    {
        base.OnBackKey();
        Application.Quit();
    }

    /// <summary>
    /// Records the send time for the 10-second timeout in Update. A non-zero reply code returns
    /// without completing, so mInitStateCompleted stays false and the timeout box later offers a
    /// retry; a good reply stores the suggested version and both URLs before completing.
    /// </summary>
    private void ConnectToVersionServer()
    {
        if( isNeedVersionQuery )
        {
            startConnectToVerServerTime = Time.realtimeSinceStartup;
            WebService.Call(new WebQuery(AOCSettings.Singleton.urlWebVersion).Add("query", Version.current), delegate(int code, org.vxwo.csharp.json.JsonValue obj, object context) {
                if( code != 0 )
                {
                    return;
                }
                WSRVer wsrv = org.vxwo.csharp.json.JsonWriter.Write<WSRVer>(obj);
                mSuggestVersion = wsrv.suggest;
                AOCSettings.Singleton.urlResource = wsrv.resource;
                AOCSettings.Singleton.urlWebService = wsrv.webservice;
                DoInitStateCompleted();
                }
            );
        }
        else
        {
            DoInitStateCompleted();
        }
    }

    private void DoInitStateCompleted()
    {
        // A retried query can leave two replies outstanding; the second reply still overwrites the
        // URLs but returns here without logging in again.
        if( mInitStateCompleted )
        {
            return;
        }
        
        mInitStateCompleted = true;
        // Only loginless mode acts here; regular and session logins are driven from Update.
        if( AOCSettings.Singleton.mLoginWay == LoginWay.ELoginLessLogin )
        {
            saveAccount = PlayerPrefs.GetString( "id" );
            savePassword = PlayerPrefs.GetString( "pwd" );
            saveUserName = PlayerPrefs.GetString( "saveUserName");
                     
            // A saved account gets a welcome line if a user name was saved, plus an unregistered
            // notice if the account has no "@", and then logs in directly. An empty account means
            // first launch, so the dialog is shown instead.
            if( saveAccount != String.Empty )
            {
                string strTips = string.Empty;
                if( saveUserName != string.Empty )
                {
                    strTips = "Welcome  back  " + saveUserName + "\n";
                }

                if( saveAccount.IndexOf( "@" ) == -1 )
                {
                    strTips = strTips + "You  are  using  an  unregistered Account. \nRegister  your  account  in  'Options' menu.";
                }

                if( strTips != string.Empty )
                {
                    TUI.Msg(strTips);
                }
                UserLogin(saveAccount, savePassword);
            }
            else
            {
                ShowFirstTimeDialog();
            }
        }
    }
    public void ShowFirstTimeDialog()
    {
        // Setting the flag does nothing while the way is loginless; it takes effect only if the
        // second button switches the way to regular login.
        needShowLoginWindow = true;
        AOCSettings.Singleton.mLoginWay = LoginWay.ELoginLessLogin;
        mLoginLessStart.ShowMessageBox( delegate( object context){
                // The first button registers an anonymous account from the device identifier and
                // device name; the reply goes to OnAnonymousLogin.
                WebService.Call(new WebQuery(AOCSettings.Singleton.urlWebService).Add("action", "user_anonymous_reg").Add("email", GetMacAddressName()).Add("pass", "fixedpass").Add("from", AOCSettings.Singleton.GetDeviceName()), OnAnonymousLogin);
            },
            delegate(object context) {
                // set login type as email login
                AOCSettings.Singleton.mLoginWay = LoginWay.ERegularLogin;
                needShowLoginWindow = true;
                mLoginWnd.bNeedReturn = true;
            }
            );
    }
    /// <summary>
    /// On success the returned credentials are saved with remember set, so the next launch takes
    /// the saved-account path in DoInitStateCompleted. The session key is stored, and because the
    /// way is still loginless, Update then starts the session login. On failure an error box
    /// reopens the first-time dialog, repeating until registration succeeds or the user chooses
    /// regular login.
    /// </summary>
    private void OnAnonymousLogin(int code, org.vxwo.csharp.json.JsonValue obj, object context)
    {
        if(code == 0)
        {
            saveAccount = obj["email"].AsString();
            savePassword = obj["password"].AsString();
            OnLoginSuccess(true, saveAccount, savePassword);
            GameData.GameLogic.mUser.mSession.mAccount = saveAccount;
            GameData.GameLogic.mUser.mSession.mPassword = savePassword;
            AOCSettings.Singleton.sessionKey = obj["sessionkey"].AsString();
        }
        else
        {
            UI_MessageBox.ShowWindow(500, GameData.Language["ErrorCode" + code], delegate(){
                ShowFirstTimeDialog();
            });
        }
    }

    public void OnResourceUrlInited()
    {
        GameData.Instance.LoadLanguage();
    }
    
    public override void DoDeInitState()
    {
        // Unlike the other two windows, this one is destroyed without a null check.
        UIWindowManager.Singleton.DestroyWindow(mLoginLessStart);
        mLoginLessStart = null;
        if (mLoginWnd != null)
        {
            UIWindowManager.Singleton.DestroyWindow(mLoginWnd);
            mLoginWnd = null;
        }
        if (mBackgroundWnd != null)
        {
            UIWindowManager.Singleton.DestroyWindow(mBackgroundWnd);
            mBackgroundWnd = null;
        }
        
        Instance = null;
    }

    public void UserLogin(string account, string password)
    {
        // Auth runs only after Startup reports OK; any other code ends the attempt here without a
        // message.
        GameData.GameLogic.Startup(AOCSettings.Singleton.urlWebService, delegate(AocCode code){   
            if(code != AocCode.OK)
                return;
            Debug.Log("Start Login");
            GameData.GameLogic.mUser.mSession.Auth(account, password);
            });
    }
    
    //  Called when user login (Auth) succeed is received.
    public void StartLoadingConfigAndResources()
    {
        // Both loads run in the background; Update waits on GameData's loading-finished flags
        // before leaving this state.
        AOCApplication.Singleton.StartCoroutine(GameData.Instance.LoadConfigFilesInAssets());
        
        // Prepare to load resource package
        Debug.Log("Login Succeed, Load pakage " + AOCSettings.Singleton.urlResource);
        GameData.Instance.LoadDataPackage( AOCSettings.Singleton.urlResource );
    }
    
    public void OnLoginSuccess(string account, string password)
    {
        // Credentials are written only when RememberPassword is non-zero, and id and pwd are
        // rewritten only when they differ. The saved user name is cleared in that case.
        if (PlayerPrefs.GetInt("RememberPassword") != 0)
        {
            if (PlayerPrefs.GetString("id") != account)
            {
                PlayerPrefs.SetString("id", account);
            }
            if (PlayerPrefs.GetString("pwd") != password)
            {
                PlayerPrefs.SetString("pwd", password);
            }
            PlayerPrefs.SetString("saveUserName", string.Empty);
        }
    }
    
    /// <summary>
    /// Stores the remember flag first, because the two-argument overload reads it back from
    /// PlayerPrefs.
    /// </summary>
    public void OnLoginSuccess(bool isRememberPassword, string account, string password)
    {
        if (isRememberPassword)
        {
            PlayerPrefs.SetInt("RememberPassword", 1);
        }
        else
        {
            PlayerPrefs.SetInt("RememberPassword", 0);
        }

        OnLoginSuccess(account, password);
    }
        
    /// <summary>
    /// Web login only shows the message and waits. Other ways hide the login window; error 1000004
    /// opens the version error dialog, and any other error shows a box whose close handler falls
    /// back to regular login.
    /// </summary>
    public void OnLoginFailed(int errorCode)
    {
        if (AOCSettings.Singleton.mBLoginWithFaceBook) {
            UI_WaitingPage oWaitingPage = UIWindowManager.Singleton.GetUIWindow<UI_WaitingPage>();
            if (oWaitingPage != null)
            {
                oWaitingPage.HideWindow();
            }
        }

		string errorString = GameData.Language["ErrorCode" + errorCode];
        if( AOCSettings.Singleton.mLoginWay == LoginWay.EWebLogin )
        {
            // Just wait, web login will automaticlly try again
            UI_MessageBox.ShowWindow(500, errorString, delegate(){
                });
        }
        else
        {
            if( mLoginWnd.IsVisible )
            {
                mLoginWnd.HideWindow();
            }

            if(errorCode == 1000004)
            {
                AOCApplication.Singleton.ShowVersionErrorDialog();
            }
            else
            {
                UI_MessageBox.ShowWindow(500, errorString, delegate(){
                    // Check login way
                    if( AOCSettings.Singleton.mLoginWay != LoginWay.EWebLogin )
                    {
                        // A failed loginless login blanks the saved credentials and sets remember,
                        // so the next loginless start shows the first-time dialog.
                        if( AOCSettings.Singleton.mLoginWay == LoginWay.ELoginLessLogin )
                        {
                            PlayerPrefs.SetInt( "RememberPassword", 1 );
                            PlayerPrefs.SetString( "id", String.Empty );
                            PlayerPrefs.SetString( "pwd", String.Empty );
                            PlayerPrefs.SetString( "saveUserName", String.Empty );
                        }
                        // Switching to regular login with the show flag set makes Update show the
                        // login window on its next frame.
                        AOCSettings.Singleton.mLoginWay = LoginWay.ERegularLogin;
                        needShowLoginWindow = true;
                        needShowAccouunt = false;
                        mLoginWnd.bNeedReturn = false;
                        hasLogin = false;
                    }
                });
            }
        }
    }

    public void OnVersionValidate()
    {
        // A warning is shown only when a suggested version exists and the resource check fails.
        if(mSuggestVersion != null && !Version.VerfiryResource(mSuggestVersion))
        {
            AOCApplication.Singleton.ShowVersionErrorDialog();
        }
    }

    public void OnResetPasswordResult(int code)
    {
        // On success the window is hidden; on failure it is shown again with the error text looked
        // up by code.
        UI_ResetPassword oResetPasswordWnd = UIWindowManager.Singleton.GetUIWindow<UI_ResetPassword>();
        AOCApplication.Singleton.mLoadingUI.HideWindow();
        oResetPasswordWnd.sprite_resetemail.enabled = true;
        oResetPasswordWnd.sprite_code.enabled = true;
        if (code == (int)AocCode.OK)
        {
            TUI.Msg("Reset password success, please enter your mail complete the process.");
            if (oResetPasswordWnd != null)
            {
                oResetPasswordWnd.HideWindow();
            }
        }
        else
        {
            if (oResetPasswordWnd != null)
            {
                oResetPasswordWnd.ErrorMessage = GameData.Language["ErrorCode" + code];
                oResetPasswordWnd.ShowWindow();
            }
        }
    }

     public void OnRegisterResult(int code)
    {
        // Success hides the login window. On failure the create-account window gets the error text
        // if it exists; otherwise the login window is shown again.
        UI_Login oLoginWindow = UIWindowManager.Singleton.GetUIWindow<UI_Login>();
        if (code == (int)AocCode.OK)
        {
            if (oLoginWindow != null)
            {
                oLoginWindow.HideWindow();
            }
            return;
        }
        else
        {
            UI_CreateAccount oUI_CreateAccount = UIWindowManager.Singleton.GetUIWindow<UI_CreateAccount>();
            if (oUI_CreateAccount != null)
            {
                oUI_CreateAccount.ErrorMessage = GameData.Language["ErrorCode" + code];
                oUI_CreateAccount.ShowWindow();
                return;
            }
            else
            {
                if (oLoginWindow != null)
                {
                    oLoginWindow.ShowWindow();
                }
            }
        }
    }

    public override void OnGUI()
    {
        this.mServerSet.OnGUI();
    }

    public override void Update()
    {
        if( !mInitStateCompleted )
        {
            // Example: a query sent at 3.0 s is still unanswered at 13.1 s, the difference 10.1
            // exceeds 10, and the box appears. Its button resends the query and restarts the
            // clock.
            if( Time.realtimeSinceStartup - startConnectToVerServerTime > 10 )
            {
                startConnectToVerServerTime = float.MaxValue;
                UI_MessageBox.ShowWindow(500, GameData.Language["UI_ERR_NoConnection"], delegate(){
                    
                    ConnectToVersionServer();
                    startConnectToVerServerTime = Time.realtimeSinceStartup;
                });
            }
            return;
        }

        // If login by session, need use this block to send RPC
        if(AOCSettings.Singleton.mLoginWay == LoginWay.ERegularLogin)
        {
            if (needShowLoginWindow == true)
            {
                needShowLoginWindow = false;
                AOCApplication.Singleton.mLoadingUI.HideWindow();
                mLoginWnd.ShowWindow();
                return;
            }
        }
        else if (hasLogin == false && 
            AOCSettings.Singleton.urlWebService != string.Empty &&
            AOCSettings.Singleton.sessionKey != string.Empty)
        {
            GameData.GameLogic.Startup(AOCSettings.Singleton.urlWebService, AOCSettings.Singleton.sessionKey);
            hasLogin = true;
            return;
        }

        // Both background loads must finish, and then the data must be ready, before the state
        // change; until then each frame returns early.
        if (GameData.Instance.mIsThreadLoadingConfigFinish == false)
        {
            return;
        }
        if (GameData.Instance.mIsThreadLoadingDataFinish == false)
        {
            return;
        }
        
        BlockGameMessage = false;
        Debug.Log("Login Flow: Load resource finish, Start process login messages.");
        
        // Only to decrypte the data on loading thread
        if( !GameData.Instance.IsDataReady() )
        {
            return;
        }

        Debug.Log("AOCApplication.Singleton.ChangeState(GameStateEnum.GameState_Game)");
        // After switching to the game state, the game start is tracked, GameData finishes
        // initialisation and any waiting page is hidden.
        AOCApplication.Singleton.ChangeState(GameStateEnum.GameState_Game);

        // SWaves::
        SWavesUnity.Instance.TrackGameStart();
        GameData.Instance.InitializeComplete();

        //hide loading web
        UI_WaitingPage oWaitingPage = UIWindowManager.Singleton.GetUIWindow<UI_WaitingPage>();
        if (oWaitingPage != null)
        {
            oWaitingPage.HideWindow();
        }
	}
}
