/*
 * Request to send a knight to a target position with an action code. On success the handler sets
 * the local knight's status to Return; on failure it only logs.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_DispatchKnight : RequestPackage
    {
        public RPC_C2GS_DispatchKnight()
        {
        }

        public int knight;

        public int targetPosition;

        public int schemaAction;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            if (response.result != 0)
            {
                UnityEngine.Debug.Log("RPC_GS2C_DispatchKnight error = " + response.result);
                return;
            }

            // The knight must be in the territory's list here, because the result is used without
            // a null check.
            Data_Knight k = session.Territory.FindKnight(knight);
            k.Status = Enum_KnightStatus.Return;
        }
    }
}
