/*
 * Builds each consumable in-app product on first access and caches it in a static field. The
 * identifier is the app bundle id plus a fixed suffix.
 */
using Hive.Application;
using Hive.InAppPurchases;

public static class InAppProducts
{
	private static InAppProduct _advisor = null;
	public static InAppProduct Advisor
	{
		get
		{
			if (_advisor == null)
			{
				// The bundle id is read only on the first call, and later calls return the same
				// instance.
				_advisor = new InAppProduct(AppProfile.Instance.BundleId + ".iap.advisor", InAppProductType.Consumable);
			}
			return _advisor;
		}
	}

	private static InAppProduct _money = null;
	public static InAppProduct Money
	{
		get
		{
			if (_money == null)
			{
				_money = new InAppProduct(AppProfile.Instance.BundleId + ".iap.money2", InAppProductType.Consumable);
			}
			return _money;
		}
	}
}
