using System;

namespace Alpha
{
	/// <summary>
	/// Winds up with growing swings before it moves to the end, like a spring let go. The period
	/// is the length of one swing as a share of the duration; a negative one swings the other way.
	/// </summary>
	public class ActionEaseElasticIn : ActionEase
	{
		private float _period;

		public ActionEaseElasticIn(ActionInterval action, float period = 0.3f) :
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
			f = f - 1;
			return -(float)(Math.Pow(2, 10 * f) * Math.Sin((f - s) * Math.PI * 2 / _period));
		}
	}
}
