using UnityEngine;

namespace Alpha
{
	public class ActionRotateBy : ActionInterval
	{
		protected Vector3 _startValue;
		protected Vector3 _delta;

		/// <summary>
		/// The angles are Euler angles in degrees and may exceed a full turn.
		/// </summary>
		public ActionRotateBy(Vector3 angle, float duration) :
			base(duration)
		{
			_delta = angle;
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			_startValue = _target.Rotation;
		}

		internal override void Update(float f)
		{
			_target.Rotation = _startValue + _delta * f;
		}
	}
}
