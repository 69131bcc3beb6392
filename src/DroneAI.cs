using UnityEngine;

/// <summary>
/// A drone on the player's side. While active it is registered with DroneController, flies to its
/// orbit slot around the ship (or the weapon preview), faces the nearest hostile enemy and fires its
/// guns at it. It is lost when its health runs out or an enemy rams it.
/// </summary>
public class DroneAI : MonoBehaviour
{
    public enum DroneType
    {
        PlayerPerk,
        PlayerUpgradeDrone,
        PlayerWeaponDrone
    }

    public DroneType                droneType = DroneType.PlayerPerk;

    /// <summary>
    /// How quickly the drone closes on its slot: the share of the gap covered a second.
    /// </summary>
    [SerializeField] private float  m_followSpeed = 8f;

    private Health                  m_health;
    private PooledObject            m_pooledObject;
    private UbhShotCtrl[]           m_shotCtrls;
    private UbhSpreadNwayLockOnShot[] m_lockOnShots;

    public Health health
    {
        get { return this.m_health; }
    }

    void Awake()
    {
        this.m_health = GetComponent<Health>();
        this.m_pooledObject = GetComponent<PooledObject>();
        this.m_shotCtrls = GetComponentsInChildren<UbhShotCtrl>(true);
        this.m_lockOnShots = GetComponentsInChildren<UbhSpreadNwayLockOnShot>(true);
    }

    /// <summary>
    /// A drone taken from the pool starts whole and joins the ring.
    /// </summary>
    void OnEnable()
    {
        this.m_health.ResetHealth();
        this.m_health.ResetShield();
        DroneController.RegisterDrone(this);
    }

    void OnDisable()
    {
        DroneController.UnRegisterDrone(this);
        for (int i = 0; i < this.m_shotCtrls.Length; i++)
        {
            this.m_shotCtrls[i].StopShotRoutine();
        }
    }

    void Update()
    {
        Vector3 slot = DroneController.GetTargetPos(this);
        transform.position = Vector3.Lerp(transform.position, slot, this.m_followSpeed * Time.deltaTime);

        Transform target = WeaponManager.getNearestTarget(transform.position, WeaponTarget.Enemies, null);
        if (target != null)
        {
            Vector3 dir = target.position - transform.position;
            dir.z = 0f;
            if (dir != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(Vector3.forward, dir);
            }
        }

        // The guns lock on to the enemy the drone faces, and rest while there is none.
        for (int i = 0; i < this.m_lockOnShots.Length; i++)
        {
            this.m_lockOnShots[i]._TargetTransform = target;
        }
        for (int i = 0; i < this.m_shotCtrls.Length; i++)
        {
            if (target != null && !this.m_shotCtrls[i].IsShooting)
            {
                this.m_shotCtrls[i].StartShotRoutine();
            }
            else if (target == null && this.m_shotCtrls[i].IsShooting)
            {
                this.m_shotCtrls[i].StopShotRoutine();
            }
        }
    }

    /// <summary>
    /// hp is negative for damage, as for Health.ChangeHealth; the drone is lost at 0 health.
    /// </summary>
    public void DoDamage(float hp, Health.DamageInfo damageInfo)
    {
        if (this.m_health.HealthPoints <= 0f)
        {
            return;
        }
        this.m_health.ChangeHealth(hp, damageInfo);
        if (this.m_health.HealthPoints <= 0f)
        {
            this.Release();
        }
    }

    /// <summary>
    /// Leaves the ring and goes back to its pool, or is switched off when it has none.
    /// </summary>
    public void Release()
    {
        DroneController.UnRegisterDrone(this);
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
