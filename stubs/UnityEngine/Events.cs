// Stand-in for the Unity engine: UnityEvent, an event that nothing adds a listener to.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
	}

	/// <summary>An event with no listeners: nothing in the project adds one, so Invoke calls none.</summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void Invoke()
		{
		}
	}
}
