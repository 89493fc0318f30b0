// Stand-in for TouchScript's TapGesture: a touch put down and lifted in place.
using UnityEngine;

namespace TouchScript.Gestures
{
	/// <summary>
	/// Possible while the touch is down; ends (is recognized) when it is lifted without moving.
	/// A touch that moved fails it, which the game does not watch.
	/// </summary>
	public class TapGesture : Gesture
	{
		protected override void OnTouchBegan()
		{
			SetState(GestureState.Possible);
		}

		protected override void OnTouchEnded(Vector2 moved)
		{
			if (moved.x == 0f && moved.y == 0f)
				SetState(GestureState.Ended);
		}
	}
}
