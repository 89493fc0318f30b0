/*
 * Base MonoBehaviour with an active flag and empty virtual hooks for init, quit, becoming active
 * and resigning active; subclasses override only the hooks they need.
 */
using UnityEngine;

public class AppDelegateBase : MonoBehaviour
{
	/// <summary>
	/// Starts true; only code inside this assembly can change it.
	/// </summary>
	private bool _isActive = true;

	public AppDelegateBase()
	{
	}

	public bool IsActive
    {
		get { return _isActive; }
		internal set { _isActive = value; }
    }

	protected internal virtual void ApplicationInit() { }
	protected internal virtual void ApplicationQuit() { }
	protected internal virtual void ApplicationBecomeActive() { }
	protected internal virtual void ApplicationResignActive() { }
}
