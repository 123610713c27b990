/*
 * Hands each upgrade in progress from the server to the territory through AddBuildingUpgrading.
 * Unlike the other list loads, the handler itself clears nothing and does not refresh the player
 * UI.
 */
using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// Every upgrade in progress in the territory, each attached to its building.
    /// </summary>
    public class RPC_GS2C_LoadBuildingUpgradingList : ZalviTix.MessageHandler
    {
        public List<Data_BuildingUpgrading> listBuildingUpgrading;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            // A null list ends the handler with nothing changed.
            if (null == session || null == listBuildingUpgrading)
            {
                return;
            }

            Territory territory = session.Territory;
            foreach (Data_BuildingUpgrading data in listBuildingUpgrading)
            {
                territory.AddBuildingUpgrading(data);
            }
        }
    }
}
