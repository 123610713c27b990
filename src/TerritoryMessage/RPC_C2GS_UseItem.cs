/*
 * Request to use an item by ID, with a UseItemType and five integer parameters; it has no Response
 * override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_UseItem : RequestPackage
    {
        public RPC_C2GS_UseItem()
        {
        }

        public int itemid;

        public UseItemType type;

        public int param1;

        public int param2;

        public int param3;

        public int param4;

        public int param5;
    }
}
