// Stand-in for TouchScript's PressGesture: recognized as soon as a touch comes down.
namespace TouchScript.Gestures
{
	/// <summary>
	/// Ends (is recognized) when a touch comes down on the object.
	/// </summary>
	public class PressGesture : Gesture
	{
		protected override void OnTouchBegan()
		{
			SetState(GestureState.Ended);
		}
	}
}
