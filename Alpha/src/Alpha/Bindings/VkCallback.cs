namespace Alpha.Bindings
{
	/// <summary>
	/// Result of a vk request
	/// </summary>
	public delegate void VkCallback(VkCallbackArgs args);
}
