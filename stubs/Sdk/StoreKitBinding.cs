// Stands in for the StoreKit billing plug-in: the calls into the store. This store is unpaid: it
// has no products and takes no payment.
/// <summary>
/// Requests to the store. The answers come through StoreKitManager's events on a later frame.
/// </summary>
public class StoreKitBinding
{
    /// <summary>
    /// Fails: the store knows no products.
    /// </summary>
    public static void requestProductData(string[] productIdentifiers)
    {
        StoreKitManager.Answer(() => StoreKitManager.RaiseProductListRequestFailed("No products available"));
    }

    /// <summary>
    /// Fails: the store takes no payment.
    /// </summary>
    public static void purchaseProduct(string productIdentifier, int quantity)
    {
        StoreKitManager.Answer(() => StoreKitManager.RaisePurchaseFailed("Payments are not available"));
    }
}
