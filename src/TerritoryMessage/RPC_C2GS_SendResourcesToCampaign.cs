/*
 * Request to send a knight's troops and resources to a campaign target. On success the handler
 * fetches out records through the current territory's session, marks the knight as PVP and
 * refreshes the UI. Codes 5, 6 and 8 show specific messages; other failures show nothing.
 */
using System;
using ZalviTix;
using UnityEngine;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_SendResourcesToCampaign : RequestPackage
    {
        public RPC_C2GS_SendResourcesToCampaign()
        {
        }

        public int knightid;
        public int archers;
        public int cannons;
        public int swordsmen;
        public int cavalry;
        public int crossbow;
        public int halbert;
        public int knights;
        public int food;
        public int wood;
        public int ore;
        public int preciousStone;
        public int gold;
        public int population;
        public int campaign; //the target id

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;

            if (response.result == 0)
            {
                Debug.Log("RPC_C2GS_SendResourcesToCampaign Response: knight " + knightid);

                // Out records are fetched through GameData's current territory, which need not be
                // the session that answered.
                GameData.GameLogic.CurrentTerritory.Session.GetOutRecord();
                // The knight's status changes only on success, after the records request has been
                // issued.
                session.Territory.UpdataKnight(knightid, Enum_KnightStatus.PVP);
                GameData.GameLogic.updatePlayerUI();
            }
            else
            {
                if (response.result == 5)
                {
                    TUI.Msg("Error sending army to conquest");
                }
                else if (response.result == 6)
                {
                    TUI.Msg("Insufficient beds at conquest destination");
                }
                else if (response.result == 8)
                {
                    TUI.Msg("Insufficient resources for the convoy");
                }
            }
        }
    }
}
