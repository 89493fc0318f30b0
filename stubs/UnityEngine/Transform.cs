// Stands in for UnityEngine.Transform: position, rotation and scale of an object in a parent hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = new Vector3(1, 1, 1);

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale, as the engine does.
		/// </summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				bool wasActive = gameObject.activeInHierarchy;
				if (!ReferenceEquals(_parent, null))
					_parent._children.Remove(this);
				_parent = value;
				if (!ReferenceEquals(value, null))
					value._children.Add(this);
				Vector3 ps = ReferenceEquals(value, null) ? new Vector3(1, 1, 1) : value.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				position = pos;
				rotation = rot;
				if (wasActive != gameObject.activeInHierarchy)
					Engine.ActiveChanged(gameObject, !wasActive);
			}
		}

		static float Div(float a, float b)
		{
			return b == 0 ? a : a / b;
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 lossyScale
		{
			get
			{
				if (ReferenceEquals(_parent, null))
					return _localScale;
				Vector3 p = _parent.lossyScale;
				return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
			}
		}

		public Vector3 position
		{
			get
			{
				if (ReferenceEquals(_parent, null))
					return _localPosition;
				Vector3 s = _parent.lossyScale;
				Vector3 scaled = new Vector3(_localPosition.x * s.x, _localPosition.y * s.y, _localPosition.z * s.z);
				return _parent.position + _parent.rotation * scaled;
			}
			set
			{
				if (ReferenceEquals(_parent, null))
				{
					_localPosition = value;
					return;
				}
				Vector3 d = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
				Vector3 s = _parent.lossyScale;
				_localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public IEnumerator GetEnumerator()
		{
			return _children.ToArray().GetEnumerator();
		}

		/// <summary>
		/// A direct child by name, or a path of names separated by '/'.
		/// </summary>
		public Transform FindChild(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in current._children)
				{
					if (child.gameObject.name == part && !child._destroyed)
					{
						found = child;
						break;
					}
				}
				if (found == null)
					return null;
				current = found;
			}
			return current;
		}

		public void Translate(float x, float y, float z)
		{
			// The engine's default is local space: the move follows the object's own rotation.
			position = position + rotation * new Vector3(x, y, z);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			_localRotation = _localRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}
	}
}
