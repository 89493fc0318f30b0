// Stand-in for 2D Toolkit's tk2dCamera: the 2D camera and its native resolution.
using UnityEngine;

/// <summary>
/// The 2D camera: the resolution the game is laid out for and the screen area it shows, with
/// the origin at the lower-left corner.
/// </summary>
public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 1136;
	public int nativeResolutionHeight = 640;

	private tk2dCameraSettings _cameraSettings = new tk2dCameraSettings();

	public tk2dCameraSettings CameraSettings
	{
		get { return _cameraSettings; }
	}

	/// <summary>
	/// The screen in world units, relative to the camera's position.
	/// </summary>
	public Rect ScreenExtents
	{
		get
		{
			float ppm = _cameraSettings.orthographicPixelsPerMeter;
			return new Rect(0f, 0f, Screen.width / ppm, Screen.height / ppm);
		}
	}
}
