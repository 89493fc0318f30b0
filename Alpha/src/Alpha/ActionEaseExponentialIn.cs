using System;

namespace Alpha
{
	/// <summary>
	/// Starts slowly and speeds up, doubling its pace every tenth of the time.
	/// </summary>
	public class ActionEaseExponentialIn : ActionEase
	{
		public ActionEaseExponentialIn(ActionInterval action) :
			base(action)
		{
		}

		protected override float Ease(float f)
		{
			return f == 0 ? 0 : (float)Math.Pow(2, 10 * (f - 1));
		}
	}
}
