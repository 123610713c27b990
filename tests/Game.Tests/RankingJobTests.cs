using System;
using System.Linq;
using System.Text.RegularExpressions;

using Xunit;

/// <summary>
/// The prestige ranking job, run from the start against the server stand-in.
/// </summary>
public class RankingJobTests
{
    [Fact]
    public void TheRankingListsThePlayerAndFindsAnotherByName()
    {
        string output = Play.Run(Play.Register("rankjob1").Concat(new[]
        {
            "click ranking",
            "waitfor lbl_rank_name  label \"rankjob1\" 600",
            "show",
            "type sprite_search Rival",
            "click btn_search",
            "waitfor lbl_rank_name  label \"Rival\" 600",
            "show",
            // The profile hides the ranking; the main menu closes the ranking under it.
            "click \"Rival\" ..",
            "waitfor window UI_Profile 600",
            "click ranking",
            "click UI_Profile/close",
            "click ranking",
            "waitfor lbl_rank_name  label \"Rival\" 600",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        string own = shows[1];
        Match row = Regex.Match(own, "lbl_rank  label \"(\\d+)\"\\s+\\S+  label \"rankjob1\"");
        Assert.True(row.Success);
        Assert.Contains("lbl_mine  label \"" + row.Groups[1].Value + "\"", own);
        string found = shows[2];
        Assert.Contains("lbl_rank_name  label \"Rival\"", found);
        Assert.Contains("lbl_rank_value  label \"70\"", found);
        // Rival ranks first, so its page is the first one, and it opens on rank 1.
        Assert.Contains("content_table/detail_0/lbl_rank  label \"1\"", found);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("window UI_PrestigeRank", shows[3]);
    }
}
