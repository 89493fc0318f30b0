namespace Alpha.Bindings
{
	/// <summary>
	/// Result of a twitter request
	/// </summary>
	public delegate void TwitterCallback(TwitterCallbackArgs args);
}
