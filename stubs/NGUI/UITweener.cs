// Stand-in for the NGUI library: UITweener, the base of every tween.
using System;
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// Moves a factor between 0 and 1 over <see cref="duration"/> seconds after <see cref="delay"/>,
/// in its direction, and applies it through <see cref="OnUpdate"/>. A tween plays while enabled;
/// a Once tween disables itself at its end and runs <see cref="onFinished"/>; Loop restarts and
/// PingPong turns around.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	#region Settings
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	/// <summary>
	/// When true the tween runs on unscaled time (Time.realtimeSinceStartup), so a paused game
	/// does not stop it.
	/// </summary>
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	#endregion

	private Direction m_direction = Direction.Forward;
	private float m_factor;
	private bool m_started;
	private float m_delayLeft;
	private float m_lastRealtime;

	public Direction direction
	{
		get { return m_direction; }
	}

	protected void OnEnable()
	{
		m_lastRealtime = Time.realtimeSinceStartup;
	}

	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? now - m_lastRealtime : Time.deltaTime;
		m_lastRealtime = now;

		if (!m_started)
		{
			m_started = true;
			m_delayLeft = delay;
		}
		if (m_delayLeft > 0f)
		{
			m_delayLeft -= delta;
			if (m_delayLeft > 0f)
			{
				return;
			}
			delta = -m_delayLeft;
			m_delayLeft = 0f;
		}

		float step = duration > 0f ? delta / duration : 1f;
		m_factor += m_direction == Direction.Forward ? step : -step;

		if (style == Style.Loop)
		{
			if (m_factor > 1f || m_factor < 0f)
			{
				m_factor -= (float)Math.Floor(m_factor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1f)
			{
				m_factor = 2f - m_factor;
				m_direction = Direction.Reverse;
			}
			else if (m_factor < 0f)
			{
				m_factor = -m_factor;
				m_direction = Direction.Forward;
			}
		}
		else if (m_direction == Direction.Forward ? m_factor >= 1f : m_factor <= 0f)
		{
			m_factor = Mathf.Clamp01(m_factor);
			OnUpdate(m_factor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		OnUpdate(m_factor, false);
	}

	#region Playing
	public void Play()
	{
		Play(true);
	}

	/// <summary>
	/// Plays from where the tween is, toward its end (forward) or its start (reverse).
	/// </summary>
	public void Play(bool forward)
	{
		m_direction = forward ? Direction.Forward : Direction.Reverse;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Turns the direction around and plays.
	/// </summary>
	public void Toggle()
	{
		Play(m_direction == Direction.Reverse);
	}

	/// <summary>
	/// Puts the tween back at the start of its direction (from for forward, to for reverse) and
	/// applies that value; the delay is waited again.
	/// </summary>
	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_direction == Direction.Forward ? 0f : 1f;
		OnUpdate(m_factor, false);
	}

	/// <summary>
	/// Sets the start value to the current value.
	/// </summary>
	public virtual void SetStartToCurrentValue()
	{
	}
	#endregion

	/// <summary>
	/// Applies the value for <paramref name="factor"/> (0 = from, 1 = to).
	/// </summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}
