/*
 * Abstract singleton base for in-app purchasing that lives on a GameObject kept across scene
 * loads. Instance reuses any InAppPurchase already in the scene, or else creates a GameObject
 * carrying the Android implementation. Subclasses supply initialization, product queries and
 * purchases, and report results through the callbacks.
 */
using System;
using UnityEngine;

namespace Alpha.Bindings.InAppPurchase
{
	public abstract class InAppPurchase : UXUnityBridge
	{
		// Shortcut
		public static String AndroidAppPublicKey;

		private static InAppPurchase _instance = null;

		public static InAppPurchase Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<InAppPurchase>();
					if (_instance == null)
					{
						_instance = new GameObject("InAppPurchaseWrapper").AddComponent<InAppPurchase_Android>();
					}
				}

				return _instance;
			}
		}

		protected override void Awake()
		{
			// A component that wakes while _instance is already set destroys itself and throws.
			if (_instance == null)
			{
				base.Awake();
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				GameObject.Destroy(this);
				throw new UnityException("You're try to make new instance of singleton object. Use Instance method instead");
			}
		}

		protected override void OnDestroy()
		{
			// Only the registered instance unsubscribes through OnDestroyInstance and frees the
			// static slot, so the next Instance read can find or build a new one;
			// UXUnityBridge.OnDestroy is not called from here.
			if (_instance == this)
			{
				OnDestroyInstance();
				_instance = null;
			}
		}

		// Properties

		public abstract Boolean IsInited { get; }

		public abstract Boolean IsSupported { get; }

		public abstract Boolean CanMakePayments { get; }

		//  Methods

		public abstract void Init();

		public abstract void RequestProductInfo(InAppProduct[] products, RequestProductCallback callback);

		public abstract void PurchaseProduct(InAppProduct product, PurchaseProductCallback callback);
	}
}
