/*
 * Field-less request whose handler, for any result code, makes the user's session quit this
 * territory and then calls LaunchExecuteMessage.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_PullOutPlayer : RequestPackage
    {
        public RPC_C2GS_PullOutPlayer()
        {
        }

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;
            // The result is not checked, so failure and success lead to the same exit.
            GameData.GameLogic.mUser.mSession.QuitTerritory(session.Territory.ID);
            GameData.GameLogic.LaunchExecuteMessage(); 
        }
    }
}
