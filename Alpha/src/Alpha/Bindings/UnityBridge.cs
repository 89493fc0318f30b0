/*
 * MonoBehaviour base that ties a component to an unmanaged object. Awake asks the subclass to
 * create that object and keeps the pointer. OnDestroy hands any non-zero pointer back to the
 * subclass for release.
 */
using UnityEngine;
using System;

namespace Alpha.Bindings
{
	public abstract class UnityBridge : MonoBehaviour
	{
		protected IntPtr _ptr = IntPtr.Zero;
		
		protected abstract IntPtr CreateUnmanagedObject();
		
		protected abstract void DestroyUnmanagedInstance(IntPtr ptr);

		protected UnityBridge()
		{
		}

		protected virtual void Awake()
		{
			_ptr = CreateUnmanagedObject();
			LinkUnityBridge();
		}

		protected virtual void OnDestroy()
		{
			if (_ptr != IntPtr.Zero)
			{
				DestroyUnmanagedInstance(_ptr);
			}
			// Zeroing after release means a second OnDestroy call does not release the same
			// pointer twice.
			_ptr = IntPtr.Zero;
		}

		protected IntPtr UnmanagedObject
		{
			get
			{
				return _ptr;
			}
		}

		public void LinkUnityBridge()
		{
		}
	}
}
