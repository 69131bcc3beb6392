// Stand-in for the Unity engine: Object, the base of everything the engine manages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Flags that hide objects from the editor or keep them from being saved.</summary>
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	/// <summary>An exception the engine throws.</summary>
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Base of all engine objects. A destroyed object compares equal to null and converts to false.
	/// </summary>
	public class Object
	{
		private static int s_nextInstanceID;

		[NotCopied] private int m_instanceID;
		private string m_name = "";
		[NotCopied] internal bool m_destroyed;

		public Object()
		{
			m_instanceID = ++s_nextInstanceID;
		}

		public HideFlags hideFlags { get; set; }

		/// <summary>The object's name; a component has the name of its GameObject.</summary>
		public string name
		{
			get
			{
				Component l_component = this as Component;
				if (l_component != null && l_component.m_gameObject != null)
				{
					return l_component.m_gameObject.name;
				}
				return m_name;
			}
			set
			{
				Component l_component = this as Component;
				if (l_component != null && l_component.m_gameObject != null)
				{
					l_component.m_gameObject.name = value;
					return;
				}
				m_name = value;
			}
		}

		public int GetInstanceID()
		{
			return m_instanceID;
		}

		#region Operators
		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool l_xNull = IsNull(x);
			bool l_yNull = IsNull(y);
			if (l_xNull || l_yNull)
			{
				return l_xNull && l_yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			Object l_other = other as Object;
			if (l_other == null && other != null)
			{
				return false;
			}
			return this == l_other;
		}

		public override int GetHashCode()
		{
			return m_instanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
		#endregion

		#region Static API
		/// <summary>Copies original (a GameObject with its children and components, or one component's GameObject tree) into the scene.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, null);
		}

		/// <summary>Copies original into the scene at the given world position and rotation.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Instantiate(original, position, rotation);
		}

		/// <summary>Destroys the object (a GameObject with its children, or a component) at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				EngineLoop.QueueDestroy(obj);
			}
		}

		/// <summary>Destroys the object now.</summary>
		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				EngineLoop.DestroyNow(obj);
			}
		}

		/// <summary>Keeps the root of the object's hierarchy when a scene is loaded in Single mode.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject l_gameObject = target as GameObject;
			if (l_gameObject == null && target is Component)
			{
				l_gameObject = ((Component)target).gameObject;
			}
			if (l_gameObject != null)
			{
				l_gameObject.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
		}

		/// <summary>The first component of type T on an active object of the scene, or null.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject l_gameObject in EngineLoop.s_gameObjects)
			{
				if (!l_gameObject.m_destroyed && l_gameObject.activeInHierarchy)
				{
					foreach (Component l_component in l_gameObject.m_components)
					{
						T l_found = l_component as T;
						if (l_found != null && !l_component.m_destroyed)
						{
							return l_found;
						}
					}
				}
			}
			return null;
		}

		/// <summary>Every component of type T on active objects of the scene.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> l_result = new List<T>();
			foreach (GameObject l_gameObject in EngineLoop.s_gameObjects)
			{
				if (!l_gameObject.m_destroyed && l_gameObject.activeInHierarchy)
				{
					foreach (Component l_component in l_gameObject.m_components)
					{
						T l_found = l_component as T;
						if (l_found != null && !l_component.m_destroyed)
						{
							l_result.Add(l_found);
						}
					}
				}
			}
			return l_result.ToArray();
		}
		#endregion

		internal void NewInstanceID()
		{
			m_instanceID = ++s_nextInstanceID;
		}
	}

	/// <summary>A data asset.</summary>
	public class ScriptableObject : Object
	{
		/// <summary>Creates an instance of a ScriptableObject type.</summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}

	/// <summary>A text file asset.</summary>
	public class TextAsset : Object
	{
		private string m_text;

		public TextAsset()
		{
			m_text = "";
		}

		public TextAsset(string text)
		{
			m_text = text;
		}

		public string text { get { return m_text; } }

		public override string ToString()
		{
			return m_text;
		}
	}
}
