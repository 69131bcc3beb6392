/*
 * Runs the mothership upgrade screen. On enable it shows the formatted currency, hides the
 * Advisor, clears UI selection and starts UI music unless the game is loading. Each frame
 * FaceButtonRight closes the screen, every upgrade button refreshes, and focus returns to the
 * first button when it has been lost. Buttons report hovered or bought upgrades through
 * ShowUpgradeInfo, which localizes what it is given.
 */
using UnityEngine;

public class ShipUpgradeUIManager : MonoBehaviour 
{
    NBInput m_input;

    [SerializeField]
    MothershipUpgradeButton[] m_upgradeButtons;

    [SerializeField]
    UILabel m_nameLabel;
    [SerializeField]
    UILabel m_costLabel;
    [SerializeField]
    UILabel m_descriptionLabel;
    [SerializeField]
    UILabel m_currencyLabel;

    public GameObject upgradeParticle;

    bool m_initialized;

    /// <summary>
    /// The flag makes the NBInput lookup run once, whether Unity calls Awake or OnEnable calls it.
    /// </summary>
    void Awake()
    {
        if (!m_initialized)
        {
            m_initialized = true;
            m_input = GetComponent<NBInput>();
        }
    }

    public void OnEnable()
    {
        if (!m_initialized)
            Awake();

        UpdateCurrency(CurrencyManager.Currency2String(CurrencyManager.Currency, true, true));


        if (Advisor.InstanceExists)
        {
            Advisor.Instance.Hide(true);
        }
        // With nothing selected, the next Update moves focus to the first upgrade button.
        UICamera.selectedObject = null;

        if (MainGameController.State != MainGameController.EState.Loading)
            MusicManager.TriggerMusic(MusicManager.EventType.UI_Generic);
    }

    void OnDisable()
    {
        MusicManager.UnTriggerMusic(MusicManager.EventType.UI_Generic);
    }

    void Update()
    {

        if (m_input.GetButtonDown(NBInputManager.EButton.FaceButtonRight))
        {
            MainGameController.ShowMotherShipUI(false);
        }


        for (int i = 0; i < m_upgradeButtons.Length; i++)
        {
            m_upgradeButtons[i].UpdateButton();
        }

        if (!GenericUIManager.CancelConfirmShown)
        {
            // Focus is reset when nothing is selected, the selection is inactive, or it sits on
            // the generic UI root, but never while the cancel-confirm dialog is open.
            if (UICamera.selectedObject == null ||
            !NGUITools.GetActive(UICamera.selectedObject) || UICamera.selectedObject == GenericUIManager.TRANSFORM.gameObject)
            {
                UICamera.currentScheme = UICamera.ControlScheme.Controller;
                UICamera.selectedObject = m_upgradeButtons[0].gameObject;
            }
        }
		
    }

    public void ShowUpgradeInfo(string name, string cost, string description)
    {
        m_nameLabel.text = Localization.Get(name);
        // The cost also goes through Localization.Get, so the "_UI_SOLD_OUT" key from the buttons
        // becomes localized text.
        m_costLabel.text = Localization.Get(cost);
        m_descriptionLabel.text = Localization.Get(description);
    }

    public void UpdateCurrency(string str)
    {
        m_currencyLabel.text = str;
    }
}
