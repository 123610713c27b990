/*
 * Request to dismiss a knight by ID. On success it removes the knight through the territory and
 * refreshes the player UI; any other result is only logged as a warning.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_DismissKnight : RequestPackage
    {
        public RPC_C2GS_DismissKnight()
        {
        }

        public int knight;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            if (response.result == 0)
            {
                // Local state changes only after the server accepts, so a failed dismissal leaves
                // the knight in place.
                session.Territory.DismissKnight(knight);
                GameData.GameLogic.updatePlayerUI();
            }
            else
            {
                UnityEngine.Debug.LogWarning("RPC_C2GS_DismissKnight error = "+ response.result);
            }
        }
    }
}
