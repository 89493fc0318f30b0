// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour: parts of a GameObject, and the
// scripts the engine drives by message name (Awake, OnEnable, Start, Update, OnDestroy ...).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken;

		protected Component()
		{
			_gameObject = Engine.PendingOwner;
		}

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public override string name
		{
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider2D collider2D
		{
			get { return GetComponent<Collider2D>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return _gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return _gameObject.GetComponents<T>();
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (value && _awoken && gameObject.activeInHierarchy)
					Engine.Call(this, "OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _started;

		/// <summary>
		/// Runs the routine at once up to its first yield; the engine resumes it from then on.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		/// <summary>
		/// Starts the script's method of that name, given its one argument, as a coroutine that
		/// StopCoroutine(methodName) can stop.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			var routine = (IEnumerator)method.Invoke(this, new[] { value });
			Coroutine co = Engine.StartCoroutine(this, routine);
			co.Name = methodName;
			return co;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, c => c.Routine == routine);
		}

		/// <summary>
		/// As in the engine, this stops only the coroutines that were started by that name.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, c => c.Name == methodName);
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		internal string Name;
		internal readonly System.Collections.Generic.Stack<IEnumerator> Stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object Waiting;
		internal float WaitUntil;
		internal int WaitFrame;
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Routine = routine;
			Stack.Push(routine);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
