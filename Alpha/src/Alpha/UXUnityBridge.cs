/*
 * MonoBehaviour base for wrappers backed by an AndroidJavaObject. Awake runs the subclass setup.
 * Start writes the GameObject's name into the Java object's GameObjectName field, and OnDestroy
 * clears that field before the subclass teardown. Calls on the Java object are skipped while _ptr
 * is null.
 */
using System;
using UnityEngine;

namespace Alpha
{
	public abstract class UXUnityBridge : MonoBehaviour
	{
		protected AndroidJavaObject _ptr = null;
		protected abstract void OnCreateInstance();
		protected abstract void OnDestroyInstance();

		protected UXUnityBridge()
		{
		}

		protected virtual void Awake()
		{
			OnCreateInstance();
		}

		protected virtual void Start()
		{
			LinkUnityBridge();
		}

		protected virtual void OnDestroy()
		{
			UnlinkUnityBridge();
			OnDestroyInstance();
		}

		/// <summary>
		/// Link and unlink both check this, so a subclass can override it to decide when the Java
		/// field is touched.
		/// </summary>
		protected virtual bool IsNull
		{
			get
			{
				return _ptr == null;
			}
		}

		protected virtual void LinkUnityBridge()
		{
			if (!IsNull) _ptr.Set("GameObjectName", gameObject.name);
		}

		protected virtual void UnlinkUnityBridge()
		{
			if (!IsNull) _ptr.Set<String>("GameObjectName", null);
		}
	}
}
