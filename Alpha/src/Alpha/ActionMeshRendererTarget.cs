using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Runs actions on a mesh renderer such as a RectMesh. Color is the vertex colour of its
	/// mesh.
	/// </summary>
	public sealed class ActionMeshRendererTarget : ActionTransformTarget
	{
		private MeshRenderer _renderer;

		public ActionMeshRendererTarget(MeshRenderer renderer, bool local = false) :
			base(renderer.transform, local)
		{
			_renderer = renderer;
		}

		public override Color Color
		{
			// The first vertex stands for the mesh; the setter paints every vertex.
			get { return _renderer.GetComponent<MeshFilter>().sharedMesh.colors[0]; }
			set {
				Mesh mesh = _renderer.GetComponent<MeshFilter>().sharedMesh;
				Color[] colors = mesh.colors;
				for (int i = 0; i < colors.Length; ++i) {
					colors[i] = value;
				}
				mesh.colors = colors;
			}
		}
	}
}
