using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Flies every weapon projectile in the game. Weapon.shoot asks for projectiles here; they are
/// pooled per prefab (loaded from Resources/Bullets), and each frame this manager moves bullets,
/// charges and fires lasers, and applies their hits: damage scaled by the target's weakness to the
/// weapon's types, stun, turncoat, burn, knockback, particles, sounds and spawned explosions.
/// Enemies register here while they are targetable, which is also how the enemy AI, bullets and
/// the radar find them. Projectiles fired during gameplay freeze outside it; the weapon preview's
/// keep flying. The component must be in the scene for projectiles to move.
/// </summary>
public class WeaponManager : MonoBehaviour
{
    #region Types
    /// <summary>
    /// What the manager keeps about a projectile in flight.
    /// </summary>
    private class ShotInfo
    {
        public WeaponTarget target;
        /// <summary>
        /// The enemy that fired it, or null for the player's (and the preview's) shots.
        /// </summary>
        public EnemyAI shooter;
        /// <summary>
        /// Last frame a weapon fired this projectile; a laser is held while this is recent.
        /// </summary>
        public int lastShotFrame;
        /// <summary>
        /// Laser start relative to its firer, so a released laser keeps following the ship.
        /// </summary>
        public Vector3 offsetFromFirer;
        /// <summary>
        /// The heading the firer last aimed a laser at, in degrees about z.
        /// </summary>
        public float aimAngle;
    }

    /// <summary>
    /// An enemy taking fire damage after a burning hit.
    /// </summary>
    private class Burn
    {
        public EnemyAI enemy;
        public float damagePerSecond;
        public float timeLeft;
        public int weaponID;
    }
    #endregion

    #region Attributes
    private static WeaponManager m_instance;

    /// <summary>
    /// Degrees per second a heat-seeking bullet turns toward its target.
    /// </summary>
    private const float HeatSeekTurnSpeed = 360f;
    /// <summary>
    /// Heat-seeking bullets look for a new target every this many frames, spread over the bullets.
    /// </summary>
    private const int SeekUpdateInterval = 5;

    private static List<EnemyAI> m_registeredEnemies = new List<EnemyAI>();
    /// <summary>
    /// Every projectile made, by prefab name. Alive ones are in flight, the others are spare.
    /// </summary>
    private static Dictionary<string, List<Projectile>> m_bullets = new Dictionary<string, List<Projectile>>();
    /// <summary>
    /// The prefab of each projectile name: the default values weapons read.
    /// </summary>
    private static Dictionary<string, Projectile> m_defaultProjectiles = new Dictionary<string, Projectile>();
    private static Dictionary<Projectile, ShotInfo> m_shotInfos = new Dictionary<Projectile, ShotInfo>();
    private static List<Burn> m_burns = new List<Burn>();
    private static bool[] m_weaponUsed;
    private static int m_shotCounter = 0;
    #endregion

    #region Accessors
    /// <summary>
    /// One flag per WeaponDataFile weapon: whether that combination has fired in gameplay.
    /// </summary>
    public static bool[] weaponUsed
    {
        get
        {
            if (m_weaponUsed == null)
            {
                m_weaponUsed = new bool[WeaponDataFile.Data.weapons.Length];
            }
            return m_weaponUsed;
        }
    }
    #endregion

    #region Unity Functions
    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            if (MainGameController.Exists)
            {
                MainGameController.MakeChildOf(gameObject);
            }
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }
    }

    void Update()
    {
        if (m_instance != this)
        {
            return;
        }

        bool gamePlay = MainGameController.State == MainGameController.EState.GamePlay;
        List<Projectile> flying = new List<Projectile>();
        foreach (List<Projectile> pool in m_bullets.Values)
        {
            for (int i = 0; i < pool.Count; ++i)
            {
                if (pool[i].alive && (gamePlay || !pool[i].isGamePlayBullet))
                {
                    flying.Add(pool[i]);
                }
            }
        }

        for (int i = 0; i < flying.Count; ++i)
        {
            // A hit earlier this frame may already have released it.
            if (!flying[i].alive)
            {
                continue;
            }
            if (flying[i].projectileType == Projectile.ProjectileType.Bullet)
            {
                UpdateBullet(flying[i]);
            }
            else
            {
                UpdateLaser(flying[i]);
            }
        }

        if (gamePlay)
        {
            UpdateBurns();
        }
    }
    #endregion

    #region Enemy Registry
    public static void RegisterEnemy(EnemyAI enemy)
    {
        if (!m_registeredEnemies.Contains(enemy))
        {
            m_registeredEnemies.Add(enemy);
        }
    }

    public static void UnRegisterEnemy(EnemyAI enemy)
    {
        m_registeredEnemies.Remove(enemy);
    }

    /// <summary>
    /// The live list; callers that change it (pool reloads) clear every registration.
    /// </summary>
    public static List<EnemyAI> getRegisteredEnemies()
    {
        return m_registeredEnemies;
    }

    /// <summary>
    /// The player for anything targeting the Player; otherwise the nearest registered enemy that
    /// fights the player, leaving out the asker, its parent and its parts. Null when there is none.
    /// </summary>
    public static Transform getNearestTarget(Vector3 position, WeaponTarget target, EnemyAI self)
    {
        if (target == WeaponTarget.Player)
        {
            return PlayerShip.Exists ? PlayerShip.GetTransform() : null;
        }

        Transform nearest = null;
        float nearestSqr = float.MaxValue;
        for (int i = 0; i < m_registeredEnemies.Count; ++i)
        {
            EnemyAI enemy = m_registeredEnemies[i];
            if (!IsHostileToPlayer(enemy) || enemy.type == EnemyAI.EnemyType.Environment || IsRelated(enemy, self))
            {
                continue;
            }
            float sqr = (enemy.transform.position - position).sqrMagnitude;
            if (sqr < nearestSqr)
            {
                nearestSqr = sqr;
                nearest = enemy.transform;
            }
        }
        return nearest;
    }
    #endregion

    #region Projectiles
    /// <summary>
    /// The prefab's Projectile for this name, loaded from Resources/Bullets on first use; null if
    /// there is no such prefab.
    /// </summary>
    public static Projectile GetDefaultValueOfProjectile(string projectileName)
    {
        Projectile projectile;
        if (!m_defaultProjectiles.TryGetValue(projectileName, out projectile))
        {
            GameObject prefab = Resources.Load("Bullets/" + projectileName) as GameObject;
            projectile = prefab != null ? prefab.GetComponent<Projectile>() : null;
            m_defaultProjectiles[projectileName] = projectile;
        }
        return projectile;
    }

    public static Dictionary<string, List<Projectile>> GetAllBullets()
    {
        return m_bullets;
    }

    /// <summary>
    /// A projectile of this name that is not in flight, or null if all are (or none was made yet).
    /// </summary>
    public static Projectile getSpare(string projectileName)
    {
        List<Projectile> pool;
        if (m_bullets.TryGetValue(projectileName, out pool))
        {
            for (int i = 0; i < pool.Count; ++i)
            {
                if (!pool[i].alive)
                {
                    return pool[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Fires the weapon's projectile from position along rotation (its up axis). A laser already
    /// in flight from the same firer is held instead: it follows the new position and turns toward
    /// the new aim at its turn speed. The weapon has one projectile prefab, whatever the slot.
    /// </summary>
    public static Projectile shoot(WeaponData data, int slot, Vector2 position, Quaternion rotation, Transform firerTransform,
                                   Vector2 firerVelocity, Quaternion baseDirection, WeaponTarget target)
    {
        Projectile prefab = GetDefaultValueOfProjectile(data.projectilePrefab);
        float aimAngle = rotation.eulerAngles.z;

        if (prefab.projectileType == Projectile.ProjectileType.Laser)
        {
            Projectile held = FindLaser(data.projectilePrefab, firerTransform);
            if (held != null)
            {
                ShotInfo heldInfo = m_shotInfos[held];
                heldInfo.lastShotFrame = Time.frameCount;
                heldInfo.offsetFromFirer = (Vector3)position - firerTransform.position;
                heldInfo.aimAngle = aimAngle;
                held.position = position;
                return held;
            }
        }

        Projectile projectile = getSpare(data.projectilePrefab);
        if (projectile == null)
        {
            projectile = Instantiate(prefab);
            projectile.name = data.projectilePrefab;
            if (m_instance != null)
            {
                projectile.transform.parent = m_instance.transform;
            }
            if (!m_bullets.ContainsKey(data.projectilePrefab))
            {
                m_bullets.Add(data.projectilePrefab, new List<Projectile>());
            }
            m_bullets[data.projectilePrefab].Add(projectile);
        }

        // Per-shot changes (damage upgrades, wobble spread, bounces) are undone from the prefab.
        projectile.copyFrom(prefab);
        projectile.weaponID = data.id;
        projectile.firerTransform = firerTransform;
        projectile.isGamePlayBullet = MainGameController.State == MainGameController.EState.GamePlay;
        if (projectile.colliders == null)
        {
            projectile.colliders = new List<GameObject>();
        }
        projectile.colliders.Clear();
        projectile.heatSeekingTarget = null;
        projectile.staggeredUpdate = m_shotCounter++ % SeekUpdateInterval;
        projectile.gameObject.SetActive(true);
        projectile.alive = true;

        ShotInfo info = new ShotInfo();
        info.target = target;
        info.shooter = firerTransform.GetComponentInParent<EnemyAI>();
        info.lastShotFrame = Time.frameCount;
        info.offsetFromFirer = (Vector3)position - firerTransform.position;
        m_shotInfos[projectile] = info;

        projectile.direction = (Vector2)(rotation * Vector3.up);
        if (projectile.targetingType == Projectile.TargetingType.AutoAiming)
        {
            EnemyAI aimed = FindSeekTarget(projectile, position, projectile.direction, info);
            if (aimed != null)
            {
                projectile.direction = ((Vector2)aimed.transform.position - position).normalized;
                rotation = Quaternion.Euler(0, 0, Mathf.Atan2(projectile.direction.y, projectile.direction.x) * Mathf.Rad2Deg - 90f);
            }
        }
        projectile.seekDirection = projectile.direction;
        projectile.position = position;
        projectile.rotation = rotation;
        projectile.startPosition = position;
        projectile.startRotation = rotation;
        info.aimAngle = rotation.eulerAngles.z;

        if (projectile.projectileType == Projectile.ProjectileType.Bullet)
        {
            projectile.bullet.velocity = projectile.direction * projectile.bullet.speed + firerVelocity;
            projectile.bullet.timeLeft = projectile.bullet.lifetime;
            projectile.bullet.wobbleAngle = 0f;
            projectile.bullet.bouncesLeft = projectile.bullet.maxBounces;
            SoundManager.PlayAudioSet(projectile.bullet.soundEffect, SoundManager.EImportantLevel.Low);
        }
        else
        {
            projectile.laser.chargingTimer = 0f;
            projectile.laser.lifeTimer = 0f;
            SetLaserState(projectile, Projectile.Laser.EState.Charging);
            if (projectile.laser.chargingDuration <= 0f)
            {
                SetLaserState(projectile, Projectile.Laser.EState.Firing);
            }
        }
        return projectile;
    }

    /// <summary>
    /// Takes every projectile and enemy bullet out of flight and puts out every burn.
    /// </summary>
    public static void ClearAllBullets()
    {
        foreach (List<Projectile> pool in m_bullets.Values)
        {
            for (int i = 0; i < pool.Count; ++i)
            {
                if (pool[i].alive)
                {
                    Release(pool[i]);
                }
            }
        }
        m_burns.Clear();
        // The enemies' bullets go too, so nothing hits the ship while it docks or lands.
        foreach (UbhBullet bullet in FindObjectsOfType<UbhBullet>())
        {
            UbhObjectPool.Instance.ReleaseGameObject(bullet.gameObject);
        }
    }

    /// <summary>
    /// Damage after the enemy's weakness to the weapon: the average of its weakness to each type
    /// in the weapon. Example: a bullet and laser weapon on an enemy with weakness 2 to bullets and
    /// 0.5 to lasers does 1.25 times the damage. Without a known type the damage is unchanged.
    /// </summary>
    public static float GetDamageBasedOnWeaponSensitivity(float damage, int weaponID, int enemyID)
    {
        List<WeaponType> types = Weapon.getSlotsFromID(weaponID);
        float weakness = 0f;
        int count = 0;
        for (int i = 0; i < types.Count; ++i)
        {
            switch (types[i])
            {
                case WeaponType.Bullets:
                    weakness += EnemyInfoDataFile.Data.enemyInfos[enemyID].weaknessToBullet;
                    count++;
                    break;
                case WeaponType.Lasers:
                    weakness += EnemyInfoDataFile.Data.enemyInfos[enemyID].weaknessToLaser;
                    count++;
                    break;
                case WeaponType.Missiles:
                    weakness += EnemyInfoDataFile.Data.enemyInfos[enemyID].weaknessToMissile;
                    count++;
                    break;
            }
        }
        return count == 0 ? damage : damage * weakness / count;
    }
    #endregion

    #region Bullets
    private static void UpdateBullet(Projectile projectile)
    {
        Projectile.Bullet bullet = projectile.bullet;
        float deltaTime = Time.deltaTime;

        bullet.timeLeft -= deltaTime;
        if (bullet.timeLeft <= 0f)
        {
            if (bullet.spawnOnTimeout != null)
            {
                Spawn(bullet.spawnOnTimeout, projectile.position, projectile.weaponID);
            }
            SoundManager.PlayAudioSet(bullet.soundOnTimeout, SoundManager.EImportantLevel.Low);
            Release(projectile);
            return;
        }

        ShotInfo info = m_shotInfos[projectile];
        float speed = bullet.velocity.magnitude;
        if (bullet.acceleration != 0f)
        {
            // Speeds up (or slows down) toward maxSpeedAfterAcceleration and stays there.
            speed += bullet.acceleration * deltaTime;
            speed = bullet.acceleration > 0f ? Mathf.Min(speed, bullet.maxSpeedAfterAcceleration) : Mathf.Max(speed, bullet.maxSpeedAfterAcceleration);
        }
        Vector2 direction = bullet.velocity.normalized;

        if (projectile.targetingType == Projectile.TargetingType.HeatSeeking)
        {
            if ((Time.frameCount + projectile.staggeredUpdate) % SeekUpdateInterval == 0 ||
                (projectile.heatSeekingTarget != null && !projectile.heatSeekingTarget.gameObject.activeInHierarchy))
            {
                projectile.heatSeekingTarget = FindSeekTarget(projectile, projectile.position, direction, info);
            }
            if (projectile.heatSeekingTarget != null)
            {
                projectile.seekDirection = ((Vector2)(projectile.heatSeekingTarget.transform.position - projectile.position)).normalized;
                float heading = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                float wanted = Mathf.Atan2(projectile.seekDirection.y, projectile.seekDirection.x) * Mathf.Rad2Deg;
                heading = Mathf.MoveTowardsAngle(heading, wanted, HeatSeekTurnSpeed * deltaTime) * Mathf.Deg2Rad;
                direction = new Vector2(Mathf.Cos(heading), Mathf.Sin(heading));
            }
        }
        bullet.velocity = direction * speed;

        if (bullet.maxBounces > 0 && bullet.bouncesLeft > 0 && PlayerShip.Exists)
        {
            Vector2 bounced = BouncingScreenEdge.CheckForScreenEdgeBouncing(projectile.position, bullet.velocity);
            if (bounced != bullet.velocity)
            {
                bullet.velocity = bounced;
                bullet.bouncesLeft--;
                projectile.damage *= bullet.bounceDamageMultiplier;
            }
        }

        Vector2 step = bullet.velocity * deltaTime;
        if (bullet.wobbleAmount != 0f)
        {
            // Sideways push like an enemy's wobble: wobbleSpeed is in cycles per second.
            bullet.wobbleAngle += bullet.wobbleSpeed * Mathf.PI * 2f * deltaTime;
            float side = bullet.wobbleType == Projectile.Bullet.WobbleType.Sine ? Mathf.Cos(bullet.wobbleAngle) : Random.Range(-1f, 1f);
            step += new Vector2(bullet.velocity.normalized.y, -bullet.velocity.normalized.x) * bullet.wobbleAmount * side * deltaTime;
        }

        Vector2 from = projectile.position;
        Vector2 to = from + step;
        projectile.position = to;
        projectile.direction = bullet.velocity.normalized;
        projectile.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(projectile.direction.y, projectile.direction.x) * Mathf.Rad2Deg - 90f);

        float projectileRadius = ProjectileRadius(projectile);
        if (info.target == WeaponTarget.Player)
        {
            if (PlayerShip.Exists && PlayerShip.playerCollider != null &&
                SegmentHits(from, to, PlayerShip.GetTransform().position, projectileRadius + PlayerShip.playerCollider.radius * PlayerShip.GetTransform().lossyScale.x))
            {
                HitPlayer(projectile, info);
                if (!projectile.alive)
                {
                    return;
                }
            }
        }

        List<EnemyAI> targets = GetTargets(info);
        for (int i = 0; i < targets.Count; ++i)
        {
            bool touching = SegmentHits(from, to, targets[i].transform.position, projectileRadius + EnemyRadius(targets[i]));
            if (!touching)
            {
                // hitMultipleTimes may hit the same enemy again once it has left it.
                if (projectile.destroyType == Projectile.BulletDestroyType.hitMultipleTimes)
                {
                    projectile.colliders.Remove(targets[i].gameObject);
                }
                continue;
            }
            if (projectile.colliders.Contains(targets[i].gameObject))
            {
                continue;
            }
            projectile.colliders.Add(targets[i].gameObject);

            HitEnemy(projectile, targets[i], projectile.damage, info);
            if (projectile.destroyType == Projectile.BulletDestroyType.destroyOnHit)
            {
                Release(projectile);
                return;
            }
        }
    }

    private static void HitPlayer(Projectile projectile, ShotInfo info)
    {
        PlayerShip.DoDamage(-projectile.damage, DamageInfoFor(projectile, info));

        PlayHitEffects(projectile, PlayerShip.GetTransform().position);
        Release(projectile);
    }
    #endregion

    #region Lasers
    private static void UpdateLaser(Projectile projectile)
    {
        Projectile.Laser laser = projectile.laser;
        ShotInfo info = m_shotInfos[projectile];
        float deltaTime = Time.deltaTime;

        if (projectile.firerTransform == null || !projectile.firerTransform.gameObject.activeInHierarchy)
        {
            Release(projectile);
            return;
        }

        // The weapon fires every frame the trigger is held; the manager may run before it.
        bool held = info.lastShotFrame >= Time.frameCount - 1;
        projectile.position = projectile.firerTransform.position + info.offsetFromFirer;
        if (!held)
        {
            info.aimAngle = projectile.firerTransform.eulerAngles.z;
        }
        float turnSpeed = laser.State == Projectile.Laser.EState.Charging ? laser.chargeTurnSpeed : laser.shootTurnSpeed;
        float angle = Mathf.MoveTowardsAngle(projectile.rotation.eulerAngles.z, info.aimAngle, turnSpeed * deltaTime);
        projectile.rotation = Quaternion.Euler(0, 0, angle);
        projectile.direction = (Vector2)(Quaternion.Euler(0, 0, angle) * Vector3.up);

        if (laser.State == Projectile.Laser.EState.Charging)
        {
            if (held)
            {
                laser.chargingTimer += deltaTime;
                if (laser.chargingTimer >= laser.chargingDuration)
                {
                    SetLaserState(projectile, Projectile.Laser.EState.Firing);
                }
            }
            else if (laser.fullyChargingRequired)
            {
                // Let go too early: the shot is called off.
                Release(projectile);
            }
            else
            {
                // Let go early: fires with the charge it has.
                SetLaserState(projectile, Projectile.Laser.EState.Firing);
            }
            return;
        }

        laser.lifeTimer += deltaTime;
        if (laser.lifeTimer >= laser.lifeTime)
        {
            Release(projectile);
            return;
        }
        FireRay(projectile, info, deltaTime);
    }

    /// <summary>
    /// Damages (per second) everything the ray crosses, and with reflecting on, sends a weaker
    /// beam from the nearest enemy hit to the next nearest enemy.
    /// </summary>
    private static void FireRay(Projectile projectile, ShotInfo info, float deltaTime)
    {
        Projectile.Laser laser = projectile.laser;
        Vector2 start = projectile.position;
        Vector2 end = start + projectile.direction * laser.rayLength;
        List<EnemyAI> targets = GetTargets(info);

        if (laser.rayLengthOverrideType == Projectile.Laser.ERayLengthOverrideType.target2target)
        {
            // The ray reaches exactly to the nearest target in range, or there is no ray.
            EnemyAI nearest = NearestEnemy(targets, start, laser.rayLength, null);
            if (nearest == null)
            {
                UpdateBeam(laser.normalVisual, start, start, laser.rayWidth, null);
                return;
            }
            end = nearest.transform.position;
        }

        List<Vector3> hitPoints = new List<Vector3>();
        EnemyAI firstHit = null;
        float firstHitSqr = float.MaxValue;
        for (int i = 0; i < targets.Count; ++i)
        {
            if (!SegmentHits(start, end, targets[i].transform.position, laser.rayWidth * 0.5f + EnemyRadius(targets[i])))
            {
                projectile.colliders.Remove(targets[i].gameObject);
                continue;
            }
            HitEnemyByRay(projectile, targets[i], projectile.damage * deltaTime, info);
            hitPoints.Add(targets[i].transform.position);
            float sqr = ((Vector2)targets[i].transform.position - start).sqrMagnitude;
            if (sqr < firstHitSqr)
            {
                firstHitSqr = sqr;
                firstHit = targets[i];
            }
        }
        if (info.target == WeaponTarget.Player && PlayerShip.Exists && PlayerShip.playerCollider != null &&
            SegmentHits(start, end, PlayerShip.GetTransform().position, laser.rayWidth * 0.5f + PlayerShip.playerCollider.radius))
        {
            PlayerShip.DoDamage(-projectile.damage * deltaTime, DamageInfoFor(projectile, info));
        }
        UpdateBeam(laser.normalVisual, start, end, laser.rayWidth, hitPoints);

        Vector2 reflectEnd = start;
        if (laser.reflecting && firstHit != null)
        {
            EnemyAI reflected = NearestEnemy(targets, firstHit.transform.position, laser.rayLength, firstHit);
            if (reflected != null)
            {
                HitEnemyByRay(projectile, reflected, projectile.damage * laser.reflectedDamageMulti * deltaTime, info);
                reflectEnd = reflected.transform.position;
            }
        }
        if (laser.reflectBeam != null)
        {
            Vector2 reflectStart = reflectEnd == start ? start : (Vector2)firstHit.transform.position;
            UpdateBeam(laser.reflectBeam, reflectStart, reflectEnd, laser.reflectiveRayWidth, null);
        }
    }

    /// <summary>
    /// Laser damage arrives every frame; the one-off effects (combo, stun, sound) only when the
    /// ray first touches the enemy.
    /// </summary>
    private static void HitEnemyByRay(Projectile projectile, EnemyAI enemy, float damage, ShotInfo info)
    {
        bool firstTouch = !projectile.colliders.Contains(enemy.gameObject);
        if (firstTouch)
        {
            projectile.colliders.Add(enemy.gameObject);
            HitEnemy(projectile, enemy, damage, info);
        }
        else
        {
            enemy.DoDamage(-EnemyDamage(projectile, enemy, damage, info), DamageInfoFor(projectile, info));
        }
    }

    private static void SetLaserState(Projectile projectile, Projectile.Laser.EState state)
    {
        Projectile.Laser laser = projectile.laser;
        laser.State = state;
        if (laser.chargingVisual != null)
        {
            laser.chargingVisual.SetActive(state == Projectile.Laser.EState.Charging);
        }
        if (laser.normalVisual != null)
        {
            laser.normalVisual.SetActive(state == Projectile.Laser.EState.Firing);
        }
        if (laser.reflectBeam != null)
        {
            laser.reflectBeam.SetActive(state == Projectile.Laser.EState.Firing && laser.reflecting);
        }

        if (state == Projectile.Laser.EState.Charging)
        {
            SoundManager.PlayAudioSet(laser.chargingSoundEffect, SoundManager.EImportantLevel.Low);
        }
        else
        {
            SoundManager.PlayAudioSet(laser.firingSoundEffect, SoundManager.EImportantLevel.Medium);
            if (laser.rayLengthOverrideType == Projectile.Laser.ERayLengthOverrideType.target2target &&
                NearestEnemy(GetTargets(m_shotInfos[projectile]), projectile.position, laser.rayLength, null) == null)
            {
                SoundManager.PlayAudioSet(laser.target2target_noTargetSound, SoundManager.EImportantLevel.Low);
            }
        }
    }

    /// <summary>
    /// Draws a beam from start to end: through the LaserBeam's line when the visual has one (its
    /// particles marking the hits), otherwise by stretching the visual along its up axis.
    /// </summary>
    private static void UpdateBeam(GameObject visual, Vector2 start, Vector2 end, float width, List<Vector3> hitPoints)
    {
        if (visual == null)
        {
            return;
        }
        LaserBeam beam = visual.GetComponent<LaserBeam>();
        if (beam != null && beam.lineRenderer != null)
        {
            beam.lineRenderer.SetVertexCount(2);
            beam.lineRenderer.SetPosition(0, start);
            beam.lineRenderer.SetPosition(1, end);
            beam.lineRenderer.SetWidth(width, width);
            for (int i = 0; i < beam.particles.Length; ++i)
            {
                bool used = hitPoints != null && i < hitPoints.Count;
                beam.particles[i].gameObject.SetActive(used);
                if (used)
                {
                    beam.particles[i].transform.position = hitPoints[i];
                }
            }
        }
        else
        {
            visual.transform.localScale = new Vector3(width, (end - start).magnitude, 1f);
        }
    }

    /// <summary>
    /// The alive laser of this prefab that the firer is holding, or null.
    /// </summary>
    private static Projectile FindLaser(string projectileName, Transform firerTransform)
    {
        List<Projectile> pool;
        if (m_bullets.TryGetValue(projectileName, out pool))
        {
            for (int i = 0; i < pool.Count; ++i)
            {
                if (pool[i].alive && pool[i].firerTransform == firerTransform)
                {
                    return pool[i];
                }
            }
        }
        return null;
    }
    #endregion

    #region Hits
    /// <summary>
    /// A hit's damage and effects on an enemy.
    /// </summary>
    private static void HitEnemy(Projectile projectile, EnemyAI enemy, float damage, ShotInfo info)
    {
        Vector2 pushDirection = projectile.direction;
        enemy.DoDamage(-EnemyDamage(projectile, enemy, damage, info), DamageInfoFor(projectile, info));
        if (info.shooter == null)
        {
            ++ComboManager.Combo;
        }

        if (projectile.projectileType == Projectile.ProjectileType.Bullet)
        {
            Projectile.Bullet bullet = projectile.bullet;
            if (bullet.stunTime > 0f)
            {
                enemy.Stun(bullet.stunTime, bullet.resultParticle);
                PlayResultParticle(projectile, enemy);
            }
            if (bullet.turncoatTime > 0f)
            {
                enemy.turncoat(bullet.turncoatTime, bullet.resultParticle);
                PlayResultParticle(projectile, enemy);
            }
            if (bullet.burnTime > 0f && info.shooter == null)
            {
                AddBurn(enemy, damage * bullet.burnMultiplier, bullet.burnTime, projectile.weaponID);
            }
            if (bullet.radialDamage != null)
            {
                Spawn(bullet.radialDamage.gameObject, enemy.transform.position, projectile.weaponID);
            }
        }

        if (enemy.m_rigidBody != null && enemy.type != EnemyAI.EnemyType.Boss && enemy.type != EnemyAI.EnemyType.PlanetShield)
        {
            // Scaled by mass, so every enemy gets the same push.
            enemy.transform.position += (Vector3)(pushDirection * projectile.knockbackDistance);
            enemy.m_rigidBody.AddForce(pushDirection * projectile.knockbackForce * enemy.m_rigidBody.mass, ForceMode2D.Impulse);
        }

        PlayHitEffects(projectile, enemy.transform.position);
    }

    /// <summary>
    /// Player shots are scaled by the enemy's weakness and the combo; enemy shots are not.
    /// </summary>
    private static float EnemyDamage(Projectile projectile, EnemyAI enemy, float damage, ShotInfo info)
    {
        if (info.shooter != null)
        {
            return damage;
        }
        return GetDamageBasedOnWeaponSensitivity(damage, projectile.weaponID, enemy.EnemyID) * (1f + ComboManager.Combo * ComboManager.ComboMultiplier);
    }

    /// <summary>
    /// Shots of an enemy (turncoats included) count as enemy bullets; all others as the player's.
    /// </summary>
    private static Health.DamageInfo DamageInfoFor(Projectile projectile, ShotInfo info)
    {
        Health.DamageInfo damageInfo = new Health.DamageInfo();
        damageInfo.weaponID = projectile.weaponID;
        damageInfo.enemyAI = info.shooter;
        damageInfo.damageSource = info.shooter == null ? Health.EDamageSource.PlayerBullet : Health.EDamageSource.EnemyBullet;
        return damageInfo;
    }

    private static void PlayHitEffects(Projectile projectile, Vector3 position)
    {
        if (!string.IsNullOrEmpty(projectile.particlesOnHit))
        {
            ParticleManager.PlayParticle(projectile.particlesOnHit, position, -projectile.direction);
        }
        if (projectile.spawnOnHit != null)
        {
            Spawn(projectile.spawnOnHit, position, projectile.weaponID);
        }
        SoundManager.PlayAudioSet(projectile.soundOnHit, SoundManager.EImportantLevel.Medium);
    }

    /// <summary>
    /// The stun or turncoat particle, on the enemy's centre or where the shot struck; EnemyAI
    /// releases it by name when the effect wears off.
    /// </summary>
    private static void PlayResultParticle(Projectile projectile, EnemyAI enemy)
    {
        if (string.IsNullOrEmpty(projectile.bullet.resultParticle))
        {
            return;
        }
        Vector3 localPos = projectile.bullet.resultParticlePlayOnCenter ? Vector3.zero : enemy.transform.InverseTransformPoint(projectile.position);
        if (ParticleManager.PlayParticleOnObject(projectile.bullet.resultParticle, enemy.gameObject, enemy.transform.up, localPos) == null)
        {
            ParticleManager.PlayParticleOnObjectAsync(projectile.bullet.resultParticle, enemy.gameObject, enemy.transform.up, localPos, null);
        }
    }

    /// <summary>
    /// A pooled object (explosion, splash damage) at the position, told the weapon it came from.
    /// </summary>
    private static void Spawn(GameObject prefab, Vector3 position, int weaponID)
    {
        PooledObject instance = ObjectPoolManager.GetObjectInstance(prefab.name, null, position, Quaternion.identity, prefab.transform.localScale);
        if (instance != null)
        {
            LinkSplashDamage(instance, weaponID);
        }
        else
        {
            ObjectPoolManager.GenerateObjectInstanceAsync(prefab.name, null, position, Quaternion.identity, prefab.transform.localScale,
                (PooledObject callbackObj) =>
                {
                    if (callbackObj != null)
                    {
                        LinkSplashDamage(callbackObj, weaponID);
                    }
                });
        }
    }

    private static void LinkSplashDamage(PooledObject instance, int weaponID)
    {
        SplashDamage splashDamage = instance.GetComponent<SplashDamage>();
        if (splashDamage != null)
        {
            splashDamage.SetWeaponID(weaponID);
        }
    }

    private static void AddBurn(EnemyAI enemy, float damagePerSecond, float duration, int weaponID)
    {
        for (int i = 0; i < m_burns.Count; ++i)
        {
            if (m_burns[i].enemy == enemy)
            {
                // A new burn on a burning enemy restarts it at the stronger rate.
                m_burns[i].damagePerSecond = Mathf.Max(m_burns[i].damagePerSecond, damagePerSecond);
                m_burns[i].timeLeft = duration;
                m_burns[i].weaponID = weaponID;
                return;
            }
        }
        Burn burn = new Burn();
        burn.enemy = enemy;
        burn.damagePerSecond = damagePerSecond;
        burn.timeLeft = duration;
        burn.weaponID = weaponID;
        m_burns.Add(burn);
    }

    private static void UpdateBurns()
    {
        for (int i = m_burns.Count - 1; i >= 0; --i)
        {
            Burn burn = m_burns[i];
            burn.timeLeft -= Time.deltaTime;
            if (burn.timeLeft <= 0f || !burn.enemy.gameObject.activeInHierarchy)
            {
                m_burns.RemoveAt(i);
                continue;
            }
            Health.DamageInfo damageInfo = new Health.DamageInfo();
            damageInfo.damageSource = Health.EDamageSource.PlayerBullet;
            damageInfo.weaponID = burn.weaponID;
            burn.enemy.DoDamage(-GetDamageBasedOnWeaponSensitivity(burn.damagePerSecond * Time.deltaTime, burn.weaponID, burn.enemy.EnemyID), damageInfo);
        }
    }
    #endregion

    #region Helpers
    private static void Release(Projectile projectile)
    {
        projectile.alive = false;
        projectile.colliders.Clear();
        projectile.heatSeekingTarget = null;
        m_shotInfos.Remove(projectile);
        projectile.gameObject.SetActive(false);
    }

    /// <summary>
    /// Registered, active enemies a projectile may hit: for player shots the enemies fighting the
    /// player, for enemy shots the turncoats, never the shooter itself or its own parts.
    /// </summary>
    private static List<EnemyAI> GetTargets(ShotInfo info)
    {
        List<EnemyAI> targets = new List<EnemyAI>();
        for (int i = 0; i < m_registeredEnemies.Count; ++i)
        {
            EnemyAI enemy = m_registeredEnemies[i];
            if (!enemy.gameObject.activeInHierarchy || IsRelated(enemy, info.shooter))
            {
                continue;
            }
            if (IsHostileToPlayer(enemy) == (info.target == WeaponTarget.Enemies))
            {
                targets.Add(enemy);
            }
        }
        return targets;
    }

    /// <summary>
    /// The nearest enemy of the list within range of the position, other than the one left out.
    /// </summary>
    private static EnemyAI NearestEnemy(List<EnemyAI> enemies, Vector2 position, float range, EnemyAI leftOut)
    {
        EnemyAI nearest = null;
        float nearestSqr = range * range;
        for (int i = 0; i < enemies.Count; ++i)
        {
            float sqr = ((Vector2)enemies[i].transform.position - position).sqrMagnitude;
            if (enemies[i] != leftOut && sqr <= nearestSqr)
            {
                nearestSqr = sqr;
                nearest = enemies[i];
            }
        }
        return nearest;
    }

    /// <summary>
    /// The nearest target within seekDetectRange and within seekDetectAngle of the heading.
    /// </summary>
    private static EnemyAI FindSeekTarget(Projectile projectile, Vector2 position, Vector2 heading, ShotInfo info)
    {
        List<EnemyAI> targets = GetTargets(info);
        for (int i = targets.Count - 1; i >= 0; --i)
        {
            if (Vector2.Angle(heading, (Vector2)targets[i].transform.position - position) > projectile.seekDetectAngle)
            {
                targets.RemoveAt(i);
            }
        }
        return NearestEnemy(targets, position, projectile.seekDetectRange, null);
    }

    private static bool IsHostileToPlayer(EnemyAI enemy)
    {
        return enemy.target == WeaponTarget.Player;
    }

    private static bool IsRelated(EnemyAI enemy, EnemyAI other)
    {
        return other != null && (enemy == other || enemy == other.ParentEnemy || enemy.ParentEnemy == other);
    }

    /// <summary>
    /// Whether a circle of the radius around the centre touches the segment from start to end.
    /// </summary>
    private static bool SegmentHits(Vector2 start, Vector2 end, Vector2 centre, float radius)
    {
        Vector2 segment = end - start;
        float t = segment.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(centre - start, segment) / segment.sqrMagnitude) : 0f;
        return (start + segment * t - centre).sqrMagnitude <= radius * radius;
    }

    private static float EnemyRadius(EnemyAI enemy)
    {
        float scale = enemy.transform.lossyScale.x;
        if (enemy.circleCollider != null)
        {
            return enemy.circleCollider.radius * scale;
        }
        return Mathf.Max(enemy.boxCollider.size.x, enemy.boxCollider.size.y) * 0.5f * scale;
    }

    private static float ProjectileRadius(Projectile projectile)
    {
        CircleCollider2D circle = projectile.GetComponent<CircleCollider2D>();
        return circle != null ? circle.radius * projectile.transform.lossyScale.x : 0f;
    }
    #endregion
}
