// Stand-in for the Unity engine: Resources, the assets the host registered and the files under Assets/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets by path (without extension): first what the host registered, else a text file under
	/// RootPath (".txt", ".json", ".bytes", ".csv", ".xml", ".yaml") as a TextAsset; else null.
	/// </summary>
	public static class Resources
	{
		private static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".yaml" };
		private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
		private static string s_rootPath;

		/// <summary>
		/// The Resources folder. Default: the first "Assets/Resources" found walking up from the working
		/// folder, then from the program's folder.
		/// </summary>
		public static string RootPath
		{
			get
			{
				if (s_rootPath == null)
				{
					s_rootPath = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory);
				}
				return s_rootPath;
			}
			set { s_rootPath = value; }
		}

		/// <summary>Makes an asset (a prefab GameObject, a ScriptableObject, ...) loadable at that path.</summary>
		public static void Register(string path, Object asset)
		{
			s_registered[path] = asset;
		}

		public static Object Load(string path)
		{
			return Load<Object>(path);
		}

		/// <summary>The asset at path as T (for a component type, that component of a registered GameObject), or null.</summary>
		public static T Load<T>(string path) where T : Object
		{
			Object l_asset;
			if (s_registered.TryGetValue(path, out l_asset) && l_asset)
			{
				T l_typed = l_asset as T;
				if (l_typed != null)
				{
					return l_typed;
				}
				GameObject l_gameObject = l_asset as GameObject;
				if (l_gameObject != null && typeof(Component).IsAssignableFrom(typeof(T)))
				{
					return (T)(Object)l_gameObject.GetComponent(typeof(T));
				}
				return null;
			}
			if (RootPath == null)
			{
				return null;
			}
			foreach (string l_extension in s_textExtensions)
			{
				string l_file = Path.Combine(RootPath, path + l_extension);
				if (File.Exists(l_file))
				{
					TextAsset l_text = new TextAsset(File.ReadAllText(l_file));
					l_text.name = Path.GetFileName(path);
					return l_text as T;
				}
			}
			return null;
		}

		/// <summary>Nothing to unload; the operation is done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return AsyncOperation.Done();
		}

		internal static void Reset()
		{
			s_registered.Clear();
			s_rootPath = null;
		}

		private static string FindRoot(string start)
		{
			for (DirectoryInfo l_dir = new DirectoryInfo(start); l_dir != null; l_dir = l_dir.Parent)
			{
				string l_candidate = Path.Combine(l_dir.FullName, "Assets", "Resources");
				if (Directory.Exists(l_candidate))
				{
					return l_candidate;
				}
			}
			return null;
		}
	}
}
