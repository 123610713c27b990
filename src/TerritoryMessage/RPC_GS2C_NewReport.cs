namespace TerritoryMessage
{
    /// <summary>
    /// A report that has just been written. Its header joins the report list, and the main menu
    /// flashes its reports button when the report is newer than the last one seen.
    /// </summary>
    public class RPC_GS2C_NewReport : ZalviTix.MessageHandler
    {
        public Report.Data_ReportTitle reportTitle;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            session.Territory.ReportTitleList.Add(reportTitle);

            UI_MainMenu mainMenu = UIWindowManager.Singleton.GetUIWindow<UI_MainMenu>();
            if (mainMenu != null)
            {
                mainMenu.OnNewReport(reportTitle.Index);
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
