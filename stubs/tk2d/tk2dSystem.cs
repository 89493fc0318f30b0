// Stand-in for 2D Toolkit's tk2dSystem: the global tk2d settings.
/// <summary>
/// Global settings. The platform names the asset variant to load; the blank assets of the
/// stand-in are the same on every platform.
/// </summary>
public static class tk2dSystem
{
	public static string CurrentPlatform { get; set; }
}
