/*
 * Registers an account, buys one Food Pack in the shop and uses it. It then checks the output for
 * the use request, and the last shown screen for the emptied count, the raised food and the money
 * left.
 */
using System.Linq;

using Xunit;

/// <summary>
/// Using an item, run from the start against the server stand-in.
/// </summary>
public class ItemJobTests
{
    [Fact]
    public void AFoodPackFromTheShopRaisesTheFood()
    {
        // Waiting for a count of 1 makes sure the purchase has arrived before the use click.
        string output = Play.Run(Play.Register("itemjob1").Concat(new[]
        {
            "click shop_btn",
            "waitfor 1 Hour Speed-Up 600",
            "click ProductionButton",
            "waitfor Food Pack 600",
            "click Item0/btn_buy",
            "waitfor Item0/lbl_count  label \"1\" 600",
            "click Item0/btn_use",
            "waitfor food  label \"2,000\" 600",
            "show",
        }).ToArray());

        Assert.Contains("Request RPC_C2GS_UseItem", output);
        string used = AccountJobTests.LastShown(output);
        Assert.Contains("Item0/lbl_name  label \"Food Pack\"", used);
        Assert.Contains("Item0/lbl_count  label \"0\"", used);
        Assert.Contains("food  label \"2,000\"", used);
        Assert.Contains("lbl_money  label \"90\"", used);
    }
}
