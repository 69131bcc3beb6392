// Stand-in for the Unity engine: 3D physics; Rigidbody moves by velocity and forces; box colliders
// that start to overlap send OnTriggerEnter (either is a trigger) or OnCollisionEnter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}

	/// <summary>A 3D rigid body (mass 1): velocity and forces move its transform in each fixed step.</summary>
	public sealed class Rigidbody : Component
	{
		private Vector3 m_force;

		public Vector3 velocity { get; set; }
		/// <summary>A kinematic body moves by its velocity but forces don't act on it.</summary>
		public bool isKinematic { get; set; }

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
			{
				return;
			}
			if (mode == ForceMode.Impulse)
			{
				velocity += force;
			}
			else
			{
				m_force += force;
			}
		}

		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				velocity += m_force * dt;
			}
			m_force = Vector3.zero;
			if (velocity.sqrMagnitude > 0f)
			{
				transform.position += velocity * dt;
			}
		}
	}

	/// <summary>A 3D collider; only boxes have a shape.</summary>
	public class Collider : Component
	{
		private bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get; set; }

		internal bool IsLive { get { return m_enabled && !m_destroyed && gameObject.activeInHierarchy; } }
	}

	/// <summary>An axis-aligned box of the given size (world units) around the object's position.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; }
	}

	/// <summary>A contact of a 3D collision.</summary>
	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	/// <summary>What a 3D collision message receives.</summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>What OnControllerColliderHit receives.</summary>
	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	/// <summary>3D physics: moves the 3D bodies, then sends the messages of boxes that start to overlap.</summary>
	internal static class Physics
	{
		private static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Simulate(float dt)
		{
			foreach (Rigidbody l_body in EngineLoop.s_bodies.ToArray())
			{
				if (!l_body.m_destroyed && l_body.gameObject.activeInHierarchy)
				{
					l_body.Integrate(dt);
				}
			}
			List<BoxCollider> l_boxes = new List<BoxCollider>();
			foreach (Collider l_collider in EngineLoop.s_colliders)
			{
				if (l_collider is BoxCollider && l_collider.IsLive)
				{
					l_boxes.Add((BoxCollider)l_collider);
				}
			}
			HashSet<KeyValuePair<Collider, Collider>> l_touching = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < l_boxes.Count; ++i)
			{
				for (int j = i + 1; j < l_boxes.Count; ++j)
				{
					BoxCollider a = l_boxes[i];
					BoxCollider b = l_boxes[j];
					Vector3 l_gap = a.transform.position - b.transform.position;
					Vector3 l_reach = (a.size + b.size) * 0.5f;
					if (a.gameObject == b.gameObject || Mathf.Abs(l_gap.x) >= l_reach.x || Mathf.Abs(l_gap.y) >= l_reach.y || Mathf.Abs(l_gap.z) >= l_reach.z)
					{
						continue;
					}
					KeyValuePair<Collider, Collider> l_pair = new KeyValuePair<Collider, Collider>(a, b);
					l_touching.Add(l_pair);
					if (!s_touching.Contains(l_pair))
					{
						Enter(a, b);
						Enter(b, a);
					}
				}
			}
			s_touching = l_touching;
		}

		private static void Enter(Collider receiver, Collider other)
		{
			if (!receiver.IsLive || !other.IsLive)
			{
				return;
			}
			if (receiver.isTrigger || other.isTrigger)
			{
				Physics2D.SendToObject(receiver.gameObject, Msg.OnTriggerEnter, other);
			}
			else
			{
				Collision l_collision = new Collision();
				l_collision.collider = other;
				l_collision.contacts = new[] { new ContactPoint { point = (receiver.transform.position + other.transform.position) * 0.5f } };
				Physics2D.SendToObject(receiver.gameObject, Msg.OnCollisionEnter, l_collision);
			}
		}

		internal static void Reset()
		{
			s_touching = new HashSet<KeyValuePair<Collider, Collider>>();
		}
	}
}
