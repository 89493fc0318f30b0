// Stand-in for 2D Toolkit's tk2dBaseSprite: the common part of every sprite kind. Nothing is drawn.
using UnityEngine;

/// <summary>
/// A sprite taken by name from a sprite collection. Every sprite of the stand-in is blank and
/// BLANK_SIZE pixels square; one pixel is one world unit.
/// </summary>
public abstract class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor
	{
		LowerLeft,
		MiddleCenter,
		UpperLeft
	}

	protected const float BLANK_SIZE = 64f;

	private tk2dSpriteCollectionData _collection;
	private string _spriteName;
	private Color _color = Color.white;
	private Vector3 _scale = new Vector3(1f, 1f, 1f);

	protected virtual void Awake()
	{
		// tk2d draws through a mesh, so the object needs a renderer and a filter.
		if (GetComponent<MeshFilter>() == null)
			gameObject.AddComponent<MeshFilter>();
		if (GetComponent<MeshRenderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		_collection = newCollection;
		_spriteName = spriteName;
		ForceBuild();
		return true;
	}

	/// <summary>
	/// The definition of the current sprite (its name and attach points), shared by every sprite
	/// of the collection that shows it.
	/// </summary>
	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		return _collection == null ? null : _collection.GetSpriteDefinition(_spriteName);
	}

	/// <summary>
	/// Lays the attach points out again; there is no mesh to rebuild.
	/// </summary>
	public void ForceBuild()
	{
		tk2dSpriteAttachPoint attachPoint = GetComponent<tk2dSpriteAttachPoint>();
		if (attachPoint != null)
			attachPoint.Build();
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>
	/// The sprite's own scale, apart from the transform's. A negative axis is a flip.
	/// </summary>
	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			_scale = value;
			ForceBuild();
		}
	}

	public bool FlipX
	{
		get { return _scale.x < 0f; }
		set { scale = new Vector3(value ? -System.Math.Abs(_scale.x) : System.Math.Abs(_scale.x), _scale.y, _scale.z); }
	}

	public bool FlipY
	{
		get { return _scale.y < 0f; }
		set { scale = new Vector3(_scale.x, value ? -System.Math.Abs(_scale.y) : System.Math.Abs(_scale.y), _scale.z); }
	}

	public int SortingOrder
	{
		get { return renderer.sortingOrder; }
		set { renderer.sortingOrder = value; }
	}

	/// <summary>
	/// Local bounds of the sprite, scaled by its own scale but not by the transform.
	/// </summary>
	public Bounds GetBounds()
	{
		Rect rc = LocalRect();
		return new Bounds(new Vector3((rc.x + rc.width * 0.5f) * _scale.x, (rc.y + rc.height * 0.5f) * _scale.y, 0f),
			new Vector3(System.Math.Abs(rc.width * _scale.x), System.Math.Abs(rc.height * _scale.y), 0f));
	}

	/// <summary>
	/// The unscaled rectangle the sprite covers around its origin. A plain sprite is centred.
	/// </summary>
	protected virtual Rect LocalRect()
	{
		return new Rect(BLANK_SIZE * -0.5f, BLANK_SIZE * -0.5f, BLANK_SIZE, BLANK_SIZE);
	}

	/// <summary>
	/// Lower-left corner of a w x h box placed on its anchor, for an anchor named as TextAnchor or
	/// Anchor names them ("UpperLeft", "MiddleCenter", ...).
	/// </summary>
	internal static Vector2 AnchoredCorner(string anchor, float w, float h)
	{
		float x = anchor.EndsWith("Left") ? 0f : anchor.EndsWith("Right") ? -w : w * -0.5f;
		float y = anchor.StartsWith("Lower") ? 0f : anchor.StartsWith("Upper") ? -h : h * -0.5f;
		return new Vector2(x, y);
	}
}
