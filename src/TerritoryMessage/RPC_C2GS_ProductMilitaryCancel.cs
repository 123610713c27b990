/*
 * Request naming a building and troop type whose production is to be cancelled; it has no Response
 * override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_ProductMilitaryCancel : RequestPackage
    {
        public RPC_C2GS_ProductMilitaryCancel()
        {
        }

        public int nBuildingID;
        public int nMilitaryType;
    }
}
