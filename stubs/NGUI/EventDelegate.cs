// Stand-in for the NGUI library: EventDelegate, a callback kept in a serialized list and run on an event.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One callback of an NGUI event list. A scene wires it to a method of a MonoBehaviour by name;
/// code can also give it a delegate. An empty delegate does nothing when executed.
/// </summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	private Callback m_callback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		m_callback = call;
	}

	/// <summary>
	/// Calls the parameterless instance method <paramref name="methodName"/> (public or not) of
	/// <paramref name="target"/>, as a delegate wired in a scene does.
	/// </summary>
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>The wired target and method, kept as fields so an instantiated copy calls its own copy.</summary>
	[SerializeField]
	private MonoBehaviour mTarget;
	[SerializeField]
	private string mMethodName;

	/// <summary>
	/// Runs the callback; false when there is none.
	/// </summary>
	public bool Execute()
	{
		if (m_callback == null && mTarget != null && mMethodName != null)
		{
			MethodInfo method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			m_callback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method);
		}
		if (m_callback == null)
		{
			return false;
		}
		m_callback();
		return true;
	}

	/// <summary>
	/// Runs every delegate of the list in order.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null)
			{
				list[i].Execute();
			}
		}
	}
}
