namespace Alpha
{
	/// <summary>
	/// The space a screenshot rectangle is given in: screen pixels, or world units that
	/// TakeScreenshot converts through the camera.
	/// </summary>
	public enum ViewType
	{
		Screen,
		World
	}
}
