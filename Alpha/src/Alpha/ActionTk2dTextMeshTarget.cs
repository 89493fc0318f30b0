/*
 * Lets actions drive a tk2dTextMesh through the transform-based target. A constructor flag chooses
 * whether Scale goes to the transform through the base class or to the mesh's own scale field.
 * Color and Visible read and write the mesh color and renderer directly.
 */
using UnityEngine;

namespace Alpha
{
	public sealed class ActionTk2dTextMeshTarget : ActionTransformTarget 
	{
		private tk2dTextMesh _target;
		private bool _transformScale;
		
		/// <summary>
		/// textMesh must not be null, because its transform is read for the base constructor before
		/// the body runs.
		/// </summary>
		public ActionTk2dTextMeshTarget( tk2dTextMesh textMesh, bool transformScale = true, bool local = true ) : base( textMesh.transform, local ) 
		{
			_target 		= textMesh;
			_transformScale = transformScale;
		}
		
		public override Vector3 Scale 
		{
			get { return _transformScale ? base.Scale : _target.scale; }
			set {
				if ( _transformScale )
				{
					base.Scale = value;
				}
				else 
				{
					_target.scale = value;
				}
			}
		}
		
		public override Color Color 
		{
			get { return _target.color; }
			set { _target.color = value; }
		}
		
		public override bool Visible 
		{
			get { return _target.renderer.enabled; }
			set { _target.renderer.enabled = value; }
		}
	}

}
