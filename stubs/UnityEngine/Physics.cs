// Stand-in for the Unity engine: 3D physics as data holders; Rigidbody moves by velocity and forces.
using System;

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

	/// <summary>A 3D collider (data holder).</summary>
	public class Collider : Component
	{
		private bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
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
	}

	/// <summary>3D physics: moves the 3D bodies.</summary>
	internal static class Physics
	{
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody l_body in EngineLoop.s_bodies.ToArray())
			{
				if (!l_body.m_destroyed && l_body.gameObject.activeInHierarchy)
				{
					l_body.Integrate(dt);
				}
			}
		}
	}
}
