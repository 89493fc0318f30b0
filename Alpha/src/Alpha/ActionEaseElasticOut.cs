using System;

namespace Alpha
{
	/// <summary>
	/// Overshoots the end and settles on it with shrinking swings, the mirror of
	/// ActionEaseElasticIn.
	/// </summary>
	public class ActionEaseElasticOut : ActionEase
	{
		private float _period;

		public ActionEaseElasticOut(ActionInterval action, float period = 0.3f) :
			base(action)
		{
			_period = period;
		}

		protected override float Ease(float f)
		{
			if (f == 0 || f == 1) {
				return f;
			}

			float s = _period / 4;
			return (float)(Math.Pow(2, -10 * f) * Math.Sin((f - s) * Math.PI * 2 / _period)) + 1;
		}
	}
}
