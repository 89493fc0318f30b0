/*
 * Extends interstitial callback data with the Chartboost location the event belongs to; success
 * follows the error code.
 */
using ChartboostSDK;
using Alpha.Adware;

namespace Alpha.Bindings
{
	public class AdChartboostInterstitialCallbackArgs : AdInterstitialCallbackArgs
	{
		public CBLocation Location;

		public AdChartboostInterstitialCallbackArgs(CBLocation location, AdErrorCodes err) : base(err)
		{
			Location = location;
		}

	}
}
