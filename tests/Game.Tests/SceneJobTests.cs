using System.Linq;

using Xunit;

/// <summary>
/// The castle's menus, run from the start against the server stand-in.
/// </summary>
public class SceneJobTests
{
    /// <summary>
    /// A window reads its data as it shows (ShowWindow runs UpdateUIData after OnShow): in one's
    /// own castle the right-hand menu keeps only the scene button, and the quest list shows.
    /// </summary>
    [Fact]
    public void TheCastleMenusShowTheirOwnData()
    {
        string shown = AccountJobTests.LastShown(Play.Run(Play.Register("scenejob2").Concat(new[] { "show" }).ToArray()));

        Assert.Contains("ChangeSceneBtn/Background  sprite UI_Buttons_mps_Normal", shown);
        Assert.DoesNotContain("button0", shown);
        Assert.DoesNotContain("friendlist", shown);
        Assert.Contains("window UI_QuestList", shown);
    }
}
