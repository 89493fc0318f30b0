using System;
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Moves to a position along a falling curve: x and z follow the progress, y follows the
	/// progress raised to power. With power 2 the path is a parabola, slow at first and then
	/// faster, like a thrown coin dropping.
	/// </summary>
	public class ActionPositionDropTo : ActionPositionTo
	{
		private float _power;

		public ActionPositionDropTo(Vector3 position, float duration, float power) :
			base(position, duration)
		{
			_power = power;
		}

		internal override void Update(float f)
		{
			_target.Position = new Vector3(
				_startValue.x + _delta.x * f,
				_startValue.y + _delta.y * (float)Math.Pow(f, _power),
				_startValue.z + _delta.z * f);
		}
	}
}
