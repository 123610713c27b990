// Stands in for the StoreKit billing plug-in: a product as the store describes it.
/// <summary>
/// One product of the store, with its price as the store's text.
/// </summary>
public class StoreKitProduct
{
    public string productIdentifier;
    public string title;
    public string description;
    public string price;
    public string currencySymbol;
}
