namespace Alpha
{
	/// <summary>
	/// Pulls back first and then moves on. The overshoot sets how far back: the default 1.70158
	/// dips about 10% below the start.
	/// </summary>
	public class ActionEaseBackIn : ActionEase
	{
		private float _overshoot;

		public ActionEaseBackIn(ActionInterval action, float overshoot = 1.70158f) :
			base(action)
		{
			_overshoot = overshoot;
		}

		protected override float Ease(float f)
		{
			return f * f * ((_overshoot + 1) * f - _overshoot);
		}
	}
}
