using System.Linq;

using Xunit;

/// <summary>
/// The developer's cheat window, run from the start against the server stand-in: only an account
/// that stubs/Server/data/web.json marks as a cheater opens it.
/// </summary>
public class CheatJobTests
{
    [Fact]
    public void ACheaterOpensTheCheatWindowWithF8AndGetsResources()
    {
        string output = Play.Run(AccountJobTests.Login("gm").Concat(new[]
        {
            "waitfor btn_ok 600",
            "click UI_TaskStart/btn_ok",
            "wait 30",
            "key F8",
            "waitfor window UI_CheatWindow 60",
            "click btn_GetAllResource",
            "waitfor food  label \"51,000\" 600",
            "show",
            "click box_ConsCheat",
            "wait 10",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.Contains("window UI_CheatWindow", shows[1]);
        Assert.Contains("gold  label \"52,0", shows[1]);
        Assert.Contains("food  label \"51,000\"", shows[1]);
        // The window opens with every cheat off; a box's click turns its one cheat on.
        Assert.DoesNotContain("checkbox [x]", shows[1]);
        Assert.Contains("box_ConsCheat  checkbox [x]", shows[2]);
        Assert.Contains("box_ShowGrid  checkbox [ ]", shows[2]);
    }

    [Fact]
    public void F8OpensNothingForAnotherAccount()
    {
        string output = Play.Run(Play.Register("cheatjob1").Concat(new[] { "key F8", "wait 10", "show" }).ToArray());

        Assert.Contains("Priviledge=0", output);
        Assert.DoesNotContain("window UI_CheatWindow", output);
    }
}
