/*
 * Scrolls the stats panel with the right stick while its content is taller than the panel, and
 * otherwise snaps back to the top and disables the scroll bar.
 */
using UnityEngine;

public class StatsScroll : MonoBehaviour 
{
	[SerializeField]
	NBInput m_input;
	[SerializeField]
	UIScrollView m_scrollView;
	[SerializeField]
	UIScrollBar m_scrollBar;
	[SerializeField]
	float m_speed = 0.01f;


	// Update is called once per frame
	void Update ()
    {
        if (m_scrollView.bounds.size.y > m_scrollView.panel.height)
        {
            m_scrollBar.enabled = true;

            // Stick input is negated and scaled per frame, not per second; an axis of -1 with
            // speed 0.01 adds 0.01 each frame, clamped to 0 to 1.
            m_scrollBar.value = Mathf.Clamp01(m_scrollBar.value + 
				-m_input.GetAxis(NBInputManager.EAxis.rightStickVertical) * m_speed);

        }
        else
        {
            m_scrollBar.value = 0;
            m_scrollView.OnScrollBar();

            m_scrollBar.enabled = false;
        }
	}
}
