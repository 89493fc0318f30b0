// Stands in for the engine's player loop: it keeps the live objects, sends the script messages in
// the engine's order, steps coroutines and carries out Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Object> _toDestroy = new List<Object>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

		[ThreadStatic] internal static GameObject PendingOwner;

		internal static float Time;
		internal static int FrameCount;
		internal static bool InEndOfFrame;

		internal static void Register(GameObject go)
		{
			if (!go._isAsset)
				_objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			// A destroyed object has already left the list.
			return _objects.ToList();
		}

		internal static Component Create(Type type, GameObject owner)
		{
			GameObject previous = PendingOwner;
			PendingOwner = owner;
			try
			{
				return (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
			finally
			{
				PendingOwner = previous;
			}
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.activeInHierarchy)
				Wake(c);
		}

		static void Wake(Component c)
		{
			if (c._awoken || c._destroyed)
				return;
			c._awoken = true;
			Call(c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c._destroyed && c.gameObject.activeInHierarchy)
				Call(c, "OnEnable");
		}

		/// <summary>
		/// Only OnEnable is sent when an object becomes active. No OnDisable is sent here on
		/// deactivation or on destroy, whereas the engine sends OnDisable to each enabled Behaviour
		/// that goes inactive or is destroyed.
		/// </summary>
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (GameObject g in go.SelfAndDescendants().ToList())
			{
				if (nowActive && !g.activeInHierarchy)
					continue;
				foreach (Component c in g._components.ToList())
				{
					if (nowActive)
					{
						if (!c._awoken)
							Wake(c);
						else if (c is Behaviour b && b.enabled)
							Call(c, "OnEnable");
					}
					else if (c is MonoBehaviour m)
					{
						// Deactivating an object stops its coroutines, as in the engine.
						StopCoroutines(m, r => true);
					}
				}
			}
		}

		/// <summary>
		/// The most derived method of that name taking no argument, or one when an argument is sent.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, bool withArg = false)
		{
			MethodInfo m;
			if (_methods.TryGetValue((type, name + withArg), out m))
				return m;
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= (withArg ? 1 : 0))
					.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null)
					break;
			}
			_methods[(type, name + withArg)] = m;
			return m;
		}

		/// <summary>
		/// Calls a script message by name; returns false when the component has no such method. As
		/// in the engine, an exception in a script is logged and the frame goes on.
		/// </summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name, arg != null);
			if (m == null)
				return false;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator routine && c is MonoBehaviour mb)
					StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		internal static bool SendMessage(GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (Component c in go._components.ToList())
			{
				if (c is MonoBehaviour && !c._destroyed)
					received |= Call(c, name, arg);
			}
			return received;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go._components.ToList())
				{
					if (type.IsInstanceOfType(c) && !c._destroyed)
						yield return c;
				}
			}
		}

		#region Instantiate

		/// <summary>
		/// Copies a live object with its children and components; references inside the copied
		/// hierarchy point at the copies, as the engine remaps them. Awake runs on the copies.
		/// </summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(original, null, map);
			foreach (Object copy in map.Values)
			{
				if (copy is Component c && !(c is Transform))
					Remap(c, map);
			}
			root.transform.position = original.transform.position;
			root.transform.rotation = original.transform.rotation;
			foreach (GameObject go in root.SelfAndDescendants().Where(g => g.activeInHierarchy).ToList())
			{
				foreach (Component c in go._components.ToList())
					Wake(c);
			}
			return root;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.layer = source.layer;
			go._activeSelf = source._activeSelf;
			if (parent != null)
				go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source._components.Skip(1).Where(x => !x._destroyed))
			{
				var copy = (Component)c.Copy();
				copy._gameObject = go;
				copy._awoken = false;
				if (copy is MonoBehaviour m)
					m._started = false;
				go._components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform._children.ToList())
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Object copy;
					if (f.GetValue(c) is Object o && map.TryGetValue(o, out copy))
						f.SetValue(c, copy);
				}
			}
		}

		#endregion

		#region Frame

		/// <summary>
		/// Each frame runs Start, Update, the coroutine steps and the end-of-frame steps in that
		/// order. There is no FixedUpdate or LateUpdate, which the engine sends, and nothing is
		/// rendered between Update and the end of the frame.
		/// </summary>
		internal static void Frame(float dt)
		{
			EngineHost.DeltaTime = dt;
			Time += dt;
			FrameCount++;

			List<MonoBehaviour> scripts = LiveObjects().Where(o => o.activeInHierarchy)
				.SelectMany(o => o._components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour m in scripts)
			{
				if (!m._started && Runnable(m))
				{
					m._started = true;
					Call(m, "Start");
				}
			}
			foreach (MonoBehaviour m in scripts)
			{
				if (m._started && Runnable(m))
					Call(m, "Update");
			}

			StepCoroutines(false);
			InEndOfFrame = true;
			StepCoroutines(true);
			InEndOfFrame = false;
			FlushDestroyed();
		}

		static bool Runnable(MonoBehaviour m)
		{
			return !m._destroyed && m.enabled && m.gameObject.activeInHierarchy;
		}

		#endregion

		#region Coroutines

		/// <summary>
		/// Nothing here checks that the owner's object is active. The engine logs an error and
		/// starts no coroutine when the object is inactive.
		/// </summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in _coroutines.Where(c => c.Owner == (object)owner && match(c)).ToList())
			{
				co.Done = true;
				_coroutines.Remove(co);
			}
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in _coroutines.ToList())
			{
				if (co.Done || !ReadyToResume(co, endOfFrame))
					continue;
				Advance(co);
			}
			_coroutines.RemoveAll(c => c.Done);
		}

		static bool ReadyToResume(Coroutine co, bool endOfFrame)
		{
			object w = co.Waiting;
			if (w is WaitForEndOfFrame)
				return endOfFrame && co.WaitFrame <= FrameCount;
			if (endOfFrame)
				return false;
			if (w is WaitForSeconds)
				return Time >= co.WaitUntil - 1e-4f;
			if (w is Coroutine inner)
				return inner.Done;
			if (w is WWW www)
				return www.isDone;
			if (w is AsyncOperation op)
				return op.isDone;
			return co.WaitFrame < FrameCount;
		}

		/// <summary>
		/// Runs the routine up to its next yield and records what it waits for.
		/// </summary>
		static void Advance(Coroutine co)
		{
			while (true)
			{
				if (co.Owner._destroyed)
				{
					co.Done = true;
					return;
				}
				IEnumerator top = co.Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					co.Done = true;
					return;
				}
				if (!more)
				{
					co.Stack.Pop();
					if (co.Stack.Count == 0)
					{
						co.Done = true;
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.Stack.Push(nested);
					continue;
				}
				co.Waiting = y;
				co.WaitFrame = FrameCount;
				if (y is WaitForSeconds ws)
					co.WaitUntil = Time + ws.Seconds;
				else if (y is WaitForEndOfFrame && InEndOfFrame)
					co.WaitFrame = FrameCount + 1;
				return;
			}
		}

		#endregion

		#region Destroy

		internal static void Destroy(Object obj, bool immediate)
		{
			if (ReferenceEquals(obj, null) || obj._destroyed)
				return;
			if (immediate)
				DestroyNow(obj);
			else if (!_toDestroy.Contains(obj))
				_toDestroy.Add(obj);
		}

		internal static void FlushDestroyed()
		{
			while (_toDestroy.Count > 0)
			{
				Object obj = _toDestroy[0];
				_toDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj._destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyAll(go.SelfAndDescendants().ToList());
				Transform parent = go.transform.parent;
				if (!ReferenceEquals(parent, null))
					parent._children.Remove(go.transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				DestroyAll(new List<Component> { comp });
				comp.gameObject._components.Remove(comp);
				return;
			}
			obj._destroyed = true;
		}

		static void DestroyAll(List<GameObject> all)
		{
			DestroyAll(ComponentsOf(all));
			foreach (GameObject g in all)
			{
				g._destroyed = true;
				_objects.Remove(g);
			}
		}

		/// <summary>
		/// OnDestroy runs on each while all of them still count as alive; then all equal null.
		/// </summary>
		static void DestroyAll(List<Component> components)
		{
			foreach (Component c in components)
			{
				if (c is MonoBehaviour m)
				{
					StopCoroutines(m, r => true);
					if (m._awoken)
						Call(m, "OnDestroy");
				}
			}
			foreach (Component c in components)
				c._destroyed = true;
		}

		static List<Component> ComponentsOf(List<GameObject> all)
		{
			return all.SelectMany(g => g._components.ToList()).Where(c => !c._destroyed).ToList();
		}

		#endregion

		/// <summary>
		/// Destroys every object, as quitting does, and clears the clock, so that a host can start
		/// again.
		/// </summary>
		internal static void Reset()
		{
			DestroyAll(_objects.ToList());
			_toDestroy.Clear();
			_coroutines.Clear();
			Time = 0;
			FrameCount = 0;
		}
	}
}
