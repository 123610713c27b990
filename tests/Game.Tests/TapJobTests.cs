using System.Linq;

using Xunit;

/// <summary>
/// Taps on the castle and a slider, run from the start against the server stand-in: the touch
/// input reaches GameState.OnTap, whose ray finds the cell under the finger.
/// </summary>
public class TapJobTests
{
    [Fact]
    public void TapsOnBuildingsAndAnEmptyCellOpenTheirWindows()
    {
        string output = Play.Run(Play.Register("tapjob1").Concat(new[]
        {
            "tap PoolRoot/Barracks_1(Clone)",
            "waitfor window UI_Barracks 60",
            "show",
            "click UI_Barracks/close",
            "tap PoolRoot/TownCenter_1(Clone)",
            "waitfor window UI_TownCenter 60",
            "show",
            "click UI_TownCenter/close",
            "tap 115 85",
            "waitfor window UI_BuildingList 60",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.Equal(4, shows.Length);
        Assert.Contains("title  label \"Barracks Lv 1\"", shows[1]);
        Assert.Contains("title  label \"Town Center Lv 1\"", shows[2]);
        // The Town Center cannot be demolished: its button is shown disabled.
        Assert.Contains("btn_demolish  label \"Demolish\"; button (disabled)", shows[2]);
        Assert.Contains("window UI_BuildingList", shows[3]);
        Assert.DoesNotContain("window UI_TownCenter", shows[3]);
    }

    [Fact]
    public void TheSoundSliderKeepsItsValueWhenOptionsIsOpenedAgain()
    {
        string output = Play.Run(Play.Register("tapjob2").Concat(new[]
        {
            "click option",
            "waitfor window UI_Option 600",
            "slide sound 0.3",
            "key Escape",
            "wait 5",
            "click option",
            "waitfor window UI_Option 600",
            "show",
        }).ToArray());

        Assert.Contains("group_audio/sound  slider 0.30", AccountJobTests.LastShown(output));
    }
}
