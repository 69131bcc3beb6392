/*
 * Shows one floating heal or damage number. UpdateValue sets the label text and colour, Reset
 * randomises the tween targets and restarts every child tweener, and OnFinished hands the object
 * back to HealthUIManager. The Working flag is true from Reset until OnFinished, and
 * HealthUIManager checks it when picking a free floater from its pool.
 */
using UnityEngine;

public class HPFloater : MonoBehaviour
{
    [SerializeField]
    private UILabel m_hpLabel;
    [SerializeField]
    private Color m_damageColor;
    [SerializeField]
    private Color m_healColor;

    [SerializeField]
    private NBUITweenPosition m_NBPositionHorizontal;
    [SerializeField]
    private float m_horizontalPositionRangeMin;
    [SerializeField]
    private float m_horizontalPositionRangeMax;

    [SerializeField]
    private NBUITweenPosition m_NBPositionVertical;
    [SerializeField]
    private float m_verticalPositionRangeMin;
    [SerializeField]
    private float m_verticalPositionRangeMax;

    [SerializeField]
    private NBUITweenScale m_NBTweenScale;
    [SerializeField]
    private float m_scaleRangeMin;
    [SerializeField]
    private float m_scaleRangeMax;

    /// <summary>
    /// Awake fills this once with every NBUITweener on this object and its children, inactive ones
    /// included. Reset needs it to be set, and PlayHPFloater ensures that by activating the object
    /// before calling Reset.
    /// </summary>
    private NBUITweener[] m_NBTweeners;

    bool m_isWorking = false;
    public bool Working
    {
        get
        {
            return m_isWorking;
        }
    }

    void Awake()
    {
        if(m_NBTweeners == null)
        {
            m_NBTweeners = GetComponentsInChildren<NBUITweener>(true);
        }
    }

    public void Reset()
    {
        // Each call draws a new end offset on each axis and a new start scale, so floaters started
        // at the same point follow different paths.
        m_NBPositionHorizontal.m_to = new Vector3(Random.Range(m_horizontalPositionRangeMin, m_horizontalPositionRangeMax), 0, 0);
        m_NBPositionVertical.m_to = new Vector3(0, Random.Range(m_verticalPositionRangeMin, m_verticalPositionRangeMax), 0);
        m_NBTweenScale.m_from = new Vector3(Random.Range(m_scaleRangeMin, m_scaleRangeMax), Random.Range(m_scaleRangeMin, m_scaleRangeMax), 1);

        for(int i=0; i<m_NBTweeners.Length; ++i)
        {
            m_NBTweeners[i].ResetToBeginning();
            m_NBTweeners[i].enabled = true;
            m_NBTweeners[i].PlayForward();
        }

        m_isWorking = true;
    }

    public void UpdateValue(float hpChangeValue, bool critical)
    {
        // Zero counts as damage and shows "0.0". Damage is shown negated, so -40 gives "40.0", and
        // with critical set it becomes "40.0CRITICAL!" with no space. Heals never get the critical
        // suffix.
        if (hpChangeValue > 0)
        {
            m_hpLabel.color = m_healColor;
            m_hpLabel.text = hpChangeValue.ToString("F1");
        }
        else
        {
            m_hpLabel.color = m_damageColor;
            m_hpLabel.text = (-hpChangeValue).ToString("F1");
            if (critical)
            {
                m_hpLabel.text += "CRITICAL!";
            }
        }
    }

    public void OnFinished()
    {
        // Clearing the flag lets PlayHPFloater reuse this floater. The manager's hide call only
        // deactivates the object.
        m_isWorking = false;
        HealthUIManager.HideHPFloater(this);
    }
}
