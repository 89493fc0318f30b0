using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Lets actions run on a plain Transform. In local mode position and rotation are the local
	/// ones, otherwise the world ones; scale is always the local scale. A transform has no colour,
	/// so Color is only stored, as KGUI does.
	/// </summary>
	public class ActionTransformTarget : IActionTarget
	{
		private Transform _transform;
		private bool _local;
		private Color _color = Color.white;

		public ActionTransformTarget(Transform transform, bool local = false)
		{
			_transform = transform;
			_local = local;
		}

		/// <summary>
		/// The ActionManager drops this target's actions once the transform is destroyed.
		/// </summary>
		internal Transform Transform
		{
			get { return _transform; }
		}

		public virtual Vector3 Position
		{
			get { return _local ? _transform.localPosition : _transform.position; }
			set {
				if (_local) {
					_transform.localPosition = value;
				} else {
					_transform.position = value;
				}
			}
		}

		public virtual Vector3 Rotation
		{
			get { return _local ? _transform.localRotation.eulerAngles : _transform.rotation.eulerAngles; }
			set {
				if (_local) {
					_transform.localRotation = Quaternion.Euler(value);
				} else {
					_transform.rotation = Quaternion.Euler(value);
				}
			}
		}

		public virtual Vector3 Scale
		{
			get { return _transform.localScale; }
			set { _transform.localScale = value; }
		}

		public virtual Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		public virtual bool Visible
		{
			get { return _transform.gameObject.activeSelf; }
			set { _transform.gameObject.SetActive(value); }
		}

		public void RunAction(Action action)
		{
			// While the scene shuts down, actions are dropped as KGUI drops them.
			if (SceneController.IsShuttingDown) {
				return;
			}

			SceneController.Instance.ActionManager.AddAction(this, action);
		}

		public void StopAction(int tag)
		{
			if (!SceneController.IsShuttingDown) {
				SceneController.Instance.ActionManager.RemoveAction(this, tag);
			}
		}

		public void StopAllActions()
		{
			if (!SceneController.IsShuttingDown) {
				SceneController.Instance.ActionManager.RemoveTarget(this);
			}
		}
	}
}
