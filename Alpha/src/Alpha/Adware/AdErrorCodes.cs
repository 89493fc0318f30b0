/*
 * Ad call errors; AdHelper logs one when an interstitial fails.
 */
namespace Alpha.Adware
{
	public enum AdErrorCodes
	{
		None = 0,
		NotSupported,
		InvalidOperationDueCurrentState,
		LoadingFailed,
		Aborted
	}
}
