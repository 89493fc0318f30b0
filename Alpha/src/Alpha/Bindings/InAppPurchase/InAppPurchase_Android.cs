/*
 * Android implementation that drives the GoogleIAB plugin and turns GoogleIABManager events into
 * the base class callbacks. Init starts billing setup with the public key, and only the later
 * billing-supported or billing-not-supported event marks it inited. One request or purchase runs
 * at a time: the static _busy flag is set on entry and cleared by the Raise methods, which also
 * take the stored callback and clear it before invoking it. A purchase walks a stage machine in
 * ProcessPurchase, advanced by each purchase and consume event: consume, purchase, consume again,
 * then report.
 */
using System;
using System.Collections.Generic;

namespace Alpha.Bindings.InAppPurchase
{
	public class InAppPurchase_Android : InAppPurchase
	{
		// Internal data
		private static RequestProductCallback _requestProductsCallback = null;
		private static PurchaseProductCallback _purchaseProductCallback = null;
		private static InAppProduct[] _requestProducts = null;
		/// <summary>
		/// Static and shared by product queries and purchases, so a purchase started while a query
		/// is pending is answered Busy at once.
		/// </summary>
		private static Boolean _busy = false;
		
		private Boolean _inited = false;
		private Boolean _canMakePayments = false;
		private String _purchasingProdId = null;
		private InAppPurchaseArgs _purchasingResult = null;

		/// <summary>
		/// -1 means no purchase is running; 0, 1 and 2 are the steps handled in ProcessPurchase.
		/// </summary>
		private Int32 _purchasingStage = -1;

		public InAppPurchase_Android() { }

		protected override void OnCreateInstance()
		{
			// Reached from UXUnityBridge.Awake; each handler added here has a matching removal in
			// OnDestroyInstance.
			GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
			GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += OnPurchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailedEvent;
		}

		protected override void OnDestroyInstance()
		{
			GoogleIABManager.billingSupportedEvent -= OnBillingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
			GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailedEvent;
		}

		public Boolean IsBusy
		{
			get
			{
				return _busy;
			}
		}

		public override Boolean IsInited
		{
			get { return _inited; }
		}

		/// <summary>
		/// IsSupported and CanMakePayments both report the billing check, and both stay false until
		/// that event arrives.
		/// </summary>
		public override Boolean IsSupported
		{
			get { return _canMakePayments; }
		}

		public override Boolean CanMakePayments
		{
			get { return _canMakePayments; }
		}

		public override void Init()
		{
			if (_inited) return;

			if (String.IsNullOrEmpty(AndroidAppPublicKey))
			{
				UnityEngine.Debug.Log("InAppPurchase: AndroidAppPublicKey is null or empty.");
				return;
			}

			// _inited is not set here; IsInited turns true only when a billing event comes back,
			// and requests made before then get NotInited.
			GoogleIAB.init(AndroidAppPublicKey);
		}

		public override void RequestProductInfo(InAppProduct[] products, RequestProductCallback callback)
		{
			// A Busy reply passes the caller's products straight back and leaves the running
			// request's stored callback untouched.
			if (_busy)
			{
				if (callback != null) callback(products, InAppPurchaseArgs.Busy);
				return;
			}
			_busy = true;
			// Save callback
			_requestProducts = products;
			_requestProductsCallback = callback;
			// Do the actual work
			var cnt = products.Length;
			String[] ids = new String[cnt];
			for (int i = 0; i < cnt; i++)
			{
				ids[i] = products[i].ProductId;
			}
			// When not inited, the stored callback gets NotInited right away, which also clears
			// _busy.
			if (!_inited)
			{
				RaiseRequestProductCallback(InAppPurchaseArgs.NotInited);
			}
			else
			{
				GoogleIAB.queryInventory(ids);
			}
		}

		public override void PurchaseProduct(InAppProduct product, PurchaseProductCallback callback)
		{
			if (_busy)
			{
				if (callback != null) callback(InAppPurchaseArgs.Busy);
				return;
			}
			_busy = true;

			_purchaseProductCallback = callback;
			if (!_inited)
			{
				RaisePurchaseProductCallback(InAppPurchaseArgs.NotInited);
			}
			else if (!CanMakePayments)
			{
				// Billing reported as unsupported ends the purchase at once with a Denied failure.
				RaisePurchaseProductCallback(InAppPurchaseArgs.Failed(InAppPurchaseErrorType.Denied));
			}
			else
			{
				// Do the actual work
				_purchasingStage = 0;
				_purchasingProdId = product.ProductId;
				ProcessPurchase();
			}
		}

		// PROCESS 

		private static void RaiseRequestProductCallback(InAppPurchaseArgs e)
		{
			// _busy is cleared and the stored callback and products are moved to locals before the
			// call, so the callback can start a new request without its saved state being wiped
			// afterwards.
			_busy = false;
			if (_requestProductsCallback != null)
			{
				var callback = _requestProductsCallback;
				var pr = _requestProducts;
				_requestProductsCallback = null;
				_requestProducts = null;
				callback(pr, e);
			}
		}

		private static void RaisePurchaseProductCallback(InAppPurchaseArgs e)
		{
			// Same order as for product requests: free the busy slot, then clear the stored
			// callback before invoking it.
			_busy = false;
			if (_purchaseProductCallback != null)
			{
				var callback = _purchaseProductCallback;
				_purchaseProductCallback = null;
				callback(e);
			}
		}

		// CALLBACKS

		private void OnBillingSupportedEvent()
		{
			_canMakePayments = true;
			_inited = true;
		}

		private void OnBillingNotSupportedEvent(String s)
		{
			_canMakePayments = false;
			_inited = true;
		}

		private void OnQueryInventorySucceededEvent(List<GooglePurchase> googlePurchases, List<GoogleSkuInfo> googleSkuInfos)
		{
			// Each returned SKU is looked up by id among the requested products, and matches get
			// their price and are kept in SKU order. For example, a request for A, B and C that
			// the store answers with C and A yields [C, A]; B is dropped and keeps its old
			// FormattedPrice. No matches or a null SKU list leads to a Failed() result.
			if (googleSkuInfos != null)
			{
				// Update formatted prices for successful products.
				// Make array of suvccessful products.
				// On PC user can pass incorrect product id in list. Do not include it in result
				int cnt = googleSkuInfos.Count;
				List<InAppProduct> activeProducts = new List<InAppProduct>();
				for (int i = 0; i < cnt; i++)
				{
					InAppProduct prod = null;
					for (int j = 0; j < _requestProducts.Length; j++)
					{
						if (_requestProducts[j].ProductId == googleSkuInfos[i].productId)
						{
							prod = _requestProducts[j];
							break;
						}
					}

					if (prod != null)
					{
						prod.FormattedPrice = googleSkuInfos[i].price;
						activeProducts.Add(prod);
					}
				}

				_requestProducts = activeProducts.Count > 0 ? activeProducts.ToArray() : null;
			}
			else
			{
				_requestProducts = null;
			}
			
			RaiseRequestProductCallback(_requestProducts != null ? InAppPurchaseArgs.Succeeded : InAppPurchaseArgs.Failed());
		}

		private void OnQueryInventoryFailedEvent(String s)
		{
			RaiseRequestProductCallback(InAppPurchaseArgs.Failed(s));
		}

		private void OnPurchaseSucceededEvent(GooglePurchase googlePurchase)
		{
			// Only the outcome is recorded here; the stage moves from 1 to 2, so the follow-up
			// consume runs before the caller is told.
			if (googlePurchase.purchaseState == GooglePurchase.GooglePurchaseState.Canceled)
			{
				// USER CANCELLED PURCHASE
				_purchasingResult = InAppPurchaseArgs.Cancelled();
			}
			else if (googlePurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
			{
				// FINE
				_purchasingResult = InAppPurchaseArgs.Succeeded;
			}
			else
			{
				_purchasingResult = InAppPurchaseArgs.Failed("Unknown state of purchase");
			}
			// Go!
			_purchasingStage++;
			ProcessPurchase();
		}

		private void OnPurchaseFailedEvent(String s, int i)
		{
			// Error
			_purchasingResult = InAppPurchaseArgs.Failed(s + " code:" + i);
			// Go!
			_purchasingStage++;
			ProcessPurchase();
		}

		/// <summary>
		/// Consume success and consume failure both only advance the stage; neither changes
		/// _purchasingResult.
		/// </summary>
		private void OnConsumePurchaseSucceededEvent(GooglePurchase googlePurchase)
		{
			_purchasingStage++;
			ProcessPurchase();
		}

		private void OnConsumePurchaseFailedEvent(String s)
		{
			_purchasingStage++;
			ProcessPurchase();
		}

		/// <summary>
		/// Full trace: stage 0 consumes, its event moves to 1; stage 1 purchases, its event moves
		/// to 2; stage 2 consumes, its event moves to 3, which resets the stage and id and reports
		/// _purchasingResult. A failed purchase still passes through the stage 2 consume before
		/// reporting.
		/// </summary>
		private void ProcessPurchase()
		{
			switch (_purchasingStage)
			{
				case 0:
				case 2:
					GoogleIAB.consumeProduct(_purchasingProdId);
					break;
				case 1:
					GoogleIAB.purchaseProduct(_purchasingProdId);
					break;
				default:
					_purchasingStage = -1;
					_purchasingProdId = null;
					RaisePurchaseProductCallback(_purchasingResult);
					break;
			}
		}
	}
}
