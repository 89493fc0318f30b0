// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: an atlas of sprites loaded from Resources.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// A sprite collection. Any sprite name gives a blank sprite; the attach points of a sprite come
/// from the collection's placeholder description, "&lt;path&gt;.json" beside the atlas path under
/// Resources: { "Sprite": { "point": [x, y], ... }, ... }.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour, IResourceAsset
{
	private readonly Dictionary<string, tk2dSpriteDefinition> _definitions = new Dictionary<string, tk2dSpriteDefinition>();

	void IResourceAsset.OnLoaded(string path)
	{
		string json = Resources.ReadText(path, ".json");
		if (json == null)
			return;

		using (JsonDocument doc = JsonDocument.Parse(json))
		{
			foreach (JsonProperty sprite in doc.RootElement.EnumerateObject())
			{
				List<tk2dSpriteDefinition.AttachPoint> points = new List<tk2dSpriteDefinition.AttachPoint>();
				foreach (JsonProperty point in sprite.Value.EnumerateObject())
				{
					points.Add(new tk2dSpriteDefinition.AttachPoint {
						name = point.Name,
						position = new Vector3(point.Value[0].GetSingle(), point.Value[1].GetSingle(), 0f)
					});
				}
				_definitions[sprite.Name] = new tk2dSpriteDefinition { name = sprite.Name, attachPoints = points.ToArray() };
			}
		}
	}

	/// <summary>
	/// The definition of a sprite, made blank on first use when the description has none.
	/// </summary>
	internal tk2dSpriteDefinition GetSpriteDefinition(string name)
	{
		tk2dSpriteDefinition def;
		if (!_definitions.TryGetValue(name, out def))
		{
			def = new tk2dSpriteDefinition { name = name };
			_definitions[name] = def;
		}
		return def;
	}
}
