/*
 * Request to cancel a building upgrade. On success it drops the local upgrade record and, if the
 * building is still at level 0, removes the building itself.
 */
using System;
using ZalviTix;
using SessionMessage;

namespace TerritoryMessage
{
    public class RPC_C2GS_BuildingUpgradeCancel : RequestPackage
    {
        public RPC_C2GS_BuildingUpgradeCancel()
        {
        }

        public int buildingid;
        public int level;

        public override void Response(System.Object context, ZalviTix.ResponsePackage responsePackage)
        {
            BrowseSession session = context as BrowseSession;
            RPC_Response response = responsePackage as RPC_Response;
            if (session == null || response == null)
                return;
            if (response.result == 0)
            {
                BuildingUpgrading upgradeIng = session.Territory.GetBuildingUpgradingByID(buildingid);
                if (upgradeIng != null)
                {
                    // The building is removed before its record, while upgradeIng still holds the
                    // building's data and ID.
                    if (upgradeIng.mUnion.mData.Level == 0)
                    {
                        session.Territory.RemoveBuilding(upgradeIng.mUnion.mData.ID);
                    }
                    session.Territory.RemoveBuildingUpgrading(upgradeIng);
                }
            }
        }
    }
}
