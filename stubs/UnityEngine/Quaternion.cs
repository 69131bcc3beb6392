// Stand-in for the Unity engine: Quaternion with Unity's conventions (degrees, Euler order Z, X, Y).
using System;

namespace UnityEngine
{
	/// <summary>A rotation.</summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>Rotation z degrees around z, then x around x, then y around y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 l_axis = axis.normalized;
			if (l_axis.sqrMagnitude == 0f)
			{
				return identity;
			}
			double l_half = angle * Mathf.Deg2Rad * 0.5;
			float l_sin = (float)Math.Sin(l_half);
			return new Quaternion(l_axis.x * l_sin, l_axis.y * l_sin, l_axis.z * l_sin, (float)Math.Cos(l_half));
		}

		/// <summary>The rotation that turns fromDirection onto toDirection.</summary>
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 l_from = fromDirection.normalized;
			Vector3 l_to = toDirection.normalized;
			Vector3 l_axis = Vector3.Cross(l_from, l_to);
			if (l_axis.sqrMagnitude < 1e-12f)
			{
				if (Vector3.Dot(l_from, l_to) >= 0f)
				{
					return identity;
				}
				// Opposite directions: half a turn around any axis perpendicular to from.
				l_axis = Vector3.Cross(l_from, Vector3.right);
				if (l_axis.sqrMagnitude < 1e-12f)
				{
					l_axis = Vector3.Cross(l_from, Vector3.up);
				}
				return AngleAxis(180f, l_axis);
			}
			return AngleAxis(Vector3.Angle(l_from, l_to), l_axis);
		}

		/// <summary>The rotation whose forward is forward and whose up is as close to upwards as possible.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 l_z = forward.normalized;
			if (l_z.sqrMagnitude == 0f)
			{
				return identity;
			}
			Vector3 l_x = Vector3.Cross(upwards, l_z);
			if (l_x.sqrMagnitude < 1e-12f)
			{
				return FromToRotation(Vector3.forward, l_z);
			}
			l_x = l_x.normalized;
			Vector3 l_y = Vector3.Cross(l_z, l_x);
			return FromMatrix(l_x, l_y, l_z);
		}

		/// <summary>Spherical interpolation, t clamped to [0, 1].</summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			double l_dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
			if (l_dot < 0.0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				l_dot = -l_dot;
			}
			double l_wa;
			double l_wb;
			if (l_dot > 0.9995)
			{
				l_wa = 1.0 - t;
				l_wb = t;
			}
			else
			{
				double l_theta = Math.Acos(l_dot);
				double l_sin = Math.Sin(l_theta);
				l_wa = Math.Sin((1.0 - t) * l_theta) / l_sin;
				l_wb = Math.Sin(t * l_theta) / l_sin;
			}
			return new Quaternion((float)(a.x * l_wa + b.x * l_wb), (float)(a.y * l_wa + b.y * l_wb),
				(float)(a.z * l_wa + b.z * l_wb), (float)(a.w * l_wa + b.w * l_wb)).Normalized();
		}

		/// <summary>
		/// Inverse is internal in this stub, so scripts outside its assembly cannot call it, unlike
		/// Unity, where Quaternion.Inverse is public.
		/// </summary>
		internal static Quaternion Inverse(Quaternion q)
		{
			float l_norm = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (l_norm == 0f)
			{
				return identity;
			}
			return new Quaternion(-q.x / l_norm, -q.y / l_norm, -q.z / l_norm, q.w / l_norm);
		}

		/// <summary>The rotation as Euler angles in degrees (each in [0, 360)), Unity's Z, X, Y order.</summary>
		public Vector3 eulerAngles
		{
			// This stub gives eulerAngles only a getter, so it can be read but not assigned,
			// unlike Unity, where setting eulerAngles replaces the rotation.
			get
			{
				Quaternion q = Normalized();
				double l_sinX = 2.0 * ((double)q.w * q.x - (double)q.y * q.z);
				double l_ex;
				double l_ey;
				double l_ez;
				if (Math.Abs(l_sinX) < 0.999999)
				{
					l_ex = Math.Asin(l_sinX);
					l_ey = Math.Atan2(2.0 * ((double)q.x * q.z + (double)q.w * q.y), 1.0 - 2.0 * ((double)q.x * q.x + (double)q.y * q.y));
					l_ez = Math.Atan2(2.0 * ((double)q.x * q.y + (double)q.w * q.z), 1.0 - 2.0 * ((double)q.x * q.x + (double)q.z * q.z));
				}
				else
				{
					l_ex = Math.Sign(l_sinX) * Math.PI / 2.0;
					l_ey = Math.Atan2(-2.0 * ((double)q.x * q.z - (double)q.w * q.y), 1.0 - 2.0 * ((double)q.y * q.y + (double)q.z * q.z));
					l_ez = 0.0;
				}
				return new Vector3(WrapDegrees(l_ex), WrapDegrees(l_ey), WrapDegrees(l_ez));
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v' = v + 2w(u x v) + 2(u x (u x v)), u = (x, y, z)
			Vector3 l_u = new Vector3(q.x, q.y, q.z);
			Vector3 l_t = Vector3.Cross(l_u, v) * 2f;
			return v + l_t * q.w + Vector3.Cross(l_u, l_t);
		}

		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }

		private Quaternion Normalized()
		{
			float l_mag = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
			return l_mag < 1e-12f ? identity : new Quaternion(x / l_mag, y / l_mag, z / l_mag, w / l_mag);
		}

		private static float WrapDegrees(double radians)
		{
			double l_degrees = radians * (180.0 / Math.PI);
			l_degrees %= 360.0;
			if (l_degrees < 0.0)
			{
				l_degrees += 360.0;
			}
			float l_result = (float)l_degrees;
			return l_result >= 360f ? 0f : l_result;
		}

		private static Quaternion FromMatrix(Vector3 c0, Vector3 c1, Vector3 c2)
		{
			// Columns c0, c1, c2 of an orthonormal rotation matrix.
			float m00 = c0.x, m10 = c0.y, m20 = c0.z;
			float m01 = c1.x, m11 = c1.y, m21 = c1.z;
			float m02 = c2.x, m12 = c2.y, m22 = c2.z;
			float l_trace = m00 + m11 + m22;
			Quaternion q;
			if (l_trace > 0f)
			{
				float s = (float)Math.Sqrt(l_trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return q.Normalized();
		}
	}
}
