/*
 * Event data for interstitial ad callbacks: Succeed stays true unless built with an error code
 * other than None.
 */
using System;

namespace Alpha.Adware
{
	public class AdInterstitialCallbackArgs : EventArgs
	{
		public bool IsOpen;
		public AdErrorCodes ErrorCode;
		public bool Succeed = true;

		public AdInterstitialCallbackArgs() {
		}
		
		public AdInterstitialCallbackArgs(AdErrorCodes err)
		{
			Succeed = (err == AdErrorCodes.None);
			ErrorCode = err;
		}
	}
}
