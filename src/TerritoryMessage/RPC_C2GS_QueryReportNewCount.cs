using ZalviTix;

namespace TerritoryMessage
{
    /// <summary>
    /// Field-less request package with no Response override.
    /// </summary>
    public class RPC_C2GS_QueryReportNewCount : RequestPackage
    {
        public RPC_C2GS_QueryReportNewCount()
        {
        }
    }
}
