/*
 * Registers a fresh account, starts a Barracks upgrade, then pauses, resumes and quits the player,
 * and checks the notification lines printed after each of those three commands.
 */
using System;
using System.Linq;

using Xunit;

/// <summary>
/// The local notifications of a pause and a quit, run from the start against the server stand-in.
/// </summary>
public class NotificationJobTests
{
    [Fact]
    public void PauseAndQuitScheduleTheNotificationsAndResumeCancelsThem()
    {
        string output = Play.Run(Play.Register("notejob1").Concat(new[]
        {
            "tap PoolRoot/Barracks_1(Clone)",
            "waitfor window UI_Barracks 60",
            "click UI_Barracks/btn_upgrade",
            "wait 10",
            "pause",
            "resume",
        }).ToArray());

        // Play.Run types quit after these commands, so the three echoes split the output into four
        // parts; parts 1 to 3 hold what pause, resume and quit printed.
        string[] parts = output.Split(new[] { "> pause", "> resume", "> quit" }, StringSplitOptions.None);
        Assert.Equal(4, parts.Length);
        Assert.Matches("NotificationServices: scheduled \"[^\"]+ is finished.\" to fire at .* \\(in \\d+ s\\); 1 scheduled", parts[1]);
        Assert.Contains("NotificationServices: cancelled 1 scheduled", parts[2]);
        Assert.Contains("NotificationServices: scheduled \"Your knights are waiting for your command!\" to fire at", parts[3]);
        Assert.Contains("(in 86400 s); 2 scheduled", parts[3]);
    }
}
