// Stand-in for TouchScript's Gesture: the base of every gesture, reporting its state changes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures
{
	/// <summary>
	/// A gesture on its object. It gets the touches that hit the object or one of its children
	/// (see TouchSimulator) and raises StateChanged as it moves between states.
	/// </summary>
	public abstract class Gesture : MonoBehaviour
	{
		public enum GestureState
		{
			/// <summary>Waiting, or following a touch that may still become the gesture.</summary>
			Possible,
			/// <summary>Recognized.</summary>
			Ended
		}

		private readonly List<TouchPoint> _activeTouches = new List<TouchPoint>();

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		/// <summary>
		/// The touches on the gesture right now.
		/// </summary>
		public IList<TouchPoint> ActiveTouches
		{
			get { return _activeTouches.AsReadOnly(); }
		}

		internal void TouchBegan(TouchPoint touch)
		{
			_activeTouches.Add(touch);
			OnTouchBegan();
		}

		/// <summary>
		/// The touch is lifted after moving by the given screen pixels. A gesture switched off
		/// meanwhile only lets it go.
		/// </summary>
		internal void TouchEnded(TouchPoint touch, Vector2 moved)
		{
			if (enabled && gameObject.activeInHierarchy)
				OnTouchEnded(moved);
			_activeTouches.Remove(touch);
		}

		protected virtual void OnTouchBegan()
		{
		}

		protected virtual void OnTouchEnded(Vector2 moved)
		{
		}

		protected void SetState(GestureState state)
		{
			if (StateChanged != null)
				StateChanged(this, new GestureStateChangeEventArgs(state));
		}
	}
}
