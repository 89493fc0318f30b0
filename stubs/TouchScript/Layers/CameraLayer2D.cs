// Stand-in for TouchScript's CameraLayer2D: the 2D colliders seen by a camera.
namespace TouchScript.Layers
{
	/// <summary>
	/// The 2D colliders a camera sees.
	/// </summary>
	public class CameraLayer2D : TouchLayer
	{
	}
}
