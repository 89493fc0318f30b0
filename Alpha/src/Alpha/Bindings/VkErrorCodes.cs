namespace Alpha.Bindings
{
	/// <summary>
	/// Error codes of the vk bridge. Positive values are the codes of the VK API errors, which the
	/// bridge passes through as they come; NotSupported is the bridge's own.
	/// </summary>
	public enum VkErrorCodes
	{
		NotSupported = -1,
		None = 0,
		Unknown = 1,
		AccessDenied = 15
	}
}
