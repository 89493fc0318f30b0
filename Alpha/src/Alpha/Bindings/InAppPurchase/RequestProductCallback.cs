namespace Alpha.Bindings.InAppPurchase
{
	/// <summary>
	/// Products found by the store (with prices), or null when none was found
	/// </summary>
	public delegate void RequestProductCallback(InAppProduct[] products, InAppPurchaseArgs e);
}
