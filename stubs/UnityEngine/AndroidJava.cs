// Stands in for the engine's Android bridge (AndroidJavaObject, AndroidJavaClass) and the Java side's
// UnityPlayer.UnitySendMessage. A Java class is stood in for by a C# class of the same full name
// (see stubs/Android); calls reach its public members by name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly Type _class;
		internal readonly object _instance;

		public AndroidJavaObject(string className, params object[] args)
		{
			_class = FindClass(className);
			_instance = Activator.CreateInstance(_class, Unwrap(args));
		}

		internal AndroidJavaObject(Type cls, object instance)
		{
			_class = cls;
			_instance = instance;
		}

		static Type FindClass(string className)
		{
			Type t = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (t == null)
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			return t;
		}

		static object[] Unwrap(object[] args)
		{
			return args.Select(a => a is AndroidJavaObject j ? j._instance : a).ToArray();
		}

		/// <summary>
		/// Methods are picked by name and argument count alone, the first such one found; the
		/// engine instead matches a Java signature built from the argument types.
		/// </summary>
		internal object Invoke(object target, BindingFlags flags, string methodName, object[] args)
		{
			object[] real = Unwrap(args);
			MethodInfo m = _class.GetMethods(BindingFlags.Public | flags)
				.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == real.Length);
			if (m == null)
				throw new Exception("java.lang.NoSuchMethodError: " + methodName);
			return m.Invoke(target, real);
		}

		internal static ReturnType Wrap<ReturnType>(object value)
		{
			if (typeof(ReturnType) == typeof(AndroidJavaObject))
				return value == null ? default(ReturnType) : (ReturnType)(object)new AndroidJavaObject(value.GetType(), value);
			return (ReturnType)value;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(_instance, BindingFlags.Instance, methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Wrap<ReturnType>(Invoke(_instance, BindingFlags.Instance, methodName, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(null, BindingFlags.Static, methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Wrap<ReturnType>(Invoke(null, BindingFlags.Static, methodName, args));
		}

		public void Set<FieldType>(string fieldName, FieldType val)
		{
			FieldInfo f = _class.GetField(fieldName);
			if (f != null)
				f.SetValue(_instance, val);
			else
				_class.GetProperty(fieldName).SetValue(_instance, val);
		}

		/// <summary>
		/// Dispose does nothing in this stub, whereas the engine's releases the reference it holds
		/// to the Java object.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindStatic(className), null)
		{
		}

		static Type FindStatic(string className)
		{
			Type t = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (t == null)
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			return t;
		}
	}
}

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		/// <summary>
		/// The Java side's way back: the named object receives the message with one string.
		/// </summary>
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			UnityEngine.GameObject go = UnityEngine.GameObject.Find(gameObjectName);
			if (go != null)
				go.SendMessage(methodName, message, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}
}
