// Stand-in for TouchScript's TouchManager: the component that switches touch input on and off.
using UnityEngine;

namespace TouchScript
{
	/// <summary>
	/// While this component is disabled, no gesture gets a touch.
	/// </summary>
	public class TouchManager : MonoBehaviour
	{
		public static ITouchManager Instance
		{
			get { return TouchManagerInstance.Instance; }
		}
	}
}
