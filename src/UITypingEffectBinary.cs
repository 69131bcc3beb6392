/*
 * Works like UITypingEffect, but the characters are the digits 0 and 1.
 */
using UnityEngine;

public class UITypingEffectBinary : MonoBehaviour
{
    [SerializeField]
    private UILabel m_uilabel = null;
    [SerializeField]
    private float m_typingFrequency = 0.3f;
    [SerializeField]
    private float m_spaceChance = 0.3f;
    [SerializeField]
    private float m_lineBreakChance = 0.1f;
    [SerializeField]
    private int m_maxCharacters = 100;
    private float m_typingTimer = 0.0f;
    string m_currentString = string.Empty;

    // Use this for initialization
    void Start()
    {
        // Falls back to a UILabel on this object when none is assigned.
        if (m_uilabel == null)
        {
            m_uilabel = GetComponent<UILabel>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_typingTimer += Time.deltaTime;
        if (m_typingTimer > m_typingFrequency)
        {
            // A line break counts as two characters, so length 99 can become 101. The step after
            // reaching the limit clears the string and shows an empty label.
            if (m_currentString.Length < m_maxCharacters)
            {
                // Add a new character
                float val = UnityEngine.Random.Range(0.0f, 1.0f);
                string nextVal;
                // The bands are the same as for letters: with the defaults, up to 0.3 gives a
                // space, up to 0.4 a double line break, and anything higher a digit.
                if (val > m_spaceChance + m_lineBreakChance)
                {
                    // Integer Random.Range excludes its maximum, so this returns only the
                    // character code of '0' or '1'.
                    int num = UnityEngine.Random.Range('0', '0' + 2);
                    nextVal = ((char)num).ToString();
                }
                else if (val > m_spaceChance)
                {
                    nextVal = "\n\n";
                }
                else
                {
                    nextVal = " ";
                }
                m_currentString += nextVal;
            }
            else
            {
                // Erase older stuff
                m_currentString = string.Empty;
            }
            // Any time past the interval is dropped, not carried into the next step.
            m_typingTimer = 0.0f;
            m_uilabel.text = m_currentString;
        }
    }
}
