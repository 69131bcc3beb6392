// Stand-in for the Unity engine: 2D physics. Bodies move by velocity and forces each fixed step; colliders
// are circles, boxes and edge chains tested by plain geometry; overlaps send trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	/// <summary>A layer mask (bit i set = layer i); converts to and from int.</summary>
	public struct LayerMask
	{
		/// <summary>The project's layers: Unity's built-in ones and the game's.</summary>
		private static readonly string[] s_layerNames =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Player", "Enemy", "EnemyNoCollide", "ShootableBullets", "Bullets"
		};

		private int m_mask;

		public static implicit operator int(LayerMask mask) { return mask.m_mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask l_mask; l_mask.m_mask = intVal; return l_mask; }

		/// <summary>The layer number of a layer name, -1 when there is no such layer.</summary>
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_layerNames, layerName);
		}
	}

	/// <summary>A 2D rigid body: integrated in each fixed step, moving its transform.</summary>
	public sealed class Rigidbody2D : Component
	{
		private Vector2 m_velocity;
		private float m_angularVelocity;
		private Vector2 m_force;
		private float m_torque;

		public Rigidbody2D()
		{
			mass = 1f;
			gravityScale = 1f;
			angularDrag = 0.05f;
			simulated = true;
		}

		public Vector2 velocity { get { return m_velocity; } set { m_velocity = value; } }
		public float mass { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; }
		public float gravityScale { get; set; }
		/// <summary>A kinematic body moves by its velocity but forces don't act on it.</summary>
		public bool isKinematic { get; set; }
		/// <summary>A body that is not simulated neither moves nor touches anything.</summary>
		public bool simulated { get; set; }

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		/// <summary>The rotation around z, in degrees.</summary>
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
		}

		public void AddForce(Vector2 force)
		{
			AddForce(force, ForceMode2D.Force);
		}

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (isKinematic)
			{
				return;
			}
			if (mode == ForceMode2D.Impulse)
			{
				m_velocity += force * (1f / SafeMass);
			}
			else
			{
				m_force += force;
			}
		}

		/// <summary>Adds torque; the body's inertia is taken as its mass.</summary>
		public void AddTorque(float torque, ForceMode2D mode)
		{
			if (isKinematic)
			{
				return;
			}
			if (mode == ForceMode2D.Impulse)
			{
				m_angularVelocity += torque / SafeMass * Mathf.Rad2Deg;
			}
			else
			{
				m_torque += torque;
			}
		}

		private float SafeMass { get { return mass > 0f ? mass : 1f; } }

		internal bool IsLive { get { return simulated && gameObject.activeInHierarchy; } }

		internal void Integrate(float dt, Vector2 gravity)
		{
			if (!isKinematic)
			{
				m_velocity += (gravity * gravityScale + m_force * (1f / SafeMass)) * dt;
				m_velocity *= 1f / (1f + dt * drag);
				m_angularVelocity += m_torque / SafeMass * Mathf.Rad2Deg * dt;
				m_angularVelocity *= 1f / (1f + dt * angularDrag);
			}
			m_force = Vector2.zero;
			m_torque = 0f;
			if (m_velocity.sqrMagnitude > 0f)
			{
				Vector3 l_position = transform.position;
				transform.position = new Vector3(l_position.x + m_velocity.x * dt, l_position.y + m_velocity.y * dt, l_position.z);
			}
			if (m_angularVelocity != 0f)
			{
				rotation = rotation + m_angularVelocity * dt;
			}
		}
	}

	/// <summary>Base of the 2D collider shapes.</summary>
	public class Collider2D : Behaviour
	{
		/// <summary>A trigger sends OnTrigger*2D messages instead of OnCollisionEnter2D.</summary>
		public bool isTrigger { get; set; }

		/// <summary>The body on this object or the nearest parent, or null.</summary>
		internal Rigidbody2D Body
		{
			get
			{
				for (Transform l_t = transform; l_t != null; l_t = l_t.parent)
				{
					Rigidbody2D l_body = l_t.gameObject.GetComponent<Rigidbody2D>();
					if (l_body != null)
					{
						return l_body;
					}
				}
				return null;
			}
		}

		internal bool IsLive
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
				{
					return false;
				}
				Rigidbody2D l_body = Body;
				return l_body == null || l_body.simulated;
			}
		}

		/// <summary>True when the world point lies inside the collider.</summary>
		public bool OverlapPoint(Vector2 point)
		{
			return Geometry2D.Distance(Shape(), point) <= 0f;
		}

		internal virtual Geometry2D.Shape Shape()
		{
			return new Geometry2D.Shape();
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		private float m_radius = 0.5f;

		public float radius { get { return m_radius; } set { m_radius = value; } }

		internal override Geometry2D.Shape Shape()
		{
			Vector3 l_scale = transform.lossyScale;
			return Geometry2D.Shape.Circle(transform.position, m_radius * Math.Max(Math.Abs(l_scale.x), Math.Abs(l_scale.y)));
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		private Vector2 m_size = new Vector2(1f, 1f);

		public Vector2 size { get { return m_size; } set { m_size = value; } }

		internal override Geometry2D.Shape Shape()
		{
			Vector3 l_scale = transform.lossyScale;
			Vector2 l_half = new Vector2(Math.Abs(m_size.x * l_scale.x) * 0.5f, Math.Abs(m_size.y * l_scale.y) * 0.5f);
			return Geometry2D.Shape.Box(transform.position, l_half, transform.right);
		}
	}

	public sealed class EdgeCollider2D : Collider2D
	{
		private Vector2[] m_points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		/// <summary>The points of the edge chain, in local space.</summary>
		public Vector2[] points { get { return (Vector2[])m_points.Clone(); } set { m_points = (Vector2[])value.Clone(); } }

		internal override Geometry2D.Shape Shape()
		{
			Vector2[] l_world = new Vector2[m_points.Length];
			for (int i = 0; i < m_points.Length; ++i)
			{
				l_world[i] = transform.TransformPoint(m_points[i]);
			}
			return Geometry2D.Shape.Chain(l_world);
		}
	}

	/// <summary>Base of the 2D effectors.</summary>
	public class Effector2D : Behaviour
	{
		public int colliderMask { get; set; }
	}

	public class PlatformEffector2D : Effector2D
	{
	}

	/// <summary>What a 2D collision message receives: the other collider and body.</summary>
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		/// <summary>The receiver's body velocity minus the other body's.</summary>
		public Vector2 relativeVelocity { get; internal set; }
	}

	/// <summary>The result of a 2D raycast; collider is null when nothing was hit.</summary>
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	/// <summary>2D physics queries and settings.</summary>
	public static class Physics2D
	{
		private struct Pair : IEquatable<Pair>
		{
			public Collider2D a;
			public Collider2D b;

			public bool Equals(Pair other) { return ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b); }
			public override bool Equals(object other) { return other is Pair && Equals((Pair)other); }
			public override int GetHashCode() { return a.GetInstanceID() * 397 ^ b.GetInstanceID(); }
		}

		private static HashSet<Pair> s_touching = new HashSet<Pair>();

		/// <summary>The project's gravity for 2D bodies; none in this game's space scenes.</summary>
		public static Vector2 gravity { get; set; }

		/// <summary>Every live collider on a layer of layerMask that touches the circle.</summary>
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			List<Collider2D> l_result = new List<Collider2D>();
			Geometry2D.Shape l_circle = Geometry2D.Shape.Circle(point, radius);
			foreach (Collider2D l_collider in EngineLoop.s_colliders2D)
			{
				if (!l_collider.m_destroyed && InMask(l_collider, layerMask) && l_collider.IsLive && Geometry2D.Overlap(l_circle, l_collider.Shape()))
				{
					l_result.Add(l_collider);
				}
			}
			return l_result.ToArray();
		}

		/// <summary>The nearest live collider on a layer of layerMask that the ray meets within distance (one starting inside is met at 0).</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D l_hit = new RaycastHit2D();
			Vector2 l_direction = direction.normalized;
			if (l_direction.sqrMagnitude == 0f)
			{
				return l_hit;
			}
			float l_best = distance;
			foreach (Collider2D l_collider in EngineLoop.s_colliders2D)
			{
				if (l_collider.m_destroyed || !InMask(l_collider, layerMask) || !l_collider.IsLive)
				{
					continue;
				}
				float l_at = Geometry2D.Raycast(l_collider.Shape(), origin, l_direction);
				if (l_at >= 0f && l_at <= l_best && (l_hit.collider == null || l_at < l_best))
				{
					l_best = l_at;
					l_hit.collider = l_collider;
				}
			}
			return l_hit;
		}

		private static bool InMask(Collider2D collider, int layerMask)
		{
			int l_layer = collider.gameObject.layer;
			return ((1 << l_layer) & layerMask) != 0;
		}

		/// <summary>Moves the bodies, then sends the messages of colliders that started, kept or stopped touching.</summary>
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody2D l_body in EngineLoop.s_bodies2D.ToArray())
			{
				if (!l_body.m_destroyed && l_body.IsLive)
				{
					l_body.Integrate(dt, gravity);
				}
			}
			List<Collider2D> l_live = new List<Collider2D>();
			List<Geometry2D.Shape> l_shapes = new List<Geometry2D.Shape>();
			foreach (Collider2D l_collider in EngineLoop.s_colliders2D)
			{
				if (!l_collider.m_destroyed && l_collider.IsLive)
				{
					l_live.Add(l_collider);
					l_shapes.Add(l_collider.Shape());
				}
			}
			// Sweep along x: sort by the left edge of the bounding boxes.
			int[] l_order = new int[l_live.Count];
			for (int i = 0; i < l_order.Length; ++i)
			{
				l_order[i] = i;
			}
			Array.Sort(l_order, (i, j) => l_shapes[i].minX.CompareTo(l_shapes[j].minX) != 0 ? l_shapes[i].minX.CompareTo(l_shapes[j].minX) : i.CompareTo(j));
			HashSet<Pair> l_touching = new HashSet<Pair>();
			List<Pair> l_ordered = new List<Pair>();
			for (int i = 0; i < l_order.Length; ++i)
			{
				Geometry2D.Shape l_first = l_shapes[l_order[i]];
				for (int j = i + 1; j < l_order.Length && l_shapes[l_order[j]].minX <= l_first.maxX; ++j)
				{
					Collider2D a = l_live[l_order[i]];
					Collider2D b = l_live[l_order[j]];
					if (a.GetInstanceID() > b.GetInstanceID())
					{
						Collider2D l_swap = a;
						a = b;
						b = l_swap;
					}
					if (CanTouch(a, b) && Geometry2D.Overlap(l_shapes[l_order[i]], l_shapes[l_order[j]]))
					{
						Pair l_pair = new Pair { a = a, b = b };
						l_touching.Add(l_pair);
						l_ordered.Add(l_pair);
					}
				}
			}
			List<Pair> l_ended = new List<Pair>();
			foreach (Pair l_pair in s_touching)
			{
				if (!l_touching.Contains(l_pair))
				{
					l_ended.Add(l_pair);
				}
			}
			HashSet<Pair> l_before = s_touching;
			s_touching = l_touching;
			foreach (Pair l_pair in l_ordered)
			{
				bool l_trigger = l_pair.a.isTrigger || l_pair.b.isTrigger;
				if (!l_before.Contains(l_pair))
				{
					if (l_trigger)
					{
						SendBoth(l_pair, Msg.OnTriggerEnter2D);
					}
					else
					{
						SendCollision(l_pair.a, l_pair.b);
						SendCollision(l_pair.b, l_pair.a);
					}
				}
				else if (l_trigger)
				{
					SendBoth(l_pair, Msg.OnTriggerStay2D);
				}
			}
			foreach (Pair l_pair in l_ended)
			{
				if ((l_pair.a.isTrigger || l_pair.b.isTrigger) && !l_pair.a.m_destroyed && !l_pair.b.m_destroyed && l_pair.a.IsLive && l_pair.b.IsLive)
				{
					SendBoth(l_pair, Msg.OnTriggerExit2D);
				}
			}
		}

		/// <summary>A body must take part; a solid contact needs a body that forces act on.</summary>
		private static bool CanTouch(Collider2D a, Collider2D b)
		{
			Rigidbody2D l_bodyA = a.Body;
			Rigidbody2D l_bodyB = b.Body;
			if (l_bodyA == null && l_bodyB == null)
			{
				return false;
			}
			if (ReferenceEquals(l_bodyA, l_bodyB))
			{
				return false;
			}
			if (a.isTrigger || b.isTrigger)
			{
				return true;
			}
			return (l_bodyA != null && !l_bodyA.isKinematic) || (l_bodyB != null && !l_bodyB.isKinematic);
		}

		private static void SendBoth(Pair pair, Msg message)
		{
			SendTo(pair.a, message, pair.b);
			SendTo(pair.b, message, pair.a);
		}

		private static void SendCollision(Collider2D receiver, Collider2D other)
		{
			Rigidbody2D l_own = receiver.Body;
			Rigidbody2D l_other = other.Body;
			Collision2D l_collision = new Collision2D();
			l_collision.collider = other;
			l_collision.rigidbody = l_other;
			l_collision.relativeVelocity = (l_own != null ? l_own.velocity : Vector2.zero) - (l_other != null ? l_other.velocity : Vector2.zero);
			SendTo(receiver, Msg.OnCollisionEnter2D, l_collision);
		}

		/// <summary>Sends to the scripts of the collider's object, and of its body's object when that is another one.</summary>
		private static void SendTo(Collider2D receiver, Msg message, object argument)
		{
			if (receiver.m_destroyed)
			{
				return;
			}
			GameObject l_own = receiver.gameObject;
			Rigidbody2D l_body = receiver.Body;
			SendToObject(l_own, message, argument);
			if (l_body != null && l_body.gameObject != l_own)
			{
				SendToObject(l_body.gameObject, message, argument);
			}
		}

		internal static void SendToObject(GameObject target, Msg message, object argument)
		{
			if (target.m_destroyed || !target.activeInHierarchy)
			{
				return;
			}
			foreach (Component l_component in target.m_components.ToArray())
			{
				MonoBehaviour l_behaviour = l_component as MonoBehaviour;
				if (l_behaviour != null && !l_behaviour.m_destroyed)
				{
					Messages.Send(l_behaviour, message, argument);
				}
			}
		}

		internal static void Reset()
		{
			s_touching = new HashSet<Pair>();
			gravity = Vector2.zero;
		}
	}
}
