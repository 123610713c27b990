/*
 * Field-less request package with no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_GetPlayerKnight : RequestPackage
    {
        public RPC_C2GS_GetPlayerKnight()
        {
        }
    }
}
