// Stands in for the StoreKit billing plug-in: a completed purchase.
/// <summary>
/// A paid purchase with the receipt the store gave for it.
/// </summary>
public class StoreKitTransaction
{
    public string productIdentifier;
    public string base64EncodedTransactionReceipt;
    public int quantity;
}
