/*
 * Request for report data at a long index; it has no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_QueryReportData : RequestPackage
    {
        public RPC_C2GS_QueryReportData()
        {
        }

        public long index;
    }
}
