// Stand-in for the Unity engine: GameObject, the holder of components in the scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Whether SendMessage logs an error when no component has the method.</summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	/// <summary>An object of the scene: a transform and components.</summary>
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		/// <summary>Set on the root of a prefab: the tree is an asset, not part of the scene.</summary>
		internal bool m_isPrefab;
		internal bool m_dontDestroyOnLoad;
		/// <summary>Whether the object was last seen active in the scene (messages follow this state).</summary>
		internal bool m_live;
		private string m_tag = "Untagged";
		private int m_layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineLoop.s_gameObjects.Add(this);
			EngineLoop.RefreshActivation(this);
		}

		internal GameObject(string name, bool forClone)
		{
			this.name = name;
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws a UnityException when
		/// the tag is not defined in the project.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public bool activeSelf { get { return m_activeSelf; } }

		/// <summary>Active itself, all its parents active, and part of the scene (not a prefab).</summary>
		public bool activeInHierarchy { get { return ActiveInTree && !m_destroyed && !transform.root.gameObject.m_isPrefab; } }

		/// <summary>Active itself and all its parents active (prefab or not).</summary>
		internal bool ActiveInTree
		{
			get
			{
				for (Transform l_t = m_transform; l_t != null; l_t = l_t.m_parent)
				{
					if (!l_t.m_gameObject.m_activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			m_activeSelf = value;
			EngineLoop.RefreshActivation(this);
		}

		#region Components
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent l_require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (l_require.m_Type0 != null && GetComponent(l_require.m_Type0) == null)
				{
					AddComponent(l_require.m_Type0);
				}
			}
			Component l_component = (Component)Activator.CreateInstance(type, true);
			Attach(l_component);
			if (m_live)
			{
				EngineLoop.Activate(l_component);
			}
			return l_component;
		}

		internal void Attach(Component component)
		{
			component.m_gameObject = this;
			m_components.Add(component);
			EngineLoop.Register(component);
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component l_component in m_components)
			{
				if (type.IsInstanceOfType(l_component) && !l_component.m_destroyed)
				{
					return l_component;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component l_component in m_components)
			{
				if (l_component is T && !l_component.m_destroyed)
				{
					return (T)(object)l_component;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> l_result = new List<T>();
			CollectOwn(l_result);
			return l_result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		/// <summary>The first T on this object or its descendants (depth first), on active objects unless includeInactive.</summary>
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (includeInactive || ActiveInTree)
			{
				T l_own = GetComponent<T>();
				if (l_own != null)
				{
					return l_own;
				}
			}
			foreach (Transform l_child in m_transform.m_children)
			{
				T l_found = l_child.m_gameObject.GetComponentInChildren<T>(includeInactive);
				if (l_found != null)
				{
					return l_found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l_result = new List<T>();
			CollectInChildren(l_result, includeInactive);
			return l_result.ToArray();
		}

		/// <summary>The first T on this object or its parents, on active objects.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform l_t = m_transform; l_t != null; l_t = l_t.m_parent)
			{
				if (l_t.m_gameObject.ActiveInTree)
				{
					T l_found = l_t.m_gameObject.GetComponent<T>();
					if (l_found != null)
					{
						return l_found;
					}
				}
			}
			return default(T);
		}

		private void CollectOwn<T>(List<T> result)
		{
			foreach (Component l_component in m_components)
			{
				if (l_component is T && !l_component.m_destroyed)
				{
					result.Add((T)(object)l_component);
				}
			}
		}

		private void CollectInChildren<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !m_activeSelf)
			{
				return;
			}
			if (includeInactive || ActiveInTree)
			{
				CollectOwn(result);
			}
			foreach (Transform l_child in m_transform.m_children)
			{
				l_child.m_gameObject.CollectInChildren(result, includeInactive);
			}
		}
		#endregion

		#region Messages
		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool l_received = false;
			if (activeInHierarchy)
			{
				foreach (Component l_component in m_components.ToArray())
				{
					MonoBehaviour l_behaviour = l_component as MonoBehaviour;
					if (l_behaviour == null || l_behaviour.m_destroyed)
					{
						continue;
					}
					MethodInfo l_method = Messages.FindForValue(l_behaviour.GetType(), methodName, value);
					if (l_method != null)
					{
						l_received = true;
						Messages.Invoke(l_behaviour, l_method, value);
					}
				}
			}
			if (!l_received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
		#endregion

		#region Finding
		/// <summary>The first active object with the tag, or null.</summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws a
			// UnityException.
			foreach (GameObject l_gameObject in EngineLoop.s_gameObjects)
			{
				if (l_gameObject.m_tag == tag && l_gameObject.activeInHierarchy)
				{
					return l_gameObject;
				}
			}
			return null;
		}

		/// <summary>Every active object with the tag.</summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array here, where Unity throws a UnityException.
			List<GameObject> l_result = new List<GameObject>();
			foreach (GameObject l_gameObject in EngineLoop.s_gameObjects)
			{
				if (l_gameObject.m_tag == tag && l_gameObject.activeInHierarchy)
				{
					l_result.Add(l_gameObject);
				}
			}
			return l_result.ToArray();
		}
		#endregion
	}
}
