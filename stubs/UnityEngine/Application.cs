// Stand-in for the Unity engine: Application, Screen, Cursor and SystemLanguage.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>The languages the game tells apart (Unity's values).</summary>
	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Spanish = 34,
		Unknown = 42
	}

	/// <summary>The running application. The host sets persistentDataPath and systemLanguage.</summary>
	public static class Application
	{
		private static string s_persistentDataPath;
		private static string s_streamingAssetsPath;

		static Application()
		{
			Reset();
		}

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		/// <summary>Where save data goes (made when read); a setting of the host (default: "PersistentData" under the working folder).</summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(s_persistentDataPath);
				return s_persistentDataPath;
			}
			set { s_persistentDataPath = value; }
		}

		/// <summary>"StreamingAssets" under the working folder, unless the host sets it.</summary>
		public static string streamingAssetsPath
		{
			get { return s_streamingAssetsPath; }
			set { s_streamingAssetsPath = value; }
		}

		/// <summary>English unless the host sets it.</summary>
		public static SystemLanguage systemLanguage { get; set; }

		/// <summary>Set by Quit; the host reads it and stops.</summary>
		public static bool quitRequested { get; private set; }

		public static void Quit()
		{
			quitRequested = true;
			Debug.Log("Application.Quit");
		}

		internal static void Reset()
		{
			s_persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
			s_streamingAssetsPath = Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
			systemLanguage = SystemLanguage.English;
			quitRequested = false;
		}
	}

	/// <summary>The screen: 1280 x 720 unless the host sets it.</summary>
	public static class Screen
	{
		private static int s_width = 1280;
		private static int s_height = 720;

		public static int width { get { return s_width; } set { s_width = value; } }
		public static int height { get { return s_height; } set { s_height = value; } }
	}

	/// <summary>The mouse cursor.</summary>
	public static class Cursor
	{
		private static bool s_visible = true;

		public static bool visible { get { return s_visible; } set { s_visible = value; } }
	}
}
