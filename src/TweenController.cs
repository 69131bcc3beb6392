/*
 * Plays a list of UITweeners as a timed sequence, forward in list order or in reverse from the
 * end, then runs the matching callback list. Each entry's delay is a wait between starts, and the
 * finish time comes from a single tweener's duration. Starting either direction stops both
 * coroutines first, so only one sequence runs at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TweenController : MonoBehaviour
{
    [Serializable]
    public struct TweenEvent
    {
        public UITweener tweener;
        /// <summary>
        /// Seconds to wait before this tweener starts, counted from the start of the previous entry
        /// in forward order.
        /// </summary>
        public float delay;
    }

    [SerializeField]
    TweenEvent[] m_tweenEvents;
    [SerializeField]
    private bool m_autoPlayOnEnable = false;

    [Header("Callbacks")]
    public float DelayOnForwardStart;
    public float DelayOnForwardFinish;
    public float DelayOnReverseStart;
    public float DelayOnReverseFinish;

    public List<EventDelegate> onForwardFinished = new List<EventDelegate>();
    public List<EventDelegate> onReverseFinished = new List<EventDelegate>();

    private void Awake()
    {
        for (int i = 0; i < m_tweenEvents.Length; ++i)
        {
            m_tweenEvents[i].tweener.ResetToBeginning();
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < m_tweenEvents.Length; ++i)
        {
            // Tweeners are switched off on enable, so none runs until a sequence starts it.
            m_tweenEvents[i].tweener.enabled = false;
        }

        if (m_autoPlayOnEnable)
        {
            PlayForward();
        }
    }

    public IEnumerator PlayForwardCoroutine()
    {
        yield return new WaitForSeconds(DelayOnForwardStart);

        for (int i = 0; i < m_tweenEvents.Length; ++i)
        {
            yield return new WaitForSeconds(m_tweenEvents[i].delay);
            // With ignoreTimeScale off, the tweens run on scaled time as WaitForSeconds does,
            // which keeps the waits in step with them.
            m_tweenEvents[i].tweener.ignoreTimeScale = false;
            // A tweener left in reverse is toggled before restarting, so it plays forward from its
            // start.
            if (m_tweenEvents[i].tweener.direction == AnimationOrTween.Direction.Reverse)
            {
                m_tweenEvents[i].tweener.Toggle();
            }
            m_tweenEvents[i].tweener.ResetToBeginning();
            m_tweenEvents[i].tweener.enabled = true;
            m_tweenEvents[i].tweener.PlayForward();
        }

        // The finish is timed from the last tweener only. With delays 0 and 0.2 and durations of
        // 0.5, the callbacks run at 0.7 s plus DelayOnForwardFinish, so a longer earlier tweener
        // could still be playing.
        float duration = m_tweenEvents[m_tweenEvents.Length - 1].tweener.duration;
        yield return new WaitForSeconds(duration);
        yield return new WaitForSeconds(DelayOnForwardFinish);
        EventDelegate.Execute(onForwardFinished);
    }

    public void PlayForward()
    {
        // Stopping by name first means a repeat call, or a reverse still playing, does not run
        // alongside the new sequence.
        StopCoroutine("PlayReverseCoroutine");
        StopCoroutine("PlayForwardCoroutine");
        StartCoroutine("PlayForwardCoroutine");
    }

    public IEnumerator PlayReverseCoroutine()
    {
        yield return new WaitForSeconds(DelayOnReverseStart);

        for (int i = m_tweenEvents.Length - 1; i >= 0; --i)
        {
            m_tweenEvents[i].tweener.ignoreTimeScale = false;
            if(m_tweenEvents[i].tweener.direction == AnimationOrTween.Direction.Forward)
            {
                m_tweenEvents[i].tweener.Toggle();
            }
            m_tweenEvents[i].tweener.ResetToBeginning();
            m_tweenEvents[i].tweener.enabled = true;
            m_tweenEvents[i].tweener.PlayReverse();
            // For the last entry, this waits its duration minus the forward gap. With durations
            // 0.5 and 0.5 and a last delay of 0.2, it waits 0.5 - (0.5 - 0.2) = 0.2 before the
            // previous tweener starts. With a single entry this branch is skipped.
            if(i == m_tweenEvents.Length - 1 && i > 0)
            {
                yield return new WaitForSeconds(m_tweenEvents[i].tweener.duration - (m_tweenEvents[i-1].tweener.duration - m_tweenEvents[i].delay));
            }
            else
            {
                // Every other entry, index 0 included, waits its own delay after starting.
                yield return new WaitForSeconds(m_tweenEvents[i].delay);
            }
        }

        // Then it waits the first tweener's duration. In the example, index 0 starts at 0.2 and
        // ends at 0.7, and onReverseFinished runs after DelayOnReverseFinish.
        yield return new WaitForSeconds(m_tweenEvents[0].tweener.duration);
        yield return new WaitForSeconds(DelayOnReverseFinish);

        EventDelegate.Execute(onReverseFinished);
    }

    public void PlayReverse()
    {
        StopCoroutine("PlayForwardCoroutine");
        StopCoroutine("PlayReverseCoroutine");
        StartCoroutine("PlayReverseCoroutine");
    }
}
