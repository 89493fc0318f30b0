/*
 * Base class for pooled dialogs: showing one re-enables touch, and closing one cleans the
 * DialogsPool, destroys this object and asks the pool to show the next dialog. A blur effect is
 * dropped after a delay only when the pool holds at most one dialog.
 */
using System.Collections;
using UnityEngine;

using Alpha;

public class Dialog : UnityObject {
	public bool Visible {
		get {return gameObject.activeInHierarchy;}
		set {gameObject.SetActive(value);}
	}

	public virtual void AnimateIn()
	{
		SceneController.Instance.TouchEnabled = true;
	}

	protected virtual void AnimateOut()
	{
		SceneController.Instance.DialogsPool.Clean ();
		Destroy(gameObject);
		SceneController.Instance.DialogsPool.ShowNext ();
	}

	public virtual void DropBlur(float delay)
	{
		if(Alpha.SceneController.Instance.DialogsPool.Length <= 1)
		{
			StartCoroutine (CDropBlur (delay));
		}
	}

	private IEnumerator CDropBlur(float delay)
	{
		yield return new WaitForSeconds (delay);
		Effects.DropBlur ();
	}
}
