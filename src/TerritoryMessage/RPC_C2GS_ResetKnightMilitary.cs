/*
 * Request that sets a knight's eight troop counts. On success the handler copies the same counts
 * it sent onto the local knight and refreshes the UI; on failure it only shows a message.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_ResetKnightMilitary : RequestPackage
    {
        public RPC_C2GS_ResetKnightMilitary()
        {
        }

        public int knight;
        public int nSwordsmen;
        public int nArchers;
        public int nCrossbow;
        public int nCavalry;
        public int nHalbert;
        public int nKnights;
        public int nCannons;
        public int nBarbarians;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            if (response.result != 0)
            {
                TUI.Msg("RPC_GS2C_ResetKnightMilitary error");
                return;
            }

            // The local values come from this request's own fields, not from the response. The
            // knight must exist, since it is used without a null check.
            Data_Knight k = session.Territory.FindKnight(knight);
            k.Swordsmen = nSwordsmen;
            k.Archers = nArchers;
            k.Crossbow = nCrossbow;
            k.Cavalry = nCavalry;
            k.Halbert = nHalbert;
            k.Knights = nKnights;
            k.Cannons = nCannons;
            k.Barbarians = nBarbarians;
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
