// Stand-in for the Unity engine: Debug, logging to standard output.
using System;

namespace UnityEngine
{
	/// <summary>Logs to standard output; warnings and errors carry a "LogWarning: " / "LogError: " prefix.</summary>
	public static class Debug
	{
		/// <summary>False: this is a release build.</summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("LogWarning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("LogError: " + message);
		}
	}
}
