namespace Alpha.Adware
{
	/// <summary>
	/// Fullscreen ad network
	/// </summary>
	public interface IAdInterstitial
	{
		AdAsyncState AsyncState { get; }

		void LoadInterstitial(AdInterstitialCallback callback = null);

		void ShowInterstitial(AdInterstitialCallback callback = null);
	}
}
