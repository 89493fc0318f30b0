// Stand-in for TouchScript's Untouchable: marks an object that touches do not hit.
using UnityEngine;

namespace TouchScript.Hit
{
	/// <summary>
	/// A touch on this object reaches no gesture. DiscardTouch says whether the touch is dropped
	/// or goes on to what lies behind; the stand-in touches one object, so both drop it.
	/// </summary>
	public class Untouchable : MonoBehaviour
	{
		public bool DiscardTouch;
	}
}
