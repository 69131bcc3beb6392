/*
 * Turns per-frame touch positions into gestures held in a static list. Update calls
 * UpdateInputGestures each frame, which hands a list of positions to DecideGesture. DecideGesture
 * keeps m_inputList in step with that list: it appends new touches, drops touches that have no
 * nearby position, or updates each touch in place. While the count of positions holds steady, it
 * times each touch and labels it a swipe or a hold from its average speed. Other code reads the
 * results through the static inputList property.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MobileInputManager : MonoBehaviour
{
    #region SINGLETON
    private static MobileInputManager m_instance;
    #endregion

    /// <summary>
    /// Swipe names give the direction of travel as from-to. A touch stays None until DecideGesture
    /// classifies it, and it then keeps that gesture until it is removed.
    /// </summary>
    public enum EGesture
    {
        None,
        Tap,
        Hold,
        SwipeRight2Left,
        SwipeLeft2Right,
        SwipeUp2Down,
        SwipeDown2Up,
    }

    /// <summary>
    /// One tracked touch. startPos is where it first appeared, currentPos is its latest position,
    /// and timer holds the seconds summed only on frames when the touch count did not change.
    /// </summary>
    public struct InputInfo
    {
        public Vector2 startPos;

        public Vector2 currentPos;

        public EGesture gesture;

        public float timer;
    }

    /// <summary>
    /// The swipe and tap/hold thresholds compare speeds in pixels per second, not distances, because each check
    /// divides distance by elapsed time.
    /// </summary>
    public const float SwipeDistThreshold=500;
    /// <summary>
    /// Largest gap, in pixels, between a tracked touch and a new position for the two to count as
    /// the same touch when the count of touches drops.
    /// </summary>
    public const float StickValidMoveRange = 200;
    public const float tapHoldDistThreshold = 100;
    public const float tapTimeThreshold = 0.5f;
    /// <summary>
    /// Minimum lifetime, in seconds, for a slow touch to become Hold. For example, 50 pixels over
    /// 1.2 seconds is about 42 pixels per second, which is under 100, so the touch becomes Hold.
    /// </summary>
    public const float holdTimeThreshold = 1;
    /// <summary>
    /// Entries are kept in the same index order as the positions passed to DecideGesture. Being
    /// static, one list is shared by every instance.
    /// </summary>
    static List<InputInfo> m_inputList = new List<InputInfo>();
    /// <summary>
    /// Returns the live list rather than a copy, so readers see each frame's changes.
    /// </summary>
    public static List<InputInfo> inputList {
        get {
            return m_inputList;
        }
    }
    void Update()
    {
        UpdateInputGestures();
    }
    void UpdateInputGestures()
    {
        if (NBInputManager.inputEnabled)
        {
            List<Vector2> inputPosList = new List<Vector2>();
        }
        else
        {
            // Passing an empty list makes the count smaller than any tracked count, so every
            // tracked touch is dropped while input is disabled.
            DecideGesture(new List<Vector2>());
        }
    }
    /// <summary>
    /// Each call takes exactly one of three branches, chosen by comparing the new count with the
    /// tracked count: grow, shrink, or update in place.
    /// </summary>
    private void DecideGesture(List<Vector2> _inputPos) {
        if (_inputPos.Count > m_inputList.Count)
        {
            // New touches are matched by index. Each position past the tracked count becomes an
            // entry with start and current set to that position and the timer at zero.
            for (int i = m_inputList.Count; i < _inputPos.Count; ++i)
            {
                InputInfo info = new InputInfo();
                info.startPos = info.currentPos = _inputPos[i];
                info.gesture = EGesture.None;
                info.timer = 0;
                m_inputList.Add(info);
            }
        }
        else if (_inputPos.Count < m_inputList.Count)
        {
            // Each tracked touch with no position within StickValidMoveRange of its last position
            // is taken as lifted and removed. The loop stops once the two counts agree.
            for (int i = 0; i < m_inputList.Count; ++i)
            {
                bool isMatched = false;
                for (int j = 0; j < _inputPos.Count; ++j)
                {
                    // Movement distance since the last frame is used as a closeness test to
                    // decide whether a tracked touch still exists.
                    if ((m_inputList[i].currentPos - _inputPos[j]).magnitude
                        < StickValidMoveRange)
                    {
                        isMatched = true;
                        break;
                    }
                }
                if (!isMatched)
                {
                    float distance = (m_inputList[i].currentPos - m_inputList[i].startPos).magnitude;
                    if (distance / m_inputList[i].timer <= tapHoldDistThreshold)
                    {
                        if (m_inputList[i].timer <= tapTimeThreshold)
                        {
                            //Single tap
                        }
                    }
                    m_inputList.RemoveAt(i);

                    if (_inputPos.Count==m_inputList.Count)
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            // With equal counts, positions pair with entries by index. Each entry's timer advances
            // by the frame time before classification.
            for (int i = 0; i < _inputPos.Count; ++i)
            {
                InputInfo info = m_inputList[i];
                info.currentPos = _inputPos[i];
                info.timer += Time.deltaTime;
                if (info.gesture == EGesture.None)
                {
                    float distance = (info.currentPos - info.startPos).magnitude;
                    // Distance divided by time gives average speed. For example, a move of (240,
                    // -180) in 0.4 s is 300 px / 0.4 s = 750 px/s, which meets 500; its direction
                    // (0.8, -0.6) has the larger x, and x is positive, so the gesture is
                    // SwipeLeft2Right.
                    if (distance / info.timer >= SwipeDistThreshold)
                    {
                        Vector2 direction = (info.currentPos - info.startPos).normalized;
                        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                        {
                            if (direction.x > 0)
                            {
                                info.gesture = EGesture.SwipeLeft2Right;
                            }
                            else
                            {
                                info.gesture = EGesture.SwipeRight2Left;
                            }
                        }
                        else
                        {
                            if (direction.y > 0)
                            {
                                info.gesture = EGesture.SwipeDown2Up;
                            }
                            else
                            {
                                info.gesture = EGesture.SwipeUp2Down;
                            }
                        }
                    }
                    else if (distance / info.timer <= tapHoldDistThreshold
                        && info.timer >= holdTimeThreshold)
                    {
                        info.gesture = EGesture.Hold;
                    }
                }
                // InputInfo is a struct, so the changed copy has to be written back or the list
                // keeps its old values.
                m_inputList[i] = info;
            }
        }
    }
}
