/*
 * Called when an interstitial ends; AdHelper reads Succeed, IsOpen and ErrorCode.
 */
namespace Alpha.Adware
{
	public delegate void AdInterstitialCallback(object sender, AdInterstitialCallbackArgs e);
}
