// Stand-in for the Unity engine: Random, a seedable deterministic generator (xorshift128).
using System;

namespace UnityEngine
{
	/// <summary>Deterministic random numbers; the same seed gives the same sequence.</summary>
	public static class Random
	{
		private static uint s_x;
		private static uint s_y;
		private static uint s_z;
		private static uint s_w;
		private static int s_seed;

		static Random()
		{
			seed = 0;
		}

		/// <summary>Setting the seed restarts the sequence.</summary>
		public static int seed
		{
			get { return s_seed; }
			set
			{
				s_seed = value;
				s_x = (uint)value;
				s_y = s_x * 1812433253u + 1u;
				s_z = s_y * 1812433253u + 1u;
				s_w = s_z * 1812433253u + 1u;
			}
		}

		/// <summary>A value in [0, 1] (both inclusive).</summary>
		public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

		/// <summary>A value in [min, max] (both inclusive).</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>A value in [min, max) (max exclusive); min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return min + (int)(NextUInt() % (uint)(max - min));
		}

		/// <summary>A point inside the circle of radius 1.</summary>
		public static Vector2 insideUnitCircle
		{
			get
			{
				float l_angle = value * 2f * Mathf.PI;
				float l_radius = (float)Math.Sqrt(value);
				return new Vector2(l_radius * (float)Math.Cos(l_angle), l_radius * (float)Math.Sin(l_angle));
			}
		}

		/// <summary>A point on the sphere of radius 1.</summary>
		public static Vector3 onUnitSphere
		{
			get
			{
				float l_z = value * 2f - 1f;
				float l_angle = value * 2f * Mathf.PI;
				float l_r = (float)Math.Sqrt(Math.Max(0f, 1f - l_z * l_z));
				return new Vector3(l_r * (float)Math.Cos(l_angle), l_r * (float)Math.Sin(l_angle), l_z);
			}
		}

		private static uint NextUInt()
		{
			uint l_t = s_x ^ (s_x << 11);
			s_x = s_y;
			s_y = s_z;
			s_z = s_w;
			s_w = s_w ^ (s_w >> 19) ^ l_t ^ (l_t >> 8);
			return s_w;
		}
	}
}
