namespace Alpha
{
	/// <summary>
	/// Reaches the end and bounces on it three times, each bounce smaller.
	/// </summary>
	public class ActionEaseBounceOut : ActionEase
	{
		public ActionEaseBounceOut(ActionInterval action) :
			base(action)
		{
		}

		protected override float Ease(float f)
		{
			// Four parabolas meeting at 1; the first covers the fall, the others the bounces.
			if (f < 1 / 2.75f) {
				return 7.5625f * f * f;
			}
			if (f < 2 / 2.75f) {
				f -= 1.5f / 2.75f;
				return 7.5625f * f * f + 0.75f;
			}
			if (f < 2.5f / 2.75f) {
				f -= 2.25f / 2.75f;
				return 7.5625f * f * f + 0.9375f;
			}
			f -= 2.625f / 2.75f;
			return 7.5625f * f * f + 0.984375f;
		}
	}
}
