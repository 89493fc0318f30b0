/*
 * Holds a store product id, which must not be null, and the price text that a product query fills
 * in later.
 */
using System;

namespace Alpha.Bindings.InAppPurchase
{
	public class InAppProduct
	{
		public readonly String ProductId;
		public String FormattedPrice;

		public InAppProduct(String productId)
		{
			ProductId = productId;
			// Rejecting null here keeps the readonly ProductId usable for matching against store
			// results.
			if (ProductId == null)
			{
				throw new UnityEngine.UnityException("Product with null Id");
			}
		}

		public override string ToString()
		{
			return String.Format("ProductId='{0}' Price='{1}'", ProductId, FormattedPrice);
		}
	}
}
