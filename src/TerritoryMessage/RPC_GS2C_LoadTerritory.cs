/*
 * Stores the received territory data on the Territory record that GameData looks up by the data's
 * id.
 */
using UnityEngine;

namespace TerritoryMessage
{
    public class RPC_GS2C_LoadTerritory : ZalviTix.MessageHandler
    {
        public Data_Territory territoryData;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            Territory data = GameData.GameLogic.getBrowseSession(territoryData.ID);
            // A session mismatch only logs an empty warning, and the data is stored either way.
            if (data.Session != session)
            {
                Debug.LogWarning("");
            }

            data.TerritoryData = territoryData;
        }
    }
}
