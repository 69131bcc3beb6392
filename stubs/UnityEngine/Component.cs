// Stand-in for the Unity engine: Component and Behaviour.
using System;

namespace UnityEngine
{
	/// <summary>Base of everything attached to a GameObject.</summary>
	public class Component : Object
	{
		[NotCopied] internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public bool CompareTag(string tag)
		{
			return m_gameObject.tag == tag;
		}

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

		/// <summary>Called on the copy made by Instantiate, after all fields are copied, to renew engine state.</summary>
		internal virtual void OnCloned()
		{
		}
	}

	/// <summary>A component that can be enabled and disabled.</summary>
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		/// <summary>Enabling or disabling a MonoBehaviour on an active object sends OnEnable / OnDisable.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				MonoBehaviour l_behaviour = this as MonoBehaviour;
				if (l_behaviour != null && m_gameObject != null && m_gameObject.m_live && !m_destroyed)
				{
					if (value)
					{
						EngineLoop.Activate(l_behaviour);
					}
					else
					{
						EngineLoop.Deactivate(l_behaviour, false);
					}
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}
}
