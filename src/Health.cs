using UnityEngine;

/// <summary>
/// Health and shield of the player ship, drones and enemies. Damage empties the shield first and
/// the rest comes off health, which stops at 0; the owner (PlayerShip, EnemyAI) reads the new
/// values after ChangeHealth and decides about death. Health regenerates all the time, the shield
/// only after OutCombatTime seconds without damage. Each change updates the attached health bar,
/// shows an HP floater, and plays the particles set for the health percentages it passes.
/// </summary>
public class Health : MonoBehaviour
{
    #region Nested Types
    public enum EHealthbarType
    {
        /// <summary>
        /// The bar is shown whenever the healthbar is enabled (the player ship).
        /// </summary>
        AlwaysOn,
        /// <summary>
        /// The bar is shown for a short time after each hit.
        /// </summary>
        OnWhenHit,
    }

    public enum EDamageSource
    {
        /// <summary>
        /// An empty DamageInfo: boost and slow-down costs, the sun, explosions.
        /// </summary>
        None,
        PlayerBullet,
        EnemyBullet,
        DroneBullet,
        CollideWithPlayer,
        CollideWithEnemy,
        CollideWithDrone,
        OuterSpace,
    }

    /// <summary>
    /// A change of health: negative hp is damage, positive hp heals.
    /// </summary>
    public class ChangeHealthArgument
    {
        public float hp;
        /// <summary>
        /// False for changes that should not show an HP floater, such as the boost cost.
        /// </summary>
        public bool doFloater = true;
    }

    /// <summary>
    /// Who dealt a change. enemyAI, drone and weaponID are only set for the sources that have them.
    /// </summary>
    public struct DamageInfo
    {
        public EDamageSource damageSource;
        public EnemyAI enemyAI;
        public DroneAI drone;
        public int weaponID;
    }
    #endregion

    #region Attributes
    [Header("Healthbar")]
    [SerializeField]
    private EHealthbarType m_type = EHealthbarType.OnWhenHit;
    /// <summary>
    /// World units above the object where its health bar is shown.
    /// </summary>
    [SerializeField]
    public float m_healthBarHeight = 1f;

    /// <summary>
    /// Each particle plays once when health falls to or below its percentage (0 to 1).
    /// </summary>
    [Header("Particles")]
    [SerializeField]
    public ParticleAtHealth[] m_playParticleAtCertainHealth = new ParticleAtHealth[0];

    /// <summary>
    /// Set by HealthUIManager while a bar follows this object, null otherwise.
    /// </summary>
    [HideInInspector]
    public HealthBarUI m_attachedHealthBarUI;

    /// <summary>
    /// A fresh object is at full health (not dead) until its owner sets the maximum and resets it.
    /// </summary>
    private float m_maxHealthPoints = 1f;
    private float m_healthPoints = 1f;
    private float m_maxShieldPoints;
    private float m_shieldPoints;
    private float m_healthRegenerate;
    private float m_shieldRegenerate;
    private float m_outCombatTime;
    /// <summary>
    /// Seconds since the last damage.
    /// </summary>
    private float m_outCombatTimer;
    private bool m_invincible;
    private bool m_healthbarEnabled = true;

    private EnemyAI m_enemyAI;

    private Renderer[] m_renderers;
    private Color[] m_originalColours;
    #endregion

    #region Accessors
    public EHealthbarType Type
    {
        get { return m_type; }
    }

    public float HealthPoints
    {
        get { return m_healthPoints; }
    }

    /// <summary>
    /// Setting the maximum keeps the current points; ResetHealth refills to it.
    /// </summary>
    public float MaxHealthPoints
    {
        get { return m_maxHealthPoints; }
        set { m_maxHealthPoints = value; }
    }

    public float ShieldPoints
    {
        get { return m_shieldPoints; }
    }

    /// <summary>
    /// Setting the maximum keeps the current points; ResetShield refills to it.
    /// </summary>
    public float MaxShieldPoints
    {
        get { return m_maxShieldPoints; }
        set { m_maxShieldPoints = value; }
    }

    /// <summary>
    /// Health from 0 to 1.
    /// </summary>
    public float HealthPercentage
    {
        get { return m_healthPoints / m_maxHealthPoints; }
    }

    /// <summary>
    /// Shield from 0 to 1.
    /// </summary>
    public float ShieldPercentage
    {
        get { return m_shieldPoints / m_maxShieldPoints; }
    }

    /// <summary>
    /// Health points regained per second.
    /// </summary>
    public float HealthRegenerate
    {
        set { m_healthRegenerate = value; }
    }

    /// <summary>
    /// Shield points regained per second once out of combat.
    /// </summary>
    public float ShieldRegenerate
    {
        set { m_shieldRegenerate = value; }
    }

    /// <summary>
    /// Seconds without damage before the shield starts to regenerate.
    /// </summary>
    public float OutCombatTime
    {
        set { m_outCombatTime = value; }
    }

    /// <summary>
    /// While true, damage is ignored; healing still applies.
    /// </summary>
    public bool Invincible
    {
        get { return m_invincible; }
        set { m_invincible = value; }
    }
    #endregion

    #region Monobehaviours
    private void Awake()
    {
        m_enemyAI = GetComponent<EnemyAI>();
    }

    private void Update()
    {
        // An always-on bar comes back by itself once HealthUIManager has released it, for example
        // after this component was culled and enabled again.
        if (m_type == EHealthbarType.AlwaysOn && m_healthbarEnabled && m_attachedHealthBarUI == null)
        {
            HealthUIManager.RegisterHealthBar(this, m_enemyAI);
        }

        // Nothing regenerates at 0 health: the owner is dead until ResetHealth.
        if (m_healthPoints <= 0f)
        {
            return;
        }

        m_outCombatTimer += Time.deltaTime;

        bool changed = false;

        if (m_healthRegenerate > 0f && m_healthPoints < m_maxHealthPoints)
        {
            m_healthPoints = Mathf.Min(m_healthPoints + m_healthRegenerate * Time.deltaTime, m_maxHealthPoints);
            changed = true;
        }

        if (m_shieldRegenerate > 0f && m_outCombatTimer >= m_outCombatTime && m_shieldPoints < m_maxShieldPoints)
        {
            m_shieldPoints = Mathf.Min(m_shieldPoints + m_shieldRegenerate * Time.deltaTime, m_maxShieldPoints);
            changed = true;
        }

        if (changed)
        {
            UpdateHealthbar(0f, new DamageInfo());
        }
    }
    #endregion

    #region Normal Methods
    public void ChangeHealth(float hp, DamageInfo damageInfo)
    {
        ChangeHealthArgument arg = new ChangeHealthArgument();
        arg.hp = hp;
        ChangeHealth(arg, damageInfo);
    }

    /// <summary>
    /// Damage (negative hp) is taken from the shield first and the rest from health, down to 0;
    /// healing adds to health up to its maximum. Damage while Invincible changes nothing.
    /// </summary>
    public void ChangeHealth(ChangeHealthArgument arg, DamageInfo damageInfo)
    {
        float hp = arg.hp;
        float percentageBefore = HealthPercentage;

        if (hp < 0f)
        {
            if (m_invincible)
            {
                return;
            }

            m_outCombatTimer = 0f;

            float shieldDamage = Mathf.Min(m_shieldPoints, -hp);
            m_shieldPoints -= shieldDamage;
            m_healthPoints = Mathf.Max(m_healthPoints - (-hp - shieldDamage), 0f);
        }
        else
        {
            m_healthPoints = Mathf.Min(m_healthPoints + hp, m_maxHealthPoints);
        }

        for (int i = 0; i < m_playParticleAtCertainHealth.Length; ++i)
        {
            if (percentageBefore > m_playParticleAtCertainHealth[i].healthPercentage && HealthPercentage <= m_playParticleAtCertainHealth[i].healthPercentage)
            {
                ParticleManager.PlayParticle(m_playParticleAtCertainHealth[i].particle.name, transform.position, transform.up);
            }
        }

        if (arg.doFloater)
        {
            HealthUIManager.PlayHPFloater(hp, transform.position);
        }

        // Registering an OnWhenHit bar that is already shown only restarts its timer.
        if (m_healthbarEnabled)
        {
            HealthUIManager.RegisterHealthBar(this, m_enemyAI);
        }

        UpdateHealthbar(hp, damageInfo);
    }

    public void ResetHealth()
    {
        m_healthPoints = m_maxHealthPoints;
        UpdateHealthbar(0f, new DamageInfo());
    }

    public void ResetShield()
    {
        m_shieldPoints = m_maxShieldPoints;
        UpdateHealthbar(0f, new DamageInfo());
    }

    /// <summary>
    /// Lets the bar show again: an always-on bar at once, an on-hit bar at the next hit.
    /// </summary>
    public void EnableHealthbar()
    {
        m_healthbarEnabled = true;
    }

    /// <summary>
    /// Hides the bar and keeps it hidden, hits included, until EnableHealthbar.
    /// </summary>
    public void DisableHealthbar()
    {
        m_healthbarEnabled = false;

        if (m_attachedHealthBarUI != null)
        {
            HealthUIManager.UnRegisterHealthBar(this);
        }
    }

    /// <summary>
    /// Passes the explosive boost charge (0 to 1) to the attached bar.
    /// </summary>
    public void UpdateExplosiveCooldown(float coolDown)
    {
        if (m_attachedHealthBarUI != null)
        {
            m_attachedHealthBarUI.UpdateExplosiveStart(coolDown);
        }
    }

    /// <summary>
    /// Tints every renderer under this object with the colour; null gives them back the colours
    /// they had before the first tint.
    /// </summary>
    public void setColour(Color? colour)
    {
        CacheRenderers();

        for (int i = 0; i < m_renderers.Length; ++i)
        {
            m_renderers[i].material.color = colour.HasValue ? colour.Value : m_originalColours[i];
        }
    }

    /// <summary>
    /// Blends every renderer between its own colour (amount 0) and the colour (amount 1).
    /// </summary>
    public void setColour(Color colour, float amount)
    {
        CacheRenderers();

        for (int i = 0; i < m_renderers.Length; ++i)
        {
            Color original = m_originalColours[i];
            m_renderers[i].material.color = new Color(original.r + (colour.r - original.r) * amount,
                                                      original.g + (colour.g - original.g) * amount,
                                                      original.b + (colour.b - original.b) * amount,
                                                      original.a + (colour.a - original.a) * amount);
        }
    }

    private void CacheRenderers()
    {
        if (m_renderers != null)
        {
            return;
        }

        m_renderers = GetComponentsInChildren<Renderer>(true);
        m_originalColours = new Color[m_renderers.Length];
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            m_originalColours[i] = m_renderers[i].material.color;
        }
    }

    private void UpdateHealthbar(float hp, DamageInfo damageInfo)
    {
        if (m_attachedHealthBarUI != null)
        {
            m_attachedHealthBarUI.UpdateHealthUI(this, hp, damageInfo);
        }
    }
    #endregion
}
