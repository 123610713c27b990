/*
 * Request to remove the report at a long index; it has no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_RemoveReport : RequestPackage
    {
        public RPC_C2GS_RemoveReport()
        {
        }

        public long index;
    }
}
