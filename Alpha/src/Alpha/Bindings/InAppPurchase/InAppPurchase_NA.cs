/*
 * Implementation for platforms without purchasing. It reports never inited and never supported,
 * and answers every request at once with NotSupported through the callback, without touching any
 * store or busy state.
 */
using System;

namespace Alpha.Bindings.InAppPurchase
{
	public class InAppPurchase_NA : InAppPurchase
	{
		public InAppPurchase_NA() : base() { }

		protected override void OnCreateInstance()
		{
		}

		protected override void OnDestroyInstance()
		{
		}

		public override void Init()
		{
		}

		public override Boolean IsInited { get { return false; } }

		public override Boolean IsSupported { get { return false; } }

		public override Boolean CanMakePayments { get { return false; } }

		public override void RequestProductInfo(InAppProduct[] products, RequestProductCallback callback)
		{
			// The product array goes back unchanged, with no prices filled in.
			if (callback != null) callback(products, InAppPurchaseArgs.NotSupported);
		}

		public override void PurchaseProduct(InAppProduct product, PurchaseProductCallback callback)
		{
			if (callback != null) callback(InAppPurchaseArgs.NotSupported);
		}
	}
}
