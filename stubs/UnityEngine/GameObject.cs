// Stands in for UnityEngine.GameObject: a named object holding components, always with a Transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		// Set on prefabs and loaded resources: such objects are not part of the running scene.
		internal bool _isAsset;
		internal Func<GameObject> _factory;

		public int layer { get; set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			_isAsset = isAsset;
			Engine.Register(this);
			AddComponent(typeof(Transform));
		}

		public Transform transform
		{
			get { return (Transform)_components[0]; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf || _isAsset || _destroyed)
					return false;
				Transform parent = transform.parent;
				return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy)
				Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Awake (and OnEnable) run at once when the object is active; otherwise at its first
		/// activation.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			}
			Component c = Engine.Create(type, this);
			_components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (type.IsInstanceOfType(c) && !c._destroyed)
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			return _components.OfType<T>().Where(c => !c._destroyed).ToArray();
		}

		internal IEnumerable<GameObject> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform child in transform._children.ToArray())
			{
				foreach (GameObject go in child.gameObject.SelfAndDescendants())
					yield return go;
			}
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in SelfAndDescendants().Where(g => g.activeInHierarchy).ToList())
				received |= Engine.SendMessage(go, methodName, null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
		}

		/// <summary>
		/// Finds an active object by name; where several share it, the one made last.
		/// </summary>
		public static GameObject Find(string name)
		{
			// A name containing a slash is matched whole here, whereas the engine reads it as a
			// path down the hierarchy.
			return Engine.LiveObjects().LastOrDefault(go => go.activeInHierarchy && go.name == name);
		}
	}
}
