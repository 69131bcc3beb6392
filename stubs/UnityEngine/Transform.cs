// Stand-in for the Unity engine: Transform, position, rotation, scale and the parent/child hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Position, rotation and scale of an object, relative to its parent.</summary>
	public class Transform : Component
	{
		[NotCopied] internal Transform m_parent;
		[NotCopied] internal List<Transform> m_children = new List<Transform>();
		private Vector3 m_localPosition;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = Vector3.one;

		internal Transform()
		{
		}

		#region Hierarchy
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value); }
		}

		/// <summary>The topmost transform of the hierarchy.</summary>
		internal Transform root
		{
			get
			{
				Transform l_t = this;
				while (l_t.m_parent != null)
				{
					l_t = l_t.m_parent;
				}
				return l_t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		/// <summary>Sets the parent, keeping the world position, rotation and scale.</summary>
		public void SetParent(Transform parent)
		{
			if (parent == m_parent)
			{
				return;
			}
			for (Transform l_t = parent; l_t != null; l_t = l_t.m_parent)
			{
				if (l_t == this)
				{
					Debug.LogError("Cannot parent " + name + " under its own child.");
					return;
				}
			}
			Vector3 l_position = position;
			Quaternion l_rotation = rotation;
			Vector3 l_scale = lossyScale;
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
			}
			position = l_position;
			rotation = l_rotation;
			Vector3 l_parentScale = parent != null ? parent.lossyScale : Vector3.one;
			m_localScale = new Vector3(Divide(l_scale.x, l_parentScale.x), Divide(l_scale.y, l_parentScale.y), Divide(l_scale.z, l_parentScale.z));
			EngineLoop.RefreshActivation(m_gameObject);
		}

		internal void SetParentRaw(Transform parent)
		{
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
			}
		}

		/// <summary>Moves this transform to that place among its siblings.</summary>
		public void SetSiblingIndex(int index)
		{
			if (m_parent == null)
			{
				return;
			}
			List<Transform> l_siblings = m_parent.m_children;
			l_siblings.Remove(this);
			l_siblings.Insert(Mathf.Clamp(index, 0, l_siblings.Count), this);
		}

		/// <summary>True when this is parent or one of its descendants.</summary>
		public bool IsChildOf(Transform parent)
		{
			for (Transform l_t = this; l_t != null; l_t = l_t.m_parent)
			{
				if (l_t == parent)
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Local values
		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		#endregion

		#region World values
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

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>The world scale (product of the local scales up the hierarchy).</summary>
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>A point of this transform's local space in world space.</summary>
		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 l_inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
			return m_parent == null ? l_inParent : m_parent.TransformPoint(l_inParent);
		}

		/// <summary>A world point in this transform's local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 l_inParent = m_parent == null ? position : m_parent.InverseTransformPoint(position);
			Vector3 l_unrotated = Quaternion.Inverse(m_localRotation) * (l_inParent - m_localPosition);
			return new Vector3(Divide(l_unrotated.x, m_localScale.x), Divide(l_unrotated.y, m_localScale.y), Divide(l_unrotated.z, m_localScale.z));
		}
		#endregion

		#region Moving
		/// <summary>Rotates by Euler angles in local space.</summary>
		public void Rotate(Vector3 eulers)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(eulers);
		}

		/// <summary>Rotates around a world point and axis by angle degrees.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion l_q = Quaternion.AngleAxis(angle, axis);
			position = point + l_q * (position - point);
			rotation = l_q * rotation;
		}

		/// <summary>Turns so forward points at worldPosition, up as close to worldUp as possible.</summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 l_direction = worldPosition - position;
			if (l_direction.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(l_direction, worldUp);
			}
		}
		#endregion

		private static float Divide(float value, float by)
		{
			return by == 0f ? 0f : value / by;
		}
	}
}
