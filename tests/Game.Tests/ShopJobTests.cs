using System;
using System.Linq;

using Xunit;

/// <summary>
/// The item shop jobs, run from the start against the server stand-in.
/// </summary>
public class ShopJobTests
{
    private static string Last(string output)
    {
        return output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
    }

    [Fact]
    public void BuyingAnItemLowersTheMoneyAndShowsItsCount()
    {
        string output = Play.Run(Play.Register("shopjob1").Concat(new[]
        {
            "click shop_btn",
            "waitfor 1 Hour Speed-Up 600",
            "show",
            "click Item0/btn_buy",
            "waitfor lbl_money  label \"95\" 600",
            "show",
        }).ToArray());

        string list = output.Substring(output.IndexOf("> show", StringComparison.Ordinal));
        Assert.Contains("lbl_name  label \"5 Minute Speed-Up\"", list);
        Assert.Contains("lbl_price  label \"30\"", list);
        Assert.Contains("OwnCrow  label \"100\"", list);
        string bought = Last(output);
        Assert.Contains("Item0/lbl_count  label \"1\"", bought);
        Assert.Contains("OwnCrow  label \"95\"", bought);
        Assert.Contains("lbl_money  label \"95\"", bought);
    }

    [Fact]
    public void ThePaymentWindowListsTheProductsAndAPurchaseEndsUnpaid()
    {
        string output = Play.Run(Play.Register("shopjob2").Concat(new[]
        {
            "click shop_btn",
            "click BuyButton",
            "waitfor Digital_550 600",
            "show",
            "click Table/Payitem",
            "waitfor Purchase Failed 600",
            "show",
        }).ToArray());

        Assert.Contains("action=get_product_app", output);
        string list = output.Substring(output.IndexOf("> show", StringComparison.Ordinal));
        Assert.Contains("Table/Payitem/Digital  sprite Digital_100", list);
        Assert.Contains("Table/Payitem001/Digital  sprite Digital_550", list);
        // The store stand-in takes no payment: the client's failure, no receipt, no crowns.
        string failed = Last(output);
        Assert.Contains("lbl_title  label \"Purchase Failed\"", failed);
        Assert.Contains("lbl_money  label \"100\"", failed);
        Assert.DoesNotContain("action=payment_receipt", output);
    }
}
