// Stands in for ChartboostSDK's Chartboost: the SDK's object in the scene and its interstitials.
// The ad is a local placeholder, so caching always succeeds while the object lives, and a shown
// ad is displayed and then dismissed at once, since no one is there to tap it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		/// <summary>
		/// No one taps the placeholder ad, so this never fires.
		/// </summary>
		public static event Action<CBLocation> didClickInterstitial { add { } remove { } }
		public static event Action<CBLocation> didDismissInterstitial;

		static Chartboost _instance;
		static readonly HashSet<CBLocation> _cached = new HashSet<CBLocation>();

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this) _instance = null;
			_cached.Clear();
		}

		public static void cacheInterstitial(CBLocation location)
		{
			if (_instance == null)
			{
				if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.Internal);
				return;
			}

			_cached.Add(location);
			if (didCacheInterstitial != null) didCacheInterstitial(location);
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return _cached.Contains(location);
		}

		/// <summary>
		/// An ad that is not cached is loaded first. Showing uses up the cached ad.
		/// </summary>
		public static void showInterstitial(CBLocation location)
		{
			if (_instance == null)
			{
				if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.Internal);
				return;
			}

			_cached.Remove(location);
			Debug.Log("Chartboost: interstitial shown at " + location);
			if (didDisplayInterstitial != null) didDisplayInterstitial(location);
			if (didDismissInterstitial != null) didDismissInterstitial(location);
		}
	}
}
