using UnityEngine;

namespace Alpha
{
	public class ActionPositionBy : ActionInterval
	{
		protected Vector3 _startValue;
		protected Vector3 _delta;

		public ActionPositionBy(Vector3 delta, float duration) :
			base(duration)
		{
			_delta = delta;
		}

		public ActionPositionBy(float dx, float dy, float dz, float duration) :
			base(duration)
		{
			_delta = new Vector3(dx, dy, dz);
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			_startValue = _target.Position;
		}

		internal override void Update(float f)
		{
			// The delta is added to the position read at Start, in the target's own space.
			_target.Position = _startValue + _delta * f;
		}
	}
}
