/*
 * Request carrying one expression string; it has no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_SetCheatData : RequestPackage
    {
        public RPC_C2GS_SetCheatData()
        {

        }

        public string expression;
    }
}
