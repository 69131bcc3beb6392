using UnityEngine;

/// <summary>
/// A loot pickup dropped by enemies: money or one executive item (food, drink, entertainment).
/// SalvageManager hands it out from the object pool and counts its lifetime down; the
/// SalvageAttractor around the ship pulls it in and calls Collect when it reaches the ship.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(PooledObject))]
public class Salvage : MonoBehaviour
{
    #region Attributes
    [SerializeField, Tooltip("One visual per SalvageManager.ESalvageType, in its order; only the current type's is shown.")]
    private GameObject[] m_typeVisuals = new GameObject[0];
    [SerializeField, Tooltip("Scaled by VisualSize.")]
    private Transform m_visual;
    [SerializeField]
    private SoundManager.SFXInfo[] m_collectSound = new SoundManager.SFXInfo[0];

    [HideInInspector]
    public Rigidbody2D m_rigidbody;
    [HideInInspector]
    public Collider2D m_collider;

    /// <summary>
    /// Money paid on collection; only moolah pieces use it.
    /// </summary>
    [HideInInspector]
    public float moneyToGive;
    /// <summary>
    /// Whether collecting shows the currency bubble.
    /// </summary>
    [HideInInspector]
    public bool doBubble = true;
    /// <summary>
    /// Seconds left before SalvageManager frees it uncollected.
    /// </summary>
    [HideInInspector]
    public float lifeTime;

    private SalvageManager.ESalvageType m_type;
    private float m_visualSize = 1f;
    private PooledObject m_pooledObject;
    #endregion

    #region Accessors
    public SalvageManager.ESalvageType Type
    {
        get { return m_type; }
        set
        {
            m_type = value;
            for (int i = 0; i < m_typeVisuals.Length; ++i)
            {
                m_typeVisuals[i].SetActive(i == (int)value);
            }
        }
    }

    public float VisualSize
    {
        get { return m_visualSize; }
        set
        {
            m_visualSize = value;
            m_visual.localScale = new Vector3(value, value, value);
        }
    }
    #endregion

    #region Unity Functions
    void Awake()
    {
        m_rigidbody = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<Collider2D>();
        m_pooledObject = GetComponent<PooledObject>();
        // A pickup passes through the ship and everything else; only the attractor senses it.
        m_collider.isTrigger = true;
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// Returns the object to its pool; SalvageManager.FreeSalvageInstance also stops tracking it.
    /// </summary>
    public void ReleaseInstance()
    {
        m_pooledObject.ReleaseInstance();
    }

    /// <summary>
    /// Pays the money into the bank or adds the item to the executives' stock, then frees the
    /// pickup. The collider is switched off so it is never collected twice; SalvageManager switches
    /// it on again when the pickup is reused.
    /// </summary>
    public void Collect()
    {
        m_collider.enabled = false;

        if (m_type == SalvageManager.ESalvageType.moolah)
        {
            CurrencyManager.GiveCurrency(moneyToGive, doBubble);
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_CollectedMoolahFromEnemies, moneyToGive);
        }
        else
        {
            // food, drink and entertainment follow moolah in the same order as the item stock.
            ExecutiveManager.ItemQuantity[(int)m_type - (int)SalvageManager.ESalvageType.food] += 1;
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_NumExecutiveItemsCollectedEver, 1);
            ManagerHUD.UpdateExecutiveItem();
        }

        SoundManager.PlayAudioSet(m_collectSound, SoundManager.EImportantLevel.Low);
        SalvageManager.FreeSalvageInstance(this);
    }
    #endregion
}
