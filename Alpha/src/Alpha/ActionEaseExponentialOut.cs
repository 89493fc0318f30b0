using System;

namespace Alpha
{
	/// <summary>
	/// Starts fast and slows down, the mirror of ActionEaseExponentialIn.
	/// </summary>
	public class ActionEaseExponentialOut : ActionEase
	{
		public ActionEaseExponentialOut(ActionInterval action) :
			base(action)
		{
		}

		protected override float Ease(float f)
		{
			return f == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * f);
		}
	}
}
