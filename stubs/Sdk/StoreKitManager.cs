// Stands in for the StoreKit billing plug-in: the scene object that raises the store's answers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises the store's answers as events, each on a frame after its request, like the store's
/// callbacks from outside the game.
/// </summary>
public class StoreKitManager : MonoBehaviour
{
    public static event Action<List<StoreKitProduct>> productListReceived;
    public static event Action<string> productListRequestFailed;
    public static event Action<StoreKitTransaction> purchaseSuccessful;
    public static event Action<string> purchaseCancelled;
    public static event Action<string> purchaseFailed;

    private static StoreKitManager mInstance;
    private static Queue<Action> mAnswers = new Queue<Action>();

    /// <summary>
    /// Queues an answer; the manager object is made on first use.
    /// </summary>
    internal static void Answer(Action answer)
    {
        if (mInstance == null)
        {
            mInstance = new GameObject("StoreKitManager").AddComponent<StoreKitManager>();
        }
        mAnswers.Enqueue(answer);
    }

    internal static void RaiseProductListRequestFailed(string error)
    {
        if (productListRequestFailed != null)
        {
            productListRequestFailed(error);
        }
    }

    internal static void RaisePurchaseFailed(string error)
    {
        if (purchaseFailed != null)
        {
            purchaseFailed(error);
        }
    }

    private void Update()
    {
        while (mAnswers.Count > 0)
        {
            mAnswers.Dequeue()();
        }
    }
}
