// Stands in for ChartboostSDK's CBImpressionError: why an ad could not be loaded.
namespace ChartboostSDK
{
	public enum CBImpressionError
	{
		/// <summary>
		/// The SDK's object is not in the scene.
		/// </summary>
		Internal
	}
}
