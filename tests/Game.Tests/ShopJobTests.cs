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
            "click shop_btn",
            "wait 30",
            "show",
            "click Item0/btn_buy",
            "waitfor lbl_money  label \"95\" 600",
            "show",
        }).ToArray());

        // Pressed again while open, the shop shows again and buys once.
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
            "click Image_Button_ok",
            "wait 10",
            "click BuyButton",
            "waitfor Digital_550 600",
            "show",
        }).ToArray());

        string[] shows = output.Split("> show");
        Assert.Equal(4, shows.Length);
        Assert.Contains("Table/Payitem/Digital  sprite Digital_100", shows[1]);
        Assert.Contains("Table/Payitem001/Digital  sprite Digital_550", shows[1]);
        // The store stand-in takes no payment: the client's failure, no receipt, no crowns.
        Assert.Contains("lbl_title  label \"Purchase Failed\"", shows[2]);
        Assert.Contains("lbl_money  label \"100\"", shows[2]);
        Assert.DoesNotContain("action=payment_receipt", output);
        // Opened again, the window asks for the products again and lists them.
        Assert.Contains("action=get_product_app", shows[2].Substring(shows[2].IndexOf("> click BuyButton", StringComparison.Ordinal)));
        Assert.Contains("Table/Payitem001/Digital  sprite Digital_550", shows[3]);
    }
}
