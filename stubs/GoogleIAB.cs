// Stand-in for the phone's billing service plugin (Google Play in-app billing). Billing is
// supported, nothing is owned unless a test marks it, and every purchase is refused as unpaid.
// Each call and answer is said on the console; answers come on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GoogleIAB
{
	/// <summary>A response code that is neither success nor "already owned".</summary>
	const int NotPaidResponse = 6;

	static readonly HashSet<string> owned = new HashSet<string>();

	/// <summary>The key is not checked: there is no store to check it against.</summary>
	public static void init(string publicKey)
	{
		Runtime.Say("Billing: init");
		Runtime.NextFrame(() =>
		{
			Runtime.Say("Billing: supported");
			GoogleIABManager.RaiseBillingSupported();
		});
	}

	public static void queryInventory(string[] skus)
	{
		Runtime.Say("Billing: query inventory for " + string.Join(", ", skus));
		Runtime.NextFrame(() =>
		{
			List<GooglePurchase> purchases = skus.Where(owned.Contains)
				.Select(s => new GooglePurchase { productId = s, purchaseState = GooglePurchase.GooglePurchaseState.Purchased }).ToList();
			List<GoogleSkuInfo> infos = skus.Select(s => new GoogleSkuInfo { productId = s }).ToList();
			Runtime.Say("Billing: inventory holds " + purchases.Count + " purchase(s) of " + infos.Count + " product(s)");
			GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos);
		});
	}

	public static void purchaseProduct(string sku)
	{
		Runtime.Say("Billing: purchase " + sku);
		Runtime.NextFrame(() =>
		{
			Runtime.Say("Billing: purchase of " + sku + " refused, not paid");
			GoogleIABManager.RaisePurchaseFailed("The purchase was not paid: no payment can be made here", NotPaidResponse);
		});
	}

	/// <summary>For tests only: marks a product as bought, so the inventory lists it, or unmarks it.</summary>
	public static void SetOwnedInTest(string sku, bool isOwned)
	{
		if (isOwned) owned.Add(sku);
		else owned.Remove(sku);
	}
}

public static class GoogleIABManager
{
	// Billing is always supported, queries never fail and no purchase completes, so some events are never raised.
#pragma warning disable 0067
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
#pragma warning restore 0067

	internal static void RaiseBillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}

	internal static void RaisePurchaseFailed(string error, int response)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
	}
}

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

	public string productId;
	public GooglePurchaseState purchaseState;

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", purchaseState: " + purchaseState;
	}
}

public class GoogleSkuInfo
{
	public string productId;
}
