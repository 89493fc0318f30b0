// Stands in for the Google billing plug-in's GooglePurchase: a purchase the store reports.
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled
	}

	public GooglePurchaseState purchaseState;
}
