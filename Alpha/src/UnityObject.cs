using UnityEngine;

public class UnityObject : MonoBehaviour
{
	private Transform _transform;
	
	public new Transform transform
	{
		get
		{
			// Unity's overloaded equality makes a destroyed Transform count as null, so it is
			// fetched again.
			if (_transform == null)
				_transform = base.transform;
			return this._transform;
		}
	}
}
