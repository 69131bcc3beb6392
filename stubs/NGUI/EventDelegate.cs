// Stand-in for the NGUI library: EventDelegate, a callback kept in a serialized list and run on an event.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One callback of an NGUI event list. A scene wires it to a method of a MonoBehaviour by name
/// (kept as target and name, so Instantiate points a copy at the copied target); code can also
/// give it a delegate. An empty delegate does nothing when executed.
/// </summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	private Callback m_callback;
	/// <summary>What a scene wires (kept by Instantiate, re-pointed at the copy).</summary>
	[SerializeField] private MonoBehaviour m_target;
	[SerializeField] private string m_methodName;

	public EventDelegate()
	{
	}

	/// <summary>
	/// A delegate to a MonoBehaviour's method is kept as its target and name too, as NGUI does, so
	/// a copy made by Instantiate calls its own copy.
	/// </summary>
	public EventDelegate(Callback call)
	{
		m_callback = call;
		m_target = call.Target as MonoBehaviour;
		m_methodName = call.Method.Name;
	}

	/// <summary>
	/// Calls the parameterless instance method <paramref name="methodName"/> (public or not) of
	/// <paramref name="target"/>, as a delegate wired in a scene does.
	/// </summary>
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_target = target;
		m_methodName = methodName;
	}

	/// <summary>
	/// Runs the callback; false when there is none.
	/// </summary>
	public bool Execute()
	{
		if (m_callback == null && m_target != null)
		{
			MethodInfo method = m_target.GetType().GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			m_callback = (Callback)Delegate.CreateDelegate(typeof(Callback), m_target, method);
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
