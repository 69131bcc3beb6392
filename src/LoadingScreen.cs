/*
 * Loading screen that fills a progress bar and fires events configured in the inspector as the bar
 * passes set values. Show activates it and re-arms the events, Update runs each event once when
 * the bar reaches its percentage, and Hide turns it off after a delay. IsShown becomes true one
 * frame after Show and false once the delayed hide has finished.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
    [System.Serializable]
    public struct LoadingEvent
    {
        /// <summary>
        /// Compared with the bar value, which ChangeProgressBar keeps between 0 and 1.
        /// </summary>
        public float Percentage;
        public EventDelegate Event;
        bool IsExcuted;
        public bool Excuted{
            get{
                return IsExcuted;
            }
            set{
                IsExcuted = value;
            }
        }
    }

    [SerializeField]
    UIProgressBar m_progressBar;

    [SerializeField]
    LoadingEvent[] m_events;
    [SerializeField]
    bool m_debugForcePortrait;


    [SerializeField]
    UILabel m_userNameLabel;

    [SerializeField]
    float m_hideLoadingDelay = 2.0f;

    bool m_isShown = false;
    public bool IsShown
    {
        get { return m_isShown; }
        set { m_isShown = value; }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < m_events.Length; i++)
        {
            // Each event fires once per showing, e.g. at value 0.5 every not-yet-fired event with
            // Percentage at or below 0.5 runs. Writing through m_events[i] changes the stored
            // struct itself, not a copy.
            if (m_progressBar.value >= m_events[i].Percentage && !m_events[i].Excuted)
            {
                m_events[i].Event.Execute();
                m_events[i].Excuted = true;
            }
        }
    }

    // Use this for initialization / Display
    public void Show()
    {
        // Does nothing when already active, so events are not re-armed while loading is shown.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);

            StartCoroutine(ShowCoroutine());
        }
    }
    public IEnumerator ShowCoroutine()
    {
        for (int i = 0; i < m_events.Length; i++)
        {
            m_events[i].Excuted = false;
        }

        yield return null;
        //indicate shown
        IsShown = true;
    }

    // Use this for ending everything
    public void Hide()
    {
        StartCoroutine(HideCoroutine());
    }
    public IEnumerator HideCoroutine()
    {
        // Defaults to 2 seconds, so the screen stays up a little after loading ends.
        yield return new WaitForSeconds(m_hideLoadingDelay);

        gameObject.SetActive(false);
        //Indicate done
        IsShown = false;
    }

    public float GetProgressBarValue()
    {
        return m_progressBar.value;
    }

    public void ChangeProgressBar(float value)
    {
        value = Mathf.Clamp01(value);//just in case the value is above 1.0
        m_progressBar.value = value;
    }

    public void UpdateUserName(string userName)
    {
        m_userNameLabel.text = userName;
        m_userNameLabel.MarkAsChanged();
    }
}
