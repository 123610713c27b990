// Stands in for the StoreKit billing plug-in: the calls into the store. This store is unpaid: it
// has no products and takes no payment, unless a test's own call has set them.
using System;
using System.Collections.Generic;

/// <summary>
/// Requests to the store. The answers come through StoreKitManager's events on a later frame.
/// </summary>
public class StoreKitBinding
{
    private static List<StoreKitProduct> mProducts = new List<StoreKitProduct>();
    private static string mReceipt;

    /// <summary>
    /// Answers with the known products among those asked for; with none known the request fails.
    /// </summary>
    public static void requestProductData(string[] productIdentifiers)
    {
        List<StoreKitProduct> found = mProducts.FindAll(p => Array.IndexOf(productIdentifiers, p.productIdentifier) >= 0);
        if (found.Count == 0)
        {
            StoreKitManager.Answer(() => StoreKitManager.RaiseProductListRequestFailed("No products available"));
        }
        else
        {
            StoreKitManager.Answer(() => StoreKitManager.RaiseProductListReceived(found));
        }
    }

    /// <summary>
    /// Fails, unless a test has set a purchase, which this call then uses up.
    /// </summary>
    public static void purchaseProduct(string productIdentifier, int quantity)
    {
        if (mReceipt == null)
        {
            StoreKitManager.Answer(() => StoreKitManager.RaisePurchaseFailed("Payments are not available"));
            return;
        }
        StoreKitTransaction transaction = new StoreKitTransaction();
        transaction.productIdentifier = productIdentifier;
        transaction.quantity = quantity;
        transaction.base64EncodedTransactionReceipt = mReceipt;
        mReceipt = null;
        StoreKitManager.Answer(() => StoreKitManager.RaisePurchaseSuccessful(transaction));
    }

    /// <summary>
    /// For tests only: the products the store then knows.
    /// </summary>
    public static void SetProductsForTest(List<StoreKitProduct> products)
    {
        mProducts = products;
    }

    /// <summary>
    /// For tests only: the next purchase is paid, with this receipt.
    /// </summary>
    public static void SetPurchaseForTest(string receipt)
    {
        mReceipt = receipt;
    }
}
