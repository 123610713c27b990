/*
 * Request to move a building to a target position in a scene; it has no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_BuildingTeleport : RequestPackage
    {
        public int scene;
        public int buildingID;
        public int targetPosition;

        public RPC_C2GS_BuildingTeleport()
        {
        }
    }
}
