using UnityEngine;
using Alpha;

/// <summary>
/// Coloured rectangle drawn by a quad mesh centred on the object. The mesh exists only after
/// Build, so Color and Size need Build first; SortingOrder works at any time.
/// </summary>
public class RectMesh : MonoBehaviour
{
	private Mesh _mesh;
	private Vector3 _size;

	void Awake()
	{
		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Sprites/Default"));
	}

	/// <summary>
	/// Gets or sets the rendered sorting order.
	/// </summary>
	public virtual int SortingOrder
	{
		get { return renderer.sortingOrder; }
		set { renderer.sortingOrder = value; }
	}

	/// <summary>
	/// The vertex colour of the rectangle.
	/// </summary>
	public Color Color
	{
		get { return _mesh.colors[0]; }
		set { RuntimeTools.UpdateQuadMesh(_mesh, value); }
	}

	/// <summary>
	/// Width and height; the rectangle stays centred when they change.
	/// </summary>
	public Vector3 Size
	{
		get { return _size; }
		set
		{
			_size = value;
			RuntimeTools.UpdateQuadMesh(_mesh, value, new Vector2(0.5f, 0.5f));
		}
	}

	public void Build(Vector3 size, Color color)
	{
		_size = size;
		_mesh = RuntimeTools.CreateQuadMesh(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y, color);
		GetComponent<MeshFilter>().sharedMesh = _mesh;
	}

	/// <summary>
	/// Draws the material over the rectangle, with a white vertex colour.
	/// </summary>
	public void Build(Material material, Vector3 size)
	{
		Build(size, Color.white);
		renderer.material = material;
	}
}
