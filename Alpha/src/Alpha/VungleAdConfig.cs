/*
 * Ad settings type that adds nothing to the Android settings class it inherits.
 */
namespace Alpha
{
	public class VungleAdConfig : VungleAdConfig_Android
	{
		public VungleAdConfig()
		{
		}
	}
}
