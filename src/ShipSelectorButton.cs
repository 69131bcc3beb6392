/*
 * Drives one entry in the ship-visual selector. InitButton gives it an index, which picks the
 * solar system whose Unlocked flag shows the lock icon and the value it passes to
 * ShipSelectorUIManager.OnSelectVisual on select or click.
 */
using UnityEngine;

public class ShipSelectorButton : NB_UIButton 
{
    [SerializeField]
    GameObject m_locked;
    [SerializeField]
    GameObject m_selector;
    [SerializeField]
    TweenRotation m_rotator;

    int m_index;

    ShipSelectorUIManager m_selectorManager;

	protected override void Awake ()
	{
		base.Awake();
        m_selectorManager = GetComponentInParent<ShipSelectorUIManager>();
	}

    public void InitButton(int index)
    {
        m_index = index;
    }

    /// <summary>
    /// The first flag starts or stops the rotator for the highlighted entry; the second shows the
    /// selector marker on the equipped one.
    /// </summary>
    public void UpdateButton(bool isCurrentSelectedButton, bool isCurrentSelectedVisual)
    {
        m_locked.SetActive(! SolarSystemManager.GetSolarSystemByIndex(m_index).Unlocked);
        m_selector.SetActive(isCurrentSelectedVisual);
        

        if (isCurrentSelectedButton)
        {
            m_rotator.enabled = true;
        }
        else
        {
            m_rotator.enabled = false;
            // Stopping the rotator puts the object back to identity rotation, so a deselected
            // button doesn't stay tilted.
            m_rotator.transform.localRotation = Quaternion.identity;
        }
    }

    public override void OnSelect(bool selected)
    {
        base.OnSelect(selected);

        if (selected)
        {
            m_selectorManager.OnSelectVisual(m_index);

        }
    }

    public override void OnClick()
    {
        base.OnClick();

        m_selectorManager.OnSelectVisual(m_index);
    }
}
