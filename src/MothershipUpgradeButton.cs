/*
 * Drives one mothership upgrade button, chosen by m_function, which reads and raises that
 * upgrade's level in the shared ShipUpgrades.UpgradeLevels array. Hovering or selecting it sends
 * the upgrade's name, description and either its price or the sold-out key to the parent
 * ShipUpgradeUIManager. Clicking runs BuyUpgrade, which checks sold-out, money and prerequisite in
 * that order before spending currency, raising the level and awarding experience. The manager
 * calls UpdateButton every frame, and that method redraws the lock icon, dimming, sold-out icon
 * and level stars from the current levels and currency. m_upgradeInfo is only filled in Awake, so
 * the other methods rely on Awake having run first.
 */
using UnityEngine;

public class MothershipUpgradeButton : NB_UIButton 
{
    [SerializeField]
    ShipUpgrades.EUpgradeFunction m_function;
    [Header("Once")]
    [SerializeField]
    GameObject m_SoldOutIcon;
    [Header("Limited")]
    [SerializeField]
    GameObject[] m_upgradeStars;
    [Header("Unlimited")]
    [SerializeField]
    UILabel upgradeLevelLabel;
    [Header("Other")]
    [SerializeField]
    GameObject m_visuals;
    [SerializeField]
    UISprite m_background;
    [SerializeField]
    UISprite m_iconSprite;
    [SerializeField]
    GameObject m_LockIcon;

    ShipUpgradeUIManager m_shipUpgradeManager;

    ShipUpgrades.UpgradeInfo m_upgradeInfo;
    [SerializeField]
    float m_unavailableAlpha = 0.3f;

    protected override void Awake()
    {
		base.Awake();
        // Found on a parent object; hover, select and purchase all report through it.
        m_shipUpgradeManager = GetComponentInParent<ShipUpgradeUIManager>();
        // Starts with every star, the level label and m_visuals hidden until the first
        // UpdateButton; this call does not read m_upgradeInfo, so it can come before that field is
        // loaded.
        UpdateButtonUpgradeLevel(0);

        m_upgradeInfo = ShipUpgrades.GetInfoByFunction(m_function);
    }

    protected override void OnHover(bool isOver)
    {
        base.OnHover(isOver);

        if (isOver)
        {
            // Sold out means a Once upgrade at level 1 or more, or a LimitedTimes upgrade whose
            // level has reached limitedLevel, for example level 3 with limitedLevel 3; no other
            // type is ever sold out here.
            if ((m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.Once && ShipUpgrades.UpgradeLevels[(int)m_function] > 0) ||
                (m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.LimitedTimes && ShipUpgrades.UpgradeLevels[(int)m_function] >= m_upgradeInfo.limitedLevel))
                m_shipUpgradeManager.ShowUpgradeInfo(m_upgradeInfo.name, "_UI_SOLD_OUT", m_upgradeInfo.description);
            else
                m_shipUpgradeManager.ShowUpgradeInfo(m_upgradeInfo.name, CurrencyManager.Currency2String(
                    ShipUpgrades.GetPriceOfUpgrade(m_function), true, true), m_upgradeInfo.description);
        }
    }

    public override void OnSelect(bool selected)
    {
        base.OnSelect(selected);

        if (selected)
        {
            // Same check and display as on hover, so controller selection shows the same panel
            // text as the mouse.
            if ((m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.Once && ShipUpgrades.UpgradeLevels[(int)m_function] > 0) ||
                (m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.LimitedTimes && ShipUpgrades.UpgradeLevels[(int)m_function] >= m_upgradeInfo.limitedLevel))
                m_shipUpgradeManager.ShowUpgradeInfo(m_upgradeInfo.name, "_UI_SOLD_OUT", m_upgradeInfo.description);
            else
                m_shipUpgradeManager.ShowUpgradeInfo(m_upgradeInfo.name, CurrencyManager.Currency2String(
                    ShipUpgrades.GetPriceOfUpgrade(m_function), true, true), m_upgradeInfo.description);
        }

    }

    public override void OnClick()
    {
        base.OnClick();
        BuyUpgrade();
    }

    /// <summary>
    /// Joins name, a space, the description, a newline, "Cost: " and the formatted current price
    /// into one string.
    /// </summary>
    string GenerateDescription()
    {
        string description = string.Empty;


        description += m_upgradeInfo.name + " " + m_upgradeInfo.description + "\nCost: " +
            CurrencyManager.Currency2String(ShipUpgrades.GetPriceOfUpgrade(m_function),true,true);


        return description;
    }

    /// <summary>
    /// Guards run in order and each returns after showing its message, so a locked upgrade the
    /// player can't afford reports the shortfall rather than the lock.
    /// </summary>
    void BuyUpgrade()
    {
        //If ShipUpgrade is purchased
        if ((m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.Once && ShipUpgrades.UpgradeLevels[(int)m_function] > 0) ||
                (m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.LimitedTimes && ShipUpgrades.UpgradeLevels[(int)m_function] >= m_upgradeInfo.limitedLevel))
        {

            //Display message
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.AlreadyBought, 0, Vector3.zero);
            return;
        }

        //No cash
        if (CurrencyManager.Currency < ShipUpgrades.GetPriceOfUpgrade(m_function))
        {
            //Display error
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.InsufficientMoolah,
                ShipUpgrades.GetPriceOfUpgrade(m_function) - CurrencyManager.Currency, Vector3.zero);
            return;
        }

        //Shipupgrade is locked
        if (m_upgradeInfo.requestUpgrade != ShipUpgrades.EUpgradeFunction.None && ShipUpgrades.UpgradeLevels[(int)m_upgradeInfo.requestUpgrade] <= 0)
        {
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.Locked, 0, Vector3.zero);
            return;
        }

        //Buy
        CurrencyManager.ReduceCurrency(ShipUpgrades.GetPriceOfUpgrade(m_function));
        ShipUpgrades.Upgrade(m_upgradeInfo.upgradeFunction);
        ExperienceManager.GiveExperience(m_upgradeInfo.awardedExp);

        //If ShipUpgrade is purchased
        if ((m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.Once && ShipUpgrades.UpgradeLevels[(int)m_function] > 0) ||
                (m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.LimitedTimes && ShipUpgrades.UpgradeLevels[(int)m_function] >= m_upgradeInfo.limitedLevel))
        {
            m_shipUpgradeManager.ShowUpgradeInfo(m_upgradeInfo.name, "_UI_SOLD_OUT", m_upgradeInfo.description);
        }
        else
        {
            m_shipUpgradeManager.ShowUpgradeInfo(m_upgradeInfo.name, CurrencyManager.Currency2String(ShipUpgrades.GetPriceOfUpgrade(m_function), true, true), m_upgradeInfo.description);
        }


        //Particle Effect
        ParticleManager.PlayParticle(m_shipUpgradeManager.upgradeParticle.name, m_iconSprite.transform.position, Vector3.up);
    }

    void UpdateButtonAvailability(bool available)
    {
        m_iconSprite.alpha = available ? 1f : m_unavailableAlpha;
        m_background.alpha = available ? 1f : m_unavailableAlpha;
    }

    void UpdateButtonUnlocked(bool unlocked)
    {
        m_LockIcon.SetActive(!unlocked);
    }


    /// <summary>
    /// Shows the first upgradeLevel stars, hides the rest and turns the level label and m_visuals
    /// off at level 0.
    /// </summary>
    void UpdateButtonUpgradeLevel(int upgradeLevel)
    {
        for (int i = 0; i < m_upgradeStars.Length; i++)
        {
            if (upgradeLevel > i)
            {
                m_upgradeStars[i].SetActive(true);
            }
            else
            {
                m_upgradeStars[i].SetActive(false);

                // Each hidden star gets every NBUITweener on it enabled, so they are already
                // enabled when the star is shown again.
                NBUITweener[] comps = m_upgradeStars[i].GetComponents<NBUITweener>();

                if (comps != null)
                {
                    foreach (NBUITweener comp in comps)
                        comp.enabled = true;
                }
            }
        }

        if (upgradeLevelLabel != null)
        {
            upgradeLevelLabel.gameObject.SetActive(upgradeLevel != 0);
            // The text is set even when the label is hidden at level 0.
            upgradeLevelLabel.text = upgradeLevel.ToString();
        }

        if (m_visuals != null)
        {
            m_visuals.SetActive(upgradeLevel != 0);
        }
    }
    /// <summary>
    /// Tweeners on the sold-out icon are enabled only while it is being hidden.
    /// </summary>
    void UpdateButtonSoldout(bool soldOut)
    {
        //Update visual
        if (m_SoldOutIcon != null)
        {
            NBUITweener[] comps = m_SoldOutIcon.GetComponents<NBUITweener>();

			if (comps != null && !soldOut)
			{
				foreach (NBUITweener comp in comps)
					comp.enabled = true;
			}

            m_SoldOutIcon.SetActive(soldOut);
        }
    }

    /// <summary>
    /// Unlocked when there is no prerequisite or its level is above 0; only then are money and
    /// sold-out state checked.
    /// </summary>
    public void UpdateButton()
    {
        if (m_upgradeInfo.requestUpgrade == ShipUpgrades.EUpgradeFunction.None || ShipUpgrades.UpgradeLevels[(int)m_upgradeInfo.requestUpgrade] > 0)
        {
            UpdateButtonUnlocked(true);

            
            //Update visual
            bool avilable = true;

            // Dimmed when the price is above the current currency or the upgrade is sold out by
            // the same Once and LimitedTimes rules used for purchase.
            if (CurrencyManager.Currency < ShipUpgrades.GetPriceOfUpgrade(m_function)
				|| (m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.Once 
                    && ShipUpgrades.UpgradeLevels[(int)m_upgradeInfo.upgradeFunction] > 0) || ( m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.LimitedTimes 
                    && ShipUpgrades.UpgradeLevels[(int)m_upgradeInfo.upgradeFunction] >= m_upgradeInfo.limitedLevel))
                avilable = false;

            UpdateButtonAvailability(avilable);




            // Only a bought Once upgrade shows the sold-out icon; a LimitedTimes upgrade at its
            // cap is just dimmed.
            UpdateButtonSoldout(m_upgradeInfo.upgradeType == ShipUpgrades.EUpgradeType.Once && ShipUpgrades.UpgradeLevels[(int)m_upgradeInfo.upgradeFunction] > 0);

        }
        else
        {
            // A locked upgrade shows the lock, is dimmed and never shows the sold-out icon.
            UpdateButtonUnlocked(false);

            UpdateButtonAvailability(false);

            UpdateButtonSoldout(false);
        }


        // Stars and level label are refreshed in both branches.
        UpdateButtonUpgradeLevel(ShipUpgrades.UpgradeLevels[(int)m_upgradeInfo.upgradeFunction]);
    }
}
