// Stands in for the engine's attributes and enums that the scripts name.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// Both bounds are dropped in this stub, unlike Unity's RangeAttribute, which keeps them in
		/// its min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max)
		{
		}
	}

	[Flags]
	public enum HideFlags
	{
		HideInHierarchy = 1,
		DontSaveInEditor = 4,
		NotEditable = 8
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum SystemLanguage
	{
		English,
		Russian
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerRight
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3
	}

	public enum FilterMode
	{
		Point
	}

	public enum ScreenOrientation
	{
		Unknown
	}
}
