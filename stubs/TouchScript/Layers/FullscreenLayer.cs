// Stand-in for TouchScript's FullscreenLayer: a layer that takes a touch anywhere on the screen.
namespace TouchScript.Layers
{
	/// <summary>
	/// Takes a touch anywhere on the screen for its object.
	/// </summary>
	public class FullscreenLayer : TouchLayer
	{
	}
}
