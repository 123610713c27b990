/*
 * Login request to a territory session, carrying player, territory, session key, version and
 * device. Its Response handler reads the integer result. A nonzero result is reported as a login
 * failure, or as a version dialog for one code, and a BrowseSession is marked failed. Zero marks
 * the session connected and, on the first load only, blocks game messages and starts loading
 * configuration and resources.
 */
using ZalviTix;

namespace SessionMessage
{
    public class RPC_C2GS_LoginTerritorySession : RequestPackage
    {
        public int player;
        public int territory;
        public string sessionKey;
        public string version;
        public string device;

        public RPC_C2GS_LoginTerritorySession()
        {
        }

        public override void Response(object context, ResponsePackage responsePackage)
        {
            ZalviTix.ClientSession session = context as ZalviTix.ClientSession;
            RPC_Response response = responsePackage as RPC_Response;
            // Responses of another type, or without a client session, are dropped silently.
            if (session == null || response == null)
                return;

            AocCode result = (AocCode)response.result;

            BrowseSession browserSession = session as BrowseSession;
            if (result != 0)
            {
                // The login state receives every failure code; the version dialog is reached only
                // when no login state exists and the code is 1000004.
                if (LoginState.Instance != null)
                {
                    LoginState.Instance.OnLoginFailed(response.result);
                }
                else if (response.result == 1000004)
                {
                    AOCApplication.Singleton.ShowVersionErrorDialog();
                }
                
                if (browserSession != null)
                    AOCApplication.Singleton.ChangeConnectState(browserSession, GameConnectionState.Failure);
                return;
            }

            if (browserSession != null)
            {
                AOCApplication.Singleton.ChangeConnectState(browserSession, GameConnectionState.Connection);
                // IsFirstLoad is cleared after loading starts, so later successful logins only
                // update the connect state.
                if (LoginState.IsFirstLoad)
                {
                    UnityEngine.Debug.Log("Login Flow: Login finish, start load resource.");
                    LoginState.BlockGameMessage = true;
                    LoginState loginState = AOCApplication.Singleton.mCurGameState as LoginState;
                    if (loginState != null)
                    {
                        loginState.StartLoadingConfigAndResources();
                    }
                    LoginState.IsFirstLoad = false;
                }
            }
        }
    }
}
