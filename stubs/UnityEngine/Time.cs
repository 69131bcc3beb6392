// Stand-in for the Unity engine: Time. Every frame is 1/60 s of unscaled time; nothing depends on the wall clock.
using System;

namespace UnityEngine
{
	/// <summary>Frame time. deltaTime is 1/60 s times timeScale; inside FixedUpdate it is fixedDeltaTime.</summary>
	public static class Time
	{
		internal const float FrameDuration = 1f / 60f;

		private static float s_time;
		private static float s_deltaTime;
		private static float s_fixedTime;
		private static double s_realtime;
		private static int s_frameCount;
		private static bool s_inFixedStep;
		private static float s_timeScale = 1f;
		private static float s_fixedDeltaTime = FrameDuration;

		public static float deltaTime { get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; } }
		public static float time { get { return s_inFixedStep ? s_fixedTime : s_time; } }
		public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = value; } }
		public static int frameCount { get { return s_frameCount; } }
		public static int renderedFrameCount { get { return s_frameCount; } }
		/// <summary>Unscaled seconds since start: frames run times 1/60.</summary>
		public static float realtimeSinceStartup { get { return (float)s_realtime; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = Math.Max(0f, value); } }

		internal static double realtime { get { return s_realtime; } }

		internal static void BeginFrame()
		{
			++s_frameCount;
			s_realtime += FrameDuration;
			s_deltaTime = FrameDuration * s_timeScale;
			s_time += s_deltaTime;
		}

		internal static void BeginFixedStep()
		{
			s_fixedTime += s_fixedDeltaTime;
			s_inFixedStep = true;
		}

		internal static void EndFixedStep()
		{
			s_inFixedStep = false;
		}

		internal static void Reset()
		{
			s_time = 0f;
			s_deltaTime = 0f;
			s_fixedTime = 0f;
			s_realtime = 0.0;
			s_frameCount = 0;
			s_inFixedStep = false;
			s_timeScale = 1f;
			s_fixedDeltaTime = FrameDuration;
		}
	}
}
