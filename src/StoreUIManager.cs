/*
 * Drives an in-game store screen with two pages, a product list and a checkout page, and only one
 * of them is active at a time. Store buttons call ShowDescription to fill the info panel and
 * remember which button index is current; ToggleSelectedItem and OnItemPurchased then act on that
 * remembered index and write into the shared StoreInfoManager.itemInfos entries. Each frame,
 * Update handles the back button and moves controller focus back onto a valid button when the
 * selection drifts. While the connecting message is visible, back input, cancel and checkout
 * requests are ignored, and PurchaseItem is what turns that message on.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreUIManager : MonoBehaviour {

	[Header("Pages"),SerializeField]
	private GameObject m_productListPageRoot;
	[SerializeField]
	private GameObject m_checkOutPageRoot;
	[SerializeField]
	private GameObject m_connectingMessage;

	[Header("ProductList - Buttons"),SerializeField]
	private GameObject m_buttonPrefab;
	[SerializeField]
	private UIGrid m_buttonGrid;
	
	[Header("ProductList - Info panel"), SerializeField]
	private UILabel m_productListInfo_nameLabel;
	[SerializeField]
	private UILabel m_productListInfo_priceLabel;
	[SerializeField]
	private UILabel m_productListInfo_descriptionLabel;
	[SerializeField]
	private UISprite m_productListInfo_bigIcon;
	[SerializeField]
	private GameObject m_toggleButton;
    [SerializeField]
    private UILabel m_toggleLabel;

	[Header("CheckOut - Info"), SerializeField]
	private UILabel m_checkout_nameLabel;
	[SerializeField]
	private UILabel m_checkout_priceLabel;
	[SerializeField]
	private UILabel m_checkout_longDescriptionLabel;
	[SerializeField]
	private UISprite m_checkout_bigIcon;
	
	[SerializeField]
	private GameObject m_purchaseButton;
	[SerializeField]
	private GameObject m_cancleButton;

    private bool m_initialized;

    private List<StoreButton> m_storeButtons = new List<StoreButton>();

    public delegate void CloseCallback();

    public CloseCallback onCloseUICallback;

    /// <summary>
    /// Button index last passed to ShowDescription, and -1 until then. ToggleSelectedItem and
    /// OnItemPurchased index m_storeButtons with it, so they rely on ShowDescription having run
    /// first.
    /// </summary>
    private int m_currentItemIndex = -1;

	// Use this for initialization
	void Awake () {
		// Hides the template button object as soon as the store wakes.
		m_buttonPrefab.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        // Back button: on the product list, inside a running main game, it closes the store
        // through onCloseUICallback, which must be assigned because invoking a null delegate
        // throws. On the checkout page it returns to the list instead.
        if (!m_connectingMessage.activeSelf && NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonRight))
        {
            if (MainGameController.Exists && m_productListPageRoot.activeSelf)
            {
                onCloseUICallback();
            }
            else if (m_checkOutPageRoot.activeSelf)
            {
                CancleCheckOut();
            }
        }


        // Focus is valid on the list page only when it is on a store button or on the visible
        // toggle button.
        bool isValidSelection = false;

        if (m_productListPageRoot.activeSelf)
        {
            for (int i = 0; i < m_storeButtons.Count; ++i)
            {
                if (UICamera.selectedObject == m_storeButtons[i].gameObject)
                {
                    isValidSelection = true;
                }
            }
            if (UICamera.selectedObject == m_toggleButton && m_toggleButton.activeSelf)
            {
                isValidSelection = true;
            }

            // Any other focus snaps to the first store button, unless the cancel-confirm dialog is
            // showing and keeps its own focus.
            if (!isValidSelection && m_storeButtons.Count > 0 && !GenericUIManager.CancelConfirmShown)
            {
                UICamera.selectedObject = null;
                UICamera.currentScheme = UICamera.ControlScheme.Controller;
                UICamera.selectedObject = m_storeButtons[0].gameObject;
            }
        }
        else
        {
            // On the checkout page only the purchase and cancel buttons are valid focus targets;
            // anything else is replaced by the purchase button.
            if (UICamera.selectedObject != m_purchaseButton && UICamera.selectedObject != m_cancleButton && !GenericUIManager.CancelConfirmShown)
            {
                UICamera.selectedObject = null;
                UICamera.currentScheme = UICamera.ControlScheme.Controller;
                UICamera.selectedObject = m_purchaseButton.gameObject;
            }
        }
	}

    void OnItemPurchased(int itemIndex, int currentAmount)
    {
        // Acts only when the reported amount differs from the stored balance, so a repeated report
        // of the same amount changes nothing. The same itemIndex is used for itemInfos and for
        // m_storeButtons, so the two lists must line up.
        if (StoreInfoManager.itemInfos[itemIndex].consumeBalance != currentAmount)
        {
            StoreInfoManager.itemInfos[itemIndex].switchedOn = true;
            StoreInfoManager.itemInfos[itemIndex].consumeBalance = currentAmount;

            m_toggleButton.SetActive(true);

            // switchedOn was just set to true, so the label always reads the switch-off text here.
            m_toggleLabel.text = StoreInfoManager.itemInfos[itemIndex].switchedOn ? Localization.Get("_STORE_SWITCH_OFF") : Localization.Get("_STORE_SWITCH_ON");

            // Only items whose function is not the enum default are marked sold out after buying.
            if (StoreInfoManager.itemInfos[itemIndex].itemFunction != default(StoreInfoManager.EStoreFunctionType))
            {
                m_storeButtons[itemIndex].UpdateSoldOut(true);
            }

            StoreInfoManager.UpdateFunction(itemIndex);
            // Refreshes the panel for whichever button is currently shown, so the new balance
            // appears before the save.
            ShowDescription(m_currentItemIndex, m_storeButtons[m_currentItemIndex].indexInStoreInfo, m_storeButtons[m_currentItemIndex].name, m_storeButtons[m_currentItemIndex].productDescription, m_storeButtons[m_currentItemIndex].price );
            SaveDataManager.Save();
        }
    }

    void OnEnable()
    {
        if (Advisor.InstanceExists)
        {
            Advisor.Instance.Hide(true);
        }

        // Every enable starts on the product list page.
        m_productListPageRoot.SetActive(true);
        m_checkOutPageRoot.SetActive(false);
    }
    void OnDisable()
    {
    }
    

    public void ShowDescription(int _buttonIndex, int _storeInfoIndex, string _name, string _description, string _price)
    {
        m_productListInfo_nameLabel.text = _name;
        // The current balance is appended on a new line; for example, a balance of 3 gives the
        // description, a line break, the localized balance text, ": 3".
        m_productListInfo_descriptionLabel.text = _description + "\n" + Localization.Get("_STORE_CURRENT_BALANCE") + ": " + StoreInfoManager.itemInfos[_storeInfoIndex].consumeBalance;
        m_productListInfo_bigIcon.spriteName = StoreInfoManager.itemInfos[_storeInfoIndex].spriteName;
        m_productListInfo_priceLabel.text = _price;
        m_currentItemIndex = _buttonIndex;

		// The on/off toggle is offered only once the item has a positive balance. Its label names
		// the action a press would take, so it reads switch off while the item is on.
		if( StoreInfoManager.itemInfos[_storeInfoIndex].consumeBalance > 0 ){
            m_toggleButton.SetActive(true);
            m_toggleLabel.text = StoreInfoManager.itemInfos[_storeInfoIndex].switchedOn?Localization.Get("_STORE_SWITCH_OFF"):Localization.Get("_STORE_SWITCH_ON");
		} else {
			m_toggleButton.SetActive(false);
		}
    }
	
    public void CheckOutItem(int _storeInfoindex, StoreInfoManager.EStoreFunctionType _function, string _productID)
    {
        if (m_connectingMessage.activeSelf)
        {
            return;
        }

		// Items with a non-default function that already have a balance are not checked out again.
		if( _function != default(StoreInfoManager.EStoreFunctionType) && StoreInfoManager.itemInfos[_storeInfoindex].consumeBalance > 0 ){
			return;
		}
    }

    public void CancleCheckOut()
    {
        if (m_connectingMessage.activeSelf)
        {
            return;
        }

        m_productListPageRoot.SetActive(true);
        m_checkOutPageRoot.SetActive(false);

    }

    public void PurchaseItem()
    {
        if (m_connectingMessage.activeSelf)
        {
            return;
        }

		// Showing the connecting message blocks back input, cancel and checkout until it is hidden
		// again.
		m_connectingMessage.SetActive(true);
    }

    
    public void ToggleSelectedItem()
    {
        // Flips switchedOn for the store entry behind the current button, relabels the toggle to
        // match, and reapplies the item's function through StoreInfoManager.UpdateFunction.
        StoreInfoManager.itemInfos[m_storeButtons[m_currentItemIndex].indexInStoreInfo].switchedOn = !StoreInfoManager.itemInfos[m_storeButtons[m_currentItemIndex].indexInStoreInfo].switchedOn;

        m_toggleLabel.text = StoreInfoManager.itemInfos[m_storeButtons[m_currentItemIndex].indexInStoreInfo].switchedOn?Localization.Get("_STORE_SWITCH_OFF"):Localization.Get("_STORE_SWITCH_ON");

        StoreInfoManager.UpdateFunction(m_storeButtons[m_currentItemIndex].indexInStoreInfo);
    }
    
}
