namespace Alpha.Adware
{
	/// <summary>
	/// State of an ad: None (not inited), Empty (nothing loaded), Pending (loading), Ready (loaded),
	/// Show (on screen)
	/// </summary>
	public enum AdAsyncState
	{
		None,
		Empty,
		Pending,
		Ready,
		Show
	}
}
