/*
 * Builds command scripts for sending and accepting a friend request and runs them as separate
 * Play.Run sessions. The recipient registers first, the sender registers and sends, and then the
 * recipient logs in, accepts and opens the friend list. The text each run returns is searched for
 * labels, windows and request text. SendFriendRequest and AcceptFriendRequest both start from the
 * castle and are reused by the mail tests, so changing their steps affects those tests too.
 */
using System.Linq;

using Xunit;

/// <summary>
/// The friend jobs, run from the start against the server stand-in.
/// </summary>
public class FriendJobTests
{
    /// <summary>
    /// The commands that, from the castle, send a friend request to the named player.
    /// </summary>
    public static string[] SendFriendRequest(string name, string message)
    {
        // The name and the message are each joined to their type command after a space, so each
        // fills the rest of its line. The last waitfor matches the prompt text that the tests
        // later assert on.
        return new string[]
        {
            "click FriendMenuBtn",
            "waitfor AddFriendBtn 600",
            "click AddFriendBtn",
            "waitfor window UI_SearchFriend 600",
            "type Account " + name,
            "type Message " + message,
            "click AddFriendRequest",
            "waitfor Your friend request has been sent. 600",
        };
    }

    /// <summary>
    /// The commands that, from the castle, wait for the menu's poll (every 15 seconds) to find the
    /// pending request, open it and accept it.
    /// </summary>
    public static string[] AcceptFriendRequest()
    {
        // The show before accepting puts the pending request's text into the output, which is
        // where the lbl_content assertion finds it.
        return new string[]
        {
            "wait 1200",
            "click FriendMenuBtn",
            "waitfor btn_accept 600",
            "show",
            "click btn_accept",
            "wait 30",
        };
    }

    [Fact]
    public void AnAcceptedRequestPutsTheFriendInTheList()
    {
        // friendjob1 must exist before a request can name it, so it is registered first in a run
        // of its own.
        Play.Run(Play.Register("friendjob1"));
        string sent = Play.Run(Play.Register("friendjob2").Concat(SendFriendRequest("friendjob1", "Hello neighbour")).Concat(new[] { "show" }).ToArray());
        // After accepting, the friend menu is opened again and the run waits for friendjob2's
        // name, so the final show captures the updated list.
        string accepted = Play.Run(AccountJobTests.Login("friendjob1").Concat(AcceptFriendRequest()).Concat(new[]
        {
            "click FriendMenuBtn",
            "waitfor name  label \"friendjob2\" 600",
            "show",
        }).ToArray());

        Assert.Contains("lbl_prompt  label \"Your friend request has been sent.\"", sent);
        Assert.Contains("lbl_content  label \"friendjob2 wants to be your friend: Hello neighbour\"", accepted);
        Assert.Contains("action=accept_friend_request", accepted);
        string shown = AccountJobTests.LastShown(accepted);
        Assert.Contains("window UI_FriendList", shown);
        Assert.Contains("panel/table/item/name  label \"friendjob2\"", shown);
    }

    [Fact]
    public void AVisitShowsTheFriendsCastleAndTheHomeButtonReturns()
    {
        Play.Run(Play.Register("visitjob1"));
        Play.Run(Play.Register("visitjob2").Concat(SendFriendRequest("visitjob1", "Come and see")).ToArray());
        string output = Play.Run(AccountJobTests.Login("visitjob1").Concat(AcceptFriendRequest()).Concat(new[]
        {
            "click FriendMenuBtn",
            "waitfor name  label \"visitjob2\" 600",
            "click panel/table/item",
            "click Visit",
            "waitfor visitjob2 Kingdom 600",
            "wait 30",
            "show",
            "tap PoolRoot/TownCenter_pro_1(Clone)",
            "click btn_enter",
            "waitfor Barracks_1 600",
            "show",
            "click button0",
            "waitfor visitjob1 Kingdom 600",
            "show",
        }).ToArray());

        // Splitting on each show leaves the text before the first show in shows[0]. shows[1]
        // starts at the show inside AcceptFriendRequest and runs through the Visit click, so the
        // session change lands there; shows[2] to shows[4] follow the three later shows.
        string[] shows = output.Split("> show");
        Assert.Contains("SessionType=ViewSession", shows[1]);
        Assert.Contains("lbl_name  label \"visitjob2 Kingdom\"", shows[2]);
        Assert.Contains("PoolRoot/TownCenter_pro_1(Clone)", shows[2]);
        Assert.Contains("button0  button", shows[2]);
        Assert.DoesNotContain("window UI_MainMenu", shows[2]);
        // The friend's castle, entered through the friend's province Town Center.
        Assert.Contains("lbl_name  label \"visitjob2 Kingdom\"", shows[3]);
        Assert.Contains("PoolRoot/Barracks_1(Clone)", shows[3]);
        Assert.Contains("lbl_name  label \"visitjob1 Kingdom\"", shows[4]);
        Assert.Contains("window UI_MainMenu", shows[4]);
    }
}
