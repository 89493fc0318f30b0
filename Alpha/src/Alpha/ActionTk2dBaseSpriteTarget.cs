/*
 * Lets a tk2dBaseSprite serve as an action target. Scale goes to the sprite's own scale, or to the
 * transform when transformScale is set. Color and visibility map to the sprite's color and its
 * renderer's enabled flag.
 */
namespace Alpha
{
	public sealed class ActionTk2dBaseSpriteTarget : ActionTransformTarget
	{
		private tk2dBaseSprite _target;
		private bool _transformScale;

		public ActionTk2dBaseSpriteTarget(tk2dBaseSprite sprite, bool transformScale = false, bool local = true) :
			base(sprite.transform, local)
		{
			_target = sprite;
			_transformScale = transformScale;
		}

		public override UnityEngine.Vector3 Scale
		{
			get
			{
				return _transformScale ? base.Scale : _target.scale;
			}
			set
			{
				if (_transformScale) {
					base.Scale = value;
				} else {
					_target.scale = value;
				}
			}
		}

		public override UnityEngine.Color Color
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
