/*
 * Runs one enemy or environment object through its life. It appears, fights, takes damage, dies or
 * is culled, and goes back to the object pool. Awake caches components and makes per-instance
 * copies of the behaviour objects. OnInstanceGet rolls a level, scales health and starts the
 * Appearing state. FixedUpdate advances the state timers and, in Normal, calls UpdateNormal, which
 * builds one force vector from seek, attack, wobble and dodge logic and applies it to the
 * Rigidbody2D once per step. A root enemy gathers the EnemyAI components beneath it as parts,
 * which share its target, level, stun and turncoat. All damage goes through DoDamage into
 * OnDamagedInternal; when health reaches zero that pays rewards and statistics and calls OnDeath,
 * which spawns split pieces and releases the object.
 */
using UnityEngine;
using System.Collections.Generic;
using EnemyCommon;

/// <summary>
/// Health is dereferenced without null checks on the state, damage and status paths, so it must sit
/// on the same object. The Rigidbody2D, PooledObject, EnemyVisualHelper, colliders and
/// SkeletonAnimation are tested for null before most uses.
/// </summary>
public class EnemyAI : MonoBehaviour {
    // damage to player when collide with a non-drone asteroid, and asteroid can still do damage to player
    private const float AsteroidCollidedDamageToPlayer = 0.1f;
    // damage to asteroid when collide with player, and player can still do damage to asteroid
    private const float AsteroidCollidedDamageToEnemy = 0.05f;
    /// <summary>
    /// Set to true on pieces spawned by OnDeath when the dying enemy is registered with
    /// RangedCullingManager. It is cleared again when that piece itself dies.
    /// </summary>
    [HideInInspector]
    public bool m_isSplitObject = false;
    
    /// <summary>
    /// One phase of the attack cycle. UpdateNormal steps through attackBehaviours in array order.
    /// Each entry lasts its attackBehaviour.behaviourLength seconds, starts its spine animation
    /// when the cycle switches to it, and fires onBehaviourStartEvents on the first step of the
    /// phase.
    /// </summary>
    [System.Serializable]
    public struct AttackBehaviours
    {
        public EnemyAttackBehaviour attackBehaviour;
        public EnemyMovementBehaviour movementBehaviour;
        public string spineAnimationName;
        
        // events
        public List<EventDelegate> onBehaviourStartEvents;
    }

    /// <summary>
    /// The usual order is Appearing, Normal, Disappearing, Disappeared. Appearing and Disappearing
    /// last m_appearDuration and m_disappearDuration seconds, timed in FixedUpdate. Entering
    /// Disappeared releases the object to its pool, or deactivates it when there is no
    /// PooledObject.
    /// </summary>
    public enum EState
    {
        Appearing,
        Normal,
        Disappearing,
        Disappeared,
    }

    // spine animations
    private const string PreDashAnimation = "Dash start";
    /// <summary>
    /// Dash clip sequence. The pre-dash clip plays once while the direction is not locked. When no
    /// track entry is current, the direction locks and the looping clip plays. After the dash, the
    /// end clip plays with the pre-dash clip queued behind it.
    /// </summary>
    private const string DuringDashAnimation = "Dash idle";
    private const string AfterDashAnimation = "Dash end";
    [HideInInspector]
    public Rigidbody2D m_rigidBody;
    private Health m_health;
    private MeshRenderer[] renderers;
    private PooledObject pooledObject;
    /// <summary>
    /// Holds the shot controllers in this object's hierarchy, minus those under child parts. Each
    /// part therefore starts and stops only its own guns.
    /// </summary>
    private List<UbhShotCtrl> m_UbjBulletCtrls;

    /// <summary>
    /// Indexes EnemyInfoManager.EnemyKilledAmount on death and is matched against lootCrateIDs by
    /// IsLootCrate.
    /// </summary>
    public int EnemyID;
    [Header("Behaviours")]
    public string spineIdleAnimation = "Idle";
    /// <summary>
    /// The type changes behaviour in several places. Environment keeps normal angular drag, adds
    /// random torque on collision and uses the asteroid moolah multiplier. Boss ignores stun and
    /// turncoat. PlanetShield ignores stun. Each type counts towards its own kill statistics.
    /// </summary>
    public enum EnemyType
    {
        Normal,
        Environment,
        Boss,
        PlanetShield,
    };
    public EnemyType type = EnemyType.Normal;
    
    /// <summary>
    /// When this array is empty, FixedUpdate skips the Normal update and collisions fall back to
    /// the asteroid damage constants. Stun and turncoat do nothing.
    /// </summary>
    public AttackBehaviours[] attackBehaviours;
    
    /// <summary>
    /// While a pattern is set, the enemy always counts as attacking. UpdateNormal moves it
    /// kinematically through the pattern's screen nodes instead of with forces.
    /// </summary>
    private ScreenSpacePattern m_screenSpacePattern;

    [HideInInspector]
    private int attackMode = 0;
    private float attackModeTimer = 0f;
    
    [System.Serializable]
    public struct SeekBehaviours
    {
        public EnemySeekBehaviour seekBehaviour;
        public EnemyMovementBehaviour movementBehaviour;
    }

    /// <summary>
    /// Used while the target is outside the current attack range. A null seekBehaviour makes
    /// FixedUpdate skip the Normal update entirely, as an empty attackBehaviours does.
    /// </summary>
    public SeekBehaviours seekBehaviour;
    Transform m_targetTransform;

    [SerializeField]
    private GameObject dashAlertEffect;

    [HideInInspector]
    public float stunTime = 0;
    string stunParticleName;
    
    /// <summary>
    /// Remaining turncoat seconds. turnCoatReturn holds the target group to restore when the effect
    /// ends.
    /// </summary>
    float turncoatTime = 0;
    string turncoatParticleName;
    WeaponTarget turnCoatReturn;
    [Header("Other")]
    public WeaponTarget target = WeaponTarget.Player;
    /// <summary>
    /// Scales turncoat duration for root enemies only. Zero makes a root enemy ignore turncoat;
    /// parts always use the duration they are given.
    /// </summary>
    public float turnCoatMultiplier = 1.0f;

    /// <summary>
    /// Position at the end of the last Normal step. It is used to face the direction of travel when
    /// the body has no velocity, as when a pattern moves it kinematically.
    /// </summary>
    Vector3 prevPosition;
    public bool affectedByGravityWeapon = true;

    public bool dodgeBullets = false;
    /// <summary>
    /// Compared against squared distance, so a range of 10 units is checked as 100.
    /// </summary>
    const float dodgeRange = 10.0f;
    public float dodgeCooldown = 0.2f;
    public bool limitedDodgePower = true;
    public float dodgePower = 10.0f;
    /// <summary>
    /// Compared against the absolute value returned by SolarSystemGenerator.AngleSigned between the
    /// bullet-to-enemy direction and the bullet's up axis.
    /// </summary>
    public float dodgeAngle = 90.0f;
    float dodgeTimer = 0.0f;

    [Header("HealthShield")]
    [SerializeField]
    private float maxHealth = 10.0f;
    [SerializeField]
    private float outCombatTime = 5.0f;
    
    [Header("Appear and disappear")]
    [SerializeField]
    private GameObject m_mainBody;
    [SerializeField]
    private GameObject m_appearEffectPrefab;
    [SerializeField]
    private float m_appearDuration = 1.0f;
    [SerializeField]
    private GameObject m_disppearEffectPrefab;
    [SerializeField]
    private float m_disappearDuration = 1.0f;

    [SerializeField]
    private float healthRegenerateSpeed = 1.0f;
    [SerializeField]
    private float maxShield = 1.0f;
    [SerializeField]
    private float shieldRegenerateSpeed = 0.1f;

    [SerializeField]
    private SoundManager.SFXInfo[] splitSoundEffect;
    [SerializeField]
    private SoundManager.SFXInfo[] onDeathSoundEffect;

    [Header("Death")]
    [SerializeField]
    private PooledObject[] splitInto = new PooledObject[0];
    [SerializeField]
    private float deathScreenShakeDuration = 0.5f;
    [SerializeField]
    private float deathScreenShakeAmplitude = 3.0f;

    /// <summary>
    /// Multiplies the level-based moolah award and is also passed to SalvageManager.dropSalvage.
    /// </summary>
    [SerializeField]
    private float moolahScale = 1.0f;
    [SerializeField]
    private float expAward = 10.0f;
    /// <summary>
    /// These three chances go straight to SalvageManager.dropExecutiveItem on death.
    /// </summary>
    [SerializeField]
    private float foodDropPossibility = 0.01f;
    [SerializeField]
    private float drinkDropPossibility = 0.01f;
    [SerializeField]
    private float entertainmentDropPossibility = 0.01f;

    /// <summary>
    /// Starts in Normal. OnInstanceGet sets Disappeared directly before calling
    /// SetState(Appearing), so SetState's same-state early return cannot swallow the transition.
    /// </summary>
    EState m_state = EState.Normal;

    /// <summary>
    /// 0.02 seconds. After non-lethal damage to an enemy with attack behaviours, simulation is
    /// switched off for this long and UpdateNormal does nothing, giving a short hit stop.
    /// </summary>
    const float shotPauseLength = 2.0f/100;
    float shotPause = 0;

    float m_stateTimer = 0.0f;
    int m_level = 0;

    /// <summary>
    /// Screen-pixel position while following a pattern. Null means the start point has not been
    /// taken from the current world position yet.
    /// </summary>
    Vector2? screenspacePosition = null;

    [Header("Home")]
    public Transform home;
    public float homeRadius = 20.0f;

    /// <summary>
    /// Layer recorded at the end of Awake's setup. OnInstanceGet and ResetScreenSpacePattern
    /// restore it after turncoat or pattern changes.
    /// </summary>
    int m_originLayer;

    /// <summary>
    /// Last MainGameController state seen by FixedUpdate. It lets simulation be turned back on once
    /// when play resumes, not on every step.
    /// </summary>
    MainGameController.EState m_prevState;

    EnemyAI m_parentEnemy;

    EnemyVisualHelper m_visualHelper;
    SkeletonAnimation m_spineAnimation;

    List<EnemyAI> m_childrenParts = new List<EnemyAI>();

    public Health health
    {
        get
        {
            return m_health;
        }
    }

    float m_enemySize;

    public AttackBehaviours Attack
    {
        // With an empty array, this returns a default struct whose attackBehaviour is null.
        // Callers that read Attack.attackBehaviour rely on the array being non-empty, which
        // UpdateNormal gets from FixedUpdate's early return.
        get { return attackBehaviours.Length > 0 ? attackBehaviours[attackMode] : new AttackBehaviours(); }
    }

    public ScreenSpacePattern screenSpacePattern
    {
        get { return m_screenSpacePattern;}
        // The assigned pattern is cloned, so this enemy's path index and passed time are its own,
        // and the enemy moves to EnemyNoCollide. Assigning null does not restore the layer;
        // ResetScreenSpacePattern does that.
        set
        {
            if (value != null)
            {
                m_screenSpacePattern = value.makeClone();
                gameObject.layer = LayerMask.NameToLayer("EnemyNoCollide");
            }
            else
            {
                m_screenSpacePattern = null;
            }
        }
    }

    public Transform targetTransform { 
        get { return m_targetTransform; } 
        // Only a root enemy passes the value on to its parts. When UpdateNormal reacquires a
        // target for a root, every part gets the same transform, while a part's own assignment
        // stays local.
        set { 
            m_targetTransform = value;
            if (ParentEnemy == null)
            {
                for (int i = 0; i < childrenEnemies.Count; ++ i)
                {
                    childrenEnemies[i].targetTransform = value;
                }
            }
        }
    }

    public EState State
    {
        get { return m_state; }
    }

    public int Level
    {
        get { return m_level; }
        set {
            m_level = value;
        }
    }

    public EnemyAI ParentEnemy
    {
        get { return m_parentEnemy; }
        set { m_parentEnemy = value; }
    }

    public List<EnemyAI> childrenEnemies
    {
        get { return m_childrenParts; }
    }

    public float EnemySize
    {
        get { return m_enemySize; }
    }

    [System.NonSerialized]
    public CircleCollider2D circleCollider;
    [System.NonSerialized]
    public BoxCollider2D boxCollider;

    bool m_initializd = false;
   
    /// <summary>
    /// Refills the static loot crate table on every Awake. The m_initializd flag also tells
    /// OnInstanceGet that the component caches below are ready.
    /// </summary>
    void Awake()
    {
        lootCrateIDs = new int[4];
        lootCrateIDs [0] = 1;
        lootCrateIDs [1] = 2;
        lootCrateIDs [2] = 3;
        lootCrateIDs [3] = 4;
        if(m_initializd == false)
        {
            m_initializd = true;

            m_rigidBody = GetComponent<Rigidbody2D>();
            m_health = GetComponent<Health>();
            renderers = GetComponentsInChildren<MeshRenderer>(true);
            pooledObject = GetComponent<PooledObject>();

            m_visualHelper = GetComponent<EnemyVisualHelper>();
            m_spineAnimation = GetComponentInChildren<SkeletonAnimation>();

            // Links parts before the collider is read. Whether a part takes the child branch
            // depends on its parent's Awake having set ParentEnemy first.
            CheckParentAndChildren();

            circleCollider = GetComponent<CircleCollider2D>();
            boxCollider = GetComponent<BoxCollider2D>();
            if (circleCollider != null)
            {
                m_enemySize = circleCollider.radius;
            }
            else if (boxCollider != null)
            {
                // A box uses the mean of its sides, so a size of (2, 4) gives an EnemySize of 3.
                m_enemySize = (boxCollider.size.x + boxCollider.size.y) / 2f;
            }
            else
            {
                // The error is logged for roots only, since parts may rely on their root's
                // collider.
                if (ParentEnemy == null)
                {
                    Debug.LogError("Enemy " + gameObject.name + " doesn't have circle collider or box collider attached to it");
                }
            }

            if (m_mainBody != null)
            {
                // The body stays hidden until SetState(Normal) shows it, so it does not appear
                // before the appear effect.
                m_mainBody.SetActive(false);
            }

            // m_originLayer is recorded after this, so an object given a pattern before Awake
            // keeps EnemyNoCollide as its origin layer.
            if (m_screenSpacePattern != null)
            {
                gameObject.layer = LayerMask.NameToLayer("EnemyNoCollide");
            }
            m_originLayer = gameObject.layer;

            if (m_rigidBody != null && type != EnemyType.Environment)
            {
                // The very large angular drag stops physics from spinning non-environment enemies,
                // leaving rotation to turnTowards. Environment objects still tumble from the
                // torque added on collision.
                m_rigidBody.angularDrag = 1000000.0f;
            }

            m_UbjBulletCtrls = new List<UbhShotCtrl>(transform.GetComponentsInChildren<UbhShotCtrl>(true));
            // Removes every controller found under each part, so a shot controller belongs to
            // exactly one EnemyAI.
            for (int i = 0; i < m_childrenParts.Count; ++i)
            {
                UbhShotCtrl[] bulletCtrls = m_childrenParts[i].GetComponentsInChildren<UbhShotCtrl>(true);
                for (int j = 0; j < bulletCtrls.Length; ++j )
                {
                    m_UbjBulletCtrls.Remove(bulletCtrls[j]);
                }
            }

            // Per-instance copies are taken because UpdateNormal writes run-time state into these
            // objects, such as dash timers, dash direction, pattern index and passed time.
            if (seekBehaviour.seekBehaviour != null)
            {
                seekBehaviour.seekBehaviour = seekBehaviour.seekBehaviour.makeClone();
            }
            if (m_screenSpacePattern != null)
            {
                m_screenSpacePattern = m_screenSpacePattern.makeClone();
            }
            for (int i = 0; i < attackBehaviours.Length; ++i)
            {
                // A null entry is logged and left null; it stays in the array and is still
                // selected by the attack cycle.
                if (attackBehaviours[i].attackBehaviour == null)
                {
                    Debug.LogError("[" + gameObject.name + "]:EnemyAI : Missing attack behaviour " + i);
                    continue;
                }

                attackBehaviours[i].attackBehaviour = attackBehaviours[i].attackBehaviour.makeClone();
            }
        }
    }

    /// <summary>
    /// A root collects every EnemyAI below it, including inactive ones, and makes itself their
    /// parent. A part instead moves to EnemyNoCollide and turns kinematic, so it rides on its root
    /// rather than simulating on its own.
    /// </summary>
    public void CheckParentAndChildren()
    {
        // On a rebuild, the old parts are unlinked first. Any part no longer found in the
        // hierarchy keeps a null ParentEnemy.
        if (ParentEnemy == null && m_childrenParts.Count > 0)
        {
            ParentEnemy = null;
            for (int i = 0; i < m_childrenParts.Count; ++i)
            {
                m_childrenParts[i].ParentEnemy = null;
            }
        }
        if (ParentEnemy == null)
        {
            m_childrenParts = new List<EnemyAI>(GetComponentsInChildren<EnemyAI>(true));
            m_childrenParts.Remove(this);
            for (int i = 0; i < m_childrenParts.Count; ++i)
            {
                m_childrenParts[i].ParentEnemy = this;
            }
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("EnemyNoCollide");
            if (m_rigidBody != null)
            {
                m_rigidBody.isKinematic = true;
            }
        }
    }

    /// <summary>
    /// An inactive object gets no FixedUpdate to time the disappear effect, so it goes straight to
    /// Disappeared.
    /// </summary>
    public void OnDisappear()
    {
        if (isActiveAndEnabled)
        {
            SetState(EState.Disappearing);
        }
        else
        {
            SetState(EState.Disappeared);
        }
    }

    /// <summary>
    /// With dropMoolah, damage equal to the current health runs the full kill path with rewards and
    /// statistics; at 30 HP this is DoDamage(-30). Without it, only the particles set for 0% health
    /// play, then OnDeath runs with no rewards.
    /// </summary>
    public void OnExplode(bool dropMoolah)
    {
        if (dropMoolah)
        {            
            DoDamage(-health.HealthPoints, new Health.DamageInfo());
        }
        else
        {
            for (int i = 0; i < m_health.m_playParticleAtCertainHealth.Length; ++i)
            {
                if (m_health.m_playParticleAtCertainHealth[i].healthPercentage == 0f)
                {
                    ParticleManager.PlayParticle(m_health.m_playParticleAtCertainHealth[i].particle.name, transform.position, transform.up);
                }
            }
            OnDeath();
        }
    }

    /// <summary>
    /// Repeated requests for the current state are ignored, which keeps the recursive fallbacks
    /// below from looping. Any real change resets the state timer.
    /// </summary>
    void SetState(EState _state)
    {
        if (m_state == _state)
        {
            return;
        }
        m_state = _state;
        m_stateTimer = 0;
        switch(m_state)
        {
            case EState.Appearing:
                {
                    health.DisableHealthbar();
                    // With neither body nor effect there is nothing to show, so Appearing is
                    // skipped. With only one of them set, the error is logged and Appearing is
                    // also skipped.
                    if (m_mainBody == null && m_appearEffectPrefab == null)
                    {
                        SetState(EState.Normal);
                        
                    }
                    else if (m_mainBody != null && m_appearEffectPrefab != null)
                    {
                        m_mainBody.SetActive(false);
                        // The particle is tried from what is already loaded; a null result starts
                        // an async load instead.
                        if (ParticleManager.PlayParticleOnObject(m_appearEffectPrefab.name, gameObject, m_appearEffectPrefab.transform.up, Vector3.zero) == null)
                        {
                            ParticleManager.PlayParticleOnObjectAsync( m_appearEffectPrefab.name, gameObject, m_appearEffectPrefab.transform.up, Vector3.zero, null);
                        }
                        if (m_rigidBody != null)
                        {
                            // The body takes no part in physics while the appear effect plays.
                            // Normal switches simulation back on.
                            m_rigidBody.simulated = false;
                        }
                    }
                    else if (m_mainBody == null)
                    {
                        SetState(EState.Normal);
                        Debug.LogError("Enemy " + gameObject.name + " has set appearEffect but the MainBody is not referenced.");
                    }
                    else
                    {
                        SetState(EState.Normal);
                        Debug.LogError("Enemy " + gameObject.name + " has set mainBody but no appearEffect is attached.");
                    }
                    break;
                }
            case EState.Normal:
                {
                    // Regeneration and out-of-combat settings go to Health before the resets.
                    // OnInstanceGet sets the level-scaled maxima before Appearing, so both resets
                    // fill to those scaled values.
                    m_health.HealthRegenerate = healthRegenerateSpeed;
                    m_health.ResetHealth();
                    m_health.ShieldRegenerate = shieldRegenerateSpeed;
                    m_health.OutCombatTime = outCombatTime;
                    m_health.ResetShield();
                    health.EnableHealthbar();

                    // Only enemies with a collider are registered with WeaponManager;
                    // OnInstanceRelease unregisters them.
                    if (circleCollider != null || boxCollider != null)
                    {
                        WeaponManager.RegisterEnemy(this);
                    }
                    if (m_mainBody != null)
                    {
                        m_mainBody.SetActive(true);
                    }
                    if (m_rigidBody != null)
                    {
                        m_rigidBody.simulated = true;
                    }

                    if (m_spineAnimation != null)
                    {
                        m_spineAnimation.state.SetAnimation(0, spineIdleAnimation, true);
                    }
                    break;
                }
            case EState.Disappearing:
                {
                    health.DisableHealthbar();
                    if (m_mainBody == null && m_disppearEffectPrefab == null)
                    {
                        SetState(EState.Disappeared);
                    }
                    else if (m_mainBody != null && m_disppearEffectPrefab != null)
                    {
                        m_mainBody.SetActive(false);
                        if (ParticleManager.PlayParticleOnObject(m_disppearEffectPrefab.name, gameObject, m_disppearEffectPrefab.transform.up, Vector3.zero) == null)
                        {
                            ParticleManager.PlayParticleOnObjectAsync(m_disppearEffectPrefab.name, gameObject, m_disppearEffectPrefab.transform.up, Vector3.zero, null);
                        }
                        if (m_rigidBody != null)
                        {
                            m_rigidBody.simulated = false;
                        }
                    }
                    else if (m_mainBody == null)
                    {
                        SetState(EState.Disappeared);
                        Debug.LogError("Enemy " + gameObject.name + " has set disappearEffect but the MainBody is not referenced.");
                    }
                    else
                    {
                        SetState(EState.Disappeared);
                        Debug.LogError("Enemy " + gameObject.name + " has set mainBody but no disappearEffect is attached.");
                    }
                    break;
                }
            case EState.Disappeared:
                {
                    health.DisableHealthbar();
                    if (m_rigidBody != null)
                    {
                        // Simulation is restored here so that a pooled instance comes back
                        // physics-enabled the next time it is fetched.
                        m_rigidBody.simulated = true;
                    }
                    if (pooledObject != null)
                    {
                        pooledObject.ReleaseInstance();
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Physics stays off while the game is not in play, unless the mother base UI is active.
    /// m_prevState makes the resume branch switch simulation back on only once.
    /// </summary>
    void FixedUpdate()
    {
        // do nothing when game is not in progress
        if (MainGameController.State != MainGameController.EState.GamePlay && !GenericUIManager.GetMotherBaseUIManager().isActiveAndEnabled)
        {
            if (m_rigidBody != null)
            {
                m_rigidBody.simulated = false;
            }
            m_prevState = MainGameController.State;
            return;
        }
        else if (m_prevState != MainGameController.EState.GamePlay)
        {
            if (m_rigidBody != null)
            {
                m_rigidBody.simulated = true;
            }
            m_prevState = MainGameController.EState.GamePlay;
        }

        // Enemies with no attack or seek behaviour still time out of Appearing and Disappearing,
        // but skip the normal update.
        if ((attackBehaviours.Length == 0 || seekBehaviour.seekBehaviour == null) && m_state == EState.Normal)
        {
            return;
        }

        switch (m_state)
        {
            case EState.Appearing:
                {
                    // Inside FixedUpdate, Unity's Time.deltaTime reads the fixed step, so these
                    // timers advance in physics time.
                    m_stateTimer += Time.deltaTime;

                    if (m_stateTimer >= m_appearDuration)
                    {
                        SetState(EState.Normal);
                    }
                    break;
                }
            case EState.Disappearing:
                {
                    m_stateTimer += Time.deltaTime;

                    if (m_stateTimer >= m_disappearDuration)
                    {
                        SetState(EState.Disappeared);
                    }
                    break;
                }
            case EState.Normal:
                {
                    UpdateNormal();
                    break;
                }
        }
    }

    /// <summary>
    /// Order matters. The hit stop and stun return early, turncoat may clear the target, and a
    /// target must exist before any distance is measured. All contributions then build
    /// movementVector, which is applied once at the end.
    /// </summary>
    void UpdateNormal() {
        if(shotPause > 0) {
            shotPause -= Time.deltaTime;
            // The body is re-enabled only on the step the pause runs out. Later steps carry on
            // with the rest of the update.
            if(shotPause <= 0) {
                if (m_rigidBody != null)
                {
                    m_rigidBody.simulated = true;
                }
            } else {
                return;
            }
        }
        if(stunTime > 0) {
            stunTime -= Time.deltaTime;
            // The tint toggles every 0.1 s by the parity of stunTime times ten. At 1.23 s, 12 is
            // even, so the enemy shows grey; at 1.13 s, 11 is odd, so the tint clears.
            bool col = Mathf.RoundToInt(stunTime*10)%2 == 0;
            if(stunTime <= 0) {
                ParticleManager.ReleaseAttachedParticle(stunParticleName, gameObject);
                if(m_rigidBody != null)
                {
                    m_rigidBody.simulated = true;
                }
                col = false;
            }
            m_health.setColour(col ? new Color(0.8f,0.8f,0.8f) : null as Color?);
            if(stunTime > 0) {
                return;
            }
        }
        if(turncoatTime > 0) {
            // PingPong of three times the remaining time sweeps the tint strength between 0 and 1,
            // completing a full cycle every two thirds of a second.
            m_health.setColour(new Color(0.92f, 0.25f, 0.56f), Mathf.PingPong(turncoatTime*3, 1f));
            turncoatTime -= Time.deltaTime;
            if(turncoatTime <= 0) {
                ParticleManager.ReleaseAttachedParticle(turncoatParticleName, gameObject);
                target = turnCoatReturn;
                m_health.setColour(null as Color?);
                // Clearing the target makes the next steps look up the nearest target for the
                // restored side. For a root, the setter clears its parts too.
                targetTransform = null;
            }
        }
        // A target that has been deactivated, for example returned to a pool, is replaced by the
        // nearest valid one from WeaponManager.
        if(targetTransform == null || !targetTransform.gameObject.activeSelf) {
            targetTransform = WeaponManager.getNearestTarget(transform.position, target, this);
            // return early if there is no target
            if(targetTransform == null) {
                return;
            }
        }
        Vector3 vector = targetTransform.position - transform.position;
        float magnitude = vector.magnitude;
        Vector3 normal = vector/magnitude;

        // The range comes from the current attack phase, so switching phases can move the enemy
        // between attacking and seeking.
        bool attacking = magnitude < Attack.attackBehaviour.attackRange || screenSpacePattern != null;

        EnemyMovementBehaviour movement = attacking ? Attack.movementBehaviour : seekBehaviour.movementBehaviour;
        // Phase events fire when the timer is exactly zero. That happens on the first Normal step
        // after OnInstanceGet and on the step after each phase switch below.
        if (attackModeTimer == 0 && attackBehaviours.Length > attackMode && attackBehaviours[attackMode].onBehaviourStartEvents != null && attackBehaviours[attackMode].onBehaviourStartEvents.Count > 0)
        {
            EventDelegate.Execute(attackBehaviours[attackMode].onBehaviourStartEvents);
        }
        attackModeTimer += Time.deltaTime;
        // The phase advances whether or not the enemy is attacking. With behaviourLength 3 and a
        // 0.02 s step, it moves to the next phase on about the 151st step.
        if (attackModeTimer > Attack.attackBehaviour.behaviourLength)
        {
            attackModeTimer = 0.0f;
            attackMode = (attackMode + 1) % attackBehaviours.Length;
            if (m_spineAnimation != null)
            {
                if (Attack.spineAnimationName != string.Empty)
                {
                    Spine.Animation spineAnim = m_spineAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation(Attack.spineAnimationName);
                    if (spineAnim != null)
                    {
                        m_spineAnimation.state.SetAnimation(0, spineAnim, true);
                    }
                }
            }
            // Attack returns a copy of the struct, but attackBehaviour is a reference, so these
            // writes reset the dash state stored on the new phase's behaviour.
            Attack.attackBehaviour.dashTimer = 0.0f;
            Attack.attackBehaviour.dashDir = Vector3.zero;
        }

        Vector3 movementVector = Vector3.zero;
        if (!attacking && seekBehaviour.seekBehaviour != null)
        {
            switch (seekBehaviour.seekBehaviour.seekMode)
            {
                case SeekMode.Chase:
                    {
                        if (m_rigidBody != null)
                        {
                            // The body is made dynamic again in case it was kinematic. Force is
                            // speed times mass, giving the same acceleration at any mass, and
                            // limitSpeed then caps velocity at speed.
                            m_rigidBody.isKinematic = false;
                            movementVector += movement.speed * m_rigidBody.mass * normal;
                        }
                        limitSpeed(movement.speed);
                        break;
                    }
                case SeekMode.Stay:
                    {
                        break;
                    }
            }
            // A seeking enemy returns to its idle loop once any other clip is current.
            if (m_spineAnimation != null && m_spineAnimation.state.GetCurrent(0) !=null &&( m_spineAnimation.AnimationName != spineIdleAnimation))
            {
                m_spineAnimation.state.SetAnimation(0, spineIdleAnimation, true);
            }
        }
        else if (attacking)
        {
            if (screenSpacePattern != null)
            {
                if (m_rigidBody != null)
                {
                    if (screenspacePosition == null)
                    {
                        // The start point is captured once from the enemy's world position, and
                        // the body turns kinematic so the pattern alone sets its position.
                        screenspacePosition = PlayerShip.GetCamera().WorldToScreenPoint(transform.position);
                        m_rigidBody.isKinematic = true;
                    }
                    int nextScreenIndex = screenSpacePattern.screenSpacePathIndex;
                    // The path index only grows, and the style maps it to a node. With 4 nodes,
                    // Loop turns index 5 into node 1, and PingPong turns index 5 into
                    // round(PingPong(5, 3)) = 1. Once disappears the enemy when the index reaches
                    // 4.
                    switch (screenSpacePattern.screenSpacePathBehaviour)
                    {
                        case UITweener.Style.Loop:
                            {
                                nextScreenIndex = screenSpacePattern.screenSpacePathIndex % screenSpacePattern.screenNodes.Length;
                                break;
                            }
                        case UITweener.Style.PingPong:
                            {
                                nextScreenIndex = Mathf.RoundToInt(Mathf.PingPong(screenSpacePattern.screenSpacePathIndex, screenSpacePattern.screenNodes.Length - 1));
                                break;
                            }
                        case UITweener.Style.Once:
                            {
                                nextScreenIndex = screenSpacePattern.screenSpacePathIndex;
                                if (nextScreenIndex >= screenSpacePattern.screenNodes.Length)
                                {
                                    nextScreenIndex = screenSpacePattern.screenSpacePathIndex % screenSpacePattern.screenNodes.Length;
                                    OnDisappear();
                                    return;
                                }
                                break;
                            }
                    }
                    // Node positions are fractions of the screen. On a 1920×1080 camera, (0.5,
                    // 0.25) becomes pixel (960, 270).
                    Vector2 nextScreenPosition = screenSpacePattern.screenNodes[nextScreenIndex].screenPos;
                    nextScreenPosition.x *= PlayerShip.GetCamera().pixelWidth;
                    nextScreenPosition.y *= PlayerShip.GetCamera().pixelHeight;
                    
                    // A node counts as reached when it is closer than one step's travel. At speed
                    // 300 px/s and a 0.02 s step, that is 6 px, or 36 squared.
                    float distanceSqr = (nextScreenPosition - screenspacePosition.Value).sqrMagnitude;
                    float speed = 0;
                    if (screenSpacePattern.screenSpacePathBehaviour != UITweener.Style.PingPong)
                    {
                        // Outside PingPong, a segment uses the speed of the node it leaves. The
                        // first leg, towards node 0, uses node 0's own speed and has no time
                        // limit.
                        speed = screenSpacePattern.screenNodes[Mathf.Max(0, (nextScreenIndex - 1))].speed;
                        // GUARD CLAUSE
                        if (nextScreenIndex == 0)
                        {
                            if (distanceSqr < speed * Time.deltaTime * (speed * Time.deltaTime))
                            {
                                screenSpacePattern.passedTime = 0;
                                screenSpacePattern.screenSpacePathIndex += 1;
                            }
                        }
                        else
                        {
                            screenSpacePattern.passedTime += Time.fixedDeltaTime;
                            // After the first node, the index also advances once the leaving
                            // node's timeToNextNode has passed, even if the target was not
                            // reached.
                            if (screenSpacePattern.passedTime >= screenSpacePattern.screenNodes[nextScreenIndex - 1].timeToNextNode ||
                                distanceSqr < speed * Time.deltaTime * (speed * Time.deltaTime))
                            {
                                screenSpacePattern.passedTime = 0;
                                screenSpacePattern.screenSpacePathIndex += 1;
                            }
                        }
                    }
                    else
                    {
                        if (screenSpacePattern.screenSpacePathIndex == 0)
                        {
                            speed = screenSpacePattern.screenNodes[0].speed;
                            if (distanceSqr < speed * Time.deltaTime * (speed * Time.deltaTime))
                            {
                                screenSpacePattern.passedTime = 0;
                                screenSpacePattern.screenSpacePathIndex += 1;
                            }
                        }
                        else
                        {
                            float timeToNextNode = 0;
                            // realIndex is the node just left. If it is below the target, the path
                            // is running forward and uses the leaving node's speed and time.
                            // Otherwise it uses the target node's own. With 4 nodes at index 4,
                            // the target is 2 and realIndex is 3, so node 2's values apply.
                            int realIndex = Mathf.RoundToInt(Mathf.PingPong(screenSpacePattern.screenSpacePathIndex - 1, screenSpacePattern.screenNodes.Length - 1));
                            if (realIndex < nextScreenIndex)
                            {
                                timeToNextNode = screenSpacePattern.screenNodes[nextScreenIndex - 1].timeToNextNode;
                                speed = screenSpacePattern.screenNodes[nextScreenIndex - 1].speed;
                            }
                            else
                            {
                                timeToNextNode = screenSpacePattern.screenNodes[nextScreenIndex].timeToNextNode;
                                speed = screenSpacePattern.screenNodes[nextScreenIndex].speed;
                            }
                            screenSpacePattern.passedTime += Time.fixedDeltaTime;
                            if (screenSpacePattern.passedTime >= timeToNextNode ||
                                distanceSqr < speed * Time.deltaTime * (speed * Time.deltaTime))
                            {
                                screenSpacePattern.passedTime = 0;
                                screenSpacePattern.screenSpacePathIndex += 1;
                            }
                        }
                    }

                    // The step moves speed times the fixed step in pixels towards the target node.
                    // It is then projected at the camera's near clip plane, flattened to z = 0 and
                    // written straight to the rigidbody.
                    screenspacePosition += ((nextScreenPosition - screenspacePosition.Value).normalized) * speed * Time.fixedDeltaTime;
                    Vector3 worldPosition = PlayerShip.GetCamera().ScreenToWorldPoint(new Vector3(screenspacePosition.Value.x, screenspacePosition.Value.y, PlayerShip.GetCamera().nearClipPlane));
                    worldPosition.z = 0f;
                    m_rigidBody.position = worldPosition;
                }
            }
            else
            {
                switch (Attack.attackBehaviour.moveMode)
                {
                    case AttackMoveMode.KeepDistance:
                        {
                            if (Attack.attackBehaviour.fixedDistance)
                            {
                                // Keep fixed distance
                                if (Mathf.Abs(magnitude - Attack.attackBehaviour.keepDistance) > 1 && m_rigidBody != null)
                                {
                                    movementVector += movement.speed * m_rigidBody.mass * m_rigidBody.mass * (magnitude < Attack.attackBehaviour.keepDistance ? -1 : 1) * normal;
                                }
                            }
                            else if (m_rigidBody != null)
                            {
                                // Don't chase player beyond minimum and maximum bounds
                                if (Mathf.Abs(magnitude) < Attack.attackBehaviour.minimumDistance)
                                {
                                    movementVector += movement.speed * m_rigidBody.mass * m_rigidBody.mass * -normal * Attack.attackBehaviour.forceMultiplier;
                                }
                                else if (Mathf.Abs(magnitude) > Attack.attackBehaviour.maximumDistance)
                                {
                                    movementVector += movement.speed * m_rigidBody.mass * m_rigidBody.mass * -normal * -Attack.attackBehaviour.forceMultiplier;
                                }
                            }

                            limitSpeed(movement.speed);

                            break;
                        }
                    case AttackMoveMode.Orbit:
                        {
                            if (Attack.attackBehaviour.fixedDistance)
                            {
                                // Keep fixed distance
                                if (Mathf.Abs(magnitude - Attack.attackBehaviour.keepDistance) > 1 && m_rigidBody != null)
                                {
                                    movementVector += movement.speed * m_rigidBody.mass * (magnitude < Attack.attackBehaviour.keepDistance ? -1 : 1) * normal;
                                }
                            }
                            else if (m_rigidBody != null)
                            {
                                // Don't chase player beyond minimum and maximum bounds
                                if (Mathf.Abs(magnitude) < Attack.attackBehaviour.minimumDistance)
                                {
                                    movementVector += movement.speed * m_rigidBody.mass * m_rigidBody.mass * -normal * Attack.attackBehaviour.forceMultiplier;
                                }
                                else if (Mathf.Abs(magnitude) > Attack.attackBehaviour.maximumDistance)
                                {
                                    movementVector += movement.speed * m_rigidBody.mass * m_rigidBody.mass * -normal * -Attack.attackBehaviour.forceMultiplier;
                                }
                            }

                            limitSpeed(movement.speed);

                            // Orbit around player
                            Vector3 orbitDir = Vector3.Cross(normal, new Vector3(0, 0, -1));
                            if (m_rigidBody != null)
                            {
                                movementVector += orbitDir * Attack.attackBehaviour.orbitForce;
                            }
                            break;
                        }
                    case AttackMoveMode.Flank:
                        {
                            if (Mathf.Abs(magnitude - Attack.attackBehaviour.keepDistance) > 1 && m_rigidBody != null)
                            {
                                movementVector += movement.speed * m_rigidBody.mass * (magnitude < Attack.attackBehaviour.keepDistance ? -1 : 1) * normal;
                            }
                            limitSpeed(movement.speed);

                            // Orbit around player
                            Vector3 orbitDir = Vector3.Cross(normal, new Vector3(0, 0, -1));
                            // The sideways step is kept only if it leaves the player more nearly
                            // straight ahead along the player's up axis than the current direction
                            // does; otherwise it is reversed. The sideways motion therefore works
                            // round towards the rear of the player's facing.
                            Vector3 orbitDelta = ((PlayerShip.GetTransform().position - (transform.position + orbitDir)).normalized);
                            if (Vector3.Dot(orbitDelta, PlayerShip.GetTransform().up) < Vector3.Dot(normal, PlayerShip.GetTransform().up))
                            {
                                orbitDir = -orbitDir;
                            }
                            if (m_rigidBody != null)
                            {
                                movementVector += orbitDir * Attack.attackBehaviour.orbitForce;
                            }
                            break;
                        }
                    case AttackMoveMode.Stay:
                        {
                            break;
                        }
                    case AttackMoveMode.Kamikaze:
                        {
                            if (m_rigidBody != null)
                            {
                                // Kamikaze pulls straight at the target and, unlike the other
                                // modes, never calls limitSpeed, so velocity builds for as long as
                                // it stays in this mode.
                                movementVector += movement.speed * m_rigidBody.mass * normal;
                            }
                            break;
                        }
                    case AttackMoveMode.Dash:
                        {
                            if (m_rigidBody != null)
                            {
                                // If not locked on - lock the dash direction
                                Attack.attackBehaviour.dashTimer += Time.deltaTime;
                                if (Attack.attackBehaviour.dashDir == Vector3.zero)
                                {
                                    // Once the warning has run dashAlertDuration seconds, the dash
                                    // locks onto the current facing, flattened to the XY plane.
                                    if (Attack.attackBehaviour.dashTimer >= Attack.attackBehaviour.dashAlertDuration)
                                    {
                                        if (dashAlertEffect != null)
                                        {
                                            dashAlertEffect.SetActive(false);
                                        }
                                        Attack.attackBehaviour.dashDir = transform.up;
                                        Attack.attackBehaviour.dashDir.z = 0;

                                        Attack.attackBehaviour.dashTimer = 0.0f;
                                    }
                                    else if (dashAlertEffect != null && !dashAlertEffect.activeSelf)
                                    {
                                        dashAlertEffect.SetActive(true);
                                    }
                                    // With spine, a looping clip is swapped for the one-shot
                                    // pre-dash clip. Once no entry is current, the code takes the
                                    // pre-dash clip as finished and locks the dash straight away,
                                    // whichever comes first.
                                    if(m_spineAnimation != null && m_spineAnimation.state.GetCurrent(0) != null && m_spineAnimation.state.GetCurrent(0).Loop)
                                    {
                                        m_spineAnimation.state.SetAnimation(0, PreDashAnimation, false);
                                    }
                                    else if (m_spineAnimation != null && m_spineAnimation.state.GetCurrent(0) == null)
                                    {
                                        Attack.attackBehaviour.dashDir = transform.up;
                                        Attack.attackBehaviour.dashDir.z = 0;
                                        Attack.attackBehaviour.dashTimer = 0.0f;
                                        m_spineAnimation.state.SetAnimation(0, DuringDashAnimation, true);
                                        
                                    }
                                }
                                else
                                {
                                    // While locked, the full dashForce is applied every step along
                                    // the fixed direction, and facing is frozen by the turn check
                                    // further down.
                                    movementVector += Attack.attackBehaviour.dashForce * Attack.attackBehaviour.dashDir;
                                    if (Attack.attackBehaviour.dashTimer >= Attack.attackBehaviour.dashDuration)
                                    {
                                        Attack.attackBehaviour.dashDir = Vector3.zero;
                                        Attack.attackBehaviour.dashTimer = 0.0f;
                                       if (m_spineAnimation != null)
                                        {
                                            m_spineAnimation.state.SetAnimation(0, AfterDashAnimation, false);
                                            m_spineAnimation.state.AddAnimation(0, PreDashAnimation, false, 0.0f);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                }
            }

            // Shoot at player
            Vector2 shootVector = Vector2.zero;
            // Controllers are only started or stopped on attacking steps, so a seek step leaves
            // the guns as they were. Both fire modes start idle controllers in the same way.
            switch (Attack.attackBehaviour.attackMode)
            {
                case AttackMode.None:
                    {

                        for (int i = 0; i < m_UbjBulletCtrls.Count; ++i )
                        {
                            if (m_UbjBulletCtrls[i].IsShooting)
                            {
                                m_UbjBulletCtrls[i].StopShotRoutine();
                            }
                        }
                        break;
                    }
                case AttackMode.FireBulletsBasedOnGunRotation:
                    {
                        for (int i = 0; i < m_UbjBulletCtrls.Count; ++i)
                        {
                            if (!m_UbjBulletCtrls[i].IsShooting)
                            {
                                m_UbjBulletCtrls[i].StartShotRoutine();
                            }
                        }
                        break;
                    }
                case AttackMode.FireBulletsBasedOnGunPosition:
                    {
                        for (int i = 0; i < m_UbjBulletCtrls.Count; ++i)
                        {
                            if (!m_UbjBulletCtrls[i].IsShooting)
                            {
                                m_UbjBulletCtrls[i].StartShotRoutine();
                            }
                        }
                        break;
                    }
            }
            
            // Add to movement vector
            if (m_rigidBody != null)
            {
                movementVector += new Vector3(shootVector.x, shootVector.y);
            }
        }

        // This runs after the dash logic, so the dash code sees an empty track before the idle
        // loop fills it.
        if (m_spineAnimation != null && m_spineAnimation.state.GetCurrent(0) == null)
        {
            m_spineAnimation.state.SetAnimation(0, spineIdleAnimation, true);
        }

        // Clearing the captured screen point returns a body that has left attack mode to dynamic
        // physics.
        if (!attacking && screenspacePosition != null)
        {
            screenspacePosition = null;
            if (m_rigidBody != null)
            {
                m_rigidBody.isKinematic = false;
            }
        }

        // Turn towards direction we're moving
        if (movement.faceMode == FaceMode.FacePlayer && (Attack.attackBehaviour.moveMode != AttackMoveMode.Dash || Attack.attackBehaviour.dashDir == Vector3.zero))
        {
            turnTowards(normal, movement.turnSpeed);
        }
        else if (movement.faceMode != FaceMode.DontTurn )
        {
            if (m_rigidBody != null && m_rigidBody.velocity != Vector2.zero)
            {
                turnTowards(new Vector3(m_rigidBody.velocity.x, m_rigidBody.velocity.y, 0).normalized, movement.turnSpeed);
            }
            else if ((transform.position - prevPosition).sqrMagnitude != 0)
            {
                turnTowards(new Vector3((transform.position - prevPosition).x, (transform.position - prevPosition).y, 0).normalized, movement.turnSpeed);
            }
        }
        if (movement.wobbleAmount != 0)
        {
            // wobbleSpeed is in cycles per second, so 0.5 gives a full side-to-side sway every 2
            // s. The force runs along the enemy's right axis.
            movement.wobbleAngle += movement.wobbleSpeed * Mathf.PI * 2 * Time.deltaTime;
            movementVector += transform.right * movement.wobbleAmount * Mathf.Cos(movement.wobbleAngle);
        }
        
        // Dodging is checked at most once per dodgeCooldown. Each live bullet within 10 units
        // whose heading is within dodgeAngle of this enemy adds its right vector, signed by the
        // side it approaches from.
        dodgeTimer += Time.deltaTime;
        if (dodgeBullets && dodgeTimer >= dodgeCooldown && m_rigidBody != null)
        {
            Vector3 dodgeAmount = Vector3.zero;
            Dictionary<string, List<Projectile>> bullets = WeaponManager.GetAllBullets();
            List<List<Projectile>> bulletLists = new List<List<Projectile>>(bullets.Values);
            for (int i = 0; i < bullets.Count; ++i)
            {
                List<Projectile> projectiles = bulletLists[i];
                for (int j = 0; j < projectiles.Count; ++j)
                {
                    if (projectiles[j].alive)
                    {
                        float diff = (transform.position - projectiles[j].gameObject.transform.position).sqrMagnitude;
                        if (diff < dodgeRange * dodgeRange)
                        {
                            float angle = SolarSystemGenerator.AngleSigned((transform.position - projectiles[j].gameObject.transform.position).normalized, projectiles[j].gameObject.transform.up, Vector3.forward);
                            if (Mathf.Abs(angle) < dodgeAngle)
                            {
                                dodgeAmount += projectiles[j].gameObject.transform.right * Mathf.Sign(angle);
                            }
                        }
                    }
                }
            }
            if (limitedDodgePower && m_rigidBody != null)
            {
                // Only the direction of the summed dodge is kept. With limitedDodgePower, a
                // dodgePower of 10 at speed 3 and mass 2 is capped to 6.
                movementVector += dodgeAmount.normalized * Mathf.Clamp(dodgePower, 0, movement.speed * m_rigidBody.mass);
            }
            else
            {
                movementVector += dodgeAmount.normalized * dodgePower;
            }
            dodgeTimer = 0;
        }

        if (m_rigidBody != null)
        {
            // Every contribution this step reaches physics here as a single force in the default
            // force mode.
            m_rigidBody.AddForce(movementVector);
        }

        prevPosition = transform.position;

        if (m_visualHelper != null)
        {
            m_visualHelper.UpdateVisual();
        }
    }

    /// <summary>
    /// Scales velocity down to maxSpeed and keeps its direction. A speed of 8 with a maximum of 5
    /// is multiplied by 0.625; speeds at or below the cap get a factor of 1. Zero velocity returns
    /// early, so there is no division by zero.
    /// </summary>
    void limitSpeed(float maxSpeed) {
        if (m_rigidBody == null)
        {
            return;
        }
        float mag = m_rigidBody.velocity.magnitude;
        if (mag == 0)
        {
            return;
        }
        m_rigidBody.velocity *= Mathf.Min(mag, maxSpeed) / mag;
    }

    /// <summary>
    /// Rotates transform.up towards targetDirection by at most turnSpeed degrees per second. A dot
    /// of 1 or more is clamped to 0.99, about 8°. Differences under 1° are left alone.
    /// </summary>
    public void turnTowards(Vector3 targetDirection, float turnSpeed) {
        float dot = Vector3.Dot(targetDirection, transform.up);
        if (dot >= 1.0f)
        {
            dot = 0.99f;
        }
        float angleDif = Mathf.Acos(dot)*Mathf.Rad2Deg;
        if (Mathf.Abs(angleDif) < 1)
        {
            return;
        }
        // The turn is a fraction of the remaining angle. At a 90° difference with turnSpeed 180
        // and a 0.02 s step, the step is 3.6°, a slerp amount of 0.04.
        float angle = Mathf.Min(angleDif, Mathf.Max(0, turnSpeed * Time.deltaTime));
        float slerpAmount = angle / angleDif;
        Quaternion from = Quaternion.LookRotation(new Vector3(0, 0, 1), targetDirection);
        Quaternion quaternion = Quaternion.Slerp(transform.rotation, from, slerpAmount);
        // Acos of a dot below -1, or a NaN direction, yields NaN. The rotation is written only
        // when the result is a number.
        if (!float.IsNaN(quaternion.x))
        {
            transform.rotation = quaternion;
        }
    }

    /// <summary>
    /// Unity calls this on both bodies in a collision, so two enemies on opposite sides each damage
    /// the other through their own handler. Damage values are negative health changes, scaled by
    /// the victim's combined maximum health and shield.
    /// </summary>
    void OnCollisionEnter2D(Collision2D c) {
        if (MainGameController.State != MainGameController.EState.GamePlay)
        {
            return;
        }
        if (target == WeaponTarget.Player && c.collider.CompareTag("Player")) {
            if (c.rigidbody != null)
            {
                // The player gets an impulse of 20 times its mass along the relative velocity, and
                // this enemy is knocked back at 5 times its own mass.
                c.rigidbody.AddForce(c.relativeVelocity * c.rigidbody.mass * 20, ForceMode2D.Impulse);
            }
            if (m_rigidBody != null)
            {
                m_rigidBody.AddForce(-c.relativeVelocity.normalized * m_rigidBody.mass * 5, ForceMode2D.Impulse);
            }
            if (c.gameObject == PlayerShip.GetTransform().gameObject)
            {
                Health.DamageInfo damageInfo = new Health.DamageInfo();
                damageInfo.damageSource = Health.EDamageSource.CollideWithEnemy;
                damageInfo.enemyAI = this;
                if (attackBehaviours.Length > 0)
                {
                    // With collidedDamagePercentageToPlayer 0.2 and a player of 100 health plus 50
                    // shield, this is DoDamage(-30). An enemy without attack behaviours uses 0.1
                    // and deals 15.
                    PlayerShip.DoDamage(-Attack.attackBehaviour.collidedDamagePercentageToPlayer * (PlayerShip.health.MaxHealthPoints + PlayerShip.health.MaxShieldPoints), damageInfo);
                }
                else
                {
                    PlayerShip.DoDamage(-AsteroidCollidedDamageToPlayer * (PlayerShip.health.MaxHealthPoints + PlayerShip.health.MaxShieldPoints), damageInfo);
                }
                if (m_health != null)
                {
                    // The same DamageInfo is reused with CollideWithPlayer as the source, so
                    // OnDamagedInternal counts a kill from it as ramming.
                    damageInfo.damageSource = Health.EDamageSource.CollideWithPlayer;
                    damageInfo.enemyAI = null;
                    if (attackBehaviours.Length > 0)
                    {
                        DoDamage(-Attack.attackBehaviour.collidedDamagePercentageToEnemy * (m_health.MaxHealthPoints + m_health.MaxShieldPoints), damageInfo);
                    }
                    else
                    {
                        DoDamage(-AsteroidCollidedDamageToEnemy * (m_health.MaxHealthPoints + m_health.MaxShieldPoints), damageInfo);
                    }
                }
            }
            if (type == EnemyType.Environment)
            {
                c.rigidbody.AddTorque(c.rigidbody.mass * UnityEngine.Random.Range(-1f, 1f), ForceMode2D.Impulse);
            }
        } else if(target == WeaponTarget.Enemies && c.collider.CompareTag("Enemy")) {
            // A turncoat enemy hurts only enemies still hostile to the player. The next branch is
            // the matching case from the hostile side.
            EnemyAI other = c.collider.GetComponent<EnemyAI>();
            if(other != null && other.target == WeaponTarget.Player) {
                Health.DamageInfo damageInfo = new Health.DamageInfo();
                damageInfo.damageSource = Health.EDamageSource.CollideWithEnemy;
                damageInfo.enemyAI = this;
                if (attackBehaviours.Length > 0)
                {
                    other.DoDamage(-Attack.attackBehaviour.collidedDamagePercentageToPlayer * (other.health.MaxHealthPoints + other.health.MaxShieldPoints), damageInfo);
                }
                else
                {
                    other.DoDamage(-AsteroidCollidedDamageToPlayer * (other.health.MaxHealthPoints + other.health.MaxShieldPoints), damageInfo);
                }
            }
        } else if(target == WeaponTarget.Player && c.collider.CompareTag("Enemy")) {
            EnemyAI other = c.collider.GetComponent<EnemyAI>();
            if(other != null && other.target == WeaponTarget.Enemies) {
                Health.DamageInfo damageInfo = new Health.DamageInfo();
                damageInfo.damageSource = Health.EDamageSource.CollideWithEnemy;
                damageInfo.enemyAI = this;
                if (attackBehaviours.Length > 0)
                {
                    other.DoDamage(-Attack.attackBehaviour.collidedDamagePercentageToPlayer * (other.health.MaxHealthPoints + other.health.MaxShieldPoints), damageInfo);
                }
                else
                {
                    other.DoDamage(-AsteroidCollidedDamageToPlayer * (other.health.MaxHealthPoints + other.health.MaxShieldPoints), damageInfo);
                }
            }
        } else if(c.collider.CompareTag("Drone") && target == WeaponTarget.Player) {
            DroneAI drone = c.collider.GetComponent<DroneAI>();
            // The drone is released unless DroneController's invincibility timer is still running.
            // The enemy still takes damage and knockback either way.
            if(drone != null && DroneController.invincibleTimer <= 0) {
                drone.Release();
            }
            if (m_rigidBody != null)
            {
                m_rigidBody.AddForce(-c.relativeVelocity.normalized * m_rigidBody.mass * 5, ForceMode2D.Impulse);
            }
            if (m_health != null)
            {
                Health.DamageInfo damageInfo = new Health.DamageInfo();
                damageInfo.damageSource = Health.EDamageSource.CollideWithDrone;
                damageInfo.drone = c.collider.GetComponent<DroneAI>();
                if (attackBehaviours.Length > 0)
                {
                    DoDamage(-Attack.attackBehaviour.collidedDamagePercentageToPlayer * (m_health.MaxHealthPoints + m_health.MaxShieldPoints), damageInfo);
                }
                else
                {
                    DoDamage(-AsteroidCollidedDamageToEnemy * (m_health.MaxHealthPoints + m_health.MaxShieldPoints), damageInfo);
                }
            }
        }
    }

    /// <summary>
    /// Draws the ranges of the current attack phase only.
    /// </summary>
    void OnDrawGizmosSelected() {
        if (attackBehaviours.Length == 0)
        {
            return;
        }

        // Draw a red sphere for the attack range
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, Attack.attackBehaviour.attackRange);

        // Draw a gray sphere for the keep distance
        Gizmos.color = Color.gray;
        Gizmos.DrawWireSphere(transform.position, Attack.attackBehaviour.keepDistance);
    }

    public void turncoat(float duration, string particleName) {
        // The effect needs both attack and seek behaviours, since it works by redirecting
        // UpdateNormal's targeting.
        if(type == EnemyType.Boss || type == EnemyType.Boss) return;
        if (attackBehaviours.Length == 0 || seekBehaviour.seekBehaviour == null)
        {
            return;
        }
        if (ParentEnemy == null)
        {
            // enemy doesn't annoy enemies
            if (turnCoatMultiplier == 0)
            {
                return;
            }

            // save turncoat return, so if the turn coat has already worn, save it
            if (turncoatTime <= 0)
            {
                turnCoatReturn = target;
            }
            // A root's time is scaled: duration 4 with multiplier 1.5 gives 6 s, which is also the
            // time handed to the parts. The Enemy layer set here stays when the effect expires and
            // is restored only by OnInstanceGet or ResetScreenSpacePattern.
            turncoatTime = duration*turnCoatMultiplier;
            gameObject.layer = LayerMask.NameToLayer("Enemy");
        }
        else
        {
            // save turncoat return, so if the turn coat has already worn, save it
            if (turncoatTime <= 0)
            {
                turnCoatReturn = target;
            }

            turncoatTime = duration;
        }
        target = WeaponTarget.Enemies;
        targetTransform = null;
        turncoatParticleName = particleName;
        m_health.setColour(new Color(0.92f, 0.25f, 0.56f));
        // turn coats children too
        for (int i = 0; i < m_childrenParts.Count; ++i)
        {
            // Each part applies its own behaviour checks and uses the time it is given without
            // scaling.
            m_childrenParts[i].turncoat(turncoatTime, particleName);
        }
    }

    /// <summary>
    /// Requires attack and seek behaviours and a non-zero duration; PlanetShield and Boss are
    /// exempt. Velocity is zeroed at once, and UpdateNormal then holds the enemy until the time
    /// runs out.
    /// </summary>
    public void Stun(float duration, string particleName) {
        if (type == EnemyType.Boss) return;
        if (attackBehaviours.Length == 0 || seekBehaviour.seekBehaviour == null)
        {
            return;
        }
        if (duration == 0 || type == EnemyType.Boss || type == EnemyType.PlanetShield)
        {
            return;
        }
        stunTime = duration;
        stunParticleName = particleName;
        if (m_rigidBody != null)
        {
            m_rigidBody.velocity = Vector3.zero;
        }
        // stun children too
        for (int i = 0; i < m_childrenParts.Count; ++i)
        {
            m_childrenParts[i].Stun(duration, particleName);
        }
    }

    public void cullObject()
    {
        SetState(EState.Disappeared);
    }

    /// <summary>
    /// Returns the enemy's own 2D velocity, or else the 3D Rigidbody velocity of its parent
    /// transform, or zero when neither exists.
    /// </summary>
    private Vector3 getVelocity() {
        if (m_rigidBody != null)
        {
            return m_rigidBody.velocity;
        }
        else if (transform.parent == null)
        {
            return Vector3.zero;
        }
        else if (transform.parent.gameObject == null)
        {
            return Vector3.zero;
        }
        else
        {
            Rigidbody rb = transform.parent.gameObject.GetComponent<Rigidbody>();
            if (rb != null)
            {
                return rb.velocity;
            }

            return Vector3.zero;
        }
    }

    /// <summary>
    /// Screen shake and sounds play on every death. Each split piece spawns within one unit of the
    /// dead enemy, faces the player and uses its prefab's scale, with the same setup on the sync
    /// and async paths. SetState(Disappeared) then returns this object to the pool.
    /// </summary>
    private void OnDeath()
    {
        m_isSplitObject = false;

        GenericUIManager.PostProcessingManager.DoScreenShake(deathScreenShakeDuration, deathScreenShakeAmplitude, 0f);
        if (splitInto.Length > 0)
        {
            SoundManager.PlayAudioSet(splitSoundEffect, SoundManager.EImportantLevel.Medium);
        }
        
        for (int i = 0; i < splitInto.Length; ++i)
        {
            var randVec = UnityEngine.Random.insideUnitCircle;
            Vector3 spawnoffset = new Vector3(randVec.x, randVec.y, 0);
            Vector3 spawnPos = transform.position + spawnoffset;
            Quaternion rotation = Quaternion.LookRotation(Vector3.forward, (PlayerShip.GetTransform().position - spawnPos).normalized);
            PooledObject pooledObj = ObjectPoolManager.GetObjectInstance(splitInto[i].name, transform.parent, spawnPos, rotation, splitInto[i].transform.localScale);
            if (pooledObj == null)
            {
                // The callback runs when the async instance is ready and reads this object's
                // pooledObject at that time.
                ObjectPoolManager.GenerateObjectInstanceAsync(splitInto[i].name, transform.parent, spawnPos, rotation, splitInto[i].transform.localScale, (callbackObj => {
                    pooledObj = callbackObj;
                    if (pooledObj != null)
                    {
                        // Pieces join ranged culling only when the dead enemy was registered
                        // there, and they are flagged with m_isSplitObject.
                        if (pooledObject != null && RangedCullingManager.RegisteredObject.Contains(pooledObject.rangedCulling))
                        {
                            pooledObj.GetComponent<EnemyAI>().m_isSplitObject = true;
                            pooledObj.rangedCulling.RegisterRangedCulling();
                        }

                        Rigidbody2D splitRB = pooledObj.GetComponent<Rigidbody2D>();
                        if (splitRB != null)
                        {
                            // Random.Range with integer bounds excludes the maximum, so the
                            // outward impulse is 1 to 4 times the piece's mass times its spawn
                            // offset.
                            splitRB.AddForce(spawnoffset * (splitRB.mass * UnityEngine.Random.Range(1, 5)), ForceMode2D.Impulse);
                        }
                        EnemyAI splitEnemyAI = pooledObj.GetComponent<EnemyAI>();
                        if (splitEnemyAI != null && splitEnemyAI.type == EnemyType.Environment)
                        {
                            splitRB.AddTorque(splitRB.mass * UnityEngine.Random.Range(-1f, 1f), ForceMode2D.Impulse);
                        }
                    }
                }));
            }
            else
            {
                if (pooledObject != null && RangedCullingManager.RegisteredObject.Contains(pooledObject.rangedCulling))
                {
                    pooledObj.GetComponent<EnemyAI>().m_isSplitObject = true;
                    pooledObj.rangedCulling.RegisterRangedCulling();
                }

                Rigidbody2D splitRB = pooledObj.GetComponent<Rigidbody2D>();
                if (splitRB != null)
                {
                    splitRB.AddForce(spawnoffset * (splitRB.mass * UnityEngine.Random.Range(1, 5)), ForceMode2D.Impulse);
                }
                EnemyAI splitEnemyAI = pooledObj.GetComponent<EnemyAI>();
                if (splitEnemyAI != null && splitEnemyAI.type == EnemyType.Environment)
                {
                    splitRB.AddTorque(splitRB.mass * UnityEngine.Random.Range(-1f, 1f), ForceMode2D.Impulse);
                }
            }
        }
        
        SetState(EState.Disappeared);
        SoundManager.PlayAudioSet(onDeathSoundEffect, SoundManager.EImportantLevel.Medium);
    }

    /// <summary>
    /// An enemy already at zero health ignores further hits, so the death path in OnDamagedInternal
    /// runs only once per life. Both overloads follow the same sequence.
    /// </summary>
    public void DoDamage(Health.ChangeHealthArgument damageArg, Health.DamageInfo damageInfo)
    {
        if (health.HealthPoints <= 0)
        {
            return;
        }

        health.ChangeHealth(damageArg, damageInfo);
        OnDamagedInternal(damageArg.hp, damageInfo);

        // Advisor dialog for the first time player uses weapon on a loot crate
        if (IsLootCrate(EnemyID) && damageInfo.damageSource == Health.EDamageSource.PlayerBullet)
        {
            Utility.Singleton<Advisor>.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.LootCrateTutorial));
        }
    }

    public void DoDamage(float hp, Health.DamageInfo damageInfo)
    {
        if (health.HealthPoints <= 0)
        {
            return;
        }

        health.ChangeHealth(hp, damageInfo);
        OnDamagedInternal(hp, damageInfo);

        // Advisor dialog for the first time player uses weapon on a loot crate
        if (IsLootCrate(EnemyID) && damageInfo.damageSource == Health.EDamageSource.PlayerBullet)
        {
            Utility.Singleton<Advisor>.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.LootCrateTutorial));
        }
    }

    private void OnDamagedInternal(float hp, Health.DamageInfo damageInfo) {
        // Death is decided by health percentage after the change. The salvage and item drops below
        // happen for parts as well as roots.
        if(health.HealthPercentage <= 0f) {            
            // Levels inside the level table use their own multiplier. Higher levels extrapolate
            // linearly from the last entry: with MaxLevelInFile 50, a last multiplier of 5 and
            // level 60, the value is 5 / 50 × 60 = 6.
            float enemyAwardValue = m_level < ExperienceManager.MaxLevelInFile ? LevelDataFile.GetTargetLevelData(m_level).enemyAwardAddedMultiplier : LevelDataFile.GetTargetLevelData(ExperienceManager.MaxLevelInFile - 1).enemyAwardAddedMultiplier / ExperienceManager.MaxLevelInFile*m_level;
            float enemyAward = enemyAwardValue * moolahScale * CurrencyManager.GetProductionBoostInTotal() * (type == EnemyType.Environment ? (1 + ShipUpgrades.MoolahMultiplierForAsteroids) : (1 + ShipUpgrades.MoolahMultiplierForEnemy));
            SalvageManager.dropSalvage(enemyAward, moolahScale, transform.position, true);
            SalvageManager.dropExecutiveItem(foodDropPossibility, drinkDropPossibility, entertainmentDropPossibility, transform.position);

            // Only roots give experience, music cues, upgrade rolls, statistics and kill counts. A
            // part killed on its own just drops salvage and dies.
            if (ParentEnemy == null)
            {
                if (type == EnemyType.Normal)
                {
                    if(ShipUpgrades.UpgradeLevels[(int)ShipUpgrades.EUpgradeFunction.Once_managerOnEnemyDeath] > 0)
                    {
                        // basicEffect is used as a probability, so 0.1 gives a 10% chance per
                        // qualifying kill.
                        if (UnityEngine.Random.Range(0f, 1f) < ShipUpgrades.GetInfoByFunction(ShipUpgrades.EUpgradeFunction.Once_managerOnEnemyDeath).basicEffect)
                        {
                            BusinessmanManager.Spawn(false, transform.position);
                        }
                    }
                    if (ShipUpgrades.UpgradeLevels[(int)ShipUpgrades.EUpgradeFunction.Once_droneOnEnemyDeath] > 0)
                    {
                        if (UnityEngine.Random.Range(0f, 1f) < ShipUpgrades.GetInfoByFunction(ShipUpgrades.EUpgradeFunction.Once_droneOnEnemyDeath).basicEffect)
                        {
                            DroneController.SpawnPlayerPerkDrone(transform.position);
                        }
                    }
                }

                MusicManager.TriggerMusic(MusicManager.EventType.ENEMY_KILLED);
                ExperienceManager.GiveExperience(expAward);
                switch (type)
                {
                    case EnemyType.Normal:
                        {
                            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_EnemiesKilled, 1);
                            // The per-system statistic is a fixed base cast to StatType plus the
                            // current solar system index, so the enum must keep those entries
                            // contiguous.
                            StatisticManager.IncrementStat((StatisticManager.StatType)(93 + SolarSystemManager.CurrentSolarSystemIndex), 1);
                            break;
                        }
                    case EnemyType.Environment:
                        {
                            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_EnvironmentDestroyed, 1);
                            break;
                        }
                    case EnemyType.Boss:
                        {
                            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_BossDefeated, 1);
                            StatisticManager.IncrementStat((StatisticManager.StatType)(140 + SolarSystemManager.CurrentSolarSystemIndex), 1);
                            break;
                        }
                    case EnemyType.PlanetShield:
                        {
                            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_NumOfPlanetShieldKilled, 1);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                if(PlayerShip.movement.Shooting) {
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalEnemyKilledWithoutReleasingFireButton, 1);
                }
                switch (damageInfo.damageSource)
                {
                    // Kills by enemy collision and by enemy bullets both go to the Weapon8
                    // statistics.
                    case Health.EDamageSource.CollideWithEnemy:
                        {
                            switch (type)
                            {
                                case EnemyType.Normal:
                                    {
                                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_EnemiesKilledByWeapon8, 1);
                                        break;
                                    }
                                case EnemyType.Environment:
                                    {
                                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_EnvironmentDestroyedByWeapon8, 1);
                                        break;
                                    }
                                case EnemyType.Boss:
                                    {
                                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_BossDefeatedByWeapon8, 1);
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                            break;
                        }
                    case Health.EDamageSource.CollideWithPlayer:
                        {
                            switch (type)
                            {
                                case EnemyType.Normal:
                                    {
                                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_EnemiesKilledByRamming, 1);
                                        break;
                                    }
                                case EnemyType.Environment:
                                    {
                                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_EnvironmentKilledByRamming, 1);
                                        break;
                                    }
                                case EnemyType.Boss:
                                    {
                                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_BossKilledByRamming, 1);
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }

                            break;
                        }
                    case Health.EDamageSource.EnemyBullet:
                        {
                            switch (type)
                            {
                                case EnemyType.Normal:
                                    {
                                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_EnemiesKilledByWeapon8, 1);
                                        break;
                                    }
                                case EnemyType.Environment:
                                    {
                                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_EnvironmentDestroyedByWeapon8, 1);
                                        break;
                                    }
                                case EnemyType.Boss:
                                    {
                                        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_BossDefeatedByWeapon8, 1);
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                            break;
                        }
                    case Health.EDamageSource.PlayerBullet:
                        {
                            // Per-weapon statistics are laid out in enum order from the Weapon1
                            // entry, so a weapon index of 2 lands on the third entry.
                            StatisticManager.StatType baseType = (StatisticManager.StatType)((int)StatisticManager.StatType.STAT_EnemiesKilledByWeapon1 + (int)WeaponDataFile.getWeaponIndex(WeaponDataFile.getWeaponData(damageInfo.weaponID)));
                            StatisticManager.StatType baseType2 = (StatisticManager.StatType)((int)StatisticManager.StatType.STAT_EnvironmentDestroyedByWeapon1 + (int)WeaponDataFile.getWeaponIndex(WeaponDataFile.getWeaponData(damageInfo.weaponID)));
                            StatisticManager.StatType baseType3 = (StatisticManager.StatType)((int)StatisticManager.StatType.STAT_BossDefeatedByWeapon1 + (int)WeaponDataFile.getWeaponIndex(WeaponDataFile.getWeaponData(damageInfo.weaponID)));
                            switch (type)
                            {
                                case EnemyType.Normal:
                                    {
                                        StatisticManager.IncrementStat(baseType, 1);
                                        break;
                                    }
                                case EnemyType.Environment:
                                    {
                                        StatisticManager.IncrementStat(baseType2, 1);
                                        break;
                                    }
                                case EnemyType.Boss:
                                    {
                                        StatisticManager.IncrementStat(baseType3, 1);
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                EnemyInfoManager.EnemyKilledAmount[EnemyID]++;

                if (EnemyAI.IsLootCrate(EnemyID))
                {
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_LootCratesCollectedEver, 1);
                }
            }
            OnDeath();
        }
        else
        {
            // Non-lethal damage to an armed enemy starts the hit stop that UpdateNormal counts
            // down.
            if (attackBehaviours.Length > 0)
            {
                shotPause = shotPauseLength;
                if (m_rigidBody != null)
                {
                    m_rigidBody.simulated = false;
                }
            }

            // Only negative changes count as damage dealt, whatever their source, including
            // collisions.
            if (hp < 0)
            {
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_PlayerDamageToEnemy, Mathf.Abs(hp));
            }
        }
    }

    /// <summary>
    /// Called on release to the pool. The enemy leaves the WeaponManager list, and its pattern,
    /// layer and kinematic setting are reset for the next use.
    /// </summary>
    public void OnInstanceRelease()
    {
        WeaponManager.UnRegisterEnemy(this);
        SetState(EState.Disappeared);
        ResetScreenSpacePattern();
    }

    public void OnInstanceGet()
    {
        // Pool fetches before Awake, or while the game state is Max, are ignored.
        if (!m_initializd || MainGameController.State == MainGameController.EState.Max)
        {
            // not initialized, ignore
            return;
        }
        if (ParentEnemy == null)
        {
            // The integer range excludes its maximum. At CurrentLevel 10 and ReducedLevel 0, the
            // root rolls a level from 8 to 12; parts take the root's level instead.
            m_level = UnityEngine.Random.Range(Mathf.Max(ExperienceManager.CurrentLevel - ExperienceManager.ReducedLevel - 2, 0), Mathf.Max(0, ExperienceManager.CurrentLevel - ExperienceManager.ReducedLevel) + 3);
        }

        if (m_health == null)
        {
            m_health = GetComponent<Health>();
        }
        if (m_level < LevelDataFile.Data.levels.Length)
        {
            // maxHealth 10 with an enemyHealthAddedMultiplier of 0.5 gives 15. Beyond the table,
            // the last entry's multiplier is spread linearly over the level, as the moolah award
            // is.
            m_health.MaxHealthPoints = maxHealth * (1f + LevelDataFile.GetTargetLevelData(m_level).enemyHealthAddedMultiplier);
            m_health.MaxShieldPoints = maxShield * (1f + LevelDataFile.GetTargetLevelData(m_level).enemyShieldAddedMultiplier);
        }
        else
        {
            m_health.MaxHealthPoints = maxHealth * (1f + LevelDataFile.GetTargetLevelData(ExperienceManager.MaxLevelInFile - 1).enemyHealthAddedMultiplier / ExperienceManager.MaxLevelInFile * m_level);
            m_health.MaxShieldPoints = maxShield * (1f + LevelDataFile.GetTargetLevelData(ExperienceManager.MaxLevelInFile - 1).enemyShieldAddedMultiplier / ExperienceManager.MaxLevelInFile * m_level);
        }
        targetTransform = null;
        // Effects left over from the previous life are cleared, restoring the saved target, the
        // tint and the origin layer.
        if (turncoatTime > 0)
        {
            ParticleManager.ReleaseAttachedParticle(turncoatParticleName, gameObject);
            target = turnCoatReturn;
            m_health.setColour(null as Color?);
            turncoatTime = 0;
            gameObject.layer = m_originLayer;
        }
        if (stunTime > 0) {
            stunTime = 0;
            ParticleManager.ReleaseAttachedParticle(stunParticleName, gameObject);
            if (m_rigidBody != null)
            {
                m_rigidBody.simulated = true;
            }
            m_health.setColour(null as Color?);
        }
        if (ParentEnemy == null)
        {
            // Roots play the appear sequence; parts are put straight into Normal by their root
            // below.
            m_state = EState.Disappeared;
            SetState(EState.Appearing);
        }
        for (int i = 0; i < m_childrenParts.Count; ++i)
        {
            // Parts skip the appear effect, become active at the root's level, and have their
            // health reset after their own maximums are set.
            m_childrenParts[i].gameObject.SetActive(true);
            m_childrenParts[i].Level = m_level;
            m_childrenParts[i].OnInstanceGet();
            // SetState(Normal) returns early for a part that is already Normal. In that case the
            // reset is done here so the new level's maxima still take effect.
            if (m_childrenParts[i].State == EState.Normal)
            {
                m_childrenParts[i].health.ResetHealth();
                m_childrenParts[i].health.ResetShield();
            }
            m_childrenParts[i].SetState(EState.Normal);
        }
        // Returning to phase 0 with the timer at zero makes that phase's start events fire on the
        // first Normal step.
        attackMode = 0;
        attackModeTimer = 0f;
    }

    /// <summary>
    /// Clears the pattern and its captured screen point. A non-boss body becomes kinematic only if
    /// it is a part, and bosses keep their current setting. The origin layer is restored whenever
    /// it differs.
    /// </summary>
    public void ResetScreenSpacePattern()
    {
        screenspacePosition = null;
        screenSpacePattern = null;
        if (m_rigidBody != null)
        {
            if ( type != EnemyType.Boss || type == EnemyType.PlanetShield)
            {
                m_rigidBody.isKinematic = ParentEnemy != null;
            }
        }
        if (m_originLayer != gameObject.layer)
        {
            gameObject.layer = m_originLayer;
        }
    }

    /// <summary>
    /// Static, and filled with the same four ids on every Awake. IsLootCrate therefore reads it
    /// only after some EnemyAI has woken.
    /// </summary>
    private static int[] lootCrateIDs = null;

    /// <summary>
    /// Linear scan of the four ids, used for the loot crate tutorial, the crate statistic and
    /// nothing else shown here.
    /// </summary>
    public static bool IsLootCrate(int enemyID)
    {
        for (int i = 0; i < lootCrateIDs.Length; ++i)
        {
            if (enemyID == lootCrateIDs[i])
            {
                return true;
            }
        }
        return false;
    }


}
