namespace Alpha
{
	/// <summary>
	/// How a video request ended. Only Done carries the watching details.
	/// </summary>
	public enum VungleCallbackState
	{
		Done,
		NotSupported,
		NotInited,
		AdUnavailable
	}
}
