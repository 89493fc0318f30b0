using System;

namespace Alpha
{
	/// <summary>
	/// Follows half a cosine wave: slow at both ends, fastest in the middle.
	/// </summary>
	public class ActionEaseSinInOut : ActionEase
	{
		public ActionEaseSinInOut(ActionInterval action) :
			base(action)
		{
		}

		protected override float Ease(float f)
		{
			return -0.5f * ((float)Math.Cos(Math.PI * f) - 1);
		}
	}
}
