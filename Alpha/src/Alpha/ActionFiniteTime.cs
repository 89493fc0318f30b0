namespace Alpha
{
	/// <summary>
	/// An action that ends by itself. Duration is in seconds, 0 for an instant action.
	/// </summary>
	public abstract class ActionFiniteTime : Action
	{
		protected float _duration;

		public float Duration
		{
			get { return _duration; }
		}
	}
}
