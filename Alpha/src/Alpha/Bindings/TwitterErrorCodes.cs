namespace Alpha.Bindings
{
	/// <summary>
	/// Error codes of the twitter bridge. None means success.
	/// </summary>
	public enum TwitterErrorCodes
	{
		None = 0,
		NotInited,
		NotSupported,
		AlreadyBusy,
		NotAuthorized,
		Unknown
	}
}
