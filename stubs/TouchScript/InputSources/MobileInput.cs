// Stand-in for TouchScript's MobileInput: the touch screen as an input source.
using UnityEngine;

namespace TouchScript.InputSources
{
	/// <summary>
	/// The touch screen. The host's touches come through TouchSimulator instead.
	/// </summary>
	public class MobileInput : MonoBehaviour
	{
	}
}
