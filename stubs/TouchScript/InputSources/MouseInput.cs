// Stand-in for TouchScript's MouseInput: the mouse as an input source.
using UnityEngine;

namespace TouchScript.InputSources
{
	/// <summary>
	/// The mouse. The host's touches come through TouchSimulator instead.
	/// </summary>
	public class MouseInput : MonoBehaviour
	{
	}
}
