// Stand-in for 2D Toolkit's tk2dSpriteAttachPoint: children placed on a sprite's attach points.
using UnityEngine;

/// <summary>
/// Gives the sprite on this object one child per attach point of its current sprite, named after
/// the point and placed on it. The children stay when the component is disabled.
/// </summary>
public class tk2dSpriteAttachPoint : MonoBehaviour
{
	void Awake()
	{
		Build();
	}

	/// <summary>
	/// Creates the missing children and moves every child onto its point.
	/// </summary>
	internal void Build()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		tk2dSpriteDefinition def = sprite == null ? null : sprite.GetCurrentSpriteDef();
		if (def == null)
			return;

		foreach (tk2dSpriteDefinition.AttachPoint p in def.attachPoints)
		{
			Transform child = transform.FindChild(p.name);
			if (child == null)
			{
				child = new GameObject(p.name).transform;
				child.parent = transform;
			}
			child.localPosition = new Vector3(p.position.x * sprite.scale.x, p.position.y * sprite.scale.y, p.position.z);
		}
	}
}
