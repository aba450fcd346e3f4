// Stand-in for the Google in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo):
// billing is not rebuilt, so it answers unpaid: the service binds and lists the products asked for, with
// no owned purchases, and every purchase and consume fails. Only a test's own call of a GoogleIABManager
// event reports anything else.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
    public string productId;
    public string signature;
    public string originalJson;
}

public class GoogleSkuInfo
{
    public string productId;
    public string description;
}

public class GoogleIABManager : MonoBehaviour
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static Action<GooglePurchase> purchaseSucceededEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;
}

public class GoogleIAB
{
    private const string Unpaid = "unpaid";

    public static void init(string publicKey)
    {
        if (GoogleIABManager.billingSupportedEvent != null)
            GoogleIABManager.billingSupportedEvent();
    }

    public static void areSubscriptionsSupported()
    {
    }

    public static void queryInventory(string[] skus)
    {
        List<GoogleSkuInfo> aSkus = new List<GoogleSkuInfo>();
        foreach (string aSku in skus)
            aSkus.Add(new GoogleSkuInfo { productId = aSku, description = string.Empty });
        if (GoogleIABManager.queryInventorySucceededEvent != null)
            GoogleIABManager.queryInventorySucceededEvent(new List<GooglePurchase>(), aSkus);
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        Debug.Log("GoogleIAB.purchaseProduct " + sku + ": " + Unpaid);
        if (GoogleIABManager.purchaseFailedEvent != null)
            GoogleIABManager.purchaseFailedEvent(Unpaid);
    }

    public static void consumeProduct(string sku)
    {
        if (GoogleIABManager.consumePurchaseFailedEvent != null)
            GoogleIABManager.consumePurchaseFailedEvent(Unpaid);
    }

    public static void unbindService()
    {
    }
}
