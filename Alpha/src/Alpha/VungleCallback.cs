/*
 * Receives how a video request ended; AdHelper.ShowVungleAd hands it to Vungle.
 */
namespace Alpha
{
	public delegate void VungleCallback(VungleCallbackResult result);
}
