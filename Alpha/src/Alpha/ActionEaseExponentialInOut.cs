using System;

namespace Alpha
{
	/// <summary>
	/// Exponential in for the first half and exponential out for the second.
	/// </summary>
	public class ActionEaseExponentialInOut : ActionEase
	{
		public ActionEaseExponentialInOut(ActionInterval action) :
			base(action)
		{
		}

		protected override float Ease(float f)
		{
			if (f == 0 || f == 1) {
				return f;
			}

			if (f < 0.5f) {
				return 0.5f * (float)Math.Pow(2, 10 * (f * 2 - 1));
			}
			return 0.5f * (2 - (float)Math.Pow(2, -10 * (f * 2 - 1)));
		}
	}
}
