/*
 * Plays freshly registered castles through scripted taps, clicks, slides and waits, then checks
 * the labels each "show" printed. Each test registers its own name and starts from the starting
 * resources, so every asserted amount follows from the costs paid in that script. Tap coordinates
 * are world X and Z, as the printed positions of the buildings placed there show. Shows splits a
 * transcript into screens and pins how many there are, so shows[n] is the n-th screen and shows[0]
 * is the text before the first one. The last test calls TerritoryTime.GetClientTime directly, with
 * no client run.
 */
using System;
using System.Linq;

using Xunit;

/// <summary>
/// The castle's jobs behind a tap, run from the start against the server stand-in: building,
/// upgrading, demolishing, the tavern and the knights hall, the market and the tax rate.
/// </summary>
public class CastleJobTests
{
    /// <summary>
    /// Splitting on "&gt; show" gives one more piece than there are shows: "a &gt; show b &gt; show
    /// c" gives three pieces for two shows. A missing or extra show fails the length check before
    /// any index is read, so no assertion lands on the wrong screen.
    /// </summary>
    private static string[] Shows(string output, int count)
    {
        string[] shows = output.Split("> show");
        Assert.Equal(count + 1, shows.Length);
        return shows;
    }

    [Fact]
    public void BuildingOnEmptyCellsCostsResourcesAndOneBuildsAtATime()
    {
        // The house placed by "tap 115 85" is printed at (115.0, 4.9, 85.0), which matches the
        // tapped cell. The second tap, at 115 95, comes while the house is still building. Later
        // the house is sped up and a barracks goes onto that second cell.
        string output = Play.Run(Play.Register("castlebuild").Concat(new[]
        {
            "tap 115 85",
            "waitfor window UI_BuildingList 60",
            "click group_list/00_group",
            "wait 5",
            "show",
            "click btn_build",
            "waitfor House_0(Clone) 120",
            "wait 10",
            "tap 115 95",
            "waitfor window UI_BuildingList 60",
            "click group_list/01_group",
            "wait 5",
            "show",
            "click UI_Building_Require/close",
            "click UI_BuildingList/close",
            "wait 10",
            "tap 115 85",
            "wait 10",
            "click btn_speed",
            "waitfor \"House_1(Clone)  at (115.0\" 120",
            "click UI_Housing/close",
            "wait 10",
            "tap 115 95",
            "waitfor window UI_BuildingList 60",
            "click group_list/13_group",
            "wait 5",
            "show",
            "click group_list/01_group",
            "wait 5",
            "click btn_build",
            "waitfor Barracks_0(Clone) 120",
            // The resource bar refreshes once a second.
            "wait 70",
            "show",
        }).ToArray());

        // Wood goes from 1,000 before building to 800 after the house and the barracks, so 200 was
        // spent in all.
        string[] shows = Shows(output, 4);
        // The level-1 costs of the table, and the resources before building.
        Assert.Contains("group_panel/group_list/resource002/num  label \"100\"", shows[1]);
        Assert.Contains("group_panel/group_time/num  label \"0:10\"", shows[1]);
        Assert.Contains("wood  label \"1,000\"", shows[1]);
        // While the house is being built no second building starts.
        Assert.Contains("lbl_panel/lbl_req  label \"Only one building can be built or upgraded at a time.\"", shows[2]);
        // With the lock message shown, the missing build button means the list cannot start a
        // second building at all, not merely that it warns.
        Assert.DoesNotContain("btn_build", shows[2]);
        Assert.Contains("PoolRoot/House_0(Clone)  at (115.0, 4.9, 85.0)", shows[2]);
        // A second tavern would ask for 100 gems of the 50 held.
        Assert.Contains("lbl_panel/lbl_req  label \"Not enough resources.\"", shows[3]);
        // House_0 has become House_1 at the same spot, so the sped-up house had finished before
        // the tavern list and the barracks were tried.
        Assert.Contains("PoolRoot/House_1(Clone)  at (115.0, 4.9, 85.0)", shows[3]);
        // The second building, after the first was sped up.
        Assert.Contains("PoolRoot/Barracks_0(Clone)  at (115.0, 4.9, 95.0)", shows[4]);
        Assert.Contains("gold  label \"1,900\"", shows[4]);
        Assert.Contains("wood  label \"800\"", shows[4]);
    }

    [Fact]
    public void AnUpgradeIsSpedUpAnotherCancelledAndTheMarketDemolished()
    {
        // The script upgrades the market to level 2 and speeds that up, starts an upgrade to level
        // 3, and presses btn_demolish while it reads Cancel. It then presses btn_demolish again
        // once it reads Demolish. Finally it upgrades House_1 and speeds that upgrade with an item
        // bought from the shop.
        string output = Play.Run(Play.Register("castleupgrade").Concat(new[]
        {
            "tap 105 125",
            "waitfor window UI_Trader 60",
            "click btn_upgrade",
            "wait 30",
            "tap 105 125",
            "wait 10",
            "show",
            "click btn_speed",
            "waitfor Market_2(Clone) 120",
            "wait 5",
            "show",
            "click btn_upgrade",
            "wait 30",
            "tap 105 125",
            "wait 10",
            "click btn_demolish",
            "wait 5",
            "click Image_Button_ok",
            "wait 30",
            "tap 105 125",
            "wait 10",
            "show",
            "click btn_demolish",
            "wait 5",
            "click Image_Button_ok",
            "wait 70",
            "show",
            "tap PoolRoot/House_1(Clone)",
            "waitfor window UI_Housing 60",
            "click btn_upgrade",
            "wait 30",
            "tap PoolRoot/House_1(Clone)",
            "wait 10",
            "click btn_speed",
            "wait 10",
            "click Item0/btn_buy",
            "wait 60",
            "click Item0/btn_use",
            "wait 60",
            "show",
        }).ToArray());

        string[] shows = Shows(output, 5);
        // Upgrading: the cost is paid and the button that demolished now cancels.
        Assert.Contains("btn_demolish  label \"Cancel\"", shows[1]);
        Assert.Contains("upgrading_req  label \"Upgrading\"", shows[1]);
        Assert.Contains("title  label \"Market Lv 2\"", shows[2]);
        // The cancelled upgrade to level 3 leaves level 2 (its cost is not given back).
        Assert.Contains("title  label \"Market Lv 2\"", shows[3]);
        Assert.Contains("btn_demolish  label \"Demolish\"", shows[3]);
        // The two confirmed presses do different things. The first cancels the upgrade, which
        // shows[3] bears out by the button reading Demolish again, and the second removes the
        // market.
        Assert.DoesNotContain("PoolRoot/Market_", shows[4]);
        // Both upgrades were paid: 200 and 300 wood.
        Assert.Contains("wood  label \"500\"", shows[4]);
        Assert.Contains("PoolRoot/Barracks_1(Clone)", shows[4]);
        // A 5-minute speed-up leaves the rest of the House's 10-minute upgrade.
        Assert.Contains("Upgrading/time/num  label \"00:04:", shows[5]);
        Assert.Contains("benefits_label  label \"+200 Total House Space\"", shows[5]);
    }

    [Fact]
    public void AKnightIsRecruitedAtTheTavernAndDismissedInTheKnightsHall()
    {
        // Each of the two renames buys Item0 and uses it before typing the new name. The final
        // recruit picks the first candidate left after Sir Bertram.
        string output = Play.Run(Play.Register("castleknight").Concat(new[]
        {
            "tap PoolRoot/Tavern_1(Clone)",
            "waitfor window UI_Tavern 60",
            "click panel/table/KnightItem",
            "wait 5",
            "show",
            "click TavernBtn_OK",
            "wait 30",
            "show",
            "click UI_Tavern/close",
            "wait 10",
            "tap PoolRoot/KnightsHall_1(Clone)",
            "waitfor window UI_KnightsHall 60",
            "click panel/table/KnightItem001",
            "wait 10",
            "show",
            "click btn_change",
            "wait 10",
            "click Item0/btn_buy",
            "wait 60",
            "click Item0/btn_use",
            "wait 10",
            "type UI_Rename/lbl_text_name_bk Sir Brave",
            "click UI_Rename/ok",
            "wait 30",
            "click btn_change",
            "wait 10",
            "click Item0/btn_buy",
            "wait 60",
            "click Item0/btn_use",
            "wait 10",
            "type UI_Rename/lbl_text_name_bk Sir Bold",
            "click UI_Rename/ok",
            "wait 30",
            "show",
            "click btn_dismiss",
            "wait 5",
            "click Image_Button_ok",
            "wait 30",
            "show",
            "click UI_KnightsHall/close",
            "wait 10",
            "tap PoolRoot/Tavern_1(Clone)",
            "waitfor window UI_Tavern 60",
            "click panel/table/KnightItem",
            "wait 5",
            "click TavernBtn_OK",
            "wait 30",
            "show",
        }).ToArray());

        // This scans the whole transcript, so an exception logged at any step fails the test even
        // if the later screens look right.
        Assert.DoesNotContain("Exception", output);
        string[] shows = Shows(output, 6);
        Assert.Contains("content  label \"Recruit Sir Bertram for [cbfafa]100[-] Gold\"", shows[1]);
        // The recruited knight leaves the tavern's candidates.
        Assert.Contains("panel/table/KnightItem/Knight  label \"Dame Cyra\"", shows[2]);
        Assert.DoesNotContain("Sir Bertram", shows[2]);
        // The hall counts both knights as available, and shows the new one's details.
        Assert.Contains("room_availability  label \"2/2\"", shows[3]);
        Assert.Contains("available  label \"2\"", shows[3]);
        Assert.Contains("panel/table/KnightItem001/lbl_name  label \"Sir Bertram\"", shows[3]);
        Assert.Contains("lbl_status  label \"Status: [cbfafa]Quartered\"", shows[3]);
        Assert.Contains("lbl_cp  label \"Command Points: [cbfafa]10\"", shows[3]);
        // Renamed twice, each time with a rename item bought from the shop.
        Assert.Contains("panel/table/KnightItem001/lbl_name  label \"Sir Bold\"", shows[4]);
        Assert.Contains("name  label \"Sir Bold\"", shows[4]);
        // Dismissed: the hall holds the starting knight alone.
        Assert.Contains("room_availability  label \"1/2\"", shows[5]);
        Assert.DoesNotContain("KnightItem001", shows[5]);
        // The second recruit leaves the tavern with no candidate.
        Assert.DoesNotContain("Dame Cyra", shows[6]);
    }

    [Fact]
    public void TheMarketSellsFoodForGold()
    {
        // The "wait 70" after closing the trader gives the resource bar time to refresh before the
        // last show.
        string output = Play.Run(Play.Register("castlemarket").Concat(new[]
        {
            "tap PoolRoot/Market_1(Clone)",
            "waitfor window UI_Trader 60",
            "wait 10",
            "click trader_grid/resource/btn_sell",
            "wait 10",
            "slide UI_TraderAssign/slider/Slider 0.25",
            "wait 2",
            "show",
            "click UI_TraderAssign/btn_ok",
            "wait 30",
            "show",
            "click UI_Trader/close",
            "wait 70",
            "show",
        }).ToArray());

        // Slider position 0.25 picks a quarter of the 1,000 food held, which is 250 food sold for
        // 250 gold. The trader then shows 750 left, and the bar reads gold 2,000 + 250 = 2,250 and
        // food 1,000 − 250 = 750.
        string[] shows = Shows(output, 3);
        Assert.Contains("lbl_count  label \"250\"", shows[1]);
        Assert.Contains("lbl_gold  label \"250\"", shows[1]);
        Assert.Contains("trader_left_number  label \"1,000\"", shows[1]);
        Assert.Contains("trader_left_number  label \"750\"", shows[2]);
        Assert.Contains("gold  label \"2,250\"", shows[3]);
        Assert.Contains("food  label \"750\"", shows[3]);
    }

    [Fact]
    public void TheTaxRateIsSetFromTheTownCenter()
    {
        string output = Play.Run(Play.Register("castletax").Concat(new[]
        {
            "tap PoolRoot/TownCenter_1(Clone)",
            "waitfor window UI_TownCenter 60",
            "click btn_changeRate",
            "wait 10",
            "show",
            "slide UI_TaxRateSlider/Slider 0.2",
            "wait 2",
            "click UI_TaxRateSlider/ok",
            "wait 30",
            "show",
        }).ToArray());

        // The rate starts at 10%. Slider position 0.2 reads back as 20% after ok, and the slider
        // window is closed.
        string[] shows = Shows(output, 2);
        Assert.Contains("lbl_text_texrate  label \"10%\"", shows[1]);
        Assert.Contains("lbl_text_texrate  label \"20%\"", shows[2]);
        Assert.DoesNotContain("window UI_TaxRateSlider", shows[2]);
    }

    [Fact]
    public void TroopsAreTrainedCancelledAndDismissedInTheBarracks()
    {
        string output = Play.Run(Play.Register("castletroops").Concat(new[]
        {
            "tap PoolRoot/Barracks_1(Clone)",
            "waitfor window UI_Barracks 60",
            "show",
            "click military/military_train/passable/btn_train",
            "wait 10",
            "slide UI_Barracks_Train/slider_group/Slider 0.5",
            "wait 2",
            "show",
            "click UI_Barracks_Train/btn_ok",
            "wait 30",
            "show",
            "click military/military_process/train_cancel",
            "wait 10",
            "click Image_Button_ok",
            "wait 30",
            "show",
            "click military/military_train/passable/btn_train",
            "wait 10",
            "slide UI_Barracks_Train/slider_group/Slider 0.1",
            "wait 2",
            "click UI_Barracks_Train/btn_ok",
            "waitfor military_num  label \"11\" 900",
            "show",
            "click btn_dismiss",
            "wait 10",
            "click military_group/slider_group/btn_add",
            "wait 2",
            "click UI_Barracks_Dismiss/btn_ok",
            "wait 30",
            "show",
        }).ToArray());

        // The barracks starts at 10 of 20 beds used. Slider 0.5 over the 10 free beds trains 5,
        // leaving 5 beds, and cancelling keeps the count at 10. Slider 0.1 then trains 1, which
        // the script waits for as 11. One btn_add press dismisses that 1, bringing the count back
        // to 10/20.
        string[] shows = Shows(output, 6);
        // The level-1 barracks' 20 beds (listBuildingEffectMilitary) hold the 10 starting swordsmen.
        Assert.Contains("title_group/total_used_beds  label \"10/20\"", shows[1]);
        // The slider runs over the 10 free beds.
        Assert.Contains("train  label \"5\"", shows[2]);
        Assert.Contains("left_beds  label \"5\"", shows[2]);
        Assert.Contains("time/time_num  label \"00:00:25\"", shows[2]);
        Assert.Contains("military_process/military_process_info  label \"[c9c575]Train:  [-][cbfafa]5\"", shows[3]);
        // Cancelled: the barracks offers training again.
        Assert.DoesNotContain("military_process", shows[4]);
        Assert.Contains("military/military_train/passable/btn_train", shows[4]);
        Assert.Contains("military_item/military_num  label \"10\"", shows[4]);
        // One swordsman trained, then one dismissed.
        Assert.Contains("title_group/total_used_beds  label \"11/20\"", shows[5]);
        Assert.Contains("military_item/military_num  label \"10\"", shows[6]);
        Assert.Contains("title_group/total_used_beds  label \"10/20\"", shows[6]);
    }

    [Fact]
    public void ServerTimesOneSecondApartAreOneSecondApartOnTheClient()
    {
        // Every countdown subtracts these floats; far from the epoch they would move in 32-second
        // steps.
        DateTime now = DateTime.UtcNow;
        // Both calls pass 0 as the first argument, so only the one-second gap between the
        // DateTimes differs. The range allows 0.01 either side for float rounding.
        float step = TerritoryTime.GetClientTime(0, now.AddSeconds(1)) - TerritoryTime.GetClientTime(0, now);
        Assert.InRange(step, 0.99f, 1.01f);
    }
}
