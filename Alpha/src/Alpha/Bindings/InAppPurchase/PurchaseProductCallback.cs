/*
 * Receives the end of a purchase attempt, with its result in e.
 */
namespace Alpha.Bindings.InAppPurchase
{
	public delegate void PurchaseProductCallback(InAppPurchaseArgs e);
}
