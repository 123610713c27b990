using System.Linq;
using System.Text.RegularExpressions;

using Xunit;

/// <summary>
/// Knights on the province map, run from the start against the server stand-in: a dispatch to
/// the barbarian village, its troop, its arrival and the report it leaves.
/// </summary>
public class ExpeditionJobTests
{
    /// <summary>
    /// Register, go to the province and tap the barbarian village at cell (16, 15).
    /// </summary>
    private static string[] ToTheVillage(string name)
    {
        return Play.Register(name).Concat(mToTheVillage).ToArray();
    }

    private static readonly string[] mToTheVillage =
    {
        "click ChangeSceneBtn",
        "waitfor goto_castle_normal 600",
        "wait 30",
        "tap 165 155",
        "waitfor window UI_BarbarianVillage 60",
    };

    [Fact]
    public void AnAttackOnTheVillageLeavesAReportOfWhatWasSent()
    {
        string output = Play.Run(ToTheVillage("expeditionjob1").Concat(new[]
        {
            "click Image_Button_3_Attack",
            "waitfor window UI_KnightBattle 60",
            "click knight_list/table/knight_avatar",
            "click military_list/military_grid/military_item",
            "waitfor window UI_KnightAssign 60",
            "slide UI_KnightAssign/Slider 0.8",
            "click UI_KnightAssign/btn_ok",
            "wait 10",
            "show",
            "click btn_fight",
            "waitfor TroopEffect 60",
            "show",
            "waitfor 2,100 1500",
            "click reports_btn",
            "waitfor lb_territory 600",
            "click table/ReportItem",
            "waitfor lb_result 600",
            "show",
            "click UI_ReportAttackReport/Close",
            "wait 10",
            "click table/ReportItem",
            "waitfor lb_result 600",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.Equal(5, shows.Length);
        // The troop row assigns 8 of the castle's 10 swordsmen to the knight; the window shows the
        // march: 17.8 cells from its quarters at one cell a second, in whole seconds.
        Assert.Contains("assign_military/military_grid/military_item/num  label \"8\"", shows[1]);
        Assert.Contains("ETA  label \"Arrival 0:17\"", shows[1]);
        // The troop sets out from the town center on the province map.
        Assert.Contains("CreateTroop originalPos=(200.0, 0.0, 230.0) , targetPos=(170.0, 0.0, 160.0)", shows[1]);
        Assert.Contains("TroopEffect_01(Clone)", shows[2]);
        // It arrives when the window said: the spoils show 17 s after the dispatch (within the
        // server's one-second clock), and the reports are asked for the frame after.
        Assert.InRange(RequestTime(output, "RPC_C2GS_QueryReportTitle") - RequestTime(output, "RPC_C2GS_DispatchKnight"), 17, 19);

        // The knight's 8 swordsmen beat the village's 3 barbarians: 1 lost, its spoils home.
        Assert.Contains("window UI_ReportAttackReport", shows[3]);
        Assert.Contains("lb_result  label \"Total Victory!\"", shows[3]);
        Assert.Contains("BattleItemLeft/ArmyTable/ArmyItem/lb_total  label \"8\"", shows[3]);
        Assert.Contains("BattleItemLeft/ArmyTable/ArmyItem/lb_losses  label \"1\"", shows[3]);
        Assert.Contains("BattleItemLeft/knight_avatar/name  label \"Sir Aldric\"", shows[3]);
        Assert.Contains("BattleItemRight/ArmyTable/ArmyItem/lb_losses  label \"3\"", shows[3]);
        Assert.Contains("SpoilsItem001/Label  label \"100\"", shows[3]);
        Assert.Contains("gold  label \"2,100\"", shows[3]);
        // Closed and opened again, the report shows whole.
        Assert.Contains("BattleItemLeft/ArmyTable/ArmyItem/lb_total  label \"8\"", shows[4]);
    }

    /// <summary>
    /// The client's clock (seconds) when it sent the first request of the kind, as its log says.
    /// </summary>
    private static double RequestTime(string output, string request)
    {
        Match time = Regex.Match(output, "Request " + request + " handle:\\d+ currrent time:([\\d.]+)");
        Assert.True(time.Success, output);
        return double.Parse(time.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    [Fact]
    public void AScoutLeavesAScoutReport()
    {
        string output = Play.Run(ToTheVillage("expeditionjob2").Concat(new[]
        {
            "click Image_Button_2_Scout",
            "waitfor window UI_KnightBattleBase 60",
            "click knight_list/table/knight_avatar",
            "click btn_fight",
            "waitfor TroopEffect_04 1500",
            "wait 60",
            "click reports_btn",
            "waitfor lb_territory 600",
            "click table/ReportItem",
            "waitfor window UI_ReportScoutReport 600",
            "wait 10",
            "show",
        }).ToArray());

        string shown = AccountJobTests.LastShown(output);
        Assert.Contains("window UI_ReportScoutReport", shown);
        Assert.Contains("_1_SumaryPanel/Sumary  label \"Success\"", shown);
        Assert.Contains("_3_KnightPanel/knight_avatar/name  label \"Sir Aldric\"", shown);
        // The level-2 knight scouts the level-1 village with score 100: its 3 barbarians exactly.
        Assert.Contains("EnemiesItem/Num  label \"3\"", shown);
        // What the village holds: 100 gold.
        Assert.Contains("SpoilsItem001/Label  label \"100\"", shown);
    }

    [Fact]
    public void ARecalledKnightIsHomeBeforeItArrives()
    {
        string output = Play.Run(ToTheVillage("expeditionjob3").Concat(new[]
        {
            "click Image_Button_3_Attack",
            "waitfor window UI_KnightBattle 60",
            "click knight_list/table/knight_avatar",
            "click btn_fight",
            "waitfor TroopEffect 60",
            "click KnightListBtn",
            "waitfor knight_list/table/knight_avatar 600",
            "click knight_list/table/knight_avatar",
            "wait 10",
            "click btn_recall",
            "wait 120",
            "click knight_list/table/knight_avatar",
            "waitfor window UI_KnightListInfo 60",
            "show",
            "wait 480",
            "click reports_btn",
            "waitfor lb_territory 600",
            "wait 30",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.Equal(3, shows.Length);
        Assert.Contains("CreateTroopReturn originalPos=(170.0, 0.0, 160.0) , targetPos=(200.0, 0.0, 230.0)", shows[0]);
        Assert.Contains("knight_info/lbl_status_data  label \"Quartered\"", shows[1]);
        // It never reached the village: no attack report, only the starting scout report.
        Assert.Contains("window UI_Reports", shows[2]);
        Assert.DoesNotContain("AttackReport", shows[2]);
    }

    [Fact]
    public void AHarvestBuildsTheHarvesterOnTheForestCell()
    {
        string output = Play.Run(Play.Register("expeditionjob4").Concat(new[]
        {
            "click ChangeSceneBtn",
            "waitfor goto_castle_normal 600",
            "wait 30",
            "tap 145 145",
            "waitfor window UI_Harvester_Build 60",
            "show",
            "click Image_Button_construction",
            "waitfor window UI_KnightBattleBase 60",
            "click knight_list/table/knight_avatar",
            "click btn_fight",
            "waitfor LumberMill_0 300",
            "wait 10",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.Equal(3, shows.Length);
        Assert.Contains("lbl_title  label \"Lumber Mill  Lv1 (14,14) \"", shows[1]);
        Assert.Contains("PoolRoot/LumberMill_0(Clone)  at (145.0, 0.0, 145.0)", shows[2]);
        Assert.Contains("lbl_name  label \"Lumber Mill\"", shows[2]);
    }

    [Fact]
    public void AnExpeditionClearsTheTappedFogAndItStaysClear()
    {
        string[] toTheFog = { "click ChangeSceneBtn", "waitfor goto_castle_normal 600", "wait 30", "tap 135 155", "wait 20", "show" };
        string first = Play.Run(Play.Register("expeditionjob5").Concat(toTheFog).Concat(new[]
        {
            "click Image_Button_Expedition",
            "waitfor window UI_KnightBattleBase 60",
            "click knight_list/table/knight_avatar",
            "click btn_fight",
            "waitfor TroopEffect_04 1500",
            "wait 60",
        }).ToArray());
        string again = Play.Run(AccountJobTests.Login("expeditionjob5").Concat(toTheFog).ToArray());

        // Fogged, the cell offers an expedition; cleared, it is plain land to build on.
        Assert.Contains("window UI_Barbarian_Info", AccountJobTests.LastShown(first));
        Assert.Contains("lbl_title  label \"Unknown Land (13,15)\"", AccountJobTests.LastShown(first));
        Assert.Contains("window UI_BuildingList", AccountJobTests.LastShown(again));
        Assert.DoesNotContain("UI_Barbarian_Info", AccountJobTests.LastShown(again));
    }

    [Fact]
    public void ABountyIsTakenByAVisitingFriendAndTheAttackEndsIt()
    {
        Play.Run(Play.Register("bountyjob2"));
        Play.Run(Play.Register("bountyjob1").Concat(FriendJobTests.SendFriendRequest("bountyjob2", "Help me")).Concat(mToTheVillage)
            .Concat(new[] { "click Image_Button_1_OpenBounty", "wait 30" }).ToArray());
        // The friend is still visiting while the owner attacks.
        string[] outputs = Play.RunTwo(AccountJobTests.Login("bountyjob2").Concat(FriendJobTests.AcceptFriendRequest()).Concat(new[]
        {
            "click FriendMenuBtn",
            "waitfor name  label \"bountyjob1\" 600",
            "click panel/table/item",
            "click Visit",
            "waitfor bountyjob1 Kingdom 600",
            "wait 30",
            "tap 165 155",
            "wait 30",
            "tap 165 155",
            "wait 10",
            "show",
        }).ToArray(), AccountJobTests.Login("bountyjob1").Concat(mToTheVillage).Concat(new[]
        {
            "wait 10",
            "show",
            "click Image_Button_3_Attack",
            "waitfor window UI_KnightBattle 60",
            "click knight_list/table/knight_avatar",
            "click btn_fight",
            "waitfor 2,100 1500",
            "tap 165 155",
            "waitfor window UI_BarbarianVillage 60",
            "wait 10",
            "show",
        }).ToArray());

        Assert.Contains("No bounty is posted here.", AccountJobTests.LastShown(outputs[0]));
        string[] shows = outputs[1].Split("> show");
        Assert.Equal(3, shows.Length);
        // The helper's share completes the level-1 village's bounty: the owner may attack.
        Assert.Contains("Image_Button_3_Attack  button", shows[1]);
        Assert.DoesNotContain("Image_Button_3_Attack  button (disabled)", shows[1]);
        Assert.DoesNotContain("CloseBounty", shows[1]);
        // The won attack ends it: a bounty can be posted again.
        Assert.Contains("Image_Button_1_OpenBounty  button", shows[2]);
    }

    /// <summary>
    /// Registers the player, joins the campaign and returns the centre of its fortress's cell on
    /// the world map ("X Z", ten units a cell).
    /// </summary>
    private static string JoinedFortress(string name)
    {
        string joined = Play.Run(WorldJobTests.Join(name).Concat(WorldJobTests.ToWorld).Concat(new[] { "click ChangeSceneBtn", "wait 10", "show" }).ToArray());
        Match position = Regex.Match(AccountJobTests.LastShown(joined), "fortress/lbl_position  label \"\\((\\d+),(\\d+)\\)\"");
        Assert.True(position.Success, joined);
        return string.Format("{0} {1}", int.Parse(position.Groups[1].Value) * 10 + 5, int.Parse(position.Groups[2].Value) * 10 + 5);
    }

    /// <summary>
    /// From the world map, the castle's knight attacks the fortress at "X Z" (the map dragged
    /// there first); the attack is settled on arrival while its sender is online.
    /// </summary>
    private static string[] AttackFortress(string fortress)
    {
        return new[]
        {
            "drag " + fortress,
            "tap " + fortress,
            "waitfor window UI_OtherFortressInfo 60",
            "click btn_attack",
            "waitfor window UI_KnightBattle 60",
            "click knight_list/table/knight_avatar",
            "click btn_fight",
            "waitfor TroopEffect_04 1500",
            "wait 60",
        };
    }

    [Fact]
    public async System.Threading.Tasks.Task AnAttackOnAnotherPlayersFortressAlertsItsOwnerAndIsSettled()
    {
        string fortress = JoinedFortress("incomingjob1");
        System.Threading.Tasks.Task<string> defender = System.Threading.Tasks.Task.Run(() => Play.Run(AccountJobTests.Login("incomingjob1").Concat(new[]
        {
            "click buttonPVPPVE",
            "waitfor show_fortress_list_normal 600",
            "waitfor Incoming Attack 3000",
            "show",
            "click UI_AttackComingTip",
            "waitfor window UI_IncomingAttacks 120",
            "wait 10",
            "show",
            "click UI_IncomingAttacks/Close",
            "waitfor TroopEffect_04 1500",
            "wait 60",
            "click reports_btn",
            "waitfor Defense Report 600",
            "click \"Defense Report\" ..",
            "waitfor lb_result 600",
            "show",
        }).ToArray()));
        Play.Run(WorldJobTests.Join("incomingjob2").Concat(WorldJobTests.ToWorld).Concat(AttackFortress(fortress)).ToArray());

        string[] shows = (await defender).Split("> show");
        Assert.Equal(4, shows.Length);
        Assert.Contains("lbl_IncomingAttackNum  label \"Incoming Attack[1]\"", shows[1]);
        // The attacker's knight and troops, and the fortress attacked.
        Assert.Contains("Item/lb_listplayer  label \"incomingjob2\"", shows[2]);
        Assert.Contains("Item/lb_listswordsmen  label \"5\"", shows[2]);
        Assert.Contains("Item/lb_listdes  label \"Fortress\"", shows[2]);
        // The fortress's 10 swordsmen beat the 5 that came: its owner's defence report.
        Assert.Contains("Title  label \"Defense Report\"", shows[3]);
        Assert.Contains("lb_result  label \"Total Victory!\"", shows[3]);
        Assert.Contains("BattleItemLeft/ArmyTable/ArmyItem/lb_total  label \"10\"", shows[3]);
        Assert.Contains("BattleItemLeft/ArmyTable/ArmyItem/lb_losses  label \"2\"", shows[3]);
        Assert.Contains("BattleItemRight/ArmyTable/ArmyItem/lb_losses  label \"5\"", shows[3]);
        // The fortress's cell (ten units a cell); the points its owner earned, which end the
        // campaign, reach its world label at once.
        string[] cell = fortress.Split(' ');
        Assert.Contains(string.Format("lb_battlebuilding  label \"Fortress Lv1 at {0},{1}: ", int.Parse(cell[0]) / 10, int.Parse(cell[1]) / 10), shows[3]);
        Assert.Contains("VpLable  label \"Conquest Finished\"", shows[3]);
    }

    [Fact]
    public void AWonDefenceEndsTheCampaignWithACombatEndReport()
    {
        string fortress = JoinedFortress("endjob1");
        string attacker = Play.Run(WorldJobTests.Join("endjob2").Concat(WorldJobTests.ToWorld).Concat(AllianceJobTests.Founding("Crows")).Concat(AttackFortress(fortress)).Concat(new[] { "show" }).ToArray());
        string output = Play.Run(AccountJobTests.Login("endjob1").Concat(new[]
        {
            "click buttonPVPPVE",
            "waitfor show_fortress_list_normal 600",
            "click reports_btn",
            "waitfor Campaign End Report 600",
            "click \"Campaign End Report\" ..",
            "waitfor Final Victory Point 600",
            "show",
        }).Concat(AllianceJobTests.Founding("Ravens")).ToArray());
        string viewer = Play.Run(WorldJobTests.Join("endjob3").Concat(WorldJobTests.ToWorld).Concat(new[] { "click alliance", "waitfor Ravens", "wait 10", "show" }).ToArray());

        // The fortress's 10 swordsmen beat the 5 that came: its owner's 100 points reach the
        // campaign's 100, and the campaign ends with its owner first.
        string shown = AccountJobTests.LastShown(output);
        Assert.Contains("window UI_ReportCombatEnd", shown);
        Assert.Contains("Title  label \"Victory!\"", shown);
        Assert.Contains("Rank  label \"Rank: [ffffff]1\"", shown);
        Assert.Contains("FinalVictoryPoint  label \"Final Victory Point: [ffffff]100\"", shown);
        Assert.Contains("The campaign Northern Campaign is over. Winner: ", shown);
        Assert.Contains(" endjob1\"", shown);
        Assert.Contains("PlayerName  label \"endjob1\"", shown);
        // The play time counts from the campaign's start, when the server started.
        Assert.Contains("Play Time:[ffffff] 0d:0h:", shown);
        // The world label shows the end: to the winner when it logs in, to the attacker at once.
        Assert.Contains("VpLable  label \"Conquest Finished\"", shown);
        Assert.Contains("VpLable  label \"Conquest Finished\"", AccountJobTests.LastShown(attacker));
        // The alliance list leads with the most points: the winner's Ravens, ranked 1, before the
        // attacker's Crows.
        string list = AccountJobTests.LastShown(viewer);
        Assert.Contains("Name  label \"Crows\"", list);
        Assert.InRange(list.IndexOf("Name  label \"Ravens\"", System.StringComparison.Ordinal), 0, list.IndexOf("Name  label \"Crows\"", System.StringComparison.Ordinal));
    }
}
