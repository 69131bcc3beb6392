// Stand-in for the Unity engine: UnityEvent, a list of callbacks.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public abstract class UnityEventBase
	{
	}

	/// <summary>Calls its listeners in the order they were added (the host adds what a scene would wire).</summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		private List<UnityAction> m_listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction l_listener in m_listeners.ToArray())
			{
				l_listener();
			}
		}
	}
}
