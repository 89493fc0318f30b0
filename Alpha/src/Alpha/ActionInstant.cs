namespace Alpha
{
	/// <summary>
	/// Takes no time: the first step applies it once and it is done.
	/// </summary>
	public abstract class ActionInstant : ActionFiniteTime
	{
		private bool _done;

		public override bool isDone
		{
			get { return _done; }
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			_done = false;
		}

		internal override void Step(float dt)
		{
			Update(1);
			_done = true;
		}
	}
}
