/*
 * Scripts the client's account screens as lists of command strings, runs them through Play.Run or
 * Play.RunWith, and checks the transcript text that comes back. Login builds the command list for
 * logging in with a name registered earlier, so a test that uses it first calls Play.Register with
 * the same name in a separate run. LastShown trims a transcript to its final "show" and everything
 * after it, so assertions can target the last screen instead of anything printed earlier. The
 * anonymous-start test chains two runs through one prefs file, so their order matters.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Xunit;

/// <summary>
/// The account jobs, run from the start against the server stand-in.
/// </summary>
public class AccountJobTests
{
    /// <summary>
    /// The commands that log in with an account made by Play.Register and wait for the castle.
    /// </summary>
    public static string[] Login(string name)
    {
        // The name becomes the local part of the e-mail address and the password is fixed, so the
        // login succeeds only for a name whose account was made with this password. The trailing
        // "wait 30" lets the castle settle before any commands the caller appends.
        return new string[]
        {
            "waitfor btn_login",
            "type account " + name + "@example.com",
            "type password secret1",
            "click btn_login",
            "waitfor UI_MainMenu 1200",
            "wait 30",
        };
    }

    /// <summary>
    /// What the last "show" printed.
    /// </summary>
    public static string LastShown(string output)
    {
        // Ordinal LastIndexOf finds the final "> show" echo, and the result keeps that echo and
        // all the text after it. If the output has no show, the index is -1 and Substring throws,
        // which fails the test.
        return output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
    }

    [Fact]
    public void RegisteringOpensTheCastleWithTheNewName()
    {
        // These two checks scan the whole transcript, not just the shown screen, so a match
        // printed at any point passes.
        string output = Play.Run(Play.Register("alice").Concat(new[] { "show" }).ToArray());

        Assert.Contains("found \"UI_MainMenu\"", output);
        Assert.Contains("label \"alice Kingdom\"", output);
    }

    [Fact]
    public void LoggingInOpensTheCastleWithTheServersResourcesAndBuildings()
    {
        // Registering in a run of its own means the second run starts at the login window, so it
        // goes through "user_auth" rather than the registration path.
        Play.Run(Play.Register("acctjob1"));
        string output = Play.Run(Login("acctjob1").Concat(new[] { "show" }).ToArray());

        Assert.Contains("action=user_auth", output);
        Assert.Contains("found \"UI_MainMenu\"", output);
        // The figures below are read from the final screen only, so values printed earlier in the
        // run cannot satisfy them.
        string castle = LastShown(output);
        Assert.Contains("lbl_name  label \"acctjob1 Kingdom\"", castle);
        // The starting resources and buildings of stubs/Server/data/game.json.
        Assert.Contains("gold  label \"2,000\"", castle);
        Assert.Contains("ore  label \"500\"", castle);
        Assert.Contains("lbl_population  label \"50\"", castle);
        Assert.Contains("PoolRoot/TownCenter_1(Clone)  at (100.0, 4.9, 100.0)", castle);
        Assert.Contains("PoolRoot/CropField_1(Clone)  at (105.0, 4.9, 85.0)", castle);
    }

    [Fact]
    public void StartingWithoutAnAccountMakesOneAndTheNextStartLogsInByItself()
    {
        // A fresh file name keeps any account saved by other runs out of this test. Both starts
        // pass the same options, so the second start reads what the first one saved.
        string prefs = Path.Combine(Path.GetTempPath(), "loginless-" + Guid.NewGuid() + ".json");
        string[] options = { "--prefs", prefs, "--login-window", "off" };
        string first = Play.RunWith(options, "waitfor btn_Play", "click btn_Play", "waitfor UI_MainMenu 1200",
            "waitfor btn_ok 600", "click UI_TaskStart/btn_ok", "wait 30", "show");
        string second = Play.RunWith(options, "waitfor unregistered Account", "waitfor UI_MainMenu 1200", "wait 30", "show");
        // The file is deleted before the assertions, so a failing check does not leave it behind
        // in the temp folder.
        File.Delete(prefs);

        Assert.Contains("action=user_anonymous_reg", first);
        // Match.Value is an empty string when nothing matches, which the next assertion catches.
        // Otherwise it holds the whole label, digits included, for comparison with the second run.
        string name = Regex.Match(LastShown(first), "lbl_name  label \"Player\\d+ Kingdom\"").Value;
        Assert.NotEqual(string.Empty, name);
        Assert.DoesNotContain("btn_login", second);
        Assert.Contains("You  are  using  an  unregistered Account.", second);
        Assert.Contains(name, LastShown(second));
    }

    [Fact]
    public void AWrongPasswordShowsTheErrorAndReturnsToTheLogin()
    {
        string output = Play.Run(
            "waitfor btn_login",
            "type account rival@example.com",
            "type password wrong1",
            "click btn_login",
            "waitfor window UI_MessageBox 1200",
            "show",
            "click Image_Button_ok",
            "waitfor window UI_Login 600",
            "show");

        // The message-box screen is the text between the first and the last "> show". Checking
        // only that slice proves the error appeared before the box was closed. If just one show
        // was printed, the slice is empty and the check fails.
        int first = output.IndexOf("> show", StringComparison.Ordinal);
        int second = output.LastIndexOf("> show", StringComparison.Ordinal);
        Assert.Contains("lbl_title  label \"Wrong account or password.\"", output.Substring(first, second - first));
        Assert.DoesNotContain("UI_MainMenu", output);
        Assert.DoesNotContain("window UI_MessageBox", LastShown(output));
        Assert.Contains("btn_login  button", LastShown(output));
    }

    [Fact]
    public void RegisteringATakenEmailShowsTheErrorInTheLabelledWindow()
    {
        string output = Play.Run(
            "waitfor btn_login",
            "click btn_create_account",
            "type email rival@example.com",
            "type account newcomer",
            "type password secret1",
            "type code 1234",
            "click btn_ok",
            "waitfor already registered 1200",
            "show");

        string shown = LastShown(output);
        Assert.Contains("lbl_error  label \"This e-mail address is already registered.\"", shown);
        Assert.Contains("lbl_title  label \"Create Account\"", shown);
        Assert.Contains("lbl_password  label \"Password\"", shown);
    }

    [Fact]
    public void ResettingAPasswordShowsTheSuccessMessage()
    {
        string output = Play.Run(
            "waitfor btn_login",
            "click btn_retrieve_account",
            "waitfor window UI_ResetPassword 600",
            "type email rival@example.com",
            "type code 1234",
            "click btn_ok",
            "waitfor Reset password success 1200",
            "show");

        // "%40" is the URL-encoded "@", so this shows the request carried the address that was
        // typed.
        Assert.Contains("action=user_resetpass&email=rival%40example.com", output);
        string shown = LastShown(output);
        Assert.Contains("label \"Reset password success, please enter your mail complete the process.\"", shown);
        Assert.DoesNotContain("window UI_ResetPassword", shown);
        Assert.Contains("window UI_Login", shown);
    }
}
