using UnityEngine;

namespace Alpha
{
	public class ActionPositionTo : ActionPositionBy
	{
		protected Vector3 _endValue;

		public ActionPositionTo(Vector3 position, float duration) :
			base(position, duration)
		{
			_endValue = position;
		}

		public ActionPositionTo(float x, float y, float z, float duration) :
			base(x, y, z, duration)
		{
			_endValue = new Vector3(x, y, z);
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			// The delta is recomputed from the current position on each Start.
			_delta = _endValue - _startValue;
		}
	}
}
