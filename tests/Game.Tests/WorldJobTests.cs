using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Xunit;

/// <summary>
/// The conquest and the world map, run from the start against the server stand-in: joining a
/// campaign at the War Institute, the fortresses, a convoy, quitting, and the moves between the
/// castle, the province and the world.
/// </summary>
public class WorldJobTests
{
    /// <summary>
    /// Registers, then joins the campaign at the War Institute with the castle's knight; the War
    /// Institute window stays open.
    /// </summary>
    public static string[] Join(string name)
    {
        return Play.Register(name).Concat(new[]
        {
            "tap PoolRoot/WarInstitute_1(Clone)",
            "waitfor window UI_WarInstitute 60",
            "click btn_joinconquest",
            "waitfor Northern 100",
            "click UI_WarInstitute_JoinConquest/pvp_map",
            "waitfor window UI_WarInstitute_Conquest 100",
            "click btn_join",
            "waitfor window UI_SendConvoyKnightList 100",
            "click UI_SendConvoyKnightList/panel/table/KnightItem",
            "click UI_SendConvoyKnightList/btn_ok",
            "waitfor btn_convoy 300",
            // The campaign's session then gets the first load (its player's state 1, which the
            // world button waits for) a message a frame after its login's.
            "wait 120",
        }).ToArray();
    }

    /// <summary>
    /// From the castle to the world (the War Institute closed), past the campaign intro's three
    /// pages.
    /// </summary>
    public static readonly string[] ToWorld =
    {
        "click UI_WarInstitute/close",
        "show",
        "click buttonPVPPVE",
        "waitfor Image_Button_ok 300",
        "click Image_Button_ok",
        "wait 5",
        "click Image_Button_ok",
        "wait 5",
        "click Image_Button_ok",
        // The resource bar reads its figures once a second.
        "wait 90",
    };

    [Fact]
    public void JoiningSendsTheResourcesAndTheWorldShowsBothFortresses()
    {
        string other = Play.Run(Join("worldjob1b").Concat(ToWorld).Concat(new[] { "click ChangeSceneBtn", "wait 10", "show" }).ToArray());
        Match position = Regex.Match(AccountJobTests.LastShown(other), "fortress/lbl_position  label \"\\((\\d+),(\\d+)\\)\"");
        Assert.True(position.Success, other);
        int x = int.Parse(position.Groups[1].Value) * 10 + 5;
        int z = int.Parse(position.Groups[2].Value) * 10 + 5;
        // The other fortress may lie beyond the world map's view: the map is dragged there first.
        string toOtherFortress = string.Format("drag {0} {1}", x, z);
        string otherFortress = string.Format("tap {0} {1}", x, z);

        // The joined count is read before this player's join too.
        List<string> join = Join("worldjob1a").ToList();
        join.Insert(join.IndexOf("click UI_WarInstitute_JoinConquest/pvp_map"), "show");
        string output = Play.Run(join.Concat(new[] { "show" }).Concat(ToWorld).Concat(new[]
        {
            "show",
            "click ChangeSceneBtn",
            "wait 10",
            "show",
            "tap PoolRoot/Fortress_1(Clone)",
            "waitfor window UI_MineFortressInfo 60",
            "show",
            "click UI_MineFortressInfo/btn_close",
            toOtherFortress,
            otherFortress,
            "waitfor window UI_OtherFortressInfo 60",
            "show",
        }).ToArray());

        // The first show is the one before the join.
        string[] shows = output.Split("> show").Skip(1).ToArray();
        Assert.Equal(7, shows.Length);
        Assert.Contains("pvp_map/btn_convoy  label \"Send Convoy\"; button", shows[1]);
        // The row counts one more player after the join.
        Match before = Regex.Match(shows[0], "pvp_map/lbl_players_data  label \"(\\d+)/50\"");
        Match joins = Regex.Match(shows[1], "pvp_map/lbl_player_data  label \"(\\d+)/50\"");
        Assert.True(before.Success && joins.Success, shows[0] + shows[1]);
        Assert.Equal(int.Parse(before.Groups[1].Value) + 1, int.Parse(joins.Groups[1].Value));
        // The castle paid the campaign's start-up row: 500 of its 2,000 gold, 10 swordsmen.
        Assert.Contains("gold  label \"1,500\"", shows[2]);
        // On the world the campaign holds what was sent.
        Assert.Contains("buttonPVPPVE/Background  sprite button_pve_Normal", shows[3]);
        Assert.Contains("gold  label \"500\"", shows[3]);
        Assert.DoesNotContain("UI_CombatFailureReport", shows[3]);
        Assert.Matches("fortress/lbl_name  label \"Fortress_\\d+\"", shows[4]);
        Assert.Contains("fortress_data  label \"1/3\"", shows[4]);
        Assert.Contains("window UI_MineFortressInfo", shows[5]);
        Assert.Contains(string.Format("drag ({0}.0, {1}.0)", x, z), shows[5]);
        Assert.Contains("name  label \"worldjob1b\"", shows[6]);
        Assert.Single(Regex.Matches(shows[6], Regex.Escape(string.Format("PoolRoot/Fortress_1(Clone)  at ({0}.0, -0.3, {1}.0)", x, z))));
        // No alliance between them: the other fortress is not shown as an ally's.
        Assert.DoesNotContain("TargetProtected", shows[6]);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void ARenameItemRenamesTheFortress()
    {
        string output = Play.Run(Join("worldjob2").Concat(ToWorld).Concat(new[]
        {
            "tap PoolRoot/Fortress_1(Clone)",
            "waitfor window UI_MineFortressInfo 60",
            "click btn_change",
            "waitfor Item0/btn_buy 60",
            "click Item0/btn_buy",
            "waitfor lbl_count  label \"1\" 120",
            "click Item0/btn_use",
            "waitfor window UI_Rename 60",
            "type lbl_text_name_bk Eagle Rock",
            "click UI_Rename/ok",
            "wait 30",
            "show",
        }).ToArray());

        string shown = AccountJobTests.LastShown(output);
        Assert.Contains("fortname  label \"Eagle Rock  Lv1", shown);
        Assert.Contains("Response RPC_C2GS_RenameFortress", output);
    }

    [Fact]
    public void ATeleportItemMovesTheFortress()
    {
        string output = Play.Run(Join("worldjob6").Concat(ToWorld).Concat(new[]
        {
            "click ChangeSceneBtn",
            "wait 10",
            "show",
            "tap PoolRoot/Fortress_1(Clone)",
            "waitfor window UI_MineFortressInfo 60",
            "click btn_change",
            "waitfor Item0001/btn_buy 60",
            "click Item0001/btn_buy",
            "waitfor Item0001/lbl_count  label \"1\" 120",
            "click Item0001/btn_use",
            "wait 30",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        string pattern = "fortress/lbl_position  label \"\\(\\d+,\\d+\\)\"";
        Match before = Regex.Match(shows[2], pattern);
        Match after = Regex.Match(shows[3], pattern);
        Assert.True(before.Success && after.Success, output);
        Assert.NotEqual(before.Value, after.Value);
        // Target 0 asks the server for a free place; the fortress does not land on cell 0.
        Assert.DoesNotContain("(0,0)", after.Value);
    }

    [Fact]
    public void AConvoyShowsItsTimerAtTheWarInstitute()
    {
        string output = Play.Run(Join("worldjob3").Concat(new[]
        {
            "click btn_convoy",
            "waitfor window UI_SendConvoy 60",
            "click btn_load_resource",
            "waitfor window UI_SendConvoyResource 60",
            "slide resource_item001/slider/Slider 0.5",
            "click UI_SendConvoyResource/btn_ok",
            "wait 5",
            "show",
            "click UI_SendConvoy/btn_send",
            "waitfor process_label 120",
            "wait 10",
            "show",
            "click UI_WarInstitute/close",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        // Half of the castle's 1,500 gold is on the road for 90 seconds (and 30 back).
        Assert.Contains("journey_time  label \"1:30\"", shows[1]);
        Assert.Contains("btn_convoy  label \"Send Convoy\"; button (disabled)", shows[2]);
        Assert.Matches("process_label  label \"00:01:[45]\\d\"", shows[2]);
        Assert.Contains("gold  label \"750\"", shows[3]);
    }

    [Fact]
    public void AJoinedConquestStaysUntilItIsQuit()
    {
        Play.Run(Join("worldjob4"));
        string first = Play.Run(AccountJobTests.Login("worldjob4").Concat(new[]
        {
            "show",
            "tap PoolRoot/WarInstitute_1(Clone)",
            "waitfor window UI_WarInstitute 60",
            "click btn_quit",
            "waitfor window UI_WarInstitute_QuitConquest 60",
            "click UI_WarInstitute_QuitConquest/pvp_map",
            "click UI_WarInstitute_QuitConquest/btn_quit",
            "waitfor window UI_MessageBox2 60",
            "click Image_Button_ok",
            "wait 60",
        }).ToArray());
        // Logged in again, the campaign is back (typed as a campaign, so the quit window lists it)
        // with its world button.
        Assert.Contains("buttonPVPPVE  button", AccountJobTests.LastShown(first));
        Assert.Contains("Response RPC_C2GS_PullOutPlayer", first);

        string output = Play.Run(AccountJobTests.Login("worldjob4").Concat(new[]
        {
            "show",
            "tap PoolRoot/WarInstitute_1(Clone)",
            "waitfor window UI_WarInstitute 60",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.DoesNotContain("buttonPVPPVE", shows[1]);
        Assert.Contains("pvp_map/lbl_describe  label \"Open\"", shows[2]);
        Assert.DoesNotContain("btn_convoy", shows[2]);
    }

    [Fact]
    public void TheCastleProvinceAndWorldReachEachOther()
    {
        string output = Play.Run(Join("worldjob5").Concat(ToWorld).Concat(new[]
        {
            "show",
            "click buttonPVPPVE",
            "waitfor TerrainProvince(Clone) 300",
            "wait 10",
            "show",
            "tap PoolRoot/TownCenter_pro_1(Clone)",
            "waitfor window UI_TownCenterInfo 60",
            "click UI_TownCenterInfo/btn_enter",
            "waitfor TerrainCastle(Clone) 300",
            "wait 10",
            "tap PoolRoot/WarInstitute_1(Clone)",
            "waitfor window UI_WarInstitute 60",
            "show",
            "click UI_WarInstitute/close",
            "click ChangeSceneBtn",
            "waitfor goto_castle_normal 300",
            "wait 10",
            "show",
            "click buttonPVPPVE",
            "waitfor TerrainWorld(Clone) 300",
            "wait 10",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show").Skip(2).ToArray();
        Assert.Equal(5, shows.Length);
        Assert.Contains("TerrainWorld(Clone)  at", shows[0]);
        Assert.Contains("TerrainProvince(Clone)  at", shows[1]);
        Assert.DoesNotContain("TerrainWorld(Clone)  at", shows[1]);
        Assert.Contains("TerrainCastle(Clone)  at", shows[2]);
        Assert.Contains("PoolRoot/WarInstitute_1(Clone)", shows[2]);
        Assert.Contains("window UI_WarInstitute", shows[2]);
        // The castle's scene button goes to the province.
        Assert.Contains("TerrainProvince(Clone)  at", shows[3]);
        Assert.Contains("ChangeSceneBtn/Background  sprite goto_castle_normal", shows[3]);
        Assert.Contains("TerrainWorld(Clone)  at", shows[4]);
        Assert.Contains("buttonPVPPVE/Background  sprite button_pve_Normal", shows[4]);
        Assert.DoesNotContain("Exception", output);
    }
}
