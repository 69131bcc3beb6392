/*
 * A solar-system list button that reports its index to the galaxy UI when selected, and draws that
 * system's name and its locked or known state.
 */
using UnityEngine;

public class GalaxySolarItem : NB_UIButton
{
    [SerializeField]
    UILabel m_solarSystemNameLabel;

    [SerializeField]
    GameObject m_lockedIcon;
    [SerializeField]
    GameObject m_solarSystemUnknownRoot;
    [SerializeField]
    GameObject m_solarSystemKnownRoot;

    int m_index;
    public int Index
    {
        get { return m_index; }
        set { m_index = value; }
    }


    public override void OnSelect(bool isSelected)
    {
        base.OnSelect(isSelected);
        if (isSelected)
        {
            GenericUIManager.GetGalaxyUIManager().SelectedSolarSystem(Index);
        }
    }

    public void  UpdateSolarSystemInfo(int index)
    {
        m_solarSystemNameLabel.text = SolarSystemManager.GetSolarSystemByIndex(index).name;
        // The button shows as locked only when a system exists at index - 1 and this one is not
        // unlocked. The unknown and known roots are optional and are skipped when unassigned.
        if (SolarSystemManager.GetSolarSystemByIndex(index - 1)!= null && SolarSystemManager.GetSolarSystemByIndex(index).Unlocked == false)
		{
			m_lockedIcon.SetActive(true);
            if(m_solarSystemUnknownRoot!=null)
                m_solarSystemUnknownRoot.SetActive(true);
            if(m_solarSystemKnownRoot!=null)
                m_solarSystemKnownRoot.SetActive(false);
		}
		else
		{
			m_lockedIcon.SetActive(false);
            if (m_solarSystemUnknownRoot != null)
                m_solarSystemUnknownRoot.SetActive(false);
            if (m_solarSystemKnownRoot != null)
                m_solarSystemKnownRoot.SetActive(true);
		}
        // Index is stored last, so OnSelect reports the index of the system this button now shows.
        this.Index = index;
    }

}
