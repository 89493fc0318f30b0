namespace Alpha
{
	/// <summary>
	/// Options of one video ad, as VungleAdConfig_Android and VungleAdConfig_NA hold them.
	/// </summary>
	public interface IVungleAdConfig
	{
	}
}
