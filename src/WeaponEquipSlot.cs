/*
 * Represents one slot of the weapon mixer: a rotating cube with one face per weapon type, an
 * upgrade or buy icon, a level label and a connecting tube. InitSlot must run first, because it
 * stores the owning WeaponUIManager and the player's WeaponInfo that every later refresh uses.
 * Changing the type through InitSlot, the EquipedWeapon setter or OnClick turns the cube to the
 * type's value times 90 degrees and then calls UpdateWeapon. UpdateWeapon reports the slot back to
 * the manager and restyles the slot from the type's upgrade level. The manager calls UpdateTube
 * every frame so that the tube grows.
 */
using UnityEngine;

public class WeaponEquipSlot : MonoBehaviour {
    [Header("Weapon equip rotator"), SerializeField]
    private TweenRotation m_cubeRotator;

    [Header("Label and Sprites"), SerializeField]
    private UIWidget[] m_weaponIcons;
    [SerializeField]
    private float m_gridSemiTransparancy = 0.2f;

    [SerializeField]
    private UILabel m_upgradeLabel;

    [Header("Upgrade/Purchase button"), SerializeField]
    private GameObject m_upgradePanel;
    [SerializeField]
    private GameObject m_upgradeIcon;
    [SerializeField]
    private GameObject m_buyIcon;

    [Header("Tube"), SerializeField]
    private UISprite m_tube;
    [SerializeField]
    private float m_tubeConnectSpeed;
    
    [Header("Color tweening"), SerializeField]
    private TweenColor[] m_colorTweeners;
    /// <summary>
    /// Also indexed by the type's integer value, read in UpdateWeapon for every color tweener.
    /// </summary>
    [SerializeField,Tooltip("the order should be None, Bullet, Laser, Missile")]
    private Color[] m_weaponColors;

    [Header("Audio"), SerializeField]
    private AudioClip m_equipSound;
    [SerializeField]
    private AudioClip m_unequipSound;

    private WeaponUIManager m_weaponManager;

    private WeaponInfo weaponInfo;

    private int slotID;

    private WeaponType m_weaponType;

    public WeaponType EquipedWeapon
    {
        get { return m_weaponType; }

        set 
        { 
            
            // Only a changed type restarts the rotation, but UpdateWeapon runs on every
            // assignment, so setting the same value still re-equips the slot with the manager.
            if (m_weaponType != value)
            {
                m_weaponType = value;
                m_cubeRotator.SetStartToCurrentValue();
                // Each type value maps to a quarter turn about Y; for example, value 2 targets 180
                // degrees.
                m_cubeRotator.to = new Vector3(0, (int) m_weaponType * 90, 0);
                m_cubeRotator.ResetToBeginning();
		        m_cubeRotator.enabled = true;
            }
            UpdateWeapon();
        }
    }

    
    
    public void InitSlot(WeaponType weaponType, int _slotID, WeaponUIManager manager)
    {
        m_weaponType = weaponType;
        m_weaponManager = manager;
        slotID =_slotID;


        m_cubeRotator.SetStartToCurrentValue();
        m_cubeRotator.to = new Vector3(0, (int)m_weaponType * 90, 0);
        m_cubeRotator.ResetToBeginning();
	    m_cubeRotator.enabled = true;

        weaponInfo = PlayerShip.GetTransform().GetComponent<WeaponInfo>();

        UpdateWeapon();
    }

    private void UpdateWeapon(bool doSound = false)
    {

        // Tells the manager first, which rebuilds the combined weapon and the preview and then
        // shows this slot's upgrade cost.
        m_weaponManager.EquipSlot(slotID, m_weaponType);
        m_weaponManager.ShowWeaponDescription(slotID, m_weaponType);

        m_upgradePanel.SetActive(m_weaponType != WeaponType.None);

        int level = weaponInfo.getLevel(slotID, m_weaponType);
        // A level above zero means the type is owned in this slot, so the level, a fully opaque
        // icon and the upgrade icon are shown. Otherwise the icon is drawn at
        // m_gridSemiTransparancy (fully opaque for None) next to the buy icon. Sounds play only
        // when doSound is set, which only OnClick does.
        if (level > 0)
        {
            m_upgradeLabel.text = level.ToString();
            m_upgradeLabel.gameObject.SetActive(m_weaponType != WeaponType.None);
            m_weaponIcons[(int)m_weaponType].alpha = 1f;
            m_buyIcon.SetActive(false);
            m_upgradeIcon.SetActive(true);

            if (doSound)
            {
                SoundManager.Play2DSound(m_equipSound);
            }
        }
        else
        {
            m_upgradeLabel.gameObject.SetActive(false);
            m_weaponIcons[(int)m_weaponType].alpha = m_weaponType != WeaponType.None ? m_gridSemiTransparancy : 1f;
            m_buyIcon.SetActive(true);
            m_upgradeIcon.SetActive(false);

            if (doSound)
            {
                SoundManager.Play2DSound(m_unequipSound);
            }
        }

        // The tube restarts empty whenever an owned type is shown, and UpdateTube then fills it.
        if (m_weaponType != WeaponType.None && weaponInfo.getLevel(slotID, m_weaponType) > 0)
        {
            m_tube.fillAmount = 0;
            m_tube.gameObject.SetActive(true);
        }
        else
        {
            m_tube.gameObject.SetActive(false);
        }

        for (int i = 0; i < m_colorTweeners.Length; ++i)
        {
            m_colorTweeners[i].SetStartToCurrentValue();
            m_colorTweeners[i].to = m_weaponColors[(int)m_weaponType];
            m_colorTweeners[i].ResetToBeginning();
            m_colorTweeners[i].enabled = true;
        }
    }



    public void OnClick()
    {
        m_cubeRotator.SetStartToCurrentValue();
        // Rotates one quarter turn forward even when the type wraps back to None, so the cube
        // always turns the same way. For the last type, value Count-1, the target is Count*90
        // degrees.
        m_cubeRotator.to = new Vector3(0, ((int)m_weaponType + 1) * 90, 0);
        m_cubeRotator.ResetToBeginning();
	    m_cubeRotator.enabled = true;

        // Steps to the next type and wraps from the last one to None.
        if ((int)m_weaponType + 1 >= (int)WeaponType.Count)
        {
            m_weaponType = WeaponType.None;
            m_upgradeIcon.SetActive(false);
        }
        else
        {
            m_weaponType = (WeaponType)((int)m_weaponType + 1);
            m_upgradeIcon.SetActive(true);
        }

        UpdateWeapon(true);
    }

    public void OnSelect(bool isSelected)
    {
        if (isSelected)
        {
            ShowDescription();
        }
    }

    public void ShowDescription()
    {
        m_weaponManager.ShowWeaponDescription(slotID, m_weaponType);
    }

    public void UpgradeWeapon()
    {
        if (m_weaponType == WeaponType.None)
        {
            return;
        }

        // The manager checks and spends the currency. The slot only refreshes and plays the
        // upgrade particle at the cube when that succeeds.
        bool result = m_weaponManager.UpgradeWeapon(slotID, m_weaponType);

        if (result)
        {
            UpdateWeapon();
            ParticleManager.PlayParticle(m_weaponManager.upgradeParticle.name, this.m_cubeRotator.transform.position, Vector3.up);
        }
    }

    public void UpdateTube()
    {
        // Adds m_tubeConnectSpeed per call, not scaled by frame time, until the tube is full; for
        // example, 0.05 fills it in 20 calls.
        if (m_tube.gameObject.activeSelf && m_tube.fillAmount < 1)
        {
            m_tube.fillAmount += m_tubeConnectSpeed;
        }
    }
}
