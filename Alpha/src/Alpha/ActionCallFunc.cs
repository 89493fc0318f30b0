namespace Alpha
{
	public delegate void ActionCallbackDelegate(IActionTarget target);

	/// <summary>
	/// Calls a function with the target. Every Update calls it, whatever the progress, so a
	/// sequence calls it when it reaches or passes this action.
	/// </summary>
	public class ActionCallFunc : ActionInstant
	{
		private ActionCallbackDelegate _callback;

		public ActionCallFunc(ActionCallbackDelegate callback)
		{
			_callback = callback;
		}

		internal override void Update(float f)
		{
			_callback(_target);
		}
	}
}
