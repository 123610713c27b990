using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_QueryReportTitle : RequestPackage
    {
        /// <summary>
        /// Field-less request package with no Response override.
        /// </summary>
        public RPC_C2GS_QueryReportTitle()
        {
        }
    }
}
