using UnityEngine;

/// <summary>
/// One mapped axis of NBInputManager, from -1 to 1: raw Input Manager axes (a stick, a d-pad, a
/// trigger) plus keys that push it to 1 or to -1. The strongest of them wins.
/// </summary>
public class NBAxis
{
    private string[] m_axisNames;
    private KeyCode[] m_positiveKeys;
    private KeyCode[] m_negativeKeys;
    private bool m_inverseLogic;

    /// <summary>
    /// Either array of names or keys may be null or empty. inverseLogic flips the raw axes only;
    /// the keys keep their sides.
    /// </summary>
    public NBAxis(string[] axisNames, KeyCode[] positiveKeys, KeyCode[] negativeKeys, bool inverseLogic)
    {
        m_axisNames = axisNames;
        m_positiveKeys = positiveKeys;
        m_negativeKeys = negativeKeys;
        m_inverseLogic = inverseLogic;
    }

    public float GetAxis()
    {
        return GetAxisRaw();
    }

    /// <summary>
    /// The keys give -1, 0 or 1 with no smoothing, and the raw axes are read as Input gives them,
    /// so GetAxis and GetAxisRaw read the same value.
    /// </summary>
    public float GetAxisRaw()
    {
        float value = 0f;

        if (AnyKeyHeld(m_positiveKeys)) value += 1f;
        if (AnyKeyHeld(m_negativeKeys)) value -= 1f;

        if (m_axisNames != null)
        {
            for (int i = 0; i < m_axisNames.Length; ++i)
            {
                float axis = Input.GetAxis(m_axisNames[i]);

                if (m_inverseLogic) axis = -axis;

                if (Mathf.Abs(axis) > Mathf.Abs(value)) value = axis;
            }
        }

        return value;
    }

    private static bool AnyKeyHeld(KeyCode[] keys)
    {
        if (keys == null) return false;

        for (int i = 0; i < keys.Length; ++i)
        {
            if (Input.GetKey(keys[i])) return true;
        }
        return false;
    }
}
