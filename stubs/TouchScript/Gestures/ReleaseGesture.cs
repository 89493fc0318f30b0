// Stand-in for TouchScript's ReleaseGesture: recognized when the touch is lifted.
using UnityEngine;

namespace TouchScript.Gestures
{
	/// <summary>
	/// Ends (is recognized) when the touch on the object is lifted.
	/// </summary>
	public class ReleaseGesture : Gesture
	{
		protected override void OnTouchEnded(Vector2 moved)
		{
			SetState(GestureState.Ended);
		}
	}
}
