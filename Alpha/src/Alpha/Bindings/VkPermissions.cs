using System;

namespace Alpha.Bindings
{
	/// <summary>
	/// Access rights asked on vk login, as bits of the VK API rights mask
	/// </summary>
	[Flags]
	public enum VkPermissions
	{
		Photos = 4,
		Wall = 8192
	}
}
