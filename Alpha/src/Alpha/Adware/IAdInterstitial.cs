namespace Alpha.Adware
{
	/// <summary>
	/// Fullscreen ad network
	/// </summary>
	public interface IAdInterstitial
	{
		void ShowInterstitial(AdInterstitialCallback callback = null);
	}
}
