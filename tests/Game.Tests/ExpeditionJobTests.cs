using System.Linq;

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
        return Play.Register(name).Concat(new[]
        {
            "click ChangeSceneBtn",
            "waitfor goto_castle_normal 600",
            "wait 30",
            "tap 165 155",
            "waitfor window UI_BarbarianVillage 60",
        }).ToArray();
    }

    [Fact]
    public void AnAttackOnTheVillageLeavesAReportOfWhatWasSent()
    {
        string output = Play.Run(ToTheVillage("expeditionjob1").Concat(new[]
        {
            "click Image_Button_3_Attack",
            "waitfor window UI_KnightBattle 60",
            "click knight_list/table/knight_avatar",
            "click btn_fight",
            "waitfor TroopEffect 60",
            "show",
            "waitfor 2,100 900",
            "click reports_btn",
            "waitfor lb_territory 600",
            "click table/ReportItem",
            "waitfor lb_result 600",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.Equal(3, shows.Length);
        // The troop sets out from the town center on the province map.
        Assert.Contains("CreateTroop originalPos=(200.0, 0.0, 230.0) , targetPos=(170.0, 0.0, 160.0)", shows[0]);
        Assert.Contains("TroopEffect_01(Clone)", shows[1]);

        // The knight's 5 swordsmen beat the village's 3 barbarians: 1 lost, its spoils home.
        Assert.Contains("window UI_ReportAttackReport", shows[2]);
        Assert.Contains("lb_result  label \"Total Victory!\"", shows[2]);
        Assert.Contains("BattleItemLeft/ArmyTable/ArmyItem/lb_total  label \"5\"", shows[2]);
        Assert.Contains("BattleItemLeft/ArmyTable/ArmyItem/lb_losses  label \"1\"", shows[2]);
        Assert.Contains("BattleItemLeft/knight_avatar/name  label \"Sir Aldric\"", shows[2]);
        Assert.Contains("BattleItemRight/ArmyTable/ArmyItem/lb_losses  label \"3\"", shows[2]);
        Assert.Contains("SpoilsItem001/Label  label \"100\"", shows[2]);
        Assert.Contains("gold  label \"2,100\"", shows[2]);
    }
}
