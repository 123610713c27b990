// Stands in for the SWaves analytics and offers SDK: it records each call it gets and offers
// nothing.
using System.Collections.Generic;

/// <summary>
/// The analytics and offers service. Calls holds one line per call, its name and arguments,
/// e.g. "TrackShopPurchase(gold_1, 0.99)".
/// </summary>
public class SWavesUnity
{
    private static SWavesUnity mInstance = new SWavesUnity();

    public static SWavesUnity Instance
    {
        get { return mInstance; }
    }

    public List<string> Calls = new List<string>();

    private void Record(string name, params object[] args)
    {
        Calls.Add(name + "(" + string.Join(", ", args) + ")");
    }

    public void Initialize(string appId, string appSecret)
    {
        Record("Initialize", appId, appSecret);
    }

    public void TrackGameStart()
    {
        Record("TrackGameStart");
    }

    public void TrackTutorialCompletion(string step)
    {
        Record("TrackTutorialCompletion", step);
    }

    public void TrackShopVisit()
    {
        Record("TrackShopVisit");
    }

    public void TrackShopPurchase(string productId, float price)
    {
        Record("TrackShopPurchase", productId, price);
    }

    public void TrackPurchaseFailure()
    {
        Record("TrackPurchaseFailure");
    }

    public void TrackInGameItemPurchase(string itemName, Dictionary<string, string> parameters)
    {
        Record("TrackInGameItemPurchase", itemName, string.Join(" ", parameters));
    }

    public void ShowCrossSellOverlay()
    {
        Record("ShowCrossSellOverlay");
    }

    public void CrossSellButtonAtPosition(SWXSellPosition position)
    {
        Record("CrossSellButtonAtPosition", position);
    }

    public void ShowCrossSellButton()
    {
        Record("ShowCrossSellButton");
    }

    public void HideCrossSellButton()
    {
        Record("HideCrossSellButton");
    }
}
