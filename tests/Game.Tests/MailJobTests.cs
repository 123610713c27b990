/*
 * Runs the mail scripts as separate Play.Run sessions. The first test makes two accounts friends
 * through FriendJobTests' scripts, sends a message from one account and reads it from the other.
 * The second test starts twice with the same preferences file, so read state from the first run is
 * seen by the second.
 */
using System;
using System.IO;
using System.Linq;

using Xunit;

/// <summary>
/// The mail jobs, run from the start against the server stand-in.
/// </summary>
public class MailJobTests
{
    [Fact]
    public void AMessageSentToAFriendShowsInTheirList()
    {
        // The compose form is reached from a friend (or a profile, or a reply): the two become
        // friends first.
        Play.Run(Play.Register("mailjob1"));
        Play.Run(Play.Register("mailjob2").Concat(FriendJobTests.SendFriendRequest("mailjob1", "Hi")).ToArray());
        // Waiting for SendMessage after selecting the friend lets its button appear before the
        // click. The wait after sending comes before the last show, which is expected to no longer
        // hold the compose form.
        string sent = Play.Run(AccountJobTests.Login("mailjob1").Concat(FriendJobTests.AcceptFriendRequest()).Concat(new[]
        {
            "click FriendMenuBtn",
            "waitfor name  label \"mailjob2\" 600",
            "click panel/table/item",
            "waitfor SendMessage 600",
            "click SendMessage",
            "waitfor window UI_MessageComposeForm 600",
            "show",
            "type subject_bk Supplies for the north",
            "type content_bk Send wood by noon",
            "click btn_send",
            "wait 120",
            "show",
        }).ToArray());
        string read = Play.Run(AccountJobTests.Login("mailjob2").Concat(new[]
        {
            "click chat",
            "waitfor lbl_title  label \"Messages\" 600",
            "click btn_received",
            "waitfor Supplies for the north 600",
            "show",
            "click message",
            "waitfor window UI_MessageContentForm 600",
            "show",
        }).ToArray());

        Assert.Contains("lbl_receiver_data  label \"mailjob2\"", sent);
        Assert.DoesNotContain("window UI_MessageComposeForm", AccountJobTests.LastShown(sent));
        // listed is the text from the first show up to the last one, which is the received list,
        // so the assertions below cannot be met by the opened message's screen.
        int list = read.IndexOf("> show", StringComparison.Ordinal);
        string listed = read.Substring(list, read.LastIndexOf("> show", StringComparison.Ordinal) - list);
        Assert.Contains("message/lbl_subject_data  label \"Supplies for the north\"", listed);
        Assert.Contains("message/lbl_object_data  label \"mailjob1\"", listed);
        string opened = AccountJobTests.LastShown(read);
        Assert.Contains("lbl_sender_data  label \"mailjob1\"", opened);
        Assert.Contains("lbl_subject_data  label \"Supplies for the north\"", opened);
        Assert.Contains("lbl_content_data  label \"Send wood by noon\"", opened);
    }

    [Fact]
    public void AnUnreadNoticeOpensTheMessagesAndOnceReadNoLongerCounts()
    {
        // A fresh path in the temp folder keeps earlier runs' read state out, and the file is
        // deleted once both runs are done.
        string prefs = Path.Combine(Path.GetTempPath(), "notices-" + Guid.NewGuid() + ".json");
        string[] options = { "--prefs", prefs };
        string[] open = { "click chat", "waitfor lbl_title  label \"Messages\" 600", "wait 30", "show" };
        // The first run ends by opening the notice, which marks it read. The second run logs in
        // with the same --prefs file and repeats only the opening steps.
        string first = Play.RunWith(options, Play.Register("mailjob3").Concat(open)
            .Concat(new[] { "click message", "waitfor window UI_MessageContentForm 600" }).ToArray());
        string second = Play.RunWith(options, AccountJobTests.Login("mailjob3").Concat(open).ToArray());
        File.Delete(prefs);

        // The server's one notice, "Welcome", is unread at first, so the list opens on the notices;
        // once read, the next start counts it as read.
        Assert.Contains("message/lbl_subject_data  label \"Welcome\"", AccountJobTests.LastShown(first));
        Assert.Contains("btn_notifition  label \"Notices\"; button", AccountJobTests.LastShown(second));
    }
}
