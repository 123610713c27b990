/*
 * Request carrying a type code and five plain integer parameters; it has no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_Pay : RequestPackage
    {
        public RPC_C2GS_Pay()
        {
        }

        public int type;

        public int param1;

        public int param2;

        public int param3;

        public int param4;

        public int param5;
    }
}
