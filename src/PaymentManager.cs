/*
 * Wraps the StoreKit purchase flow: the constructor subscribes to StoreKitManager's static events,
 * and each handler forwards the outcome to public Action callbacks that the caller assigns. Buy
 * starts a one-unit purchase, locks UI input and remembers the product id. A successful
 * transaction either reports success at once or, when ReceiptConfirmAction is set, hands the
 * receipt on, and the verification result comes back through OnChekReceipt. curBuyingProduct links
 * these steps, so the bought product's price can be found in mProductList for tracking; it is
 * cleared when the purchase ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using org.vxwo.csharp.json;

public class PaymentManager
{
    /// <summary>
    /// When set, each successful transaction is routed here with its product id and base64 receipt
    /// instead of raising OnPurchaseSucceed, and the verdict is expected back through
    /// OnChekReceipt.
    /// </summary>
    public Action<string, string> ReceiptConfirmAction;

    public Action<JsonValue> PerformPurchaseResult;
    public Action<string> OnPurchaseFailed;
    public Action<string> OnPurchaseCancelled;
    public Action<string> OnPurchaseSucceed;
    public Action<List<StoreKitProduct>> OnProductListReceived;
    public Action<string> OnProductListReceiveFailed;

    /// <summary>
    /// Replaced as a whole on each productListReceived; OnChekReceipt searches it by
    /// productIdentifier to find the price to track.
    /// </summary>
    public List<StoreKitProduct> mProductList = new List<StoreKitProduct>();

    /// <summary>
    /// Set by Buy and reset to empty on failure, on cancellation and at the end of OnChekReceipt,
    /// so only the latest Buy is matched.
    /// </summary>
    private string curBuyingProduct;

    public PaymentManager()
    {
        StoreKitManager.purchaseSuccessful += purchaseSuccessful;
        StoreKitManager.purchaseCancelled += purchaseCancelled;
        StoreKitManager.purchaseFailed += purchaseFailed;
        StoreKitManager.productListReceived += productListReceived;
        StoreKitManager.productListRequestFailed += productListRequestFailed;
    }

    ~PaymentManager()
    {
        // Remove all the event handlers
        StoreKitManager.purchaseSuccessful -= purchaseSuccessful;
        StoreKitManager.purchaseCancelled -= purchaseCancelled;
        StoreKitManager.purchaseFailed -= purchaseFailed;
        StoreKitManager.productListReceived -= productListReceived;
        StoreKitManager.productListRequestFailed -= productListRequestFailed;
    }

    private void productListReceived(List<StoreKitProduct> productList)
    {
        Debug.Log("Product List Returned (real).");
        Debug.Log("total productsReceived: " + productList.Count);
        mProductList = productList;

        // The callbacks are invoked without null checks, so they must be assigned before StoreKit
        // can raise any event.
        OnProductListReceived(productList);
    }
    
    private void productListRequestFailed(string error)
    {
        Debug.Log("productListRequestFailed: " + error);
        OnProductListReceiveFailed(error);
    }

    private void purchaseFailed(string error)
    {
        Debug.Log("purchase failed with error: " + error);
        // Cleared so a later OnChekReceipt cannot match a product from a purchase that already
        // ended.
        curBuyingProduct = string.Empty;

        OnPurchaseFailed(error);

        // Failures are reported to tracking; cancellations are not.
        SWavesUnity.Instance.TrackPurchaseFailure();
    }

    private void purchaseCancelled(string error)
    {
        Debug.Log("purchase canceled with error: " + error);
        curBuyingProduct = string.Empty;
        OnPurchaseCancelled(error);
    }
    
    // Fired when a purchase successfully completes
    private void purchaseSuccessful(StoreKitTransaction transaction)
    {
        Debug.Log("purchased product: " + transaction.productIdentifier + ", quantity: " + transaction.quantity + ", receipt: " + transaction.base64EncodedTransactionReceipt);
        if (ReceiptConfirmAction == null)
        {
            OnPurchaseSucceed(transaction.productIdentifier);
        }
        else
        {
            // 把购买完成的Transaction发给Logic接入检测
            ReceiptConfirmAction(transaction.productIdentifier, transaction.base64EncodedTransactionReceipt);
        }
    }
    
    /// <summary>
    /// Code 0 means the receipt was accepted: the JSON result is passed on, success is raised, and
    /// the price of the product being bought is sent to tracking. Any other code raises
    /// OnPurchaseFailed with that code; both paths then clear curBuyingProduct.
    /// </summary>
    public void OnChekReceipt(int code, JsonValue obj, object context)
    {
        if (code == 0)
        {
            if (PerformPurchaseResult != null)
            {
                PerformPurchaseResult(obj);
            }
            OnPurchaseSucceed("productID");
            // If the product list was never received or lacks this id, nothing is tracked, but
            // success has already been raised.
            foreach (var chk in mProductList)
            {
                if (curBuyingProduct == chk.productIdentifier)
                {
                    SWavesUnity.Instance.TrackShopPurchase(curBuyingProduct, (float)Convert.ToDouble(chk.price));
                    break;
                }
            }
            Debug.Log("Success payment");
        }
        else
        {
            OnPurchaseFailed("Purchase Failed, wrong receipt error code = " + code);
            Debug.Log("Purchase failed for receipt verify error, code = " + code);
        }
        curBuyingProduct = string.Empty;
    }

    /// <summary>
    /// Requests exactly one unit, locks UI input, then records the id for the price lookup in
    /// OnChekReceipt.
    /// </summary>
    public void Buy(string productID)
    {
        // productIdentifier - The item you want to purchase
        // quantity - The quantity you want to purchase
        StoreKitBinding.purchaseProduct(productID, 1);
        GameState.Instance.mUIHideController.LockUIInputs(true);
        curBuyingProduct = productID;
    }

    public void RequestProductList(string[] products)
    {
        StoreKitBinding.requestProductData(products);
    }
}
