using System;
using System.Linq;

using Xunit;

/// <summary>
/// The alliance round and the PVP ranking, two players at once in a campaign, run from the start
/// against the server stand-in.
/// </summary>
public class AllianceJobTests
{
    /// <summary>
    /// Registers, does what is asked in the castle, joins the campaign at the War Institute with
    /// the starting knight, goes to the world map past its welcome pages and founds an alliance
    /// there.
    /// </summary>
    private static string[] Found(string name, string alliance, params string[] inCastle)
    {
        return ToWorld(name, inCastle).Concat(Founding(alliance)).ToArray();
    }

    /// <summary>
    /// From the world map, founds the named alliance.
    /// </summary>
    public static string[] Founding(string alliance)
    {
        return new[]
        {
            "click alliance",
            "waitfor Create",
            "click UI_AllianceList/Create",
            "waitfor Form",
            "click Form",
            "waitfor UI_AllianceForm",
            "type UI_AllianceForm/Name " + alliance,
            "type UI_AllianceForm/Moto Together",
            "click UI_AllianceForm/Create",
            "waitfor AllianceName  label \"" + alliance + " Lv 1\"",
        };
    }

    private static string[] ToWorld(string name, params string[] inCastle)
    {
        return Play.Register(name).Concat(inCastle).Concat(new[]
        {
            "tap PoolRoot/WarInstitute_1(Clone)",
            "waitfor btn_joinconquest",
            "click btn_joinconquest",
            "waitfor pvp_map/lbl_name_data",
            "click UI_WarInstitute_JoinConquest/pvp_map",
            "waitfor btn_join",
            "click btn_join",
            "waitfor KnightItem",
            "click panel/table/KnightItem",
            "click UI_SendConvoyKnightList/btn_ok",
            "wait 60",
            "click UI_WarInstitute/close",
            "click buttonPVPPVE",
            "waitfor Image_Button_ok 900",
            "click Image_Button_ok",
            "click Image_Button_ok",
            "click Image_Button_ok",
            "waitfor alliance",
        }).ToArray();
    }

    [Fact]
    public void TwoPlayersGoThroughAnAllianceSeeingEachOthersChanges()
    {
        string[] outputs = Play.RunTwo(
            Found("allyjob1", "Wolves", "tap PoolRoot/Embassy_1(Clone)", "waitfor window UI_Embassy", "show", "click UI_Embassy/close"),
            ToWorld("allyjob2").Concat(new[]
            {
                "click alliance",
                "waitfor Wolves",
                "click \"Wolves\" Join",
                "waitfor \"Applied\"",
            }).ToArray(),
            new[]
            {
                // The application reaches the lord's open page; accepted, then made a knight.
                "waitfor PendingRequest  label \"1\"",
                "click UIPlayerAllianceInfo/View",
                "waitfor Applicant  label \"allyjob2\"",
                "click \"allyjob2\" Accept",
                "wait 30",
                "click UI_AllianceAppliaction/Close",
                "click SelectRight",
                "waitfor Name  label \"allyjob2\"",
                "click \"allyjob2\" Info",
                "waitfor UI_AlliancePayerInfo",
                "click UI_AlliancePayerInfo/Change",
                "waitfor UI_AllianceChangeTitle",
                "click Titles/Knight",
                "click UI_AllianceChangeTitle/OK",
                "wait 30",
                "click UI_AlliancePayerInfo/Close",
            },
            new[]
            {
                // Still logged in, the new member opens its alliance and donates.
                "click UI_AllianceList/Close",
                "click alliance",
                "waitfor Position  label \"Knight\"",
                "click UIPlayerAllianceInfo/Contribute",
                "waitfor UI_ContributionAlliance",
                "slide UI_ContributionAlliance/Slider 0.2",
                "click UI_ContributionAlliance/OK",
                "waitfor CurrentPool  label \"100/2,000\"",
            },
            new[]
            {
                "click SelectLeft",
                "waitfor CurrentPool  label \"100/2,000\"",
                "click UIPlayerAllianceInfo/QuitAlliance",
                "waitfor Name  label \"allyjob2\"",
                "click \"allyjob2\" Selected",
                "click UI_AllianceChangeLord/OK",
                "wait 30",
            },
            new[]
            {
                "waitfor Position  label \"Lord\"",
                "click DisbandAlliance",
                "waitfor UI_DisbandAlliance",
                "show",
                "click UI_DisbandAlliance/Cancel",
                "wait 10",
                "show",
                "click DisbandAlliance",
                "click UI_DisbandAlliance/OK",
                "wait 30",
            },
            new[]
            {
                "click alliance",
                "waitfor Create",
                "wait 30",
                "show",
            });

        foreach (string output in outputs)
        {
            Assert.DoesNotContain("error: ", output);
        }
        // The starting embassy, level 1: two actions and one bounty.
        Assert.Contains("summary/actions  label \"0/2\"", outputs[0]);
        Assert.Contains("summary/bounties  label \"0/1\"", outputs[0]);
        // The disband window hides the page; Cancel gives it back as it was, without the member
        // list and View.
        string[] shows = outputs[1].Split("> show");
        Assert.DoesNotContain("UIPlayerAllianceInfo", shows[1]);
        string page = shows[2].Substring(0, shows[2].IndexOf("window UI_MainMenu", StringComparison.Ordinal));
        Assert.Contains("UIPlayerAllianceInfo/Position  label \"Lord\"", page);
        Assert.DoesNotContain("MemberList/", page);
        Assert.DoesNotContain("View", page);
        // Disbanded: the old lord may found again and Wolves is listed no more.
        string last = outputs[0].Substring(outputs[0].LastIndexOf("> show", StringComparison.Ordinal));
        Assert.Contains("window UI_AllianceList", last);
        Assert.DoesNotContain("label \"Wolves\"", last);
    }

    [Fact]
    public void TheRankingListsTheCampaignsPlayersAndOpensAnAlliance()
    {
        string[] outputs = Play.RunTwo(
            Found("pvprank1", "Hawks"),
            ToWorld("pvprank2").Concat(new[]
            {
                "click leaderboard",
                "waitfor Name  label \"pvprank1\"",
                "show",
                "click \"pvprank1\"",
                "waitfor UI_AllianceInfor",
                "wait 10",
                "show",
                "click UI_AllianceInfor/Close",
                "click UI_PVPRank/Close",
                "wait 10",
                "show",
            }).ToArray());

        string[] shows = outputs[1].Split("> show");
        Assert.Equal(4, shows.Length);
        Assert.Contains("Item(Clone)/Name  label \"pvprank2\"", shows[1]);
        Assert.Contains("Item(Clone)/Name  label \"pvprank1\"; button\n  SubPanel/Table/Item(Clone)/AllianceLogo", shows[1].Replace("\r", ""));
        string info = shows[2].Substring(shows[2].IndexOf("window UI_AllianceInfor", StringComparison.Ordinal));
        Assert.Contains("AllianceName  label \"Hawks Lv 1\"", info);
        Assert.Contains("Members  label \"1/10\"", info);
        Assert.Contains("DataItem(Clone)/Name  label \"pvprank1\"", info);
        Assert.Contains("DataItem(Clone)/Title  sprite lord", info);
        // Closed, the windows take their row templates with them.
        Assert.DoesNotContain("Item  at", shows[3]);
    }
}
