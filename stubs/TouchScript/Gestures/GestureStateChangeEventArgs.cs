// Stand-in for TouchScript's GestureStateChangeEventArgs: the arguments of Gesture.StateChanged.
using System;

namespace TouchScript.Gestures
{
	/// <summary>
	/// The state a gesture has moved to.
	/// </summary>
	public class GestureStateChangeEventArgs : EventArgs
	{
		private readonly Gesture.GestureState _state;

		public GestureStateChangeEventArgs(Gesture.GestureState state)
		{
			_state = state;
		}

		public Gesture.GestureState State
		{
			get { return _state; }
		}
	}
}
