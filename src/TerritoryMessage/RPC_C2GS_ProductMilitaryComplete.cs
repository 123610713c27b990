/*
 * Request naming a building and troop type whose production completed; it has no Response
 * override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_ProductMilitaryComplete : RequestPackage
    {
        public RPC_C2GS_ProductMilitaryComplete()
        {
        }

        public int nBuildingID;
        public int nMilitaryType;
    }
}
