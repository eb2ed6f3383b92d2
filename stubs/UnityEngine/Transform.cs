// Stand-in for UnityEngine.Transform (Unity engine): local position/rotation/scale in a parent hierarchy, world values derived from it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		/// <summary>
		/// The parents' rotations play no part in this product of scales, unlike Unity, which
		/// derives lossyScale from the world matrix, so the two can differ under a rotated parent
		/// with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
		public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
				{
					t = t.m_parent;
				}
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException in this stub, unlike
		/// Unity, which throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent)
			{
				return;
			}
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("Cannot make " + name + " a child of its own descendant " + parent.name);
				return;
			}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			World.UpdateActive(m_gameObject);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		// A child by name, or by a path "a/b/c" of child names; inactive children included.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.m_children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (m_parent == null ? position : m_parent.InverseTransformPoint(position)) - m_localPosition;
			p = Quaternion.Inverse(m_localRotation) * p;
			return new Vector3(Div(p.x, m_localScale.x), Div(p.y, m_localScale.y), Div(p.z, m_localScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void Rotate(Vector3 eulers) { m_localRotation = m_localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, new Vector3(0f, 1f, 0f)); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0f, 1f, 0f)); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f)
			{
				rotation = Quaternion.LookRotation(dir, worldUp);
			}
		}

		private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
