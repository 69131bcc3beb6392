/*
 * Shows a row of tabs with a name label that slides in, stays on screen for a while, then slides
 * out again. InitTabs builds one tab sprite per name by cloning the first tab under the grid.
 * SelectTab tints the tabs, sets the label and starts the slide. Update then moves through the
 * states on a timer: Showing, then Shown, then Hiding, then Hide. InitTabs must run before
 * SelectTab, because SelectTab reads the name list that InitTabs fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiUITab : MonoBehaviour
{
    [SerializeField, Tooltip("Used as prefab as well")]
    private UISprite m_firstTab;
    [SerializeField]
    private Color m_selectedColor;
    [SerializeField]
    private Color m_notSelectedColor;

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private UILabel m_tabNameLabel;

    /// <summary>
    /// Entry i is the sprite for name i, so SelectTab's index addresses both lists.
    /// </summary>
    private List<UISprite> m_tabList = new List<UISprite>();

    [Header("AnimationRelated")]
    [SerializeField]
    private Vector3 m_inScreenPos;
    [SerializeField]
    private Vector3 m_offScreenPos;
    [SerializeField]
    private float m_animDuration;
    [SerializeField]
    private float m_shownDuration;
    private List<string> m_nameList;

    public enum EState
    { 
        Hide,
        Showing,
        Shown,
        Hiding
    }

    private EState m_state;
    /// <summary>
    /// Counts seconds spent in the current phase and is set back to zero at each phase change.
    /// </summary>
    private float m_animTimer;

	private void Update ()
    {
        switch (m_state)
        { 
            case EState.Hide:
                m_animTimer = 0.0f;
                break;
            case EState.Showing:
                m_animTimer += Time.deltaTime;
                // Lerp clamps t to 0..1, so a frame that overshoots still lands exactly on
                // m_inScreenPos; with a 0.5 s duration and 0.25 s elapsed the tab sits halfway.
                transform.localPosition = Vector3.Lerp(m_offScreenPos, m_inScreenPos, m_animTimer / m_animDuration);

                if(m_animTimer >= m_animDuration)
                {
                    m_animTimer = 0.0f;
                    m_state = EState.Shown;
                }
                break;
            case EState.Shown:
                m_animTimer += Time.deltaTime;

                if(m_animTimer >= m_shownDuration)
                {
                    m_animTimer = 0.0f;
                    m_state = EState.Hiding;
                }
                break;
            case EState.Hiding:
                m_animTimer += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(m_inScreenPos, m_offScreenPos, m_animTimer / m_animDuration);
                
                if (m_animTimer >= m_animDuration)
                {
                    m_animTimer = 0.0f;
                    m_state = EState.Hide;
                }
                break;
        }
	}

    public void InitTabs(string[] names)
    {
        m_nameList = new List<string>(names);
        m_tabList.Add(m_firstTab);
        // Starts at 1 because m_firstTab already covers name 0, so three names produce two clones.
        for (int i = 1; i < m_nameList.Count; ++i)
        {
            GameObject firstTabObj = m_firstTab.gameObject;
            GameObject thisTab = NGUITools.AddChild(m_grid.gameObject, firstTabObj);
            m_tabList.Add(thisTab.GetComponent<UISprite>());
        }
    }

    public void SelectTab(int index)
    {
        for (int i = 0; i < m_tabList.Count; ++i)
        {
            m_tabList[i].color = index == i ? m_selectedColor : m_notSelectedColor;
        }
        // The index must be valid for both m_tabList and m_nameList; the label shows the localized
        // text for that name key.
        m_tabNameLabel.text = Localization.Get(m_nameList[index]);
        // The timer is not reset here, so a call during Shown or Hiding continues Showing from the
        // time already elapsed.
        m_state = EState.Showing;
    }
}
