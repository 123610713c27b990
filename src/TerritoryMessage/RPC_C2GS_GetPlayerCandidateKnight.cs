/*
 * Request for candidate knights with a refresh status. On a zero result it only refreshes the
 * player UI; it reads no candidate data from this response.
 */
using System;
using ZalviTix;
using SessionMessage;


namespace TerritoryMessage
{
    public class RPC_C2GS_GetPlayerCandidateKnight : RequestPackage
    {
        public RPC_C2GS_GetPlayerCandidateKnight()
        {
        }

        public int refreshStatus;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {

            BrowseSession browserSession = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (browserSession == null || response == null)
                return;

            if (response.result != 0)
                return;

            GameData.GameLogic.updatePlayerUI();
        }
    }
}
