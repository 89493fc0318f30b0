// Stand-in for 2D Toolkit's tk2dRuntime.TileMap namespace, which the game imports but does not use.
namespace tk2dRuntime.TileMap
{
	/// <summary>
	/// Keeps the namespace in the assembly; the tile maps themselves are not used.
	/// </summary>
	internal static class TileMapNamespace
	{
	}
}
