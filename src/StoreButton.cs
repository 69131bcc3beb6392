/*
 * A store entry button. InitButton stores one product's data and icon. Selecting it sends name,
 * description and price to the parent StoreUIManager, and clicking asks it to check out the
 * store-info index, function and product ID. The sold-out icon starts hidden and is toggled
 * through UpdateSoldOut.
 */
using UnityEngine;

public class StoreButton : NB_UIButton
{

    private StoreUIManager m_storeUIManager;

    [SerializeField] private UISprite m_icon;
    [SerializeField] private GameObject m_soldOutIcon;

    /// <summary>
    /// Only indexInStoreInfo reaches CheckOutItem; buttonIndex is passed just to ShowDescription.
    /// </summary>
    [HideInInspector] public int buttonIndex;
    [HideInInspector] public int indexInStoreInfo;
    [HideInInspector] public string productName;
    [HideInInspector] public string productDescription;
    [HideInInspector] public string iconName;
	[HideInInspector] public StoreInfoManager.EStoreFunctionType function;
    [HideInInspector] public string productID;
    [HideInInspector] public string price;

    protected override void Awake()
    {
        base.Awake();
        // The manager is looked up once in Awake, so the button has to sit under a StoreUIManager
        // by then.
        m_storeUIManager = gameObject.GetComponentInParent<StoreUIManager>();
        m_soldOutIcon.SetActive(false);
    }

    public override void OnSelect(bool selected)
    {
        base.OnSelect(selected);
        if (selected)
        {
            m_storeUIManager.ShowDescription(buttonIndex, indexInStoreInfo, productName, productDescription, price);
        }
    }

	public override void OnClick()
	{		
        base.OnClick();
        m_storeUIManager.CheckOutItem(indexInStoreInfo, function, productID);
	}

	public void InitButton(int _buttonIndex, int _storeInfoindex, string _name, string _description, string _iconName, StoreInfoManager.EStoreFunctionType _function, string _productionID, string _price)
	{
        buttonIndex = _buttonIndex;
        indexInStoreInfo = _storeInfoindex;
        // The sprite is set immediately; the other values are only stored for later select and
        // click handling.
        m_icon.spriteName = _iconName;		
		productName = _name;
		productDescription = _description;
        iconName = _iconName;              
        function = _function;
        productID = _productionID;
        price = _price;
	}

    public void UpdateSoldOut(bool isSoldOut)
    {
        m_soldOutIcon.SetActive(isSoldOut);
    }
}
