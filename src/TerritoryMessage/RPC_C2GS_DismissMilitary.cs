/*
 * Request to dismiss a number of troops of one type from a building; it has no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_DismissMilitary : RequestPackage
    {
        public RPC_C2GS_DismissMilitary()
        {
        }

        public int nBuildingID;
        public int nMilitaryType;
        public int nMilitaryNumber;
    }
}
