using UnityEngine;

/// <summary>
/// Restarts the NBUITweeners on this object (and its children) from the beginning each time it is
/// enabled, as ResetChildrenTweensOnEnable does for NGUI tweens.
/// </summary>
public class ResetNBTweenOnEnable : MonoBehaviour
{
    [SerializeField]
    private bool m_ResetChildren = true;
    [SerializeField]
    public bool m_AutoPlayOnEnable = true;
    private NBUITweener[] m_tweens;

    void Awake()
    {
        // Gathered once, so tweens added later are not included.
        m_tweens = m_ResetChildren ? GetComponentsInChildren<NBUITweener>(true) : GetComponents<NBUITweener>();
    }

    void OnEnable()
    {
        if (m_AutoPlayOnEnable)
        {
            ResetTween();
        }
    }

    public void ResetTween()
    {
        // A button may reset its tweens before it has woken.
        if (m_tweens == null)
        {
            Awake();
        }
        for (int i = 0; i < m_tweens.Length; ++i)
        {
            m_tweens[i].ResetToBeginning();
            m_tweens[i].PlayForward();
        }
    }
}
