/*
 * Carries a connection status code from a session to the application and acts on it in Handle.
 * Each of the six codes except Connected updates AOCApplication's connection state for the
 * session. The two territory-session codes also send the login or verify request on a
 * BrowseSession, and a disconnect tells a BrowseSession's territory that the connection was lost.
 */
namespace NetworkEvent
{
    public class StatusHandler : ZalviTix.MessageHandler
    {

        /// <summary>
        /// Handle compares status against these values, and any other value is ignored.
        /// </summary>
        public const int Connected = 1;
        public const int Reconnecting = 2;
        public const int Disconnected = 3;
        public const int ConnectFailed = 4;
        public const int OnTerritorySessionConnected = 5;
        public const int OnTerritorySessionReconnected = 6;

        /// <summary>
        /// Set by whoever posts the message, as BrowseSession.OnConnected does.
        /// </summary>
        public int status;

        #region MessageHandler 成员

        public void Handle(object context)
        {
            ZalviTix.ClientSession session = context as ZalviTix.ClientSession;
            // A context that is not a ClientSession is dropped without any state change.
            if (session == null)
                return;

            if (status == NetworkEvent.StatusHandler.Reconnecting)
            {
                AOCApplication.Singleton.ChangeConnectState(session, GameConnectionState.ReConnectioning);
            }
            else if (status == NetworkEvent.StatusHandler.Connected)
            {
                
            }
            else if (status == NetworkEvent.StatusHandler.Disconnected)
            {
                AOCApplication.Singleton.ChangeConnectState(session, GameConnectionState.Disconnect);
                //通知断线
                if (session is BrowseSession)
                {
                    BrowseSession browseSession = session as BrowseSession;
                    if (browseSession != null)
                    {
                        browseSession.NotifyConnectionLost();
                    }
                }
            }
            else if (status == NetworkEvent.StatusHandler.OnTerritorySessionConnected)
            {
                // The login request is sent before the connection state changes; the reconnect
                // branch below follows the same order.
                BrowseSession browseSession = session as BrowseSession;
                browseSession.LoginTerritorySession();
                AOCApplication.Singleton.ChangeConnectState(session, GameConnectionState.Connecting);
            }
            else if (status == NetworkEvent.StatusHandler.OnTerritorySessionReconnected)
            {
                BrowseSession browseSession = session as BrowseSession;
                browseSession.VerifySession();
                AOCApplication.Singleton.ChangeConnectState(session, GameConnectionState.ReConnectioning);
            }
            else if (status == NetworkEvent.StatusHandler.ConnectFailed)
            {
                AOCApplication.Singleton.ChangeConnectState(session, GameConnectionState.Failure);
            }
        }

        #endregion
    }
}
