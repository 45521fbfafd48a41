// Stand-in for Prime31's Google billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo):
// billing that answers unpaid. init reports billing supported, queryInventory answers no owned purchases and no
// product details (the stand-in store knows no product or price), purchaseProduct fails. Only a test's own call to
// SetNextPurchaseSucceedsForTest makes the next purchase succeed; consumeProduct succeeds for a purchase that did.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string developerPayload;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}

	internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }

	internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }

	internal static void ConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
	}

	internal static void ConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}

public static class GoogleIAB
{
	static bool nextPurchaseSucceeds;
	static readonly List<GooglePurchase> unconsumed = new List<GooglePurchase>();

	// For tests only: makes the next purchaseProduct succeed. Nothing in the game, the start or a setting calls it.
	public static void SetNextPurchaseSucceedsForTest() { nextPurchaseSucceeds = true; }

	public static void enableLogging(bool shouldEnable) { }

	public static void init(string publicKey) { GoogleIABManager.BillingSupported(); }

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!nextPurchaseSucceeds)
		{
			Debug.Log("[GoogleIAB] purchase of " + sku + " not paid");
			GoogleIABManager.PurchaseFailed("Purchase not paid: " + sku);
			return;
		}
		nextPurchaseSucceeds = false;
		GooglePurchase purchase = new GooglePurchase { productId = sku, developerPayload = developerPayload };
		unconsumed.Add(purchase);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = unconsumed.Find(p => p.productId == sku);
		if (purchase == null)
		{
			GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + sku);
			return;
		}
		unconsumed.Remove(purchase);
		GoogleIABManager.ConsumePurchaseSucceeded(purchase);
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus) consumeProduct(sku);
	}

	public static void unbindService() { }
}
