/*
 * A singleton that holds the store item definitions and each item's saved state. Every static
 * member goes through m_instance, so Awake has to have run first. ReadFromBuffer restores each
 * item's balance and switch from a save and applies its effect through UpdateFunction.
 * WriteIntoBuffer writes the same fields in the same order.
 */
using UnityEngine;
using System;
using System.IO;

public class StoreInfoManager : MonoBehaviour {

	private static StoreInfoManager m_instance;

	
    
    [System.Serializable]
    public class ItemInfo
    {
        public EStoreFunctionType itemFunction;        
        public string xbox_productID;
        public string ps4_productID;
        public string name;
        public string description;
        public string spriteName;
        /// <summary>
        /// Marked NonSerialized, so these two fields get their values only from the save buffer,
        /// not from the inspector.
        /// </summary>
        [NonSerialized]
		public int consumeBalance;
		[NonSerialized]
        public bool switchedOn;
    }


    public enum EStoreFunctionType
    {
        ProductionBoost = 0,        
        PlayerShipVisual,
        RemovePollution,
    }

    [Header("Product Infomation")]
    [SerializeField]
    private ItemInfo[] m_itemInfos;
    public static ItemInfo[] itemInfos
    {
        get { return m_instance.m_itemInfos; }
        set { m_instance.m_itemInfos = value; }
    }


    void Awake()
    {
        //check if instance already exists
        if (m_instance == null)
            //if not, set instance to this
            m_instance = this;

        //If instance already exists and it's not this:
        else if (m_instance != this)
        {
            //Then destroy this. This enforces the singleton pattern.
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }
    }

    /// <summary>
    /// Pushes one item's state into the game. With ProductionBoost switched on and a balance of 3,
    /// microtransactionPower becomes 3; switched off it becomes 0. The other two types copy the
    /// switch into a flag.
    /// </summary>
    public static void UpdateFunction(int itemIndex)
    {
        switch (m_instance.m_itemInfos[itemIndex].itemFunction)
        {
            
            case EStoreFunctionType.ProductionBoost:
                CurrencyManager.microtransactionPower = m_instance.m_itemInfos[itemIndex].switchedOn == true ? m_instance.m_itemInfos[itemIndex].consumeBalance : 0;
                break;
            case EStoreFunctionType.PlayerShipVisual:
                PlayerShipVisual.VisualUpgraded = m_instance.m_itemInfos[itemIndex].switchedOn == true ? true : false;                
                break;            
            case EStoreFunctionType.RemovePollution:
                PlanetResource.IsRemovePollutedPurchased = m_instance.m_itemInfos[itemIndex].switchedOn == true ? true : false;
                break;
            
        }
    }


    /// <summary>
    /// For each item in array order, reads an Int32 then a Boolean. The array length has to match
    /// the one used when writing, or later values are read out of place.
    /// </summary>
    public static void ReadFromBuffer(ref BinaryReader reader)
	{
        for (int i = 0; i < m_instance.m_itemInfos.Length; i++)
        {
            m_instance.m_itemInfos[i].consumeBalance = reader.ReadInt32();
            m_instance.m_itemInfos[i].switchedOn = reader.ReadBoolean();

            UpdateFunction(i);
        }
        
	}

    /// <summary>
    /// Writes an Int32 balance and a Boolean switch per item, the layout ReadFromBuffer expects.
    /// </summary>
    public static void WriteIntoBuffer(ref BinaryWriter writer)
	{
        for (int i = 0; i < m_instance.m_itemInfos.Length; i++)
        {
            writer.Write(m_instance.m_itemInfos[i].consumeBalance);
            writer.Write(m_instance.m_itemInfos[i].switchedOn);
        }
    }


       

}
