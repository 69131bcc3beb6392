// Stand-in for the Unity engine: coroutines and the instructions they yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of the values a coroutine yields to wait.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>Waits the given number of seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	/// <summary>Waits until the end of the current frame.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>Waits until after the next fixed (physics) step.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>An operation that finishes over frames; a coroutine yielding it waits until isDone.</summary>
	public class AsyncOperation : YieldInstruction
	{
		private bool m_allowSceneActivation = true;
		/// <summary>Called once a frame until the operation is done.</summary>
		internal Action<AsyncOperation> m_tick;
		internal int m_ticks;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }

		/// <summary>While false, a scene load stays at progress 0.9 and does not finish.</summary>
		public bool allowSceneActivation
		{
			get { return m_allowSceneActivation; }
			set { m_allowSceneActivation = value; }
		}

		internal static AsyncOperation Done()
		{
			AsyncOperation l_operation = new AsyncOperation();
			l_operation.isDone = true;
			l_operation.progress = 1f;
			return l_operation;
		}
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase
		{
			Frame,
			Fixed,
			EndOfFrame
		}

		internal MonoBehaviour m_owner;
		internal string m_methodName;
		internal bool m_done;
		private List<IEnumerator> m_stack = new List<IEnumerator>();
		private object m_wait;
		internal Phase m_phase;
		/// <summary>The engine's pass counter when the coroutine last yielded: it never resumes in that pass.</summary>
		private int m_yieldPass;
		private int m_yieldFrame;
		private int m_yieldFixedStep;
		private float m_resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_owner = owner;
			m_methodName = methodName;
			m_stack.Add(routine);
		}

		internal void Stop()
		{
			m_done = true;
			m_stack.Clear();
			m_owner.m_coroutines.Remove(this);
			// Coroutines waiting for this one go on at once.
			foreach (Coroutine l_waiting in EngineLoop.s_coroutines.ToArray())
			{
				if (!l_waiting.m_done && l_waiting.m_wait == this)
				{
					l_waiting.m_wait = null;
					l_waiting.Advance();
				}
			}
		}

		/// <summary>Whether the coroutine waits for this phase and may go on now.</summary>
		internal bool IsReady(Phase phase)
		{
			if (m_done || m_phase != phase || m_yieldPass == EngineLoop.s_pass)
			{
				return false;
			}
			switch (phase)
			{
				case Phase.Fixed:
					return EngineLoop.s_fixedStepCount > m_yieldFixedStep;
				case Phase.EndOfFrame:
					return true;
			}
			if (m_wait == null)
			{
				return Time.frameCount > m_yieldFrame;
			}
			WaitForSeconds l_seconds = m_wait as WaitForSeconds;
			if (l_seconds != null)
			{
				return Time.frameCount > m_yieldFrame && Time.time >= m_resumeTime;
			}
			Coroutine l_other = m_wait as Coroutine;
			if (l_other != null)
			{
				return l_other.m_done;
			}
			AsyncOperation l_operation = m_wait as AsyncOperation;
			if (l_operation != null)
			{
				return l_operation.isDone;
			}
			return Time.frameCount > m_yieldFrame;
		}

		/// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
		internal void Advance()
		{
			while (!m_done)
			{
				if (m_stack.Count == 0)
				{
					Stop();
					return;
				}
				IEnumerator l_top = m_stack[m_stack.Count - 1];
				bool l_moved;
				try
				{
					l_moved = l_top.MoveNext();
				}
				catch (Exception l_exception)
				{
					Debug.LogError(l_exception.ToString());
					Stop();
					return;
				}
				if (m_done)
				{
					// Stopped from inside its own body.
					return;
				}
				if (!l_moved)
				{
					m_stack.RemoveAt(m_stack.Count - 1);
					continue;
				}
				object l_value = l_top.Current;
				IEnumerator l_nested = l_value as IEnumerator;
				if (l_nested != null)
				{
					m_stack.Add(l_nested);
					continue;
				}
				Wait(l_value);
				return;
			}
		}

		private void Wait(object value)
		{
			m_wait = value;
			m_yieldPass = EngineLoop.s_pass;
			m_yieldFrame = Time.frameCount;
			m_yieldFixedStep = EngineLoop.s_fixedStepCount;
			m_phase = Phase.Frame;
			if (value is WaitForFixedUpdate)
			{
				m_phase = Phase.Fixed;
			}
			else if (value is WaitForEndOfFrame)
			{
				m_phase = Phase.EndOfFrame;
			}
			else if (value is WaitForSeconds)
			{
				m_resumeTime = Time.time + ((WaitForSeconds)value).m_seconds;
			}
		}
	}
}
