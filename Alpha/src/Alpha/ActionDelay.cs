namespace Alpha
{
	/// <summary>
	/// Does nothing for its duration; used to wait inside a sequence.
	/// </summary>
	public class ActionDelay : ActionInterval
	{
		public ActionDelay(float duration) :
			base(duration)
		{
		}

		internal override void Update(float f)
		{
		}
	}
}
