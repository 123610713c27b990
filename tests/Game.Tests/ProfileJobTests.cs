/*
 * Registers a fresh account, then drives the profile's rename editor and the option menu's account
 * page, and checks the widget texts that the final show prints.
 */
using System;
using System.Linq;

using Xunit;

/// <summary>
/// The profile and option jobs, run from the start against the server stand-in.
/// </summary>
public class ProfileJobTests
{
    [Fact]
    public void RenamingFromTheProfileShowsTheNewName()
    {
        string output = Play.Run(Play.Register("profjob1").Concat(new[]
        {
            "click avatar_frame",
            "waitfor window UI_Profile 600",
            "click btn_edit",
            "waitfor window UI_ProfileEditer 600",
            "type lbl_text_name_bk profjob1b",
            "click ok",
            "waitfor profjob1b Kingdom 600",
            "show",
        }).ToArray());

        Assert.Contains("action=user_modify", output);
        // Only the text from the last show echo on is checked, so labels printed earlier cannot
        // satisfy the asserts.
        string shown = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
        Assert.Contains("lbl_title  label \"Profile\"", shown);
        Assert.Contains("lbl_name  label \"profjob1b\"", shown);
        // The kingdom label is the new name followed by " Kingdom".
        Assert.Contains("lbl_name  label \"profjob1b Kingdom\"", shown);
        // The editor window has closed after OK.
        Assert.DoesNotContain("window UI_ProfileEditer", shown);
    }

    [Fact]
    public void TheOptionAccountPageShowsTheEmail()
    {
        string output = Play.Run(Play.Register("profjob2").Concat(new[]
        {
            "click option",
            "waitfor window UI_Option 600",
            "click btn_account",
            "waitfor window UI_AccountInGame 600",
            "show",
        }).ToArray());

        string shown = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
        Assert.Contains("lbl_version  label \"Ver 1.0.0\"", shown);
        Assert.Contains("lbl_account  label \"E-mail\"", shown);
        Assert.Contains("lbl_account_data  label \"profjob2@example.com\"", shown);
        Assert.Contains("lbl_name_data  label \"profjob2\"", shown);
    }
}
