// Stand-in for 2D Toolkit's tk2dCameraSettings: the projection settings of a tk2dCamera.
/// <summary>
/// Projection settings. One pixel is one world unit, as the engine's camera maps them.
/// </summary>
public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 1f;
}
