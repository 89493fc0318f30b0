using UnityEngine;

/// <summary>
/// Coloured right triangle. The right angle sits on the object's origin and the two legs run
/// from it.
/// </summary>
public class Triangle : MonoBehaviour
{
	private Mesh _mesh;

	void Awake()
	{
		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Sprites/Default"));
	}

	/// <summary>
	/// The vertex colour of the triangle. Build must run first.
	/// </summary>
	public Color Color
	{
		get { return _mesh.colors[0]; }
		set { _mesh.colors = new Color[] { value, value, value }; }
	}

	public void Build(Vector2 legA, Vector2 legB, Color color)
	{
		_mesh = new Mesh();
		_mesh.vertices = new Vector3[] { new Vector3(0, 0, 0), legA, legB };
		_mesh.colors = new Color[] { color, color, color };
		// Unity draws clockwise triangles, so the order follows the sign of the legs' cross
		// product: legs (-70, 0) and (0, -70) turn anticlockwise and are drawn as 0, 2, 1.
		_mesh.triangles = legA.x * legB.y - legA.y * legB.x > 0 ? new int[] { 0, 2, 1 } : new int[] { 0, 1, 2 };
		_mesh.RecalculateBounds();
		GetComponent<MeshFilter>().sharedMesh = _mesh;
	}
}
