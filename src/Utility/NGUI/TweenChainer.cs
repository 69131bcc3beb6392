/*
 * Plays a list of NGUI tweens one after another, either forward in list order or in reverse from
 * the last. It waits each tween's duration plus delay before starting the next. A single coroutine
 * drives the chain, and starting either direction first stops any running chain and reactivates
 * the object if needed. UnityEvents fire when the chain starts, when each tween starts and when
 * the chain completes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Utility.NGUI
{
public class TweenChainer : MonoBehaviour
{
	/// <summary>
	/// Right-clicking this field in the inspector offers both play directions.
	/// </summary>
	[SerializeField, ContextMenuItem("Play Forward", "PlayForward"), ContextMenuItem("Play Reverse", "PlayReverse")]
	public bool playOnAwake;

	[SerializeField]
	public TweenChainer.ChainedTween[] tweens = new TweenChainer.ChainedTween[0];

	[SerializeField, Space(12f)]
	public UnityEvent onPlayForwardStart = new UnityEvent();

	[SerializeField]
	public UnityEvent onPlayReverseStart = new UnityEvent();

	[SerializeField]
	public UnityEvent onPlayForwardComplete = new UnityEvent();

	[SerializeField]
	public UnityEvent onPlayReverseComplete = new UnityEvent();

	private void Start()
	{
		// Every tween is reset before any autoplay, so a forward chain begins from each tween's
		// starting state.
		this.ResetToBeginning();
		if (this.playOnAwake)
		{
			this.PlayForward();
		}
	}

	public void PlayForward()
	{
		// A coroutine cannot start on an inactive object, so the object is activated before
		// StartCoroutine.
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		// Stopping first keeps two chains from stepping through the tweens at once.
		base.StopAllCoroutines();
		base.StartCoroutine(this.Play(true));
	}

	public void PlayReverse()
	{
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		base.StopAllCoroutines();
		base.StartCoroutine(this.Play(false));
	}

	public void ResetToBeginning()
	{
		for (int i = 0; i < this.tweens.Length; i++)
		{
			this.tweens[i].tween.ResetToBeginning();
		}
	}

	private IEnumerator Play(bool forward)
	{
		if (forward)
		{
			this.onPlayForwardStart.Invoke();
			int i = 0;
			while (i < this.tweens.Length)
			{
				this.tweens[i].tween.Play(forward);
				this.tweens[i].onTweenPlayForwardStart.Invoke();
				// A tween lasting 0.5 s with a 0.2 s delay holds the next tween back for 0.7 s.
				yield return new WaitForSeconds(this.tweens[i].tween.duration + this.tweens[i].tween.delay);
				i++;
			}
			this.onPlayForwardComplete.Invoke();
		}
		else
		{
			this.onPlayReverseStart.Invoke();
			// Reverse play walks from the last tween to the first and fires each tween's
			// reverse-start event.
			int i = this.tweens.Length - 1;
			while (i >= 0)
			{
				this.tweens[i].tween.Play(forward);
				this.tweens[i].onTweenPlayReverseStart.Invoke();
				yield return new WaitForSeconds(this.tweens[i].tween.duration + this.tweens[i].tween.delay);
				i--;
			}
			this.onPlayReverseComplete.Invoke();
		}
		yield break;
	}

	[Serializable]
	public class ChainedTween
	{
		[SerializeField]
		public UITweener tween;

		[SerializeField]
		public UnityEvent onTweenPlayForwardStart = new UnityEvent();

		[SerializeField]
		public UnityEvent onTweenPlayReverseStart = new UnityEvent();
	}
}
}
