// Stand-in for the Unity engine: the player loop and the scene's bookkeeping, plus the host's controls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Runs frames as Unity's player loop does: pending Start calls, fixed steps (FixedUpdate, 2D physics,
	/// trigger and collision messages, WaitForFixedUpdate), Update, coroutines, LateUpdate,
	/// WaitForEndOfFrame, then the objects destroyed during the frame. The host drives it.
	/// </summary>
	public static class EngineLoop
	{
		private const int MaxFixedStepsPerFrame = 20;

		internal static List<GameObject> s_gameObjects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Collider2D> s_colliders2D = new List<Collider2D>();
		internal static List<Rigidbody2D> s_bodies2D = new List<Rigidbody2D>();
		internal static List<Rigidbody> s_bodies = new List<Rigidbody>();
		internal static List<Collider> s_colliders = new List<Collider>();
		internal static List<Camera> s_cameras = new List<Camera>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<AsyncOperation> s_operations = new List<AsyncOperation>();
		private static List<Object> s_destroyQueue = new List<Object>();
		/// <summary>Counts coroutine passes; a coroutine never resumes in the pass it yielded in.</summary>
		internal static int s_pass;
		internal static int s_fixedStepCount;
		private static double s_fixedAccumulator;

		#region Host controls
		/// <summary>Runs one frame (1/60 s of unscaled time).</summary>
		public static void Step()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			s_fixedAccumulator += Time.deltaTime;
			int l_steps = 0;
			while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6 && Time.fixedDeltaTime > 0f && l_steps < MaxFixedStepsPerFrame)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				++l_steps;
				FixedStep();
			}
			if (l_steps == MaxFixedStepsPerFrame)
			{
				s_fixedAccumulator = 0.0;
			}
			RunStarts();
			SendToAll(Msg.Update);
			foreach (AsyncOperation l_operation in s_operations.ToArray())
			{
				l_operation.m_ticks++;
				l_operation.m_tick(l_operation);
			}
			s_operations.RemoveAll(o => o.isDone);
			ResumeCoroutines(Coroutine.Phase.Frame);
			SendToAll(Msg.LateUpdate);
			ResumeCoroutines(Coroutine.Phase.EndOfFrame);
			ProcessDestroyQueue();
		}

		/// <summary>Runs n frames.</summary>
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; ++i)
			{
				Step();
			}
		}

		/// <summary>
		/// Clears the scene (every object is destroyed without messages) and all engine state: time, input,
		/// random seed, Application settings, registered resources and scenes, physics settings, screen size.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject l_gameObject in s_gameObjects)
			{
				l_gameObject.m_destroyed = true;
				foreach (Component l_component in l_gameObject.m_components)
				{
					l_component.m_destroyed = true;
				}
			}
			s_gameObjects.Clear();
			s_behaviours.Clear();
			s_colliders2D.Clear();
			s_bodies2D.Clear();
			s_bodies.Clear();
			s_colliders.Clear();
			s_cameras.Clear();
			s_coroutines.Clear();
			s_operations.Clear();
			s_destroyQueue.Clear();
			s_pass = 0;
			s_fixedStepCount = 0;
			s_fixedAccumulator = 0.0;
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
			Application.Reset();
			Resources.Reset();
			UnityEngine.SceneManagement.SceneManager.Reset();
			Physics2D.Reset();
			Physics.Reset();
			Screen.width = 1280;
			Screen.height = 720;
			Cursor.visible = true;
			Gizmos.color = Color.white;
		}

		/// <summary>
		/// Takes a GameObject tree out of the scene and makes it a prefab: no messages reach it and Find /
		/// FindObjectOfType don't see it; Instantiate puts copies into the scene. Build a prefab by calling
		/// this on an empty new GameObject first, then parent children to it and add components, so that no
		/// Awake runs on the prefab itself.
		/// </summary>
		public static void MakePrefab(GameObject gameObject)
		{
			if (gameObject.transform.parent != null)
			{
				gameObject.transform.SetParent(null);
			}
			gameObject.m_isPrefab = true;
			RefreshActivation(gameObject);
		}

		/// <summary>Like GameObject.Find (a name or a path "A/B/C", "/A" for a root), optionally also among inactive objects.</summary>
		public static GameObject Find(string path, bool includeInactive)
		{
			bool l_fromRoot = path.StartsWith("/");
			string[] l_parts = path.Trim('/').Split('/');
			foreach (GameObject l_gameObject in s_gameObjects)
			{
				if (l_gameObject.m_destroyed || l_gameObject.transform.root.gameObject.m_isPrefab)
				{
					continue;
				}
				if (!includeInactive && !l_gameObject.activeInHierarchy)
				{
					continue;
				}
				Transform l_t = l_gameObject.transform;
				bool l_match = true;
				for (int i = l_parts.Length - 1; i >= 0 && l_match; --i)
				{
					l_match = l_t != null && l_t.name == l_parts[i];
					l_t = l_t != null ? l_t.parent : null;
				}
				if (l_match && (!l_fromRoot || l_t == null))
				{
					return l_gameObject;
				}
			}
			return null;
		}
		#endregion

		#region Phases
		private static void RunStarts()
		{
			bool l_any = true;
			for (int l_round = 0; l_any && l_round < 10; ++l_round)
			{
				l_any = false;
				foreach (MonoBehaviour l_behaviour in s_behaviours.ToArray())
				{
					if (!l_behaviour.m_started && l_behaviour.m_onEnabled && !l_behaviour.m_destroyed)
					{
						l_behaviour.m_started = true;
						l_any = true;
						Messages.Send(l_behaviour, Msg.Start);
					}
				}
			}
		}

		/// <summary>
		/// Sends the message to the scripts enabled when the phase begins (one enabled during the
		/// phase gets it from the next phase on, as Unity adds it to its lists then).
		/// </summary>
		private static void SendToAll(Msg message)
		{
			foreach (MonoBehaviour l_behaviour in s_behaviours.FindAll(b => b.m_started && b.m_onEnabled))
			{
				if (l_behaviour.m_onEnabled && !l_behaviour.m_destroyed)
				{
					Messages.Send(l_behaviour, message);
				}
			}
		}

		private static void FixedStep()
		{
			Time.BeginFixedStep();
			try
			{
				SendToAll(Msg.FixedUpdate);
				Physics2D.Simulate(Time.fixedDeltaTime);
				Physics.Simulate(Time.fixedDeltaTime);
				++s_fixedStepCount;
				ResumeCoroutines(Coroutine.Phase.Fixed);
			}
			finally
			{
				Time.EndFixedStep();
			}
		}

		private static void ResumeCoroutines(Coroutine.Phase phase)
		{
			++s_pass;
			foreach (Coroutine l_coroutine in s_coroutines.ToArray())
			{
				if (l_coroutine.IsReady(phase))
				{
					l_coroutine.Advance();
				}
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}
		#endregion

		#region Object life
		internal static void Register(Component component)
		{
			if (component is MonoBehaviour)
			{
				s_behaviours.Add((MonoBehaviour)component);
			}
			else if (component is Collider2D)
			{
				s_colliders2D.Add((Collider2D)component);
			}
			else if (component is Rigidbody2D)
			{
				s_bodies2D.Add((Rigidbody2D)component);
			}
			else if (component is Rigidbody)
			{
				s_bodies.Add((Rigidbody)component);
			}
			else if (component is Collider)
			{
				s_colliders.Add((Collider)component);
			}
			else if (component is Camera)
			{
				s_cameras.Add((Camera)component);
			}
		}

		/// <summary>Brings the tree's messages in line with whether each object is now active in the scene.</summary>
		internal static void RefreshActivation(GameObject gameObject)
		{
			if (gameObject.m_destroyed)
			{
				return;
			}
			bool l_live = gameObject.activeInHierarchy;
			if (l_live != gameObject.m_live)
			{
				gameObject.m_live = l_live;
				foreach (Component l_component in gameObject.m_components.ToArray())
				{
					if (gameObject.m_live != l_live)
					{
						break;
					}
					if (l_live)
					{
						Activate(l_component);
					}
					else if (l_component is MonoBehaviour)
					{
						Deactivate((MonoBehaviour)l_component, true);
					}
				}
			}
			foreach (Transform l_child in gameObject.transform.m_children.ToArray())
			{
				RefreshActivation(l_child.m_gameObject);
			}
		}

		/// <summary>Awake (once) and OnEnable for a script on an active object.</summary>
		internal static void Activate(Component component)
		{
			MonoBehaviour l_behaviour = component as MonoBehaviour;
			if (l_behaviour == null || l_behaviour.m_destroyed)
			{
				return;
			}
			if (!l_behaviour.m_awoken)
			{
				l_behaviour.m_awoken = true;
				Messages.Send(l_behaviour, Msg.Awake);
			}
			if (l_behaviour.m_enabled && !l_behaviour.m_onEnabled && l_behaviour.m_gameObject.m_live && !l_behaviour.m_destroyed)
			{
				l_behaviour.m_onEnabled = true;
				Messages.Send(l_behaviour, Msg.OnEnable);
			}
		}

		/// <summary>OnDisable when OnEnable was sent; the object's coroutines stop when it is deactivated.</summary>
		internal static void Deactivate(MonoBehaviour behaviour, bool stopCoroutines)
		{
			if (behaviour.m_onEnabled)
			{
				behaviour.m_onEnabled = false;
				Messages.Send(behaviour, Msg.OnDisable);
			}
			if (stopCoroutines)
			{
				behaviour.StopAllCoroutines();
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!s_destroyQueue.Contains(obj))
			{
				s_destroyQueue.Add(obj);
			}
		}

		private static void ProcessDestroyQueue()
		{
			for (int l_round = 0; s_destroyQueue.Count > 0 && l_round < 100; ++l_round)
			{
				Object[] l_queue = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object l_obj in l_queue)
				{
					DestroyNow(l_obj);
				}
			}
			s_gameObjects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(c => c.m_destroyed);
			s_colliders2D.RemoveAll(c => c.m_destroyed);
			s_bodies2D.RemoveAll(c => c.m_destroyed);
			s_bodies.RemoveAll(c => c.m_destroyed);
			s_colliders.RemoveAll(c => c.m_destroyed);
			s_cameras.RemoveAll(c => c.m_destroyed);
		}

		/// <summary>Destroys now: OnDisable, then OnDestroy on scripts that had awoken, then the object is gone.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
			{
				return;
			}
			GameObject l_gameObject = obj as GameObject;
			Component l_component = obj as Component;
			if (l_gameObject != null)
			{
				List<GameObject> l_tree = new List<GameObject>();
				CollectTree(l_gameObject, l_tree);
				foreach (GameObject l_member in l_tree)
				{
					l_member.m_live = false;
					foreach (Component l_memberComponent in l_member.m_components.ToArray())
					{
						if (l_memberComponent is MonoBehaviour)
						{
							Deactivate((MonoBehaviour)l_memberComponent, true);
						}
					}
				}
				foreach (GameObject l_member in l_tree)
				{
					foreach (Component l_memberComponent in l_member.m_components.ToArray())
					{
						MonoBehaviour l_behaviour = l_memberComponent as MonoBehaviour;
						if (l_behaviour != null && l_behaviour.m_awoken && !l_behaviour.m_destroyed)
						{
							Messages.Send(l_behaviour, Msg.OnDestroy);
						}
					}
				}
				Transform l_parent = l_gameObject.transform.m_parent;
				if (l_parent != null)
				{
					l_parent.m_children.Remove(l_gameObject.transform);
					l_gameObject.transform.m_parent = null;
				}
				foreach (GameObject l_member in l_tree)
				{
					l_member.m_destroyed = true;
					foreach (Component l_memberComponent in l_member.m_components)
					{
						l_memberComponent.m_destroyed = true;
					}
				}
			}
			else if (l_component != null)
			{
				if (l_component is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				MonoBehaviour l_behaviour = l_component as MonoBehaviour;
				if (l_behaviour != null)
				{
					Deactivate(l_behaviour, true);
					if (l_behaviour.m_awoken)
					{
						Messages.Send(l_behaviour, Msg.OnDestroy);
					}
				}
				l_component.m_destroyed = true;
				l_component.m_gameObject.m_components.Remove(l_component);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		private static void CollectTree(GameObject gameObject, List<GameObject> tree)
		{
			tree.Add(gameObject);
			foreach (Transform l_child in gameObject.transform.m_children)
			{
				CollectTree(l_child.m_gameObject, tree);
			}
		}

		/// <summary>Destroys every root object not kept by DontDestroyOnLoad (a scene loaded in Single mode).</summary>
		internal static void DestroySceneObjects()
		{
			foreach (GameObject l_gameObject in s_gameObjects.ToArray())
			{
				if (!l_gameObject.m_destroyed && l_gameObject.transform.m_parent == null && !l_gameObject.m_isPrefab && !l_gameObject.m_dontDestroyOnLoad)
				{
					DestroyNow(l_gameObject);
				}
			}
		}
		#endregion
	}
}
