namespace Alpha
{
	/// <summary>
	/// Base of the eases: runs the wrapped interval over the same duration and reshapes its
	/// progress with Ease. Every curve keeps the ends, 0 gives 0 and 1 gives 1; in between the
	/// back and elastic curves may leave the 0..1 range.
	/// </summary>
	public abstract class ActionEase : ActionInterval
	{
		protected ActionInterval _inner;

		protected ActionEase(ActionInterval action) :
			base(action.Duration)
		{
			_inner = action;
		}

		internal override void Start(IActionTarget target)
		{
			base.Start(target);
			_inner.Start(target);
		}

		internal override void Stop()
		{
			_inner.Stop();
			base.Stop();
		}

		internal override void Update(float f)
		{
			_inner.Update(Ease(f));
		}

		protected abstract float Ease(float f);
	}
}
