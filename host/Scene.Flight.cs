// The flight and combat part of the scene (jobs 11-14 and 16): the ship's tuning, upgrades, looks
// and effects, the camera, the projectiles and the weapon mixer page, a target enemy.
using EnemyCommon;
using UnityEngine;

namespace Host
{
    public static partial class Scene
    {
        static partial void WireFlight(GameObject game, GameObject ui)
        {
            GameObject ship = game.GetComponentInChildren<PlayerShip>(true).gameObject;
            PlayerShipMovement movement = ship.GetComponent<PlayerShipMovement>();
            movement.ship = Movement(10f, 20f, 25f, 40f, 6f);
            movement.escapePod = Movement(6f, 15f, 10f, 25f, 10f);
            BuildShipSettings(game.GetComponentInChildren<ShipUpgrades>(true));

            ParticleManager particles = (ParticleManager)Get(Get(game.GetComponent<GameController>(), "m_initList"), "particleManagerPrefab");
            PlayerShip player = ship.GetComponent<PlayerShip>();
            Set(player, "m_playerEscapePodParticle", Particle(particles, "EscapePod"));
            Set(player, "m_managerEjectParticle", Particle(particles, "ManagerEject"));
            Set(player, "m_explosiveBoostParticle", Particle(particles, "ExplosiveBoost"));
            Set(player, "m_playerDeathParticle", Particle(particles, "PlayerDeath"));
            Set(player, "m_shieldHitEffectDuration", 0.3f);
            // The player's bar is always shown.
            Set(ship.GetComponent<Health>(), "m_type", Health.EHealthbarType.AlwaysOn);
            BuildThrusters((GameObject)Get(player, "m_playerVisualPrefab"));

            PlayerCamera camera = game.GetComponentInChildren<PlayerCamera>(true);
            Set(camera, "m_normalCamera", CameraSettings(2f, 4f));
            Set(camera, "m_boostCamera", CameraSettings(3f, 6f));

            // Prices of the first level of each slot type; every level doubles them.
            WeaponInfo.WeaponSlotPrice price = new WeaponInfo.WeaponSlotPrice
            {
                basicPrice_bullet = 10f, multiplier_bullet = 2f, basicPrice_laser = 20f, multiplier_laser = 2f,
                basicPrice_missile = 20f, multiplier_missile = 2f,
            };
            WeaponInfo info = ship.GetComponent<WeaponInfo>();
            Set(info, "m_slot1", price);
            Set(info, "m_slot2", price);
            Set(info, "m_slot3", price);

            // The target assist pop-up and its label show only when Q toggles the assist.
            GameObject assist = Child(ui, "targetAssistRoot");
            assist.SetActive(false);
            Set(ui.GetComponent<GenericUIManager>(), "m_targetAssistRoot", assist);
            Set(ui.GetComponent<GenericUIManager>(), "m_targetAssisLabel", Add<UILabel>(Child(assist, "targetAssisLabel")));

            GameObject splash = BuildProjectiles(particles);
            // The favourites wheel the d-pad shows (unless the menus' part gave it already).
            if (Get(ui.GetComponent<GenericUIManager>(), "m_favouriteSlots") == null)
            {
                Set(ui.GetComponent<GenericUIManager>(), "m_favouriteSlots", new GenericUIManager.FavouriteSlot[4]);
            }
            GameObject mothership = (GameObject)Get(ui.GetComponent<GenericUIManager>(), "mothershipUIPrefab");
            BuildWeaponMixer(mothership.GetComponentInChildren<WeaponUIManager>(true), mothership.GetComponent<MultiUI>(), particles);

            PooledObject target = TargetEnemy(particles);
            GameplayParts.Add(root =>
            {
                ObjectPoolManager pools = root.GetComponentInChildren<ObjectPoolManager>(true);
                Pool(pools.gameObject, splash.GetComponent<PooledObject>(), 5);
                Pool(pools.solarSystemEnemiesRoot[0], target, 1);
                TargetSpawner spawner = Add<TargetSpawner>(Child(root, "TargetSpawner"));
                spawner.m_toSpawn = target;
                spawner.startDelay = 1f;
            });
        }

        static PlayerShipMovement.ShipMovementSettings Movement(float maxSpeed, float acceleration, float boostMaxSpeed, float boostAccel, float deceleration)
        {
            PlayerShipMovement.ShipMovementSettings settings = new PlayerShipMovement.ShipMovementSettings();
            settings.maxSpeed = maxSpeed;
            settings.acceleration = acceleration;
            settings.turnResponsiveness = 0.9f;
            settings.boostMaxSpeed = boostMaxSpeed;
            settings.boostAccel = boostAccel;
            settings.boostAngleDeg = 45f;
            settings.overSpeedDeceleration = deceleration;
            settings.speedLowerBounds = 0.1f;
            return settings;
        }

        /// <summary>The ship's starting health, shield, costs and timings, and the upgrades the flight gates on.</summary>
        static void BuildShipSettings(ShipUpgrades upgrades)
        {
            ShipUpgrades.shipSettings settings = new ShipUpgrades.shipSettings();
            Set(settings, "m_shipHealth", 100f);
            Set(settings, "m_shipEnergy", 50f);
            Set(settings, "m_shieldRegeneratePercentage", 0.1f);
            settings.podHealth = 20f;
            settings.healthRegenerateSpeed = 1f;
            settings.boostEnergyCost = 10f;
            settings.slowdownEnergyCost = 10f;
            settings.outCombatTime = 3f;
            settings.explosiveBoostRadius = 8f;
            settings.explosiveCooldown = 2f;
            settings.escapeInvincibleDuration = 2f;
            settings.deathSlowDownDuration = 1f;
            settings.shipDeceleration = 10f;
            settings.podDeceleration = 10f;
            Set(upgrades, "m_initSettings", settings);
            // Sold in the mothership after its own upgrades; the assist's effect is its reach in degrees.
            Set(upgrades, "m_upgradeInfos", new[]
            {
                Upgrade(ShipUpgrades.EUpgradeFunction.Once_slowDown, "_UPGRADE_SLOWDOWN", 0f, 15f, ShipUpgrades.EUpgradeType.Once, 0),
                Upgrade(ShipUpgrades.EUpgradeFunction.Once_explosionOnBoost, "_UPGRADE_EXPLOSIVE_BOOST", 0f, 15f, ShipUpgrades.EUpgradeType.Once, 0),
                Upgrade(ShipUpgrades.EUpgradeFunction.Limited_TargetingAssist, "_UPGRADE_TARGET_ASSIST", 30f, 15f, ShipUpgrades.EUpgradeType.LimitedTimes, 1),
                // Half the kills leave a drone that joins the ship.
                Upgrade(ShipUpgrades.EUpgradeFunction.Once_droneOnEnemyDeath, "_UPGRADE_DRONE", 0.5f, 100f, ShipUpgrades.EUpgradeType.Once, 0),
            });
        }

        static PlayerCamera.CameraSettings CameraSettings(float centerRadius, float lead)
        {
            PlayerCamera.CameraSettings settings = new PlayerCamera.CameraSettings();
            settings.m_centerRadius = centerRadius;
            settings.m_LerpingSpeed_centerlize = 5f;
            settings.m_shootLeadDistance = lead;
            settings.m_faceLeadDistance = lead;
            return settings;
        }

        /// <summary>Each look's thrusters: boost flame, the four side jets and the trail.</summary>
        static void BuildThrusters(GameObject visual)
        {
            foreach (PlayerShipVisual.VisualInfo look in (PlayerShipVisual.VisualInfo[])Get(visual.GetComponent<PlayerShipVisual>(), "m_shipVisuals"))
            {
                object thrusters = Get(look.shipFX, "m_thrusters");
                foreach (string group in new[] { "boosting", "leftFront", "leftRear", "rightFront", "rightRear", "trailRenderer" })
                {
                    GameObject jet = Child(look.root, char.ToUpper(group[0]) + group.Substring(1));
                    jet.SetActive(false);
                    Set(thrusters, group, new[] { jet });
                    if (group == "trailRenderer")
                    {
                        // The trail starts afresh each time it shows.
                        Add<TrailRenderer>(jet);
                        Add<TrailRendererReset>(jet);
                    }
                }
            }
        }

        /// <summary>
        /// The projectiles WeaponDataFile names: a plain bullet, a charged laser that reaches the
        /// nearest enemy, a gravity laser that pulls enemies in, a homing missile that stuns and
        /// explodes. Returns the explosion prefab (pooled).
        /// </summary>
        static GameObject BuildProjectiles(ParticleManager particles)
        {
            PooledObject explosion = Prefab<PooledObject>("MissileExplosion");
            SplashDamage splash = Add<SplashDamage>(explosion.gameObject);
            splash.endRadius = 3f;
            splash.lifetime = 0.5f;
            splash.damage = 2f;
            splash.force = 5f;
            splash.pooledObject = explosion;
            SceneFiller.Fill(explosion.gameObject);
            splash.spawnOnHit = null;

            Projectile bullet = MakeProjectile("Bullet", Projectile.ProjectileType.Bullet, 1f);
            bullet.bullet.speed = 30f;
            bullet.bullet.shotsPerSec = 5f;

            Projectile missile = MakeProjectile("Missile", Projectile.ProjectileType.Bullet, 3f);
            missile.bullet.speed = 12f;
            missile.bullet.lifetime = 3f;
            missile.bullet.shotsPerSec = 2f;
            missile.bullet.stunTime = 1f;
            missile.bullet.radialDamage = splash;
            missile.targetingType = Projectile.TargetingType.HeatSeeking;
            missile.seekDetectAngle = 180f;
            missile.knockbackForce = 2f;

            foreach (string name in new[] { "Laser", "GravityLaser" })
            {
                Projectile laser = MakeProjectile(name, Projectile.ProjectileType.Laser, 4f);
                laser.laser.chargingDuration = 0.5f;
                laser.laser.lifeTime = 2f;
                laser.laser.cooldownTime = 0.5f;
                laser.laser.rayLength = 12f;
                laser.laser.rayWidth = 0.5f;
                laser.laser.rayLengthOverrideType = Projectile.Laser.ERayLengthOverrideType.target2target;
                if (name == "GravityLaser")
                {
                    // The pull reaches along the laser's up axis.
                    GameObject pull = Child(laser.gameObject, "Pull");
                    pull.transform.localPosition = new Vector3(0f, 6f, 0f);
                    Add<BoxCollider2D>(pull).size = new Vector2(2f, 12f);
                    pull.GetComponent<BoxCollider2D>().isTrigger = true;
                    Add<GravityLaser>(pull);
                    laser.laser.rayLengthOverrideType = Projectile.Laser.ERayLengthOverrideType.scaleByCode;
                }
            }
            return explosion.gameObject;
        }

        static Projectile MakeProjectile(string name, Projectile.ProjectileType type, float damage)
        {
            Projectile projectile = Prefab<Projectile>(name);
            projectile.projectileType = type;
            projectile.damage = damage;
            projectile.bullet.radialDamage = null;
            projectile.bullet.spawnOnTimeout = null;
            projectile.spawnOnHit = null;
            Resources.Register("Bullets/" + name, projectile.gameObject);
            return projectile;
        }

        /// <summary>The weapon mixer page: three slots with their buy buttons, four favourites, the preview ship.</summary>
        static void BuildWeaponMixer(WeaponUIManager mixer, MultiUI mothership, ParticleManager particles)
        {
            // A page saved hidden (it wakes when the loading pass shows each page once, after the advisor
            // its OnDisable asks for exists), listening at the mothership menu's priority (P04, set by the planets part).
            mixer.gameObject.SetActive(false);
            Set(mixer, "m_input", Add<NBInput>(mixer.gameObject));
            mixer.GetComponent<NBInput>().inputPriority = NBInputManager.EInputPriority.P04_MenuLow;
            WeaponEquipSlot[] slots = new WeaponEquipSlot[Weapon.SLOT_COUNT];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = Add<WeaponEquipSlot>(Child(mixer.gameObject, "Slot" + (i + 1)));
                UIWidget[] icons = new UIWidget[(int)WeaponType.Count];
                for (int t = 0; t < icons.Length; t++)
                {
                    icons[t] = Add<UISprite>(Child(slots[i].gameObject, ((WeaponType)t) + "Icon"));
                }
                Set(slots[i], "m_weaponIcons", icons);
                Set(slots[i], "m_weaponColors", new[] { Color.gray, Color.yellow, Color.cyan, Color.red });
                Set(slots[i], "m_tubeConnectSpeed", 0.1f);
                // The buy/upgrade button.
                GameObject button = Child(slots[i].gameObject, "Upgrade");
                Add<NB_UIButton>(button).onClick.Add(new EventDelegate(slots[i], "UpgradeWeapon"));
                Set(slots[i], "m_upgradePanel", button);
            }
            Set(mixer, "m_weaponEquipSlot", slots);
            Set(mixer, "m_favouriteUIs", new WeaponUIManager.FavouriteUI[(int)WeaponType.Count]);
            GameObject preview = Child(mixer.gameObject, "PreviewShip");
            Add<Rigidbody2D>(preview);
            Set(mixer, "m_previewWeaponFirer", Add<WeaponFirer>(preview));
            mixer.upgradeParticle = Particle(particles, "WeaponUpgrade");
            SceneFiller.Fill(mixer.gameObject);
        }

        /// <summary>
        /// A target drone that stays where it appears (near the ship) and hurts what rams it; its
        /// body's drag brakes it after a hit, as its Stay behaviour never does.
        /// </summary>
        static PooledObject TargetEnemy(ParticleManager particles)
        {
            PooledObject enemy = Prefab<PooledObject>("Target");
            GameObject go = enemy.gameObject;
            go.tag = "Enemy";
            go.layer = LayerMask.NameToLayer("Enemy");
            Add<Rigidbody2D>(go).drag = 1f;
            Add<CircleCollider2D>(go).radius = 0.5f;
            Add<Health>(go);
            EnemyAI ai = Add<EnemyAI>(go);
            EnemyAttackBehaviour attack = ScriptableObject.CreateInstance<EnemyAttackBehaviour>();
            attack.attackRange = 0f;
            attack.moveMode = AttackMoveMode.Stay;
            EnemySeekBehaviour seek = ScriptableObject.CreateInstance<EnemySeekBehaviour>();
            seek.seekMode = SeekMode.Stay;
            ai.attackBehaviours = new[] { new EnemyAI.AttackBehaviours { attackBehaviour = attack, movementBehaviour = new EnemyMovementBehaviour() } };
            ai.seekBehaviour = new EnemyAI.SeekBehaviours { seekBehaviour = seek, movementBehaviour = new EnemyMovementBehaviour() };
            Set(ai, "maxHealth", 30f);
            Set(ai, "m_mainBody", Child(go, "Body"));
            Set(ai, "m_appearEffectPrefab", Particle(particles, "EnemyAppear"));
            Set(ai, "m_disppearEffectPrefab", Particle(particles, "EnemyDisappear"));
            SceneFiller.Fill(go);
            return enemy;
        }
    }

    /// <summary>
    /// The scene's spawner of the target drone: 6 units below the ship and a little to its right,
    /// again whenever none is out (docking and death clear the enemies around).
    /// </summary>
    public class TargetSpawner : Spawner
    {
        public PooledObject m_toSpawn;

        protected override void spawn()
        {
            spawn(m_toSpawn);
            base.spawn();
        }

        protected override bool shouldSpawn()
        {
            return m_spawnedList.Count == 0;
        }

        protected override Vector3 getLocalSpawnPosition()
        {
            return PlayerShip.GetTransform().position - transform.position + new Vector3(1.2f, -6f, 0f);
        }
    }
}
