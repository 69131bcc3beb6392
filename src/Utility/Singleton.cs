using UnityEngine;

namespace Utility
{
	/// <summary>
	/// Base of a scene manager that exists once. The first instance to wake becomes Instance, and a
	/// later copy destroys its own GameObject. A subclass that declares its own Awake hides this
	/// one, so Instance also finds the active object in the scene when nothing has been set.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T m_instance;

		public static T Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = FindObjectOfType<T>();
				}
				return m_instance;
			}
		}

		public static bool InstanceExists
		{
			get { return Instance != null; }
		}

		protected void Awake()
		{
			if (m_instance == null)
			{
				m_instance = this as T;
			}
			else if (m_instance != this)
			{
				Destroy(gameObject);
				Debug.LogError("Duplicate " + name + " has been deleted!");
			}
		}
	}
}
