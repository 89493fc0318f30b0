// Stands in for a finger on the screen: how the host touches an object through TouchScript.
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Hit;
using UnityEngine;

namespace TouchScript
{
	/// <summary>
	/// Touches an object as a hit on it would: its gestures and those of its ancestors get the
	/// touch, as TouchScript hands a hit on a child to the gestures of its parents. Nothing is
	/// touched while the TouchManager is disabled, nor an Untouchable object.
	/// </summary>
	public static class TouchSimulator
	{
		private static int _lastId;

		/// <summary>
		/// Puts a touch down on the object and lifts it in place: press, then release, then tap.
		/// False when the touch was ignored.
		/// </summary>
		public static bool Tap(GameObject target)
		{
			return Touch(target, new Vector2(0f, 0f));
		}

		/// <summary>
		/// Puts a touch down on the object and lifts it after a stroke of delta screen pixels:
		/// press, then release, then flick (no tap).
		/// </summary>
		public static bool Flick(GameObject target, Vector2 delta)
		{
			return Touch(target, delta);
		}

		private static bool Touch(GameObject target, Vector2 moved)
		{
			TouchManager manager = Object.FindObjectOfType(typeof(TouchManager)) as TouchManager;
			if ((manager != null && !manager.enabled) || target.GetComponent<Untouchable>() != null)
				return false;

			List<Gesture> gestures = new List<Gesture>();
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				foreach (Gesture g in t.GetComponents<Gesture>())
				{
					if (g.enabled && g.gameObject.activeInHierarchy)
						gestures.Add(g);
				}
			}

			TouchPoint touch = new TouchPoint(++_lastId);
			foreach (Gesture g in gestures)
				g.TouchBegan(touch);
			// Release gestures end before the others, so a tap comes after the release.
			foreach (Gesture g in gestures)
			{
				if (g is ReleaseGesture)
					g.TouchEnded(touch, moved);
			}
			foreach (Gesture g in gestures)
			{
				if (!(g is ReleaseGesture))
					g.TouchEnded(touch, moved);
			}
			return true;
		}
	}
}
