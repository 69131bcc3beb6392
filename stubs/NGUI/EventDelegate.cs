// Stand-in for the NGUI library: EventDelegate, a callback kept in a serialized list and run on an event.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One callback of an NGUI event list. A scene wires it to a method of a MonoBehaviour by name
/// (kept as target and name, so Instantiate points a copy at the copied target). An empty delegate
/// does nothing when executed.
/// </summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// An argument of the called method, as a scene wires it: the value of the field or property
	/// <c>field</c> of <c>obj</c> when the delegate runs; null when no object is wired.
	/// </summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public object value
		{
			get
			{
				if (obj == null)
				{
					return null;
				}
				FieldInfo l_field = obj.GetType().GetField(this.field);
				return l_field != null ? l_field.GetValue(obj) : obj.GetType().GetProperty(this.field).GetValue(obj);
			}
		}
	}

	private Callback m_callback;
	/// <summary>What a scene wires (kept by Instantiate, re-pointed at the copy).</summary>
	[SerializeField] private MonoBehaviour m_target;
	[SerializeField] private string m_methodName;
	[SerializeField] private Parameter[] m_parameters;

	/// <summary>One entry per argument of the wired method.</summary>
	public Parameter[] parameters
	{
		get
		{
			if (m_parameters == null || m_parameters.Length == 0)
			{
				m_parameters = new Parameter[Method(-1).GetParameters().Length];
				for (int i = 0; i < m_parameters.Length; ++i)
				{
					m_parameters[i] = new Parameter();
				}
			}
			return m_parameters;
		}
	}

	public EventDelegate()
	{
	}

	/// <summary>
	/// Calls the instance method <paramref name="methodName"/> (public or not) of
	/// <paramref name="target"/>, as a delegate wired in a scene does, with its parameters.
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
		if (m_callback == null && m_target != null && m_parameters != null && m_parameters.Length > 0)
		{
			Method(m_parameters.Length).Invoke(m_target, Array.ConvertAll(m_parameters, parameter => parameter.value));
			return true;
		}
		if (m_callback == null && m_target != null)
		{
			m_callback = (Callback)Delegate.CreateDelegate(typeof(Callback), m_target, Method(0));
		}
		if (m_callback == null)
		{
			return false;
		}
		m_callback();
		return true;
	}

	/// <summary>The wired method with that many parameters (-1: any).</summary>
	private MethodInfo Method(int count)
	{
		foreach (MethodInfo method in m_target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (method.Name == m_methodName && (count < 0 || method.GetParameters().Length == count))
			{
				return method;
			}
		}
		return null;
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
