/*
 * Recolors a set of widgets for normal, hovered or selected, and disabled states, and runs
 * EventDelegate lists and sound sets on click and on select. Each enabled instance joins a shared
 * static list and leaves it when disabled. Selecting one button calls OnSelect(false) on the other
 * active ones, so only one keeps its selected colors. OnHover, OnSelect and OnClick carry the
 * names of NGUI UICamera event messages.
 */
using UnityEngine;
using System.Collections.Generic;

public class NB_UIButton : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance so that a newly selected button can clear the highlight on the
    /// others.
    /// </summary>
    public static List<NB_UIButton> nbButtonList = new List<NB_UIButton>();

    [System.Serializable]
    public struct ButtonTweenColor
    {
        /// <summary>
        /// Each entry pairs one widget with the three colors it takes for each state.
        /// </summary>
        public UIWidget Elements;
        public Color NormalColor;
        public Color SelectedColor;
        public Color DisabledColor;
    }

    [Header("Button Settings")]
    [SerializeField]
    public ButtonTweenColor[] m_buttonSettings;

    [Header("OnClick")]
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [Header("OnClick")]
    public List<EventDelegate> onSelect = new List<EventDelegate>();

    [Header("Sound Effect")]
    [SerializeField]
    protected SoundManager.SFXInfo[] onClickSoundEffect;
    [SerializeField]
    protected SoundManager.SFXInfo[] onSelectSoundEffect;

    protected bool m_initialized = false;
    bool active = true;
    /// <summary>
    /// Setting this applies NormalColor or DisabledColor at once, even when the button is currently
    /// selected.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
            for (int i = 0; i < m_buttonSettings.Length; ++i)
            {
                m_buttonSettings[i].Elements.color = value ? m_buttonSettings[i].NormalColor : m_buttonSettings[i].DisabledColor;
            }
        }
    }

    protected virtual void Awake()
    {
        if(!m_initialized)
        {
            m_initialized = true;
        }
    }

    protected virtual void OnEnable()
    {
        // Matches the highlight to NGUI's current selection when the object is enabled again.
        OnSelect(UICamera.selectedObject == this.gameObject);
        if (!nbButtonList.Contains(this))
        {
            nbButtonList.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        // Clears the highlight so the button does not come back looking selected.
        OnSelect(false);

        if(nbButtonList.Contains(this))
        {
            nbButtonList.Remove(this);
        }
    }

    protected virtual void OnHover(bool isHovered)
    {
        for (int i = 0; i < m_buttonSettings.Length; ++i)
        {
            // Hover coloring does not check the active flag, so a disabled button still changes
            // color on hover.
            m_buttonSettings[i].Elements.color = isHovered ? m_buttonSettings[i].SelectedColor : m_buttonSettings[i].NormalColor;
        }
    }

    public virtual void OnSelect(bool selected)
    {
        if (selected)
        {
            EventDelegate.Execute(onSelect);
            // Inactive buttons are skipped, and the OnSelect(false) call on each other button does
            // not loop back, because false skips this branch.
            for (int i = 0; i < NB_UIButton.nbButtonList.Count; ++i)
            {
                if (NB_UIButton.nbButtonList[i].gameObject.activeInHierarchy && NB_UIButton.nbButtonList[i] != this)
                {
                    NB_UIButton.nbButtonList[i].OnSelect(false);
                }
            }

            SoundManager.PlayAudioSet(onSelectSoundEffect, SoundManager.EImportantLevel.High);
        }
        for (int i = 0; i < m_buttonSettings.Length; ++i)
        {
            m_buttonSettings[i].Elements.color = selected ? m_buttonSettings[i].SelectedColor : m_buttonSettings[i].NormalColor;
        }
        // This pass decides the final color: a disabled button gets DisabledColor whatever the
        // earlier loop set.
        for (int i = 0; i < m_buttonSettings.Length; ++i)
        {
            if (active)
            {
                m_buttonSettings[i].Elements.color = selected ? m_buttonSettings[i].SelectedColor : m_buttonSettings[i].NormalColor;
            }
            else
            {
                m_buttonSettings[i].Elements.color = m_buttonSettings[i].DisabledColor;
            }
        }
    }

    public virtual void OnClick()
    {
        // A disabled button ignores clicks completely, so no delegates run and no sound plays.
        if (!active) return;
        EventDelegate.Execute(onClick);
        SoundManager.PlayAudioSet(onClickSoundEffect, SoundManager.EImportantLevel.High);
    }
}
