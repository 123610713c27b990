using System.Linq;

using Xunit;

/// <summary>
/// The battle-report list, run from the start against the server stand-in.
/// </summary>
public class ReportJobTests
{
    [Fact]
    public void TheStartingScoutReportOpensAndDeletes()
    {
        string output = Play.Run(Play.Register("reportjob1").Concat(new[]
        {
            "click reports_btn",
            "waitfor lb_territory 600",
            "click reports_btn",
            "wait 30",
            "show",
            "click table/ReportItem",
            "waitfor \"Sir Aldric\" 600",
            "show",
            "click UI_ReportScoutReport/Close",
            "click UI_Reports/table/ReportItem/btn_delete",
            "wait 60",
            "click UI_Reports/Close",
            "wait 10",
            "click reports_btn",
            "waitfor lb_empty 600",
            "wait 120",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.Equal(4, shows.Length);

        // The list, pressed again while open, holds the territory's one scout report.
        Assert.Contains("table/ReportItem/lb_subject  label \"Scout Report\"", shows[1]);
        Assert.Contains("table/ReportItem/lb_territory  label \"reportjob1\"", shows[1]);

        // Its content: the outcome, the knight who scouted and the resources seen.
        Assert.Contains("window UI_ReportScoutReport", shows[2]);
        Assert.Contains("_1_SumaryPanel/Sumary  label \"Success\"", shows[2]);
        Assert.Contains("_1_SumaryPanel/Detail  label \"Your scouts reached", shows[2]);
        Assert.Contains("_3_KnightPanel/knight_avatar/name  label \"Sir Aldric\"", shows[2]);
        Assert.Contains("_3_KnightPanel/knight_avatar/lv  label \"2\"", shows[2]);
        Assert.Contains("SpoilsItem001/Icon  sprite Icon_Gold", shows[2]);
        Assert.Contains("SpoilsItem001/Label  label \"120\"", shows[2]);

        // Deleted, it stays gone when the list is asked for again.
        Assert.Contains("[Process End]: RPC_GS2C_ReportTitle", shows[2].Substring(shows[2].LastIndexOf("> click reports_btn")));
        Assert.Contains("window UI_Reports", shows[3]);
        Assert.Contains("lb_empty  label \"No reports.\"", shows[3]);
        Assert.DoesNotContain("ReportItem", shows[3]);
    }
}
