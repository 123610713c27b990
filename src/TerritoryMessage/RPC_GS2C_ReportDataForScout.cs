namespace TerritoryMessage
{
    /// <summary>
    /// The newest scout report of a target, asked for with RPC_C2GS_QueryReportDataForScout. It
    /// is kept on the territory, where the scout and battle windows look it up when they
    /// refresh.
    /// </summary>
    public class RPC_GS2C_ReportDataForScout : ZalviTix.MessageHandler
    {
        public Report.Data_ReportData reportData;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session || null == reportData)
            {
                return;
            }

            session.Territory.AddScoutReport(reportData);
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
