// Stand-in for the Unity engine: the plain geometry behind the 2D colliders (circles, rotated boxes, edge chains).
using System;

namespace UnityEngine
{
	internal static class Geometry2D
	{
		internal enum Kind
		{
			None,
			Circle,
			Box,
			Chain
		}

		internal struct Shape
		{
			public Kind kind;
			public Vector2 center;
			public float radius;
			public Vector2 half;
			public Vector2 axisX;
			public Vector2 axisY;
			public Vector2[] points;
			public float minX;
			public float maxX;

			public static Shape Circle(Vector2 center, float radius)
			{
				Shape s = new Shape { kind = Kind.Circle, center = center, radius = radius };
				s.minX = center.x - radius;
				s.maxX = center.x + radius;
				return s;
			}

			public static Shape Box(Vector2 center, Vector2 half, Vector2 right)
			{
				Vector2 l_axis = right.sqrMagnitude > 0f ? right.normalized : new Vector2(1f, 0f);
				Shape s = new Shape { kind = Kind.Box, center = center, half = half, axisX = l_axis, axisY = new Vector2(-l_axis.y, l_axis.x) };
				float l_extentX = Math.Abs(l_axis.x) * half.x + Math.Abs(s.axisY.x) * half.y;
				s.minX = center.x - l_extentX;
				s.maxX = center.x + l_extentX;
				return s;
			}

			public static Shape Chain(Vector2[] points)
			{
				Shape s = new Shape { kind = Kind.Chain, points = points, minX = float.MaxValue, maxX = float.MinValue };
				foreach (Vector2 p in points)
				{
					s.minX = Math.Min(s.minX, p.x);
					s.maxX = Math.Max(s.maxX, p.x);
				}
				return s;
			}

			public Vector2 ToLocal(Vector2 p)
			{
				Vector2 d = p - center;
				return new Vector2(Dot(d, axisX), Dot(d, axisY));
			}
		}

		private static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		/// <summary>Distance from the point to the shape; zero or less inside.</summary>
		internal static float Distance(Shape s, Vector2 p)
		{
			switch (s.kind)
			{
				case Kind.Circle:
					return (p - s.center).magnitude - s.radius;
				case Kind.Box:
				{
					Vector2 l = s.ToLocal(p);
					float dx = Math.Abs(l.x) - s.half.x;
					float dy = Math.Abs(l.y) - s.half.y;
					if (dx <= 0f && dy <= 0f)
					{
						return Math.Max(dx, dy);
					}
					return new Vector2(Math.Max(dx, 0f), Math.Max(dy, 0f)).magnitude;
				}
				case Kind.Chain:
				{
					float l_best = float.MaxValue;
					for (int i = 0; i + 1 < s.points.Length; ++i)
					{
						l_best = Math.Min(l_best, SegmentDistance(p, s.points[i], s.points[i + 1]));
					}
					return l_best;
				}
			}
			return float.MaxValue;
		}

		internal static bool Overlap(Shape a, Shape b)
		{
			if (a.kind == Kind.None || b.kind == Kind.None)
			{
				return false;
			}
			if (a.kind > b.kind)
			{
				Shape t = a;
				a = b;
				b = t;
			}
			if (a.kind == Kind.Circle)
			{
				return Distance(b, a.center) <= a.radius;
			}
			if (a.kind == Kind.Box && b.kind == Kind.Box)
			{
				return !Separated(a, b, a.axisX) && !Separated(a, b, a.axisY) && !Separated(a, b, b.axisX) && !Separated(a, b, b.axisY);
			}
			// Chains against a box or a chain: any of b's segments meeting a.
			for (int i = 0; i + 1 < b.points.Length; ++i)
			{
				if (SegmentTouches(a, b.points[i], b.points[i + 1]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Distance along the (normalized) ray to the shape, 0 when the origin is inside, -1 when missed.</summary>
		internal static float Raycast(Shape s, Vector2 origin, Vector2 direction)
		{
			switch (s.kind)
			{
				case Kind.Circle:
				{
					Vector2 m = origin - s.center;
					float c = Dot(m, m) - s.radius * s.radius;
					if (c <= 0f)
					{
						return 0f;
					}
					float b = Dot(m, direction);
					float l_disc = b * b - c;
					if (b > 0f || l_disc < 0f)
					{
						return -1f;
					}
					return -b - (float)Math.Sqrt(l_disc);
				}
				case Kind.Box:
				{
					Vector2 o = s.ToLocal(origin);
					Vector2 d = new Vector2(Dot(direction, s.axisX), Dot(direction, s.axisY));
					float t0;
					float t1;
					if (!Clip(o, d, s.half, out t0, out t1) || t1 < 0f)
					{
						return -1f;
					}
					return Math.Max(t0, 0f);
				}
				case Kind.Chain:
				{
					float l_best = -1f;
					for (int i = 0; i + 1 < s.points.Length; ++i)
					{
						float t = RaySegment(origin, direction, s.points[i], s.points[i + 1]);
						if (t >= 0f && (l_best < 0f || t < l_best))
						{
							l_best = t;
						}
					}
					return l_best;
				}
			}
			return -1f;
		}

		private static bool Separated(Shape a, Shape b, Vector2 axis)
		{
			float l_distance = Math.Abs(Dot(b.center - a.center, axis));
			float l_ra = Math.Abs(Dot(a.axisX, axis)) * a.half.x + Math.Abs(Dot(a.axisY, axis)) * a.half.y;
			float l_rb = Math.Abs(Dot(b.axisX, axis)) * b.half.x + Math.Abs(Dot(b.axisY, axis)) * b.half.y;
			return l_distance > l_ra + l_rb;
		}

		private static bool SegmentTouches(Shape s, Vector2 p0, Vector2 p1)
		{
			if (s.kind == Kind.Box)
			{
				Vector2 o = s.ToLocal(p0);
				Vector2 e = s.ToLocal(p1);
				float t0;
				float t1;
				return Clip(o, e - o, s.half, out t0, out t1) && t1 >= 0f && t0 <= 1f;
			}
			for (int i = 0; i + 1 < s.points.Length; ++i)
			{
				if (SegmentsIntersect(p0, p1, s.points[i], s.points[i + 1]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Slab clip of o + t d against the box [-half, half]; false when the line misses.</summary>
		private static bool Clip(Vector2 o, Vector2 d, Vector2 half, out float t0, out float t1)
		{
			t0 = float.MinValue;
			t1 = float.MaxValue;
			for (int l_axis = 0; l_axis < 2; ++l_axis)
			{
				float l_o = l_axis == 0 ? o.x : o.y;
				float l_d = l_axis == 0 ? d.x : d.y;
				float l_h = l_axis == 0 ? half.x : half.y;
				if (Math.Abs(l_d) < 1e-12f)
				{
					if (l_o < -l_h || l_o > l_h)
					{
						return false;
					}
					continue;
				}
				float l_a = (-l_h - l_o) / l_d;
				float l_b = (l_h - l_o) / l_d;
				t0 = Math.Max(t0, Math.Min(l_a, l_b));
				t1 = Math.Min(t1, Math.Max(l_a, l_b));
			}
			return t0 <= t1;
		}

		private static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float l_len = Dot(ab, ab);
			float t = l_len > 0f ? Mathf.Clamp01(Dot(p - a, ab) / l_len) : 0f;
			return (p - (a + ab * t)).magnitude;
		}

		private static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		private static bool SegmentsIntersect(Vector2 p0, Vector2 p1, Vector2 q0, Vector2 q1)
		{
			Vector2 r = p1 - p0;
			Vector2 s = q1 - q0;
			float l_denominator = Cross(r, s);
			if (Math.Abs(l_denominator) < 1e-12f)
			{
				return SegmentDistance(q0, p0, p1) < 1e-6f || SegmentDistance(q1, p0, p1) < 1e-6f;
			}
			float t = Cross(q0 - p0, s) / l_denominator;
			float u = Cross(q0 - p0, r) / l_denominator;
			return t >= 0f && t <= 1f && u >= 0f && u <= 1f;
		}

		private static float RaySegment(Vector2 origin, Vector2 direction, Vector2 a, Vector2 b)
		{
			Vector2 s = b - a;
			float l_denominator = Cross(direction, s);
			if (Math.Abs(l_denominator) < 1e-12f)
			{
				return -1f;
			}
			float t = Cross(a - origin, s) / l_denominator;
			float u = Cross(a - origin, direction) / l_denominator;
			return t >= 0f && u >= 0f && u <= 1f ? t : -1f;
		}
	}
}
