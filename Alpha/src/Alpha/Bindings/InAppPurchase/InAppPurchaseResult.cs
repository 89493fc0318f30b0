/*
 * Outcome of a purchase; a cancel carries the error type None.
 */
namespace Alpha.Bindings.InAppPurchase
{
	public enum InAppPurchaseResult
	{
		Succeeded,
		Failed,
		Cancelled
	}
}
