/*
 * Request for fortress information about one building; it has no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_RequestFortressInfo : RequestPackage
    {
        public RPC_C2GS_RequestFortressInfo()
        {
        }

        public int buildingID;
    }
}
