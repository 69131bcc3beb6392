using UnityEngine;

/// <summary>
/// A businessman floating in space, with an oxygen bar that empties during GamePlay. The player
/// collects him by touching him: alive, he joins as his type says (manager, consultant, investor or
/// executive); in the escape pod there is no room for him; dead, only his body is recovered. Each
/// touch shows the collected message. A body that nobody recovers drifts away after a while.
/// </summary>
public class Businessman : MonoBehaviour
{
    public BusinessmanManager.EBusinessmanType  m_type = BusinessmanManager.EBusinessmanType.Manager;

    /// <summary>
    /// Production boost a manager adds, e.g. 0.25 for 25%.
    /// </summary>
    [Header("Rewards")]
    public float                                m_managerMultiplier = 0.25f;
    /// <summary>
    /// Production factor while a consultant works, and for how many seconds.
    /// </summary>
    public float                                m_consultantMultiplier = 2f;
    public float                                m_consultantDuration = 60f;
    /// <summary>
    /// Share of the current money an investor pays.
    /// </summary>
    [SerializeField] private float              m_investorMultiplier = 0.1f;

    /// <summary>
    /// Seconds of oxygen, and seconds his body stays once it has run out.
    /// </summary>
    [Header("Oxygen")]
    [SerializeField] private float              m_oxygenDuration = 60f;
    [SerializeField] private float              m_bodyDuration = 20f;
    /// <summary>
    /// World height of the oxygen bar above him.
    /// </summary>
    public float                                m_oxygenbarHeight = 1.5f;

    private PooledObject                        m_pooledObject;
    private float                               m_oxygenTimer;
    private float                               m_bodyTimer;
    private bool                                m_alive;
    private bool                                m_collected;

    public float investorMultiplier
    {
        get { return this.m_investorMultiplier; }
    }

    public bool Alive
    {
        get { return this.m_alive; }
    }

    public bool Collected
    {
        get { return this.m_collected; }
    }

    /// <summary>
    /// Oxygen left, from 1 (full) to 0.
    /// </summary>
    public float OxygenPercentage
    {
        get { return Mathf.Clamp01(this.m_oxygenTimer / this.m_oxygenDuration); }
    }

    void Awake()
    {
        this.m_pooledObject = GetComponent<PooledObject>();
    }

    /// <summary>
    /// A businessman taken from the pool starts alive with full oxygen.
    /// </summary>
    void OnEnable()
    {
        this.m_oxygenTimer = this.m_oxygenDuration;
        this.m_bodyTimer = this.m_bodyDuration;
        this.m_alive = true;
        this.m_collected = false;
        BusinessmanUIManager.RegisterOxygenBar(this);
    }

    void Update()
    {
        if (MainGameController.State != MainGameController.EState.GamePlay)
        {
            return;
        }
        if (this.m_alive)
        {
            this.m_oxygenTimer -= Time.deltaTime;
            if (this.m_oxygenTimer <= 0f)
            {
                this.m_alive = false;
                BusinessmanUIManager.UnRegisterOxygenBar(this);
            }
        }
        else
        {
            this.m_bodyTimer -= Time.deltaTime;
            if (this.m_bodyTimer <= 0f)
            {
                this.ReleaseInstance();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (this.m_collected || !col.CompareTag("Player"))
        {
            return;
        }
        MessagesTipsUIManager.ShowBusinessmanCollected(this);
        if (this.m_alive && PlayerShip.IsPod)
        {
            return;
        }
        if (this.m_alive)
        {
            BusinessmanManager.CollectBusinessMan(this);
        }
        this.m_collected = true;
        this.ReleaseInstance();
    }

    /// <summary>
    /// Takes him out of space: back to his pool, or switched off when he has none.
    /// </summary>
    public void ReleaseInstance()
    {
        BusinessmanUIManager.UnRegisterOxygenBar(this);
        if (this.m_pooledObject != null && this.m_pooledObject.ParentPool != null)
        {
            this.m_pooledObject.ReleaseInstance();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
