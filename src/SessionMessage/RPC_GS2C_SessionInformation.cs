/*
 * Handles the session-information message. It copies the id, type, security code and privilege
 * onto the receiving client session and sets the territory cheat flag for browse sessions. It also
 * stores the game config globally and logs the values. Any context that is not a client session is
 * ignored.
 */
using UnityEngine;

namespace SessionMessage
{
    public class RPC_GS2C_SessionInformation : ZalviTix.MessageHandler
    {
        public SessionType sessionType;
        public int sessionID;
        public string securityCode;
        public int priviledge;
        public GameConfig config;

        public void Handle(object context)
        {
            ZalviTix.ClientSession session = context as ZalviTix.ClientSession;
            if (null == session)
            {
                return;
            }
            session.mSessionID = sessionID;
            session.mSessionType = sessionType;
            session.mSecutiryCode = securityCode;
            session.mPriviledge = priviledge;
            // The cheat window and its keys are open to a session with the cheat privilege.
            BrowseSession browse = session as BrowseSession;
            if (browse != null && browse.Territory != null)
            {
                browse.Territory.mCanCheat = priviledge == (int)enumPriviledge.Cheat;
            }
            // GameData.Config is replaced by every such message, whatever the session kind.
            GameData.Config = config;

            Debug.Log("RPC_GS2C_SessionInformation SessionID=" +sessionID +" SessionType="+sessionType+" Priviledge="+priviledge);
        }
    }
}
