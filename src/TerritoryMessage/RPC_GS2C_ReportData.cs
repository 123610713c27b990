namespace TerritoryMessage
{
    /// <summary>
    /// The full text of one report, asked for with RPC_C2GS_QueryReportData. It opens in the
    /// content window for its type: battles in the attack report, the end of a conquest in the
    /// combat-end report, everything else in the scout report.
    /// </summary>
    public class RPC_GS2C_ReportData : ZalviTix.MessageHandler
    {
        public Report.Data_ReportData reportData;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            // A scout report is also kept for the scout look-ups of its target.
            session.Territory.AddScoutReport(reportData);

            ReportContentBase form;
            switch (reportData.Type)
            {
                case Report.ReportType.AttackReport:
                case Report.ReportType.DefenseReport:
                    form = UIWindowManager.Singleton.GetUIWindow<UI_ReportAttackReport>();
                    if (form == null)
                    {
                        form = UIWindowManager.Singleton.CreateWindow<UI_ReportAttackReport>();
                    }
                    break;
                case Report.ReportType.PVPEndReport:
                    form = UIWindowManager.Singleton.GetUIWindow<UI_ReportCombatEnd>();
                    if (form == null)
                    {
                        form = UIWindowManager.Singleton.CreateWindow<UI_ReportCombatEnd>();
                    }
                    break;
                default:
                    form = UIWindowManager.Singleton.GetUIWindow<UI_ReportScoutReport>();
                    if (form == null)
                    {
                        form = UIWindowManager.Singleton.CreateWindow<UI_ReportScoutReport>();
                    }
                    break;
            }

            form.InitContent(reportData);
            form.ShowWindow();
        }
    }
}
