// Stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of scripts. The engine loop sends the messages a script declares (Awake, OnEnable, Start,
	/// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, trigger and collision messages) by reflection.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NotCopied] internal bool m_awoken;
		[NotCopied] internal bool m_started;
		/// <summary>OnEnable was sent and OnDisable not since.</summary>
		[NotCopied] internal bool m_onEnabled;
		[NotCopied] internal List<Coroutine> m_coroutines = new List<Coroutine>();

		/// <summary>Logs a message (as Debug.Log).</summary>
		public static void print(object message)
		{
			Debug.Log(message);
		}

		#region Coroutines
		/// <summary>Runs routine up to its first yield now, and the rest over the following frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		/// <summary>Starts the coroutine method with that name (it may be private).</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>Starts the coroutine method with that name, passing value to its parameter.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo l_method = Messages.FindForValue(GetType(), methodName, value);
			if (l_method == null || !typeof(IEnumerator).IsAssignableFrom(l_method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!CanStartCoroutine())
			{
				return null;
			}
			object[] l_args = l_method.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator l_routine = (IEnumerator)l_method.Invoke(this, l_args);
			return StartCoroutine(l_routine, methodName);
		}

		/// <summary>Stops the coroutines of this script started with that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine l_coroutine in m_coroutines.ToArray())
			{
				if (l_coroutine.m_methodName == methodName)
				{
					l_coroutine.Stop();
				}
			}
		}

		/// <summary>Stops every coroutine of this script.</summary>
		public void StopAllCoroutines()
		{
			foreach (Coroutine l_coroutine in m_coroutines.ToArray())
			{
				l_coroutine.Stop();
			}
		}

		private bool CanStartCoroutine()
		{
			if (m_destroyed || m_gameObject == null || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return false;
			}
			return true;
		}

		internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null || !CanStartCoroutine())
			{
				return null;
			}
			Coroutine l_coroutine = new Coroutine(this, routine, methodName);
			m_coroutines.Add(l_coroutine);
			EngineLoop.s_coroutines.Add(l_coroutine);
			l_coroutine.Advance();
			return l_coroutine;
		}
		#endregion
	}
}
