using System;
using System.Linq;
using Newtonsoft.Json.Linq;

using Xunit;

/// <summary>
/// The local notifications of a pause and a quit, run from the start against the server stand-in.
/// </summary>
public class NotificationJobTests
{
    [Fact]
    public void PauseAndQuitScheduleTheNotificationsAndResumeCancelsThem()
    {
        Play.Run(Play.Register("notejob1"));
        // An upgrade under way, as the server's upgrade request starts it (the player has no tap
        // on a building to send one).
        lock (World.Lock)
        {
            Account account = Accounts.FindByEmail("notejob1@example.com");
            TerritoryState state = World.GetState(account.UserID, account.UserName, account.HomeTerritoryID);
            JObject building = state.Buildings.First(b => (int)b["Type"] == 1);
            JObject upgrading = new JObject();
            upgrading["Territory"] = state.Territory;
            upgrading["Building"] = building["ID"];
            upgrading["BeginTime"] = DateTime.UtcNow;
            upgrading["Duration"] = 600;
            upgrading["PreviousStatus"] = building["Status"];
            upgrading["NextStatus"] = 0;
            building["Status"] = 1;
            state.Upgradings.Add(upgrading);
        }
        string output = Play.Run(AccountJobTests.Login("notejob1").Concat(new[] { "pause", "resume" }).ToArray());

        string[] parts = output.Split(new[] { "> pause", "> resume", "> quit" }, StringSplitOptions.None);
        Assert.Equal(4, parts.Length);
        Assert.Matches("NotificationServices: scheduled \"[^\"]+ is finished.\" to fire at .* \\(in 5\\d\\d s\\); 1 scheduled", parts[1]);
        Assert.Contains("NotificationServices: cancelled 1 scheduled", parts[2]);
        Assert.Contains("NotificationServices: scheduled \"Your knights are waiting for your command!\" to fire at", parts[3]);
        Assert.Contains("(in 86400 s); 2 scheduled", parts[3]);
    }
}
