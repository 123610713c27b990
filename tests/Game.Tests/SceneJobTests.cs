using System.Linq;

using Xunit;

/// <summary>
/// Travelling from the castle to the province, run from the start against the server stand-in.
/// </summary>
public class SceneJobTests
{
    [Fact]
    public void TheSceneButtonTakesTheCastleToTheProvince()
    {
        string output = Play.Run(Play.Register("scenejob1").Concat(new[]
        {
            "click ChangeSceneBtn",
            "waitfor goto_castle_normal 600",
            "show",
        }).ToArray());

        string shown = AccountJobTests.LastShown(output);
        Assert.Contains("ChangeSceneBtn/Background  sprite goto_castle_normal", shown);
        Assert.Contains("gold  label \"2,000\"", shown);
        Assert.DoesNotContain("Exception", output);
    }
}
