/*
 * Request reporting a building ID and level; it has no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_BuildingUpgradeCompleted : RequestPackage
    {
        public RPC_C2GS_BuildingUpgradeCompleted()
        {
        }

        public int buildingid;
        public int level;
    }
}
