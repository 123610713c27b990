/*
 * Request for scout report data at a position; it has no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_QueryReportDataForScout : RequestPackage
    {
        public RPC_C2GS_QueryReportDataForScout()
        {
        }

        public int position;
    }
}
