using System.Linq;

using Xunit;

/// <summary>
/// The knight list, run from the start against the server stand-in.
/// </summary>
public class KnightJobTests
{
    [Fact]
    public void TheKnightListShowsTheStartingKnight()
    {
        string output = Play.Run(Play.Register("knightjob1").Concat(new[]
        {
            "click KnightListBtn",
            "waitfor knight_list/table/knight_avatar 600",
            "show",
            "click knight_list/table/knight_avatar",
            "waitfor UI_KnightListInfo 600",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.Equal(3, shows.Length);

        // One portrait, with the knight's level from the server.
        Assert.Contains("window UI_KnightList", shows[1]);
        Assert.Contains("knight_list/table/knight_avatar/lv  label \"2\"", shows[1]);
        Assert.DoesNotContain("knight_avatar001", shows[1]);

        // Its details: name, loyalty, status and the swordsmen it leads.
        Assert.Contains("knight_info/lbl_name_data  label \"Sir Aldric\"", shows[2]);
        Assert.Contains("knight_info/lbl_loyalty_data  label \"100\"", shows[2]);
        Assert.Contains("knight_info/lbl_status_data  label \"Quartered\"", shows[2]);
        Assert.Contains("troops_info/troop_list/table/troop/lbl_num  label \"5\"", shows[2]);
    }
}
