/*
 * Fills a label with random capital letters, spaces and blank lines, one step every
 * m_typingFrequency seconds, and empties it once it reaches m_maxCharacters.
 */
using UnityEngine;

public class UITypingEffect : MonoBehaviour
{
    [SerializeField]
    private UILabel            m_uilabel = null;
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
	void Start ()
    {
        if ( m_uilabel == null )
        {
            m_uilabel = GetComponent<UILabel>();
        }
	}
	
	// Update is called once per frame
    void Update()
    {
        m_typingTimer += Time.deltaTime;
        if ( m_typingTimer > m_typingFrequency )
        {
            if ( m_currentString.Length < m_maxCharacters )
            {
                // Add a new character
                float val = UnityEngine.Random.Range( 0.0f, 1.0f );
                string nextVal;
                // One random draw picks by bands. With the defaults 0.3 and 0.1, values up to 0.3
                // give a space, values above 0.3 up to 0.4 give a line break, and higher values
                // give a letter.
                if ( val > m_spaceChance + m_lineBreakChance )
                {
                    // Integer Random.Range excludes its maximum, so 'Z' + 1 makes 'Z' reachable.
                    nextVal = ( ( char )UnityEngine.Random.Range( 'A', 'Z' + 1 ) ).ToString();
                }
                else if ( val > m_spaceChance )
                {
                    // This adds two characters to the length, so the limit can be passed by one
                    // before the next step clears the label.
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
            // The timer is reset to zero rather than reduced, so any time past the interval is
            // dropped.
            m_typingTimer = 0.0f;
            m_uilabel.text = m_currentString;
        }
    }
}
