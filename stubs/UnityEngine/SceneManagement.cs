// Stand-in for the Unity engine: scene loading. Scenes are not files here; the host registers a builder per scene name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	/// <summary>Loads scenes by running the builders the host registered.</summary>
	public static class SceneManager
	{
		private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();

		/// <summary>Registers the code that builds the scene with that name.</summary>
		public static void RegisterScene(string sceneName, Action builder)
		{
			s_builders[sceneName] = builder;
		}

		/// <summary>
		/// Loads the scene over the next frames: progress reaches 0.9 in the first, and in a later frame where
		/// allowSceneActivation is true the builder runs (Single mode first destroys the objects not kept by
		/// DontDestroyOnLoad) and the operation is done. An unknown scene logs an error and is done at once.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			Action l_builder;
			if (!s_builders.TryGetValue(sceneName, out l_builder))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return AsyncOperation.Done();
			}
			AsyncOperation l_operation = new AsyncOperation();
			l_operation.m_tick = o =>
			{
				if (o.m_ticks == 1 || !o.allowSceneActivation)
				{
					o.progress = 0.9f;
					return;
				}
				if (mode == LoadSceneMode.Single)
				{
					EngineLoop.DestroySceneObjects();
				}
				try
				{
					l_builder();
				}
				catch (Exception l_exception)
				{
					Debug.LogError(l_exception.ToString());
				}
				o.progress = 1f;
				o.isDone = true;
			};
			EngineLoop.s_operations.Add(l_operation);
			return l_operation;
		}

		internal static void Reset()
		{
			s_builders.Clear();
		}
	}
}
