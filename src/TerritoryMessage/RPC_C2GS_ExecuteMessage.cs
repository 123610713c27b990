/*
 * Field-less request whose handler tells game logic that execution completed for the territory.
 * This happens only when the result is positive, the territory is PVE and it is not in viewer
 * mode.
 */
using System;
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_ExecuteMessage : RequestPackage
    {
        public RPC_C2GS_ExecuteMessage()
        {
        }

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            SessionMessage.RPC_Response response = responsePackage as SessionMessage.RPC_Response;
            if (session == null || response == null)
                return;
            if (response.result > 0 && session.Territory.IsPVE && !session.Territory.IsViewerMode)
            {
                GameData.GameLogic.CompleteExecuteMessage(session.Territory.ID);
            }
        }
    }
}
