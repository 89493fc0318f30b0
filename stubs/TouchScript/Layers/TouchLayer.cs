// Stand-in for TouchScript's TouchLayer: a layer touches are tested against.
using UnityEngine;

namespace TouchScript.Layers
{
	/// <summary>
	/// A layer; it leaves the manager's list when it is destroyed.
	/// </summary>
	public abstract class TouchLayer : MonoBehaviour
	{
		void OnDestroy()
		{
			TouchManagerInstance.Instance.RemoveLayer(this);
		}
	}
}
