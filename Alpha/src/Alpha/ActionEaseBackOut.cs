namespace Alpha
{
	/// <summary>
	/// Moves past the end and comes back, the mirror of ActionEaseBackIn.
	/// </summary>
	public class ActionEaseBackOut : ActionEase
	{
		private float _overshoot;

		public ActionEaseBackOut(ActionInterval action, float overshoot = 1.70158f) :
			base(action)
		{
			_overshoot = overshoot;
		}

		protected override float Ease(float f)
		{
			f = f - 1;
			return f * f * ((_overshoot + 1) * f + _overshoot) + 1;
		}
	}
}
