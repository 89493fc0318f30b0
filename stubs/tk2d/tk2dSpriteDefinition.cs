// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a collection.
using UnityEngine;

/// <summary>
/// A sprite of a collection: its name and its attach points.
/// </summary>
public class tk2dSpriteDefinition
{
	/// <summary>
	/// A named point on the sprite, in pixels from the sprite's origin.
	/// </summary>
	public class AttachPoint
	{
		public string name;
		public Vector3 position;
	}

	public string name;
	public AttachPoint[] attachPoints = new AttachPoint[0];
}
