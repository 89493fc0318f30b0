// Stands in for the Google billing plug-in's GoogleIAB: the calls into the store. No one pays
// here, so a purchase fails as not paid and the inventory holds nothing; only a test's own call
// to TestPayForNextPurchase makes the store report a purchase. Answers come at once, as events
// of GoogleIABManager.
using System.Collections.Generic;

public static class GoogleIAB
{
	// Response codes of the store
	const int BillingUnavailable = 3;
	const int Error = 6;

	static bool _setUp;
	static readonly HashSet<string> _paid = new HashSet<string>();
	static readonly HashSet<string> _owned = new HashSet<string>();

	/// <summary>
	/// For tests only: the next purchase of the product is paid.
	/// </summary>
	public static void TestPayForNextPurchase(string sku)
	{
		_paid.Add(sku);
	}

	public static void init(string publicKey)
	{
		if (string.IsNullOrEmpty(publicKey))
		{
			GoogleIABManager.BillingNotSupported("No public key");
			return;
		}

		_setUp = true;
		GoogleIABManager.BillingSupported();
	}

	/// <summary>
	/// No product details are known here, and bought products are consumed at once.
	/// </summary>
	public static void queryInventory(string[] skus)
	{
		if (!_setUp)
			GoogleIABManager.QueryInventoryFailed("Billing is not set up");
		else
			GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		if (!_setUp)
			GoogleIABManager.PurchaseFailed("Billing is not set up", BillingUnavailable);
		else if (!_paid.Remove(sku))
			GoogleIABManager.PurchaseFailed("Purchase of " + sku + " is not paid", Error);
		else
		{
			_owned.Add(sku);
			GoogleIABManager.PurchaseSucceeded(new GooglePurchase { purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
		}
	}

	public static void consumeProduct(string sku)
	{
		if (_owned.Remove(sku))
			GoogleIABManager.ConsumePurchaseSucceeded(new GooglePurchase { purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
		else
			GoogleIABManager.ConsumePurchaseFailed(sku + " is not owned");
	}
}
