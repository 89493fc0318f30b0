// Stands in for UnityEngine.Object: the base of every engine object, with the engine's rule that a
// destroyed object compares equal to null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		private string _name;
		internal bool _destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o._destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn)
				return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return _destroyed;
			return other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>
		/// Takes effect at the end of the frame: OnDestroy runs on the object and its children, then
		/// the object equals null.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, false);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.Destroy(obj, true);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Scenes are only ever loaded additively here, so nothing is unloaded.
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.FindObjects(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
		}

		/// <summary>
		/// A prefab is built again by the host's factory; a live object is copied with its children
		/// and components; any other object is copied.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go != null)
			{
				GameObject clone = go._factory != null ? go._factory() : Engine.Clone(go);
				clone.name = go.name + "(Clone)";
				return clone;
			}
			Object copy = original.Copy();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal Object Copy()
		{
			return (Object)MemberwiseClone();
		}
	}
}
