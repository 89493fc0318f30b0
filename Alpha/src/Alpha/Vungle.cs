/*
 * Abstract singleton for video ads that lives on a GameObject kept across scene loads. Instance
 * reuses a Vungle component already in the scene, or else creates a GameObject with the Android
 * implementation. Subclasses provide Init, availability checks and ShowAd, which reports through
 * VungleCallback.
 */
using System;
using UnityEngine;

namespace Alpha
{
	public abstract class Vungle : UXUnityBridge
	{
		private static Vungle _instance;

		public static Vungle Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<Vungle>();
					if (_instance == null)
					{
						_instance = new GameObject("VungleWrapper").AddComponent<Vungle_Android>();
					}
				}

				return _instance;
			}
		}

		protected override void Awake()
		{
			// The first component to wake registers itself, so later Instance reads return it; any
			// later component destroys itself and throws.
			if (_instance == null)
			{
				_instance = this;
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
			// Only the registered instance runs OnDestroyInstance and frees the slot; the base
			// unlink step is not called from here.
			if (_instance == this)
			{
				OnDestroyInstance();
				_instance = null;
			}
		}

		// Methods

		public abstract void Init(String appId);

		// Properties

		public abstract Boolean IsInited { get; }

		public abstract Boolean IsSupported { get; }

		public abstract Boolean IsCachedAdAvailable { get; }

		public abstract void ShowAd(VungleCallback callback);

		public abstract void ShowAd(VungleAdConfig config,VungleCallback callback);
	}
}
