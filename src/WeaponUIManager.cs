/*
 * Runs the weapon mixer screen. Its three WeaponEquipSlot children each pick a weapon type, and
 * EquipFavourite turns the owned types among them into one combined weapon stored in the player's
 * weapon firer. Index 4 of that firer holds the mixer's working weapon, and indexes 0 to 3 hold
 * the favourites saved with the d-pad. After each change, UpdateCombinedWeaponUI refreshes the
 * name, icon, description and power labels and hands the current weapon to a separate preview
 * firer, which Update makes shoot at practice enemies for m_previewDuration seconds after each
 * ResetWeapon. UpgradeWeapon spends currency on a slot's type, and OnEnable and OnDisable set up
 * and restore the music and UI camera as a pair.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponUIManager : MonoBehaviour {

    [Serializable]
    public struct FavouriteUI
    {
        public UISprite icon;
        public GameObject assignedRoot;
        public GameObject unAssignedRoot;
    }
    /// <summary>
    /// Static, so one value is shared by all instances and can be read through isPreviewFiring
    /// without a reference. It is true only on frames where the preview firer shot.
    /// </summary>
    private static bool m_isPreviewFiring = false;

    [Header("Combined Weapon"), SerializeField]
    private UILabel m_weaponName;
    [SerializeField]
    private UISprite m_weaponIcon;
    [SerializeField]
    private UILabel m_weaponDescription;
    [SerializeField]
    private UILabel m_combinedWeaponPower;
    [SerializeField]
    private Color m_normalWeaponColor;
    [SerializeField]
    private Color m_noWeaponColor;

    [Header("Weapon Mixer"), SerializeField]
    private UILabel m_weaponCost;
    [SerializeField]
    private WeaponEquipSlot[] m_weaponEquipSlot;


    [Header("Favourie"), SerializeField]
    private GameObject m_favouriteRoot;
    [SerializeField]
    private FavouriteUI[] m_favouriteUIs;
    [SerializeField]
    private GameObject m_favourtieTweenerRoot;
    [SerializeField]
    private UISprite m_favourtieTweenerSprite;
    [SerializeField]
    private TweenTransform m_favourtieTweenTransform;

    [Header("Preview"), SerializeField]
    private WeaponFirer m_previewWeaponFirer;
    [SerializeField]
    private GameObject m_realPreviewRoot;
    [SerializeField]
    private Rigidbody2D[] m_enemies;

    [SerializeField]
    private float m_previewDuration = 3f;

    /// <summary>
    /// Start positions are captured in Awake; Update puts the preview ship back here and
    /// ResetWeapon does the same for the enemies.
    /// </summary>
    private Vector3 m_previewPlayerPos;

    private Vector3[] m_enemiesOriginPos;
    private int m_currentSlot;
    private int m_currentType;

    [Header("Other"),SerializeField]
    private NBInput m_input;

    private float m_previewTimer;
    [SerializeField]
    private UILabel currencyLabel;

    public GameObject upgradeParticle;

    public static bool isPreviewFiring
    {
        get { return m_isPreviewFiring; }
    }

    public int CurrentSlot
    {
        get { return m_currentSlot; }
        set { m_currentSlot = value; }
    }

    public int CurrentType
    {
        get { return m_currentType; }
        set { m_currentType = value; }
    }

	// Use this for initialization
	void Awake () {
        UpdateCombinedWeaponUI();
        // The loop runs up to WeaponType.Count, so m_favouriteUIs and the player's weapons array
        // need at least that many entries.
        for (int i = 0; i < (int)WeaponType.Count; ++i)
        {
            UpdateFavouriteUI(i, false);
        }

        m_previewPlayerPos = m_previewWeaponFirer.transform.position;

        m_enemiesOriginPos = new Vector3[m_enemies.Length];
        for (int i = 0; i < m_enemies.Length; i++)
        {
            m_enemiesOriginPos[i] = m_enemies[i].transform.localPosition;
        }

        // Slots start from the ordered types of the weapon in index 4; when that is empty, each
        // slot gets the enum's default value.
        WeaponType[] currentWeapon = new WeaponType[3];
        if (PlayerShip.weaponFirer.weapons[4] != null)
        {
            currentWeapon = PlayerShip.weaponFirer.weapons[4].getWeaponOrderedSlots();
        }
        for (int i = 0; i < 3; i++)
        {
            m_weaponEquipSlot[i].InitSlot(currentWeapon[i], i, this);
        }

        m_favouriteRoot.SetActive(true);

        // Registers the preview firer with DroneController.
        DroneController.weaponPreviewFirer = m_previewWeaponFirer;
	}
	
	// Update is called once per frame
	void Update () {
        if (m_input.GetButtonDown(NBInputManager.EButton.FaceButtonRight))
        {
            MainGameController.ShowMotherShipUI(false);
        }
        
        // A d-pad direction past 0.9 saves the current mix to a favourite: up to 0, right to 1,
        // down to 2 and left to 3. The check runs every frame, so a held direction saves again on
        // each frame.
        if (NBInputManager.GetAxis(NBInputManager.EAxis.dPadVertical) > 0.9)
        {
            EquipFavourite(0);
        }
        else if (NBInputManager.GetAxis(NBInputManager.EAxis.dPadVertical) < -0.9)
        {
            EquipFavourite(2);
        }
        else if (NBInputManager.GetAxis(NBInputManager.EAxis.dPadHorizontal) > 0.9)
        {
            EquipFavourite(1);
        }
        else if (NBInputManager.GetAxis(NBInputManager.EAxis.dPadHorizontal) < -0.9)
        {
            EquipFavourite(3);
        }

        // Keeps controller navigation working by focusing the first slot whenever nothing is
        // selected, for example after OnEnable clears the selection.
        if (UICamera.selectedObject == null)
        {
            UICamera.selectedObject = m_weaponEquipSlot[0].gameObject;
        }

        // Preview weapons are updated here by hand before any shooting.
        for (int i = 0; i < m_previewWeaponFirer.weapons.Length; ++i)
        {
            if (m_previewWeaponFirer.weapons[i] != null)
            {
                m_previewWeaponFirer.weapons[i].update();
            }
        }

        m_previewTimer += Time.deltaTime;
        // The preview fires the index 4 weapon only inside the window after the last ResetWeapon
        // and while the game state is not the enum default. With a duration of 3, it stops 3
        // seconds after the last slot change.
        if (m_previewTimer < m_previewDuration && MainGameController.State != default(MainGameController.EState))
        {
            m_previewWeaponFirer.shoot(4);
            m_isPreviewFiring = true;
        }
        else
        {
            m_isPreviewFiring = false;
        }

        // Pins the preview ship to its start point every frame.
        m_previewWeaponFirer.transform.position = m_previewPlayerPos;

        for (int i = 0; i < m_weaponEquipSlot.Length; ++i)
        {
            m_weaponEquipSlot[i].UpdateTube();
        }
	}

    private void UpdateCombinedWeaponUI()
    {
        Weapon currentCombinedWeapon = PlayerShip.weaponFirer.weapons[PlayerShip.weaponFirer.CurrentWeaponIndex];
        WeaponType[] currentWeapon = new WeaponType[3];
        if (currentCombinedWeapon != null)
        {
            currentWeapon = currentCombinedWeapon.getWeaponOrderedSlots();
        }
        
        // A missing weapon, or one with data id 0, counts as unarmed. Both branches still refresh
        // the preview.
        if (currentCombinedWeapon == null || currentCombinedWeapon.data.id == 0)
        {
            //unarmed
            m_weaponName.text = Localization.Get("WEAPON_UNARMED");
            m_weaponName.color = m_noWeaponColor;
            m_weaponIcon.spriteName = "UI_Weapon_none";
            m_weaponIcon.color = m_noWeaponColor;
            m_weaponDescription.text = Localization.Get("WEAPON_UNARMED_DESC");
            m_combinedWeaponPower.text = "N/A";

            UpdatePreview();
        }
        else
        {
            //armed
            m_weaponName.color = m_normalWeaponColor;
            m_weaponIcon.color = m_normalWeaponColor;
            m_weaponName.text = Localization.Get(currentCombinedWeapon.data.name);
            m_weaponDescription.text = Localization.Get(currentCombinedWeapon.data.flavourText);
            m_combinedWeaponPower.text = currentCombinedWeapon.getWeaponLevel().ToString();
            m_weaponIcon.spriteName = currentCombinedWeapon.data.spriteName;
            UpdatePreview();
        }
    }
    private void UpdatePreview()
    {
        // The index is set first so the preview firer fires slot 4, which then receives the
        // player's current weapon.
        m_previewWeaponFirer.CurrentWeaponIndex = 4;
        if (m_previewWeaponFirer.weapons != null && m_previewWeaponFirer.weapons.Length > 0)
        {
            m_previewWeaponFirer.weapons[4] = PlayerShip.weaponFirer.weapons[PlayerShip.weaponFirer.CurrentWeaponIndex];
        }
    }

    private void UpdateFavouriteUI(int index, bool doTweenAnimation = true)
    {
        // A favourite counts as assigned only when its weapon exists and has a non-zero id.
        // Turning assignedRoot off and on again reruns the enable handlers on it and its children.
        if (PlayerShip.weaponFirer.weapons[index] != null && PlayerShip.weaponFirer.weapons[index].data.id != 0)
        {
            m_favouriteUIs[index].assignedRoot.SetActive(false);
            m_favouriteUIs[index].assignedRoot.SetActive(true);
            m_favouriteUIs[index].unAssignedRoot.SetActive(false);
            m_favouriteUIs[index].icon.spriteName = PlayerShip.weaponFirer.weapons[index].data.spriteName;

            if (doTweenAnimation)
            {
                // A flying copy of the icon is aimed at the favourite's slot; HideFavouriteTween
                // hides it again.
                m_favourtieTweenerSprite.spriteName = PlayerShip.weaponFirer.weapons[index].data.spriteName;
                m_favourtieTweenTransform.to = m_favouriteUIs[index].assignedRoot.transform;
                m_favourtieTweenerRoot.SetActive(true);
            }
        }
        else
        {
            m_favouriteUIs[index].assignedRoot.SetActive(false);
            m_favouriteUIs[index].unAssignedRoot.SetActive(true);
        }
    }

    public void HideFavouriteTween()
    {
        m_favourtieTweenerRoot.SetActive(false);
    }

    
    private void ResetWeapon()
    {
        // Zeroing the timer reopens the preview window in Update.
        m_previewTimer = 0f;
        for (int i = 0; i < m_enemies.Length; i++)
        {
            m_enemies[i].gameObject.SetActive(true);

            //teleport back to origin
            m_enemies[i].isKinematic = true;
            m_enemies[i].velocity = Vector2.zero;
            m_enemies[i].isKinematic = false;
            m_enemies[i].transform.localPosition = m_enemiesOriginPos[i];
        }

    }

    public void EquipSlot(int slot, WeaponType type)
    {
        int numberOfSlotsAssigned = 0;
        for (int i = 0; i < 3; ++i)
        {
            if (m_weaponEquipSlot[i].EquipedWeapon != WeaponType.None && PlayerShip.weaponInfo.getLevel(slot, m_weaponEquipSlot[i].EquipedWeapon) > 0)
            {
                ++numberOfSlotsAssigned;
            }
        }

        // Any slot change restarts the preview, removes player weapon drones, rebuilds the mix
        // into index 4 and makes it the active weapon before the labels refresh.
        ResetWeapon();

        DroneController.ClearAllDrone(DroneAI.DroneType.PlayerWeaponDrone);

        EquipFavourite(4);
        PlayerShip.weaponFirer.CurrentWeaponIndex = 4;
        UpdateCombinedWeaponUI();
    }

    public void EquipFavourite(int favourite)
    {
        List<WeaponType> weaponTypes = new List<WeaponType>();

        for (int slot = 0; slot < 3; ++slot)
        {
            // A slot whose type has level 0 (not bought) contributes None, so only owned types
            // combine.
            weaponTypes.Add(PlayerShip.weaponInfo.getLevel(slot, m_weaponEquipSlot[slot].EquipedWeapon) > 0 ? m_weaponEquipSlot[slot].EquipedWeapon : WeaponType.None);
        }

        var newWeapon = Weapon.create(weaponTypes, WeaponTarget.Enemies);

        // A null result leaves everything as it was. A result with id 0 is written only to index
        // 4, so a favourite is never overwritten by an empty mix.
        if (newWeapon == null || (newWeapon.data.id == 0 && favourite != 4))
        {
            return;
        }

        PlayerShip.weaponFirer.weapons[favourite] = newWeapon;

        if (PlayerShip.weaponFirer.weapons[favourite].data.id != 0)
        {
            PlayerShip.weaponFirer.weapons[favourite].updateUpgrades();
            // The log numbers favourites from 1.
            Debug.Log ("Equipped " + PlayerShip.weaponFirer.weapons[favourite].data.name + " to favourite " +(favourite + 1));
        }

        // Index 4 is the working mix, not a favourite, and has no favourite UI.
        if (favourite < 4)
        {
            UpdateFavouriteUI(favourite);
        }

        UpdateCombinedWeaponUI();
    }
    
    public bool UpgradeWeapon(int slot, WeaponType type)
    {
        //check for balance
        double amount = PlayerShip.weaponInfo.getUpgradeCost(slot, type);

        // When the player is short, the message carries the shortfall and nothing is spent; for
        // example, a cost of 150 with 100 held shows 50.
        if (CurrencyManager.Currency < amount)
        {
			MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.InsufficientMoolah,amount - CurrencyManager.Currency, Vector3.zero);
            return false;
        }

        CurrencyManager.ReduceCurrency(amount);

        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_MoolahSpentOnWeaponEver, amount);

        int level = PlayerShip.weaponInfo.upgrade(slot, type);

        // Rebuilds index 4 so the new level takes effect, then refreshes the upgrades on the
        // firer.
        EquipFavourite(4);
        PlayerShip.weaponFirer.CurrentWeaponIndex = 4;
        PlayerShip.weaponFirer.updateUpgrades();

        UpdateCombinedWeaponUI();

        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfWeaponUpgrade, 1);

        //check if all weapon have at least 1 upgrade
        bool leveledUpAll = true;
        // Checks slots 0 to 2 against type values 1 to 3. The break only leaves the inner loop,
        // and the stat is set only when every pair has a level above zero.
        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                if (PlayerShip.weaponInfo.getLevel(i, (WeaponType)(j + 1)) <= 0)
                {
                    leveledUpAll = false;
                    break;
                }   
            }
        }
        if (leveledUpAll)
        {
            StatisticManager.SetStat(StatisticManager.StatType.STAT_Purchased_All_Weapon_Type, 1);
        }

        return true;
    }


    public void ShowWeaponDescription(int slot, WeaponType type)
    {
        // The cost label shows the next upgrade cost for the slot's type and is hidden for None.
        if (type == WeaponType.None)
        {
            m_weaponCost.gameObject.SetActive(false);
        }
        else
        {
            if (!m_weaponCost.gameObject.activeSelf)
            {
                m_weaponCost.gameObject.SetActive(true);
            }
            m_weaponCost.text = CurrencyManager.Currency2String(PlayerShip.weaponInfo.getUpgradeCost(slot, type));
        }
    }

    public void OnEnable()
    {
        UpdateCurrency(CurrencyManager.Currency2String(CurrencyManager.Currency));

        if (Advisor.InstanceExists)
        {
            Advisor.Instance.Hide(true);
        }

        // Slots are resynced to the active weapon's ordered types through the EquipedWeapon
        // setter, which also reruns EquipSlot for each slot.
        WeaponType[] currentWeapons = new WeaponType[3];
        if (PlayerShip.weaponFirer.weapons[PlayerShip.weaponFirer.CurrentWeaponIndex] != null)
        {
            currentWeapons = PlayerShip.weaponFirer.weapons[PlayerShip.weaponFirer.CurrentWeaponIndex].getWeaponOrderedSlots();
        }
        for (int slot = 0; slot < 3; ++slot)
        {
            for (int repeat = 0; repeat < 3; ++repeat)
            {
                m_weaponEquipSlot[slot].EquipedWeapon = currentWeapons[slot];
            }
        }

        UpdateCombinedWeaponUI();

        HideFavouriteTween();
        for (int i = 0; i < (int)WeaponType.Count; ++i)
        {
            UpdateFavouriteUI(i, false);
        }

        // Clearing the selection lets Update refocus the first slot on the next frame.
        UICamera.selectedObject = null;

        m_previewTimer = 0f;

        if (MainGameController.State != default(MainGameController.EState))
        {
            MusicManager.TriggerMusic(MusicManager.EventType.UI_Generic);
        }

        // Paired with the call in OnDisable that passes true.
        GenericUIManager.InitUICamera(GenericUIManager.UICameraComponent,false);

        ResetWeapon();
    }

    public void OnDisable()
    {
        MusicManager.UnTriggerMusic(MusicManager.EventType.UI_Generic);

        GenericUIManager.InitUICamera(GenericUIManager.UICameraComponent,true);

        // Leaving the screen unarmed queues the no-weapon tutorial dialog.
        if (PlayerShip.weaponFirer.weapons[PlayerShip.weaponFirer.CurrentWeaponIndex] == null || PlayerShip.weaponFirer.weapons[PlayerShip.weaponFirer.CurrentWeaponIndex].data.id == 0)
        {
            Advisor.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.NoWeaponEquipped));
        }

        m_isPreviewFiring = false;
    }

    /// <summary>
    /// Updates the currency.
    /// </summary>
    /// <param name="str">Str.</param>
    public void UpdateCurrency(string str)
    {
        currencyLabel.text = str;
    }

    public void OnButtonSelected()
    {
        
    }
}
