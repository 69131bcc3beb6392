// Stand-in for the Unity engine: finding and calling script messages (Awake, Update, ...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The messages the engine loop sends.</summary>
	internal enum Msg
	{
		Awake,
		OnEnable,
		Start,
		FixedUpdate,
		Update,
		LateUpdate,
		OnDisable,
		OnDestroy,
		OnTriggerEnter2D,
		OnTriggerStay2D,
		OnTriggerExit2D,
		OnCollisionEnter2D,
		OnTriggerEnter,
		OnCollisionEnter,
		Count
	}

	/// <summary>Finds message methods (public or not, declared or inherited) and calls them, logging what they throw.</summary>
	internal static class Messages
	{
		private static readonly Dictionary<Type, MethodInfo[]> s_tables = new Dictionary<Type, MethodInfo[]>();
		private static readonly Dictionary<string, MethodInfo> s_byName = new Dictionary<string, MethodInfo>();
		private static readonly Dictionary<MethodInfo, bool> s_takesArgument = new Dictionary<MethodInfo, bool>();

		/// <summary>Sends a standard message to a script, with its argument when the method takes one.</summary>
		internal static void Send(MonoBehaviour target, Msg message, object argument = null)
		{
			MethodInfo l_method = Table(target.GetType())[(int)message];
			if (l_method != null)
			{
				Invoke(target, l_method, argument);
			}
		}

		/// <summary>Calls the method; an IEnumerator it returns runs as a coroutine. Exceptions are logged.</summary>
		internal static void Invoke(MonoBehaviour target, MethodInfo method, object argument)
		{
			bool l_takesArgument;
			if (!s_takesArgument.TryGetValue(method, out l_takesArgument))
			{
				l_takesArgument = method.GetParameters().Length == 1;
				s_takesArgument[method] = l_takesArgument;
			}
			object l_result;
			try
			{
				l_result = method.Invoke(target, l_takesArgument ? new object[] { argument } : null);
			}
			catch (TargetInvocationException l_exception)
			{
				Debug.LogError((l_exception.InnerException ?? l_exception).ToString());
				return;
			}
			IEnumerator l_routine = l_result as IEnumerator;
			if (l_routine != null)
			{
				target.StartCoroutine(l_routine, null);
			}
		}

		/// <summary>The method named name that can take value (or no argument), most derived first, or null.</summary>
		internal static MethodInfo FindForValue(Type type, string name, object value)
		{
			string l_key = type.AssemblyQualifiedName + "|" + name + "|" + (value == null ? "" : value.GetType().FullName);
			MethodInfo l_method;
			if (s_byName.TryGetValue(l_key, out l_method))
			{
				return l_method;
			}
			MethodInfo l_noArgument = null;
			foreach (MethodInfo l_candidate in Candidates(type, name))
			{
				ParameterInfo[] l_parameters = l_candidate.GetParameters();
				if (l_parameters.Length == 1 && l_method == null)
				{
					Type l_parameterType = l_parameters[0].ParameterType;
					if (value == null ? !l_parameterType.IsValueType : l_parameterType.IsInstanceOfType(value))
					{
						l_method = l_candidate;
					}
				}
				else if (l_parameters.Length == 0 && l_noArgument == null)
				{
					l_noArgument = l_candidate;
				}
			}
			l_method = l_method ?? l_noArgument;
			s_byName[l_key] = l_method;
			return l_method;
		}

		private static MethodInfo[] Table(Type type)
		{
			MethodInfo[] l_table;
			if (s_tables.TryGetValue(type, out l_table))
			{
				return l_table;
			}
			l_table = new MethodInfo[(int)Msg.Count];
			for (int i = 0; i < (int)Msg.Count; ++i)
			{
				bool l_takesArgument = i >= (int)Msg.OnTriggerEnter2D;
				foreach (MethodInfo l_candidate in Candidates(type, ((Msg)i).ToString()))
				{
					int l_count = l_candidate.GetParameters().Length;
					if (l_count == 0 || (l_takesArgument && l_count == 1))
					{
						l_table[i] = l_candidate;
						break;
					}
				}
			}
			s_tables[type] = l_table;
			return l_table;
		}

		private static IEnumerable<MethodInfo> Candidates(Type type, string name)
		{
			for (Type l_t = type; l_t != null && l_t != typeof(MonoBehaviour); l_t = l_t.BaseType)
			{
				foreach (MethodInfo l_method in l_t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (l_method.Name == name && !l_method.IsGenericMethodDefinition && !l_method.IsAbstract)
					{
						yield return l_method;
					}
				}
			}
		}
	}
}
