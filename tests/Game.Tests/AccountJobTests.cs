using System.Linq;

using Xunit;

/// <summary>
/// The account jobs, run from the start against the server stand-in.
/// </summary>
public class AccountJobTests
{
    [Fact]
    public void RegisteringOpensTheCastleWithTheNewName()
    {
        string output = Play.Run(Play.Register("alice").Concat(new[] { "show" }).ToArray());

        Assert.Contains("found \"UI_MainMenu\"", output);
        Assert.Contains("label \"alice Kingdom\"", output);
    }
}
