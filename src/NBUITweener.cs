using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The project's own UI tween: moves a factor from 0 to 1 (forward) or back (reverse) over
/// m_duration seconds while enabled, and applies it through OnUpdate. At the end it disables
/// itself and runs onFinished, so enabling it alone does not replay it; ResetToBeginning does.
/// </summary>
public abstract class NBUITweener : MonoBehaviour
{
    #region Attributes
    [SerializeField]
    public float m_duration = 1f;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float m_factor = 0f;
    private bool m_forward = true;
    #endregion

    #region Monobehaviours
    private void Update()
    {
        float step = m_duration > 0f ? Time.deltaTime / m_duration : 1f;
        m_factor = Mathf.Clamp01(m_forward ? m_factor + step : m_factor - step);

        OnUpdate(m_factor);

        if (m_forward ? m_factor >= 1f : m_factor <= 0f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }
    #endregion

    #region Normal Methods
    /// <summary>
    /// Plays from where the tween is toward its end.
    /// </summary>
    public void PlayForward()
    {
        m_forward = true;
        enabled = true;
    }

    /// <summary>
    /// Plays from where the tween is back toward its start.
    /// </summary>
    public void PlayReverse()
    {
        m_forward = false;
        enabled = true;
    }

    /// <summary>
    /// Puts the tween at the beginning of its current direction and applies that value.
    /// </summary>
    public void ResetToBeginning()
    {
        m_factor = m_forward ? 0f : 1f;
        OnUpdate(m_factor);
    }

    /// <summary>
    /// Applies the value for the factor (0 = m_from, 1 = m_to).
    /// </summary>
    protected abstract void OnUpdate(float factor);
    #endregion
}
