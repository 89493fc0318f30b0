using UnityEngine;

public class UnityObject : MonoBehaviour
{
	private Transform _transform;
	
	public new Transform transform
	{
		get
		{
			// The cast forces Unity's overloaded equality, so a destroyed Transform counts as null
			// and is fetched again.
			if ((UnityEngine.Object)_transform == (UnityEngine.Object)null)
				_transform = base.transform;
			return this._transform;
		}
	}
}
