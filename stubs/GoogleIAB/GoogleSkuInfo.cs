// Stands in for the Google billing plug-in's GoogleSkuInfo: a product's details from the store.
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}
