namespace Alpha
{
	/// <summary>
	/// Root of the action framework. The ActionManager starts an action on its target, steps it
	/// every frame with the frame time and drops it once isDone reports true.
	/// </summary>
	public abstract class Action
	{
		protected IActionTarget _target;
		private int _tag;

		/// <summary>
		/// Lets a target stop a group of actions by number, see IActionTarget.StopAction(int).
		/// </summary>
		public int Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public abstract bool isDone
		{
			get;
		}

		internal virtual void Start(IActionTarget target)
		{
			_target = target;
		}

		/// <summary>
		/// The target is kept, so an action stopped from inside its own callback can still finish
		/// the step it is in.
		/// </summary>
		internal virtual void Stop()
		{
		}

		/// <summary>
		/// Advances the action by dt seconds.
		/// </summary>
		internal abstract void Step(float dt);

		/// <summary>
		/// Applies the action at progress f, 0 at the start and 1 at the end.
		/// </summary>
		internal abstract void Update(float f);
	}
}
