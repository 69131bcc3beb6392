/*
 * Runs the single player ship. Each gameplay frame turns input into boost and slow motion, both
 * paid for from shield points, and ticks the timers for invincibility, sun damage and edge damage.
 * Every hit goes through the static DoDamage overloads, which change Health and then let
 * OnDamagedInternal decide the outcome. The first time health runs out, the Alive and IsPod
 * setters turn the ship into an escape pod. When the pod runs out, it dies, loses money and
 * respawns below the motherbase after DeathAnim. Trigger callbacks store the overlapped planet,
 * motherbase, wormhole or sun in m_triggerInfo, which Update reads to show tips and open screens.
 */
using UnityEngine;
using System.Collections;
using Utility;


/// <summary>
/// Static members go through m_instance, so any static accessor that reads it needs Awake to have
/// run on the one surviving instance first.
/// </summary>
public class PlayerShip : MonoBehaviour
{
    #region Static Variables.
    /// <summary>
    /// Set by the first instance to run Awake; any later copy is destroyed there.
    /// </summary>
    private static PlayerShip m_instance;
    #endregion

    #region Public Variables
    /// <summary>
    /// Used as a floor for Time.timeScale, not as a duration: slow motion eases the scale down to
    /// 0.5 and holds it there.
    /// </summary>
    public const float SlowDownTime = 0.5f;
    /// <summary>
    /// Subtracted from Time.timeScale once per Update call, not scaled by deltaTime, so going from
    /// 1 down to 0.5 takes ten frames.
    /// </summary>
    public const float SlowDownSlowSpeed = 0.05f;
    /// <summary>
    /// Added back once per Update call while recovering, so going from 0.5 back to 1 takes
    /// twenty-five frames.
    /// </summary>
    public const float SlowDownRecoverSpeed = 0.02f;
    #endregion

    #region Public Static Variables.
    /// <summary>
    /// These three are filled from the ship's own components in Awake, so other code can reach them
    /// through the class without holding the instance.
    /// </summary>
    [System.NonSerialized]
    public static PlayerShipMovement movement;

    [System.NonSerialized]
    public static Health health;

    [System.NonSerialized]
    public static CircleCollider2D playerCollider;
    #endregion

    #region Other Serialize Fields.
    [Header("Pod")]
    [SerializeField]
    private GameObject m_playerVisualPrefab;
    [SerializeField]
    private GameObject m_escapeInvicibleEffect;
    [SerializeField]
    private GameObject m_playerEscapePodParticle;
    [SerializeField]
    private GameObject m_managerEjectParticle;
    [SerializeField]
    private GameObject m_explosiveBoostParticle;

    /// <summary>
    /// Component of the visual prefab instance spawned as a child in Awake; Update passes it boost
    /// and steering state at the end of every gameplay frame.
    /// </summary>
    private PlayerShipVisual m_shipVisual;

    [SerializeField]
    private GameObject m_playerDeathParticle;
    /// <summary>
    /// Seconds DeathAnim waits before respawning. WaitForSeconds counts scaled time, so a lowered
    /// Time.timeScale makes the wait longer in real time.
    /// </summary>
    [SerializeField]
    private float m_deathDelay = 1.5f;
    [Header("Hit effect")]
    [SerializeField]
    private GameObject m_shieldHitEffect;
    /// <summary>
    /// How long the shield hit effect stays on after OnDamagedInternal enables it, measured by
    /// Update with scaled deltaTime.
    /// </summary>
    [SerializeField]
    private float m_shieldHitEffectDuration;

    [Header("Sound Effect")]
    [SerializeField]
    private SoundManager.SFXInfo[] m_collideSoundEffect;
    [SerializeField]
    private SoundManager.SFXInfo[] m_hitByBulletSoundEffect;
    [SerializeField]
    private SoundManager.SFXInfo[] m_becomePodSoundEffect;
    [SerializeField]
    private SoundManager.SFXInfo[] m_podWastedSoundEffect;
    [SerializeField]
    private SoundManager.SFXInfo[] m_slowDownStartSoundEffect;
    [SerializeField]
    private SoundManager.SFXInfo[] m_slowDownEndSoundEffect;
    [SerializeField]
    private AudioClip m_slowLoopSoundEffect;
    #endregion
    #region Others
    private NBInput m_input;

    /// <summary>
    /// Set to m_damageInvicibleDuration on each enemy hit and counted down in Update; the ship
    /// stays invincible while it is positive.
    /// </summary>
    private float m_damageInvincibleTimer = 0f;

    /// <summary>
    /// Holds the trigger volume the ship is currently inside. It is a struct, so it changes only
    /// through this field and never through the triggerInfo property.
    /// </summary>
    private TriggerInfo m_triggerInfo = new TriggerInfo();

    [Header("Other")]
    [SerializeField]
    private float m_deathMoneyLostPercentage = 0.5f;

    /// <summary>
    /// Damage dealt to each enemy inside the explosive boost radius when the explosion fires.
    /// </summary>
    [SerializeField]
    private float boostExplosiveDamage = 10f;

    /// <summary>
    /// Fraction of max health plus max shield taken per second spent outside the solar system edge.
    /// </summary>
    [SerializeField]
    private float m_outsideEdgeDamagePercentagePerSecond = 0.2f;

    [SerializeField]
    private float m_damageInvicibleDuration = 0.5f;

    /// <summary>
    /// Damage dealt on entering the sun and again on each sun tick in Update.
    /// </summary>
    [SerializeField]
    private float m_damageBySun = 9f;

    /// <summary>
    /// Seconds of scaled time between sun damage ticks.
    /// </summary>
    [SerializeField]
    private float m_damageBySunFrequency = 1f;
    #endregion

    #region Private static variables.
    private static WeaponFirer m_weaponFirer;
    private static WeaponInfo m_weaponInfo;

    /// <summary>
    /// Static, so it outlives the instance; Start depends on the IsPod setter noticing whether this
    /// value changes.
    /// </summary>
    private static bool m_isPod;

    /// <summary>
    /// Reads false only while a pod is dying, from the Alive setter until DeathAnim sets it back.
    /// </summary>
    private static bool m_alive = true;
    #endregion

    #region Private variables.
    /// <summary>
    /// Seconds since becoming a pod; IsPod resets it and Update compares it with
    /// escapeInvincibleDuration.
    /// </summary>
    private float m_invincibleTimer;
    private float m_shieldEffectTimer;
    private float m_outsideEdgeTimer;
    /// <summary>
    /// Seconds since becoming a pod; decides whether pod slow motion is still slowing down or
    /// already recovering.
    /// </summary>
    private float m_slowDownTimer;
    /// <summary>
    /// Grows toward explosiveCooldown while shields are up; reaching that cap arms the next
    /// explosive boost.
    /// </summary>
    private float m_explosiveCooldownTimer;
    private float m_damageBySunTimer;

    /// <summary>
    /// Seconds of gameplay since the last restore or pod death, used for the
    /// fastest-death-after-restore statistic.
    /// </summary>
    private float m_minKilledAfterRestoreTimer;

    private bool m_initialised = false;

    private static Camera camera;

    /// <summary>
    /// Baseline film grain; -1 marks it as not yet captured, so the first hit effect stores the
    /// value before changing it.
    /// </summary>
    float originGrainIntensity = -1;
    #endregion

    #region Properties
    public static bool Exists
    {
        get
        {
            return (m_instance != null);
        }
    }

    /// <summary>
    /// Returns a copy of the struct, so writing to the result leaves the ship's own trigger state
    /// unchanged.
    /// </summary>
    public static TriggerInfo triggerInfo
    {
        get
        {
            return m_instance.m_triggerInfo;
        }
    }

    /// <summary>
    /// Looked up on the instance on first use and cached statically, so later reads skip
    /// GetComponent.
    /// </summary>
    public static WeaponFirer weaponFirer
    {
        get
        {
            if(m_weaponFirer == null)
            {
                m_weaponFirer = m_instance.GetComponent<WeaponFirer>();
            }

            return m_weaponFirer;
        }
    }

    public static WeaponInfo weaponInfo
    {
        get
        {
            if(m_weaponInfo == null)
            {
                m_weaponInfo = m_instance.GetComponent<WeaponInfo>();
            }

            return m_weaponInfo;
        }
    }

    /// <summary>
    /// Setting false does not always kill. A full ship becomes a pod and stays alive; only a pod
    /// goes through the death path. Setting true clears pod mode, and assigning the current value
    /// does nothing.
    /// </summary>
    public static bool Alive
    {
        get
        {
            return m_alive;
        }
        set
        {
            if(m_alive == value)
            {
                return;
            }

            m_alive = value;

            if(m_alive)
            {
                IsPod = false;
            }
            else if(!m_alive && !IsPod)
            {
                // First loss of all health: queue the escape-pod tutorial, undo the death, and
                // switch to pod mode, which loads pod health values.
                AdvisorTutorialDialog s = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerEscapePod);
                Singleton<Advisor>.Instance.QueueDialog(s);

                // Restored before IsPod changes, so the ship counts as alive for the whole pod
                // phase.
                m_alive = true;

                IsPod = true;

                // Clears enemies within a radius of 50 and every bullet before the pod takes over.
                MainGameController.ClearSurroundingEnemies(50f,false,false,true);

                WeaponManager.ClearAllBullets();

                // If the synchronous call returns null, the async version plays the same effect
                // once it has loaded.
                if(ParticleManager.PlayParticleOnObject(m_instance.m_playerEscapePodParticle.name,m_instance.gameObject,m_instance.m_playerEscapePodParticle.transform.up,Vector3.zero) == null)
                {
                    ParticleManager.PlayParticleOnObjectAsync(m_instance.m_playerEscapePodParticle.name,m_instance.gameObject,m_instance.m_playerEscapePodParticle.transform.up,Vector3.zero,null);
                }

                // The manager eject effect gets one particle per current manager. The count is
                // applied now, or in the async callback once the object exists.
                Transform managerParticleObj = ParticleManager.PlayParticleOnObject(m_instance.m_managerEjectParticle.name,m_instance.gameObject,m_instance.m_managerEjectParticle.transform.up,Vector3.zero);

                if(managerParticleObj == null)
                {
                    ParticleManager.PlayParticleOnObjectAsync(m_instance.m_managerEjectParticle.name,m_instance.gameObject,m_instance.m_managerEjectParticle.transform.up,Vector3.zero,(callbackObj)=>
                               {
                                        managerParticleObj = callbackObj;

                                        if(managerParticleObj != null)
                                        {
                                            ParticleSystem managerParticle = managerParticleObj.GetComponent<ParticleSystem>();

                                            if(managerParticle != null)
                                            {
                                                managerParticle.maxParticles = BusinessmanManager.CurrentManager.Count;
                                            }
                                        }
                                  });
                }
                else
                {
                    ParticleSystem managerParticle = managerParticleObj.GetComponent<ParticleSystem>();

                    if(managerParticle != null)
                    {
                        managerParticle.maxParticles = BusinessmanManager.CurrentManager.Count;
                    }
                }
            }
            else if(!m_alive && IsPod)
            {
                // A pod lost all health: this is the real death. Bullets and player drones are
                // cleared, DeathAnim starts and money is taken.
                WeaponManager.ClearAllBullets();

                DroneController.ClearAllDrone(DroneAI.DroneType.PlayerUpgradeDrone);
                DroneController.ClearAllDrone(DroneAI.DroneType.PlayerWeaponDrone);

                // m_alive stays false until DeathAnim sets it back after m_deathDelay.
                m_instance.StartCoroutine(m_instance.DeathAnim());

                // Loss is a fraction of the balance at the moment of death: 0.5 of 1200 takes 600.
                double moneyToLose = CurrencyManager.Currency * m_instance.m_deathMoneyLostPercentage;

                CurrencyManager.ReduceCurrency(moneyToLose);

                if(System.DateTime.Now.DayOfWeek == System.DayOfWeek.Monday)
                {
                    // Keeps the largest single loss recorded on this weekday.
                    if(StatisticManager.GetStat(StatisticManager.StatType.STAT_Monday_moolahLose) < moneyToLose)
                    {
                        StatisticManager.SetStat(StatisticManager.StatType.STAT_Monday_moolahLose,moneyToLose);
                    }
                }

                MainGameController.ClearSurroundingEnemies(50f, false, false, false);
                MainGameController.IsScreenLocked = false;

                MainGameController.CleanMemory();

                StatisticManager.CacheCurrentStat();

                ExperienceManager.ReduceDifficulty();
            }
        }
    }

    /// <summary>
    /// A change reconfigures the ship for pod or full-ship mode: camera, invincibility, collider
    /// size, health and shield limits, then the matching sound. Assigning the current value returns
    /// at once, so none of this runs again.
    /// </summary>
    public static bool IsPod
    {
        get
        {
            return m_isPod;
        }
        set
        {
            if(value == IsPod)
            {
                return;
            }

            m_isPod = value;

            PlayerCamera.PodEnabled(value);

            // Pods start invincible; Update ends this once escapeInvincibleDuration has passed.
            health.Invincible = value;

            m_instance.m_escapeInvicibleEffect.SetActive(value);

            if(value)
            {
                // Both pod timers restart here, so invincibility and slow motion count from the
                // moment of the switch.
                m_instance.m_invincibleTimer = 0f;
            }
            
            if(value)
            {
                m_instance.m_slowDownTimer = 0f;
            }

            // Pods use a smaller hit circle, 0.42 against the full ship's 0.5.
            m_instance.GetComponent<CircleCollider2D>().radius = value ? 0.42f : 0.5f;

            // Limits come from the current upgrade settings, and a pod never regenerates health;
            // ResetHealth runs only once the new limits are in place.
            health.MaxHealthPoints = value ? ShipUpgrades.ShipCurrentSettings.podHealth : ShipUpgrades.ShipCurrentSettings.shipHealth;
            health.HealthRegenerate = value ? 0f : ShipUpgrades.ShipCurrentSettings.healthRegenerateSpeed;
            health.ResetHealth();

            // A pod has no shield at all.
            health.MaxShieldPoints = value ? 0f : ShipUpgrades.ShipCurrentSettings.shipEnergy;

            if(health.MaxShieldPoints == ShipUpgrades.ShipCurrentSettings.shipEnergy && ShipUpgrades.ShipCurrentSettings.shipEnergy == 0)
            {
                Debug.LogError("ShipEnergy is 0!!!ERROR!!!!");
            }
            else if(!value && health.MaxShieldPoints == 0)
            {
                Debug.LogError("Shield max points is 0");
            }

            // Shield regeneration scales with the maximum: a percentage of 0.1 on a 200-point
            // shield gives 20.
            health.ShieldRegenerate = value ? 0f : ShipUpgrades.ShipCurrentSettings.shieldRegeneratePercentage * health.MaxShieldPoints;
            health.OutCombatTime = ShipUpgrades.ShipCurrentSettings.outCombatTime;
            health.ResetShield();

            SoundManager.PlayAudioSet(value ? m_instance.m_becomePodSoundEffect : m_instance.m_podWastedSoundEffect,SoundManager.EImportantLevel.High);
        }
    }
    #endregion

    #region Monobehaviours

    /// <summary>
    /// Runs setup once. The first instance becomes m_instance; any other copy is destroyed before
    /// it touches the shared statics.
    /// </summary>
    private void Awake()
    {
        if(!m_initialised)
        {
            m_initialised = true;

            if(m_instance == null)
                m_instance = this;
            else if(m_instance != this)
            {
                // A duplicate destroys only its own GameObject. It then returns without running
                // the lines below.
                Destroy(gameObject);

                Debug.LogError("Duplicate " + name + " has been deleted!");
                return;
            }

            // Caches the components that the static API and Update depend on, then spawns the
            // visual prefab as a child at the ship's origin.
            m_input = GetComponent<NBInput>();

            movement = GetComponent<PlayerShipMovement>();
            health = GetComponent<Health>();
            playerCollider = GetComponent<CircleCollider2D>();

            GameObject playerShipVisual = GameObject.Instantiate(m_playerVisualPrefab);
            playerShipVisual.transform.parent = transform;
            playerShipVisual.transform.localPosition = Vector3.zero;

            m_shipVisual = playerShipVisual.GetComponent<PlayerShipVisual>();
        }
    }

    /// <summary>
    /// Applies the starting upgrade settings rather than the current ones, except for out-of-combat
    /// time.
    /// </summary>
    private void Start()
    {
        health.MaxHealthPoints = ShipUpgrades.shipInitSettings.shipHealth;
        health.MaxShieldPoints = ShipUpgrades.shipInitSettings.shipEnergy;
        health.HealthRegenerate = ShipUpgrades.shipInitSettings.healthRegenerateSpeed;
        health.ShieldRegenerate = ShipUpgrades.shipInitSettings.shieldRegeneratePercentage * health.MaxShieldPoints;
        health.OutCombatTime = ShipUpgrades.ShipCurrentSettings.outCombatTime;
        // The setter returns early when the static flag is already false, so this only
        // reconfigures the ship when it was left in pod mode.
        IsPod = false;

        // Hides both effects whether or not the setter returned early.
        m_escapeInvicibleEffect.SetActive(false);
        m_shieldHitEffect.SetActive(false);
    }
    #endregion

    #region Normal Methods
    /// <summary>
    /// Coroutine started by the Alive setter on pod death. It blocks control, plays the death
    /// particle and waits m_deathDelay. It then makes the ship a live full ship again and calls
    /// GameOverFinishTransition, through the game-over transition when one exists and directly
    /// otherwise.
    /// </summary>
    private IEnumerator DeathAnim()
    {
        movement.allowPlayerControl = false;

        if(ParticleManager.PlayParticleOnObject(m_instance.m_playerDeathParticle.name,this.gameObject,m_instance.m_playerDeathParticle.transform.up,Vector3.zero) == null)
        {
            ParticleManager.PlayParticleOnObjectAsync(m_instance.m_playerDeathParticle.name,gameObject,m_instance.m_playerDeathParticle.transform.up,Vector3.zero,null);
        }

        yield return new WaitForSeconds(m_deathDelay);

        // m_alive is written directly rather than through Alive, so the setter's pod and death
        // logic does not run again.
        IsPod = false;
        m_alive = true;

        movement.allowPlayerControl = true;

        m_instance.GetComponent<CircleCollider2D>().radius = 0.5f;

        if(ShipTransitionManager.Exists)
        {
            ShipTransitionManager.PlayShipTransition(ShipTransitionManager.ShipTransitionType.GameOverScreen,m_instance.GameOverFinishTransition);
        }
        else
        {
            m_instance.GameOverFinishTransition();
        }
    }

    /// <summary>
    /// Both overloads change Health first and then react, so OnDamagedInternal sees health after
    /// the change. Negative hp is damage, and boost and slow-down costs come through here too.
    /// </summary>
    public static void DoDamage(Health.ChangeHealthArgument arg,Health.DamageInfo damageInfo)
    {
        health.ChangeHealth(arg,damageInfo);
        m_instance.OnDamagedInternal(arg.hp,damageInfo);
    }

    public static void DoDamage(float hp,Health.DamageInfo damageInfo)
    {
        health.ChangeHealth(hp,damageInfo);
        m_instance.OnDamagedInternal(hp,damageInfo);
    }

    /// <summary>
    /// Two separate checks. A health fraction at or below zero goes to the Alive setter, and any
    /// negative change from an enemy collision or bullet gives hit feedback and damage
    /// invincibility.
    /// </summary>
    private void OnDamagedInternal(float hp,Health.DamageInfo damageInfo)
    {
        if(health.HealthPercentage <= 0)
        {
            // Death statistics are recorded only when a pod dies, since a full ship at zero only
            // becomes a pod.
            if(IsPod)
            {
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_PlayerDiedTimes,1f);
                StatisticManager.SetStat(StatisticManager.StatType.STAT_TotalEnemyKilledWithoutReleasingFireButton,0f);

                if(damageInfo.damageSource == Health.EDamageSource.OuterSpace)
                {
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_PlayerKilledByOuterSpaceTimes,1f);
                }
                else if(damageInfo.damageSource == Health.EDamageSource.CollideWithEnemy && damageInfo.enemyAI.type == EnemyAI.EnemyType.Environment)
                {
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_PlayerKilledByEnvironmentalTimes,1f);
                }

                if(damageInfo.damageSource == Health.EDamageSource.CollideWithEnemy && damageInfo.enemyAI.attackBehaviours.Length > 0)
                {
                    if(damageInfo.enemyAI.Attack.attackBehaviour.moveMode == EnemyCommon.AttackMoveMode.Kamikaze)
                    {
                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_PlayerKilledByKamikazeTimes,1f);
                    }
                }


                // Keeps the shortest time from a restore to a pod death, with a stored 0 treated
                // as unset: with 30 stored and a timer of 12, the stat becomes 12.
                if(StatisticManager.GetStat(StatisticManager.StatType.STAT_MinTimeKilledAfterRestore) == 0 ||
                   StatisticManager.GetStat(StatisticManager.StatType.STAT_MinTimeKilledAfterRestore) >= m_minKilledAfterRestoreTimer)
                {
                    StatisticManager.SetStat(StatisticManager.StatType.STAT_MinTimeKilledAfterRestore,m_minKilledAfterRestoreTimer);
                }

                m_minKilledAfterRestoreTimer = 0f;

                // Drops the trigger type so Update stops acting on the overlapped object during
                // the death.
                m_triggerInfo.triggerType = ETriggeredType.None;
            }

            // For a full ship this becomes a pod; for a pod it starts the death path.
            Alive = false;
        }
        if(hp < 0)
        {
            if(damageInfo.damageSource == Health.EDamageSource.CollideWithEnemy || damageInfo.damageSource == Health.EDamageSource.EnemyBullet)
            {
                // The shield hit effect starts only if shield points remain and it is not already
                // showing; Update hides it after m_shieldHitEffectDuration.
                if(health.ShieldPoints > 0f && m_shieldHitEffect.activeSelf == false)
                {
                    m_shieldEffectTimer = 0f;
                    m_shieldHitEffect.SetActive(true);
                }

                // Opens a short invincibility window after an enemy hit; Update counts it down.
                m_damageInvincibleTimer = m_damageInvicibleDuration;

                StartCoroutine(playerHitEffect());

                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_PlayerDamageTaken,Mathf.Abs(hp));

                if(damageInfo.damageSource == Health.EDamageSource.CollideWithEnemy)
                {
                    SoundManager.PlayAudioSet(m_collideSoundEffect,SoundManager.EImportantLevel.Low);
                }
                else if(damageInfo.damageSource == Health.EDamageSource.EnemyBullet)
                {
                    SoundManager.PlayAudioSet(m_hitByBulletSoundEffect,SoundManager.EImportantLevel.Medium);
                }
            }
        }
    }

    /// <summary>
    /// Screen shake, chromatic aberration and grain last half a second of scaled time, then
    /// aberration is zeroed and grain goes back to the baseline. Overlapping hits all restore the
    /// same baseline, because it is captured only once.
    /// </summary>
    private IEnumerator playerHitEffect()
    {
        GenericUIManager.PostProcessingManager.DoScreenShake(0.5f);
        GenericUIManager.PostProcessingManager.AberrationOffset = Random.Range(1f,2f);
        if(originGrainIntensity == -1)
            originGrainIntensity = GenericUIManager.PostProcessingManager.GrainIntensity;
        GenericUIManager.PostProcessingManager.GrainIntensity = UnityEngine.Random.Range(1.5f,3f);

        yield return new WaitForSeconds(0.5f);
        GenericUIManager.PostProcessingManager.AberrationOffset = 0f;
        GenericUIManager.PostProcessingManager.GrainIntensity = originGrainIntensity;
    }

    /// <summary>
    /// Runs when the game-over transition ends, or straight from DeathAnim. It moves the ship to
    /// the motherbase, returns to gameplay, resets spawners, disables the current scout spawner and
    /// queues the respawn tutorial.
    /// </summary>
    private void GameOverFinishTransition()
    {
        ToMotherbasePosition();

        IsPod = false;

        MainGameController.State = MainGameController.EState.GamePlay;

        SolarSystemManager.CurrentSolarSystem.ResetPlayerSurroundingSpawner(5f);
        SolarSystemManager.CurrentSolarSystem.ResetBossSpawner(0f);

        if(ScoutSpawnerController.currentSpawner != null)
            ScoutSpawnerController.currentSpawner.enabled = false;

        AdvisorTutorialDialog s = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerRespawn);
        Singleton<Advisor>.Instance.QueueDialog(s);
    }

    /// <summary>
    /// Does nothing when the current system has no motherbase. Otherwise it places the ship 10
    /// units below it and snaps the camera. It then runs the exit handler for any held trigger, so
    /// tips hide and trigger state clears as if the ship had flown out.
    /// </summary>
    public static void ToMotherbasePosition()
    {
        if(SolarSystemManager.CurrentSolarSystem.GetMotherBase() != null)
        {
            m_instance.transform.position = SolarSystemManager.CurrentSolarSystem.GetMotherBase().transform.position + Vector3.down * 10f;

            PlayerCamera.TeleportToPlayerPosition();

            if(m_instance.m_triggerInfo.triggerObj != null)
                m_instance.OnTriggerExit2D(m_instance.m_triggerInfo.triggerObj.GetComponent<Collider2D>());
        }
    }

    /// <summary>
    /// Outside gameplay it only resets music, time scale and the slow-down loop, then returns. In
    /// gameplay the order matters: pod invincibility is set before the damage-invincibility step
    /// that may extend it. The trigger switch runs only while the player has control and the screen
    /// is unlocked.
    /// </summary>
    private void Update()
    {
        // When MainGameController is absent, this check fails and the gameplay logic below still
        // runs.
        if(MainGameController.Exists && MainGameController.State != MainGameController.EState.GamePlay)
        {
            MusicManager.UnTriggerMusic(MusicManager.EventType.POD_STATE);
            MusicManager.UnTriggerMusic(MusicManager.EventType.BATTLE);
            MusicManager.UnTriggerMusic(MusicManager.EventType.FLYING);
            MusicManager.UnTriggerMusic(MusicManager.EventType.BOOST);


            // Returns to normal time in case slow-down or pod slow motion was active when gameplay
            // stopped.
            Time.timeScale = 1f;
            SoundManager.StopAudioClip(m_slowLoopSoundEffect);

            if(MainGameController.State == MainGameController.EState.Tutorial)
            {
                MusicManager.TriggerMusic(MusicManager.EventType.IDLE);
            }

            return;
        }

        m_minKilledAfterRestoreTimer += Time.deltaTime;

        // The explosive boost needs upgrade slot 3 and some shield points; losing either resets
        // the cooldown to 0.
        if(health.ShieldPoints > 0f && ShipUpgrades.UpgradeLevels[3] > 0)
        {
            m_explosiveCooldownTimer = Mathf.Clamp(m_explosiveCooldownTimer + Time.deltaTime,0f,ShipUpgrades.ShipCurrentSettings.explosiveCooldown);
        }
        else
        {
            m_explosiveCooldownTimer = 0f;
        }

        // Sends the remaining cooldown as a fraction: with a cooldown of 4 and a timer of 1 it
        // sends 0.75, and at the cap it sends 0. A timer of exactly 0 also sends 0.
        health.UpdateExplosiveCooldown(m_explosiveCooldownTimer == 0f ? 0f : 1f - (m_explosiveCooldownTimer) / ShipUpgrades.ShipCurrentSettings.explosiveCooldown);

        if(m_shieldHitEffect.activeSelf)
        {
            m_shieldEffectTimer += Time.deltaTime;

            if(m_shieldEffectTimer >= m_shieldHitEffectDuration)
            {
                m_shieldHitEffect.SetActive(false);
            }
        }

        if(IsPod)
        {
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TimeSurvivedAsPod,Time.deltaTime);

            m_invincibleTimer += Time.deltaTime;
            m_slowDownTimer += Time.deltaTime;

            // Recomputed from the pod timer each frame, which is what ends the invincibility that
            // IsPod switched on.
            health.Invincible = m_invincibleTimer < ShipUpgrades.ShipCurrentSettings.escapeInvincibleDuration;

            // During deathSlowDownDuration the time scale steps down to SlowDownTime; after that
            // it steps back up to 1.
            if(m_slowDownTimer < ShipUpgrades.ShipCurrentSettings.deathSlowDownDuration)
            {
                if(Time.timeScale > SlowDownTime)
                {
                    Time.timeScale -= SlowDownSlowSpeed;
                }
                else
                {
                    Time.timeScale = SlowDownTime;
                }
            }
            else
            {
                if(Time.timeScale < 1)
                {
                    Time.timeScale += SlowDownRecoverSpeed;
                }
                else
                {
                    Time.timeScale = 1;
                }
            }

            // Keeps the invincibility effect in step with the flag.
            if(m_escapeInvicibleEffect.activeSelf != health.Invincible)
            {
                m_escapeInvicibleEffect.SetActive(health.Invincible);
            }

            MusicManager.TriggerMusic(MusicManager.EventType.POD_STATE);
            GenericUIManager.EnableBoosterLine(false);
        }
        else
        {
            // Counts time spent at 10 health points or fewer.
            if(health.HealthPoints <= 10f)
            {
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TimeSurvivalBelowHealth,Time.deltaTime);
            }

            MusicManager.UnTriggerMusic(MusicManager.EventType.POD_STATE);

            // Boost input is the right shoulder button, the right trigger or the right mouse
            // button.
            if(m_input.GetButton(NBInputManager.EButton.RightShoulderButton) || m_input.GetAxis(NBInputManager.EAxis.RightTrigger) != 0f || Input.GetMouseButton(1))
            {
                // Boost costs boostEnergyCost per second, charged each frame: 20 per second at a
                // 0.02 s frame is 0.4. It is allowed only while shield points exceed that frame's
                // cost.
                float explosiveCost = ShipUpgrades.ShipCurrentSettings.boostEnergyCost * Time.deltaTime;

                if(health.ShieldPoints > explosiveCost)
                {
                    movement.allowBoost = true;

                    if(movement.Boosting)
                    {
                        if(ShipUpgrades.UpgradeLevels[3] > 0)
                        {
                            // Whenever the cooldown is full during a boost, an explosion hits
                            // Boss, Normal, Environment and PlanetShield enemies within
                            // explosiveBoostRadius, and the timer restarts at 0.
                            if(m_explosiveCooldownTimer >= ShipUpgrades.ShipCurrentSettings.explosiveCooldown)
                            {
                                m_explosiveCooldownTimer = 0f;

                                if(ParticleManager.PlayParticleOnObject(m_explosiveBoostParticle.name,this.gameObject,transform.up,Vector3.zero) == null)
                                {
                                    ParticleManager.PlayParticleOnObjectAsync(m_explosiveBoostParticle.name,this.gameObject,transform.up,Vector3.zero,null);
                                }

                                MainGameController.DamageSurroundingEnemies(ShipUpgrades.ShipCurrentSettings.explosiveBoostRadius,boostExplosiveDamage,new EnemyAI.EnemyType[]{EnemyAI.EnemyType.Boss,EnemyAI.EnemyType.Normal,EnemyAI.EnemyType.Environment,EnemyAI.EnemyType.PlanetShield});
                            }
                        }

                        GenericUIManager.PostProcessingManager.DoScreenShake(0.1f);

                        // The frame's boost cost goes through DoDamage without a floater, so it
                        // passes the same death check as real damage.
                        Health.ChangeHealthArgument c = new Health.ChangeHealthArgument();
                        c.hp = -explosiveCost;
                        c.doFloater = false;

                        DoDamage(c,new Health.DamageInfo());

                        GenericUIManager.EnableBoosterLine(true);

                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TimeBoostEver,Time.deltaTime);
                    }
                    else
                    {
                        GenericUIManager.EnableBoosterLine(false);
                    }
                }
                else
                {
                    movement.allowBoost = false;
                    GenericUIManager.EnableBoosterLine(false);
                }
            }
            else
            {
                movement.allowBoost = false;
                GenericUIManager.EnableBoosterLine(false);
            }

            // Set when slow-down ran this frame; otherwise time recovers and the loop sound stops.
            bool slowingDown = false;

            // Slow-down needs upgrade slot 2, left shoulder or trigger input and any shield
            // points; it costs slowdownEnergyCost per second.
            if(ShipUpgrades.UpgradeLevels[2] > 0)
            {
                if(m_input.GetButton(NBInputManager.EButton.LeftShoulderButton) || m_input.GetAxis(NBInputManager.EAxis.LeftTrigger) != 0f)
                {
                    if(health.ShieldPoints > 0f)
                    {
                        // The start sound plays only while the loop is not yet running, so holding
                        // the input plays it once.
                        if(SoundManager.IsAudioPlaying(m_slowLoopSoundEffect) == false)
                        {
                            SoundManager.PlayAudioSet(m_slowDownStartSoundEffect,SoundManager.EImportantLevel.Low);
                        }

                        SoundManager.Play2DSound(m_slowLoopSoundEffect,1,true);

                        if(Time.timeScale > SlowDownTime)
                        {
                            Time.timeScale -= SlowDownSlowSpeed;
                        }
                        else
                        {
                            Time.timeScale = SlowDownTime;
                        }

                        Health.ChangeHealthArgument c = new Health.ChangeHealthArgument();
                        c.hp = -ShipUpgrades.ShipCurrentSettings.slowdownEnergyCost * Time.deltaTime;
                        c.doFloater = false;

                        DoDamage(c,new Health.DamageInfo());

                        // Skip the stop below, otherwise an emptied shield would stop the sound too early.
                        slowingDown = true;
                    }
                }
            }

            if(!slowingDown)
            {
                // The end sound plays only if the loop was playing, so it marks a real release.
                if(SoundManager.IsAudioPlaying(m_slowLoopSoundEffect))
                {
                    SoundManager.PlayAudioSet(m_slowDownEndSoundEffect,SoundManager.EImportantLevel.Low);
                }
                SoundManager.StopAudioClip(m_slowLoopSoundEffect);

                if(Time.timeScale < 1)
                {
                    Time.timeScale += SlowDownRecoverSpeed;
                }
                else
                {
                    Time.timeScale = 1;
                }
            }
        }

        // The damage invincibility timer counts down only while the player has control.
        if(movement.allowPlayerControl)
        {
            m_damageInvincibleTimer -= Time.deltaTime;

            if(IsPod)
            {
                // In pod mode the escape invincibility set earlier this frame is kept, and the hit
                // window can only add to it.
                health.Invincible = health.Invincible || m_damageInvincibleTimer > 0;
            }
            else
            {
                health.Invincible = m_damageInvincibleTimer > 0;
            }
        }

        // Edge distance is measured from the world origin.
        if(transform.position.magnitude > SolarSystemManager.CurrentSolarSystem.GetEdgeRadius())
        {
            AdvisorTutorialDialog s = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerSolarSystemEdge);

            if(s.Seen == false)
            {
                Singleton<Advisor>.Instance.QueueDialog(s);
            }

            // Deals damage each full second outside: 100 max health plus 50 max shield at 0.2 is
            // 30 per tick. Subtracting 1 instead of zeroing keeps the leftover fraction.
            m_outsideEdgeTimer += Time.deltaTime;

            if(m_outsideEdgeTimer > 1)
            {
                MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.SolarSystemEdgeAlert, 0, Vector3.zero);

                Health.DamageInfo damageInfo = new Health.DamageInfo();
                damageInfo.damageSource = Health.EDamageSource.OuterSpace;

                DoDamage(-m_outsideEdgeDamagePercentagePerSecond * (health.MaxHealthPoints + health.MaxShieldPoints),damageInfo);

                m_outsideEdgeTimer--;
            }
        }

        // Music follows movement: idle when not maneuvering, otherwise boost or flying; battle is
        // switched on its own by shooting.
        if(!movement.Manuvering)
        {
            if(MusicManager.Exists)
            {
                MusicManager.UnTriggerMusic(MusicManager.EventType.BOOST);

                MusicManager.UnTriggerMusic(MusicManager.EventType.FLYING);

                MusicManager.TriggerMusic(MusicManager.EventType.IDLE);
            }
        }
        else
        {
            if(movement.Boosting)
            {
                if(MusicManager.Exists)
                {
                    MusicManager.UnTriggerMusic(MusicManager.EventType.IDLE);

                    MusicManager.UnTriggerMusic(MusicManager.EventType.FLYING);

                    MusicManager.TriggerMusic(MusicManager.EventType.BOOST);
                }
            }
            else
            {
                if(MusicManager.Exists)
                {
                    MusicManager.UnTriggerMusic(MusicManager.EventType.IDLE);

                    MusicManager.UnTriggerMusic(MusicManager.EventType.BOOST);

                    MusicManager.TriggerMusic(MusicManager.EventType.FLYING);
                }
            }
        }

        if(movement.Shooting)
        {
            if(MusicManager.Exists)
            {
                MusicManager.TriggerMusic(MusicManager.EventType.BATTLE);
            }
        }
        else
        {
            if(MusicManager.Exists)
            {
                MusicManager.UnTriggerMusic(MusicManager.EventType.BATTLE);
            }
        }

        if(movement.allowPlayerControl && !MainGameController.IsScreenLocked)
        {
            // Clears the trigger when the overlapped object has been deactivated.
            if(m_triggerInfo.triggerObj != null && !m_triggerInfo.triggerObj.activeInHierarchy)
            {
                m_triggerInfo.triggerType = ETriggeredType.None;
                m_triggerInfo.triggerObj = null;
                m_triggerInfo.triggeredTips = false;
            }

            switch(m_triggerInfo.triggerType)
            {
                case ETriggeredType.Planet:
                // Tips show once per entry. triggeredTips is cleared whenever control is lost or
                // the screen is locked, so they show again afterwards.
                if(!m_triggerInfo.triggeredTips)
                {
                    MessagesTipsUIManager.ShowTips(MessagesTipsUIManager.ETipsType.PlanetTips,m_triggerInfo.triggerObj);

                    if(Singleton<Advisor>.Instance.CanDisplayTutorial)
                    {
                        AdvisorTutorialDialog s = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.EnterPlanet);
                        Singleton<Advisor>.Instance.QueueDialog(s);
                    }

                    m_triggerInfo.triggeredTips = true;
                }

                // The face-button-down press opens the planet screen only after the tips have been
                // shown.
                if(m_triggerInfo.triggeredTips && m_input.GetButtonDown(NBInputManager.EButton.FaceButtonDown))
                {
                    if(MainGameController.Exists)
                    {
                        MainGameController.ShowPlanetUI(true,m_triggerInfo.triggerObj);
                    }
                }

                break;

                case ETriggeredType.Motherbase:
                if(!m_triggerInfo.triggeredTips)
                {
                    MessagesTipsUIManager.ShowTips(MessagesTipsUIManager.ETipsType.MotherbaseTips,m_triggerInfo.triggerObj);

                    if(Singleton<Advisor>.Instance.CanDisplayTutorial)
                    {
                        AdvisorTutorialDialog s = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.EnterMotherBase);
                        Singleton<Advisor>.Instance.QueueDialog(s);
                    }

                    m_triggerInfo.triggeredTips = true;
                }

                if(m_triggerInfo.triggeredTips && m_input.GetButtonDown(NBInputManager.EButton.FaceButtonDown))
                {
                    if(MainGameController.Exists)
                    {
                        MainGameController.ShowMotherShipUI(true);
                    }
                }
                break;

                case ETriggeredType.Wormhole:
                if(!m_triggerInfo.triggeredTips)
                {
                    MessagesTipsUIManager.ShowTips(MessagesTipsUIManager.ETipsType.WormHoleTeleportTips,m_triggerInfo.triggerObj);

                    if(Singleton<Advisor>.Instance.CanDisplayTutorial)
                    {
                        AdvisorTutorialDialog s = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.EnterWormhole);
                        Singleton<Advisor>.Instance.QueueDialog(s);
                    }

                    m_triggerInfo.triggeredTips = true;
                }

                // The galaxy screen opens only if it is not already active.
                if(m_triggerInfo.triggeredTips && m_input.GetButtonDown(NBInputManager.EButton.FaceButtonDown) && !GenericUIManager.GetGalaxyUIManager().gameObject.activeSelf)
                {
                    if(MainGameController.Exists)
                    {
                        MainGameController.ShowGalaxyUI(true,true);
                    }
                }

                break;

                case ETriggeredType.Sun:
                // The sun timer adds deltaTime inside Update, so the damage rate follows
                // m_damageBySunFrequency.
                m_damageBySunTimer += Time.deltaTime;

                // Each tick resets the timer to 0 and deals m_damageBySun. Entering the sun does
                // not reset this timer, so a leftover fraction from an earlier visit carries over.
                if(m_damageBySunTimer >= m_damageBySunFrequency)
                {
                    m_damageBySunTimer = 0f;

                    DoDamage(-m_damageBySun,new Health.DamageInfo());
                }
                break;
            }
        }
        else
        {
            // Reset so that tips show again once control returns.
            m_triggerInfo.triggeredTips = false;
        }

        // Runs every gameplay frame, including while control is disabled.
        m_shipVisual.SetBoost(movement.Boosting);
        m_shipVisual.SetManuvering(movement.Manuvering,movement.MoveDirNormalized,movement.Forward,true);
    }

    /// <summary>
    /// Records the overlapped object by tag, and the last one entered wins. Tips and tutorial show
    /// at once unless the screen is locked; then triggeredTips stays false and Update shows them
    /// later. The sun deals one hit on entry, and Update ticks further damage.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Planet"))
        {
            m_triggerInfo.triggerType = ETriggeredType.Planet;
            m_triggerInfo.triggerObj = col.gameObject;

            if(!MainGameController.IsScreenLocked)
            {
                MessagesTipsUIManager.ShowTips(MessagesTipsUIManager.ETipsType.PlanetTips,col.gameObject);

                if(Singleton<Advisor>.Instance.CanDisplayTutorial)
                {
                    AdvisorTutorialDialog s = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.EnterPlanet);
                    Singleton<Advisor>.Instance.QueueDialog(s);
                }

                m_triggerInfo.triggeredTips = true;
            }
            else
            {
                m_triggerInfo.triggeredTips = false;
            }

        }
        else if(col.CompareTag("Motherbase"))
        {
            m_triggerInfo.triggerType = ETriggeredType.Motherbase;
            m_triggerInfo.triggerObj = col.gameObject;

            if(!MainGameController.IsScreenLocked)
            {
                MessagesTipsUIManager.ShowTips(MessagesTipsUIManager.ETipsType.MotherbaseTips,col.gameObject);

                if(Singleton<Advisor>.Instance.CanDisplayTutorial)
                {
                    AdvisorTutorialDialog s = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.EnterMotherBase);
                    Singleton<Advisor>.Instance.QueueDialog(s);
                }

                m_triggerInfo.triggeredTips = true;
            }
            else
            {
                m_triggerInfo.triggeredTips = false;
            }
        }
        else if(col.CompareTag("Wormhole"))
        {
            m_triggerInfo.triggerType = ETriggeredType.Wormhole;
            m_triggerInfo.triggerObj = col.gameObject;

            if(!MainGameController.IsScreenLocked)
            {
                MessagesTipsUIManager.ShowTips(MessagesTipsUIManager.ETipsType.WormHoleTeleportTips,col.gameObject);

                if(Singleton<Advisor>.Instance.CanDisplayTutorial)
                {
                    AdvisorTutorialDialog s = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.EnterWormhole);
                    Singleton<Advisor>.Instance.QueueDialog(s);
                }

                m_triggerInfo.triggeredTips = true;
            }
            else
            {
                m_triggerInfo.triggeredTips = false;
            }
        }
        else if(col.CompareTag("Sun"))
        {
            m_triggerInfo.triggerType = ETriggeredType.Sun;
            m_triggerInfo.triggerObj = col.gameObject;
            m_triggerInfo.triggeredTips = true;

            DoDamage(-m_damageBySun,new Health.DamageInfo());
        }
    }

    /// <summary>
    /// Any planet, motherbase or wormhole exit clears trigger state, even if a different object is
    /// recorded. A sun exit counts only while the sun is the current trigger, and it sets the
    /// fly-through statistic.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col)
    {
        if(col.CompareTag("Planet") || col.CompareTag("Motherbase") || col.CompareTag("Wormhole"))
        {
            MessagesTipsUIManager.HideTips(col.gameObject);

            m_triggerInfo.triggerType = ETriggeredType.None;
            m_triggerInfo.triggerObj = null;
        }
        else if(col.CompareTag("Sun") && m_triggerInfo.triggerType == ETriggeredType.Sun)
        {
            StatisticManager.SetStat(StatisticManager.StatType.STAT_FlyThroughSun,1f);

            Debug.Log("fly through the sun");

            m_triggerInfo.triggerType = ETriggeredType.None;
            m_triggerInfo.triggerObj = null;
        }
    }

    #endregion

    #region Static Methods
    public static Transform GetTransform()
    {
        return m_instance.transform;
    }

    /// <summary>
    /// Finds the PlayerCamera on the first call and caches its Camera in a static field.
    /// </summary>
    public static Camera GetCamera()
    {
        if(camera == null)
        {
            camera = FindObjectOfType<PlayerCamera>().GetComponent<Camera>();
        }

        return camera;
    }

    /// <summary>
    /// Alive = true clears pod mode only when Alive was false. The explicit IsPod = false covers a
    /// live pod, whose Alive is already true. Health and shield are then reset and the restore
    /// timer starts over.
    /// </summary>
    public static void Restore()
    {
        if(IsPod)
        {
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_RestoreShipTimes,1f);
        }

        Alive = true;

        IsPod = false;

        health.ResetHealth();
        health.ResetShield();

        m_instance.m_minKilledAfterRestoreTimer = 0f;
    }
    #endregion

    #region Return value struct.
    public enum ETriggeredType
    {
        None,
        Planet,
        Motherbase,
        Wormhole,
        Sun
    }

    /// <summary>
    /// triggeredTips records whether tips were shown for the current trigger; Update shows them
    /// while it is false.
    /// </summary>
    public struct TriggerInfo
    {
        public ETriggeredType triggerType;
        public GameObject triggerObj;
        public bool triggeredTips;
    }
    #endregion
}
