// Stand-in for TouchScript's FlickGesture: a quick stroke across the screen.
using UnityEngine;

namespace TouchScript.Gestures
{
	/// <summary>
	/// Possible while the touch is down; ends (is recognized) when a touch that moved is lifted,
	/// with ScreenFlickVector the stroke in screen pixels.
	/// </summary>
	public class FlickGesture : Gesture
	{
		private Vector2 _screenFlickVector;

		public Vector2 ScreenFlickVector
		{
			get { return _screenFlickVector; }
		}

		protected override void OnTouchBegan()
		{
			SetState(GestureState.Possible);
		}

		protected override void OnTouchEnded(Vector2 moved)
		{
			if (moved.x == 0f && moved.y == 0f)
				return;
			_screenFlickVector = moved;
			SetState(GestureState.Ended);
		}
	}
}
