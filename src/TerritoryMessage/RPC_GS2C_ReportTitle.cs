using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// The headers of the player's reports in this territory, replacing the report list.
    /// </summary>
    public class RPC_GS2C_ReportTitle : ZalviTix.MessageHandler
    {
        public List<Report.Data_ReportTitle> listReportTitle;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.ReportTitleList.Clear();
            if (null != listReportTitle)
            {
                session.Territory.ReportTitleList.AddRange(listReportTitle);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
