// Stand-in for TouchScript's TouchPoint: one finger on the screen.
namespace TouchScript
{
	/// <summary>
	/// A touch, known by its id while it lasts.
	/// </summary>
	public class TouchPoint
	{
		private readonly int _id;

		internal TouchPoint(int id)
		{
			_id = id;
		}

		public int Id
		{
			get { return _id; }
		}
	}
}
