// The enemies' part of the scene (jobs 15, 17-21): the enemies the pools hold and their behaviour
// assets and guns, the spawners that bring them (around the player, an asteroid field, scout
// battles, the boss), the snake boss, loot, drones, health bars and floaters, the reward screen and the
// enemy gallery page.
using System.Collections.Generic;
using EnemyCommon;
using UnityEngine;

namespace Host
{
    public static partial class Scene
    {
        /// <summary>
        /// WireEnemies sets the enemy layer mask, the HP floater, the reward screen, the gallery,
        /// and the salvage and drone prefabs now. Pool and spawner work goes to a GameplayParts
        /// callback that works under the root it receives.
        /// </summary>
        static partial void WireEnemies(GameObject game, GameObject ui)
        {
            // The mask holds the single bit of the "Enemy" layer, e.g. layer 8 gives 1 << 8 = 256.
            Set(game.GetComponentInChildren<LayerMasks>(true), "m_enemyMask", (LayerMask)(1 << LayerMask.NameToLayer("Enemy")));
            HealthUIManager health = ui.GetComponentInChildren<HealthUIManager>(true);
            Set(health, "m_hpFloaterPrefab", FloaterPrefab());
            BuildRewardScreen(ui.GetComponentInChildren<RewardScreenUIManager>(true));
            BuildGallery((GameObject)Get(ui.GetComponent<GenericUIManager>(), "pauseMenuPrefab"));

            // Salvage gets its component before Fill, so Fill sees it.
            GameObject salvage = Prefab<PooledObject>("Salvage").gameObject;
            salvage.AddComponent<Salvage>();
            SceneFiller.Fill(salvage);
            SalvageManager salvageManager = game.GetComponentInChildren<SalvageManager>(true);
            Set(salvageManager, "m_salvagePrefab", salvage);
            GameObject attractor = Child(salvageManager.gameObject, "SalvageAttractor");
            Set(salvageManager, "m_salvageAttractor", Add<SalvageAttractor>(attractor));
            // The attractor's CircleCollider2D is read after Add<SalvageAttractor>, and its radius
            // is set to 8.
            attractor.GetComponent<CircleCollider2D>().radius = 8f;
            // One drone prefab serves both the DroneController and the pool below.
            PooledObject drone = DronePrefab();
            Set(game.GetComponentInChildren<DroneController>(true), "m_playerPerkDronePrefab", drone.gameObject);

            GameplayParts.Add(root =>
            {
                ObjectPoolManager pools = root.GetComponentInChildren<ObjectPoolManager>(true);
                // Pool sizes: 80 salvage, 4 drones and 20 enemy bullets.
                Pool(pools.gameObject, salvage.GetComponent<PooledObject>(), 80);
                Pool(pools.gameObject, drone, 4);
                Set(root.GetComponentInChildren<NB_UbhBulletController>(true), "m_gamePlayBulletPool",
                    new[] { new NB_UbhBulletController.bulletPoolInfo { bulletPrefab = EnemyBullet, initialSize = 20 } });
                // WireEnemyPools runs for every root before any spawner is wired. It passes the
                // snake prefabs to Pool, and the spawners then find BossSnake by name among the
                // ObjectPools under the root.
                foreach (GameObject enemies in pools.solarSystemEnemiesRoot)
                {
                    WireEnemyPools(enemies);
                }
                foreach (SolarSystemGenerator system in root.GetComponentsInChildren<SolarSystemGenerator>(true))
                {
                    // Every solar system's spawners use the prefabs of the first root,
                    // solarSystemEnemiesRoot[0], whichever system they belong to.
                    WireSystemSpawners(system, pools.solarSystemEnemiesRoot[0]);
                }
                ScoutSpawnerController scouts = root.GetComponentInChildren<ScoutSpawnerController>(true);
                foreach (ScoutSpawnerController.solarSystemScoutEvent scoutEvent in (ScoutSpawnerController.solarSystemScoutEvent[])Get(scouts, "m_solarSystemEventSpawnerPrefabs"))
                {
                    foreach (EventSpawner battle in scoutEvent.eventSpawners)
                    {
                        // Each scout battle locks the screen, drops 300 and runs one wave of
                        // screen-space fighters; each battle gets its own new spawner prefab from
                        // ScreenSpaceWave.
                        Set(battle, "m_lockScreen", true);
                        Set(battle, "m_moolahDrop", 300f);
                        Set(battle, "m_events", new[] { Wave(1f, ScreenSpaceWave(PoolPrefab(pools.solarSystemEnemiesRoot[0], "Fighter"))) });
                    }
                }
            });
        }

        #region Enemies
        /// <summary>The bullet the enemies' guns fire: a UbhBullet with its NBUbhBullet.</summary>
        static GameObject s_enemyBullet;
        static GameObject EnemyBullet
        {
            get
            {
                // The bullet is built on first use and reused, so enemy guns and the drone's gun
                // share one prefab; Unity's null check also rebuilds it if the object has been
                // destroyed.
                if (s_enemyBullet == null)
                {
                    NBUbhBullet bullet = Prefab<UbhBullet>("EnemyBullet").gameObject.AddComponent<NBUbhBullet>();
                    // Each bullet deals 2 damage, has bulletCircleColliderRaiuds, spelled as the
                    // field is, set to 0.3, and has no death particle.
                    Set(bullet, "m_initialDamage", 2f);
                    bullet.bulletCircleColliderRaiuds = 0.3f;
                    Set(bullet.GetComponent<UbhBullet>(), "m_deathParticle", null);
                    s_enemyBullet = bullet.gameObject;
                }
                return s_enemyBullet;
            }
        }

        static PooledObject PoolPrefab(GameObject enemies, string name)
        {
            // Searches inactive children too and returns the prefab of the first pool whose
            // prefab's name matches, or null if none does.
            foreach (ObjectPool pool in enemies.GetComponentsInChildren<ObjectPool>(true))
            {
                if (pool.Prefab.name == name)
                {
                    return pool.Prefab;
                }
            }
            return null;
        }

        /// <summary>The enemies of a solar system: what they are, how they fight, and the snake boss.</summary>
        static void WireEnemyPools(GameObject enemies)
        {
            // One seek behaviour asset is shared by the fighter, the scout and, through
            // fighter.seekBehaviour, the boss.
            EnemySeekBehaviour chase = ScriptableObject.CreateInstance<EnemySeekBehaviour>();
            EnemyAI fighter = PoolPrefab(enemies, "Fighter").GetComponent<EnemyAI>();
            // Fighter: ID 0, 10 health, 100 experience.
            Enemy(fighter, 0, EnemyAI.EnemyType.Normal, 10f, 100f);
            // Each kill drops one executive item (food, drink or entertainment) once executives work aboard.
            Set(fighter, "foodDropPossibility", 0.4f);
            // The three chances sum to 1.0 (0.4 + 0.3 + 0.3).
            Set(fighter, "drinkDropPossibility", 0.3f);
            Set(fighter, "entertainmentDropPossibility", 0.3f);
            fighter.seekBehaviour = new EnemyAI.SeekBehaviours { seekBehaviour = chase, movementBehaviour = new EnemyMovementBehaviour { speed = 6f } };
            // Holds off firing, then rams the player.
            fighter.attackBehaviours = new[] { Attack(AttackMoveMode.KeepDistance, AttackMode.FireBulletsBasedOnGunRotation, 12f, 5f), Attack(AttackMoveMode.Kamikaze, AttackMode.None, 12f, 0f) };
            // Only the kamikaze entry's movement speeds up, from Attack's default 6 to 15. Each
            // Attack call makes its own movement behaviour, so the first entry keeps 6.
            fighter.attackBehaviours[1].movementBehaviour.speed = 15f;
            // Fires every 2 seconds.
            Gun(fighter.gameObject, 2f);

            EnemyAI asteroid = PoolPrefab(enemies, "Asteroid").GetComponent<EnemyAI>();
            // Asteroid: ID 5, an environment enemy with 6 health and 10 experience, culled at
            // RangedCullingManager.c_minDistForCull.
            Enemy(asteroid, 5, EnemyAI.EnemyType.Environment, 6f, 10f);
            Add<RangedCulling>(asteroid.gameObject).m_radius = RangedCullingManager.c_minDistForCull;

            EnemyAI scout = PoolPrefab(enemies, "Scout").GetComponent<EnemyAI>();
            // Scout: ID 6, 5 health and 30 experience. It moves at 3 and keeps 5 away within range
            // 20 without firing.
            Enemy(scout, 6, EnemyAI.EnemyType.Normal, 5f, 30f);
            scout.seekBehaviour = new EnemyAI.SeekBehaviours { seekBehaviour = chase, movementBehaviour = new EnemyMovementBehaviour { speed = 3f } };
            scout.attackBehaviours = new[] { Attack(AttackMoveMode.KeepDistance, AttackMode.None, 20f, 5f) };
            Add<EnemyScoutBase>(scout.gameObject);

            // The snake boss: a head that chases and fires, growing three body pieces and a tail.
            PooledObject head = EnemyPrefab("BossSnake");
            EnemyAI boss = head.GetComponent<EnemyAI>();
            // The boss head: ID 8, 40 health and 200 experience. It keeps 6 away within range 20
            // and fires every 1.5 seconds.
            Enemy(boss, 8, EnemyAI.EnemyType.Boss, 40f, 200f);
            boss.seekBehaviour = fighter.seekBehaviour;
            boss.attackBehaviours = new[] { Attack(AttackMoveMode.KeepDistance, AttackMode.FireBulletsBasedOnGunRotation, 20f, 6f) };
            Gun(boss.gameObject, 1.5f);
            BossSnake snake = Add<BossSnake>(head.gameObject);
            Set(snake, "headObject", head.gameObject);
            Set(snake, "bodyTransformRoot", Child(head.gameObject, "Body").transform);
            // A body piece comes every 0.3, and the boss splits into fighters.
            Set(snake, "bodySpawnFrequency", 0.3f);
            Set(snake, "NumOfTails", 3);
            Set(snake, "splitInto", new[] { PoolPrefab(enemies, "Fighter") });
            // "bodyObject" gets the SnakeBody prefab and "tailObject" the SnakeTail prefab. Each
            // is a boss-type ID 8 enemy with 10 health and no experience, pooled four apiece.
            foreach (string piece in new[] { "bodyObject", "tailObject" })
            {
                PooledObject part = EnemyPrefab(piece == "bodyObject" ? "SnakeBody" : "SnakeTail");
                Enemy(part.GetComponent<EnemyAI>(), 8, EnemyAI.EnemyType.Boss, 10f, 0f);
                Set(snake, piece, part.gameObject);
                Pool(enemies, part, 4);
            }
            // The head's pool holds one.
            Pool(enemies, head, 1);
        }

        static void Enemy(EnemyAI enemy, int id, EnemyAI.EnemyType type, float health, float exp)
        {
            // Every enemy built here gets the "Enemy" tag, no shield, no regeneration and no death
            // screen shake.
            enemy.gameObject.tag = "Enemy";
            enemy.EnemyID = id;
            enemy.type = type;
            Set(enemy, "maxHealth", health);
            Set(enemy, "maxShield", 0f);
            Set(enemy, "healthRegenerateSpeed", 0f);
            Set(enemy, "expAward", exp);
            Set(enemy, "deathScreenShakeDuration", 0f);
            // Plain enemies: no body to fade in and out.
            foreach (string look in new[] { "m_mainBody", "m_appearEffectPrefab", "m_disppearEffectPrefab" })
            {
                Set(enemy, look, null);
            }
        }

        static EnemyAI.AttackBehaviours Attack(AttackMoveMode move, AttackMode fire, float range, float distance)
        {
            // A new asset is made on each call, so editing one returned behaviour, as the
            // fighter's kamikaze speed is edited, leaves the others alone.
            EnemyAttackBehaviour attack = ScriptableObject.CreateInstance<EnemyAttackBehaviour>();
            attack.moveMode = move;
            attack.attackMode = fire;
            attack.attackRange = range;
            attack.keepDistance = distance;
            // Every behaviour gets a length of 3 and a collidedDamagePercentageToEnemy of 0.5.
            attack.behaviourLength = 3f;
            attack.collidedDamagePercentageToEnemy = 0.5f;
            return new EnemyAI.AttackBehaviours { attackBehaviour = attack, movementBehaviour = new EnemyMovementBehaviour { speed = 6f } };
        }

        /// <summary>A gun firing a 3-way spread at the player every interval seconds.</summary>
        static void Gun(GameObject enemy, float interval)
        {
            GameObject gun = Child(enemy, "Gun");
            // The controller on "Gun" sets the interval. The spread shot on its child "Shot" fires
            // 3 bullets in 3 ways at speed 12, released after 3 seconds.
            Add<UbhShotCtrl>(gun)._ShotInterval = interval;
            UbhSpreadNwayLockOnShot shot = Add<UbhSpreadNwayLockOnShot>(Child(gun, "Shot"));
            shot._BulletPrefab = EnemyBullet;
            shot._BulletNum = 3;
            shot._WayNum = 3;
            shot._BulletSpeed = 12f;
            shot._AutoReleaseTime = 3f;
        }
        #endregion

        #region Spawners
        static EventSpawner.SpawnEvent Wave(float yield, params GameObject[] spawners)
        {
            // The event waits between yield and twice yield, e.g. 3 gives 3 to 6. Every listed
            // spawner runs, and the event waits until all enemies are cleared.
            return new EventSpawner.SpawnEvent { yieldTimeMin = yield, yieldTimeMax = yield * 2f, m_randomSpawnerPrefabs = spawners, m_spawnAll = true, pauseUntilClearAllEnemies = true };
        }

        static T SpawnerPrefab<T>(string name, int waves, float cooldown) where T : Spawner
        {
            // Builds the spawner prefab from name and sets its wave count and cooldown.
            T spawner = Prefab<T>(name);
            spawner.m_numOfWaves = waves;
            spawner.cooldown = cooldown;
            return spawner;
        }

        /// <summary>Fighters flying a screen-space path across the locked screen, two waves.</summary>
        static GameObject ScreenSpaceWave(PooledObject fighter)
        {
            ScreenSpaceSpawner spawner = SpawnerPrefab<ScreenSpaceSpawner>("ScreenSpaceFighters", 2, 3f);
            ScreenSpacePattern pattern = new ScreenSpacePattern();
            pattern.screenSpacePathBehaviour = UITweener.Style.Once;
            // Three nodes: high right (0.9, 0.8), high left (0.1, 0.8), then lower middle (0.5,
            // 0.3). Each has speed 300 and 3 before the next node, and the path plays Once.
            pattern.screenNodes = new[]
            {
                new ScreenSpacePattern.ScreenNode { screenPos = new Vector2(0.9f, 0.8f), speed = 300f, timeToNextNode = 3f },
                new ScreenSpacePattern.ScreenNode { screenPos = new Vector2(0.1f, 0.8f), speed = 300f, timeToNextNode = 3f },
                new ScreenSpacePattern.ScreenNode { screenPos = new Vector2(0.5f, 0.3f), speed = 300f, timeToNextNode = 3f },
            };
            Set(spawner, "m_toSpawn", new[] { new ScreenSpaceSpawner.spawnInfo
            {
                // One spawn entry: this pattern at normal speed with the given fighter.
                availablePatterns = new[] { new ScreenSpaceSpawner.patternSettings { pattern = pattern, speedMultiplier = 1f } },
                availableEnemies = new[] { fighter },
            } });
            return spawner.gameObject;
        }

        /// <summary>The system's spawners: the waves around the player, an asteroid field and the boss battle.</summary>
        static void WireSystemSpawners(SolarSystemGenerator system, GameObject enemies)
        {
            PooledObject fighter = PoolPrefab(enemies, "Fighter");
            GameObject surrounding = Child(system.gameObject, "PlayerSurroundingSpawner");
            WorldSpaceAroundPlayerSpawner wing = SpawnerPrefab<WorldSpaceAroundPlayerSpawner>("FighterWing", 1, 1f);
            // The wing spawns two fighters and the patrol one scout. The looping events wait 3 to
            // 6 before the wing and 5 to 10 before the patrol.
            wing.m_toSpawn = new[] { fighter, fighter };
            WorldSpaceAroundPlayerSpawner patrol = SpawnerPrefab<WorldSpaceAroundPlayerSpawner>("ScoutPatrol", 1, 1f);
            patrol.m_toSpawn = new[] { PoolPrefab(enemies, "Scout") };
            EventSpawner waves = Add<EventSpawner>(surrounding);
            Set(waves, "m_playType", EventSpawner.PlayType.Loop);
            Set(waves, "m_events", new[] { Wave(3f, wing.gameObject), Wave(5f, patrol.gameObject) });
            Set(system, "playerSurroundingSpawner", waves);

            // An asteroid field ringing the system outside its planets: it spawns while the ship is
            // in the system, keeping up to three asteroids to mine (culled when far, still targets).
            RadialSpawner field = Add<RadialSpawner>(Child(system.gameObject, "AsteroidField"));
            field.m_numOfWaves = -1;
            field.cooldown = 2f;
            field.toSpawn = PoolPrefab(enemies, "Asteroid");
            // Spawn radius 55 to 65, detection radius 0 to 100, and a cooldown of 2 between
            // spawns.
            field.spawnMinRadius = 55f;
            field.spawnMaxRadius = 65f;
            field.detectMinRadius = 0f;
            field.detectMaxRadius = 100f;
            field.maxExist = 3;

            // The boss battle: the screen locks while the snake fights, then the reward drops.
            WorldSpaceAroundPlayerSpawner snake = SpawnerPrefab<WorldSpaceAroundPlayerSpawner>("SnakeLair", 1, 1f);
            // The battle spawns the BossSnake pool prefab after 1 to 2, locks the screen and drops
            // 500. It sits under the system's BossSpawner as the child "BossBattle".
            snake.m_toSpawn = new[] { PoolPrefab(enemies, "BossSnake") };
            BossSpawner bossSpawner = system.GetComponentInChildren<BossSpawner>(true);
            EventSpawner battle = Add<EventSpawner>(Child(bossSpawner.gameObject, "BossBattle"));
            Set(battle, "m_lockScreen", true);
            Set(battle, "m_moolahDrop", 500f);
            Set(battle, "m_events", new[] { Wave(1f, snake.gameObject) });
            Set(bossSpawner, "m_eventSpawner", battle);
        }
        #endregion

        #region Loot, drones, UI
        static PooledObject DronePrefab()
        {
            PooledObject drone = Prefab<PooledObject>("PlayerPerkDrone");
            // The prefab stays inactive and is tagged "Drone", with a 0.3 radius collider and 5
            // health.
            drone.gameObject.SetActive(false);
            drone.gameObject.tag = "Drone";
            Add<CircleCollider2D>(drone.gameObject).radius = 0.3f;
            Add<Health>(drone.gameObject).MaxHealthPoints = 5f;
            // Its gun, started by the AI, fires at the enemy the AI faces; the bullets have no
            // enemy of their own, so they hit enemies only.
            Add<UbhShotCtrl>(drone.gameObject)._ShotInterval = 1f;
            UbhSpreadNwayLockOnShot shot = Add<UbhSpreadNwayLockOnShot>(drone.gameObject);
            shot._BulletPrefab = EnemyBullet;
            // One bullet in one way every second, using the shared EnemyBullet at speed 12.
            shot._BulletNum = 1;
            shot._WayNum = 1;
            shot._BulletSpeed = 12f;
            shot._AutoReleaseTime = 3f;
            shot._SetTargetFromTag = false;
            Add<DroneAI>(drone.gameObject);
            return drone;
        }

        /// <summary>A floater that hides itself when its rise finishes.</summary>
        static GameObject FloaterPrefab()
        {
            HPFloater floater = Prefab<HPFloater>("HPFloater");
            // Each tween goes on a child named by dropping "m_", e.g. m_NBPositionVertical uses
            // the child NBPositionVertical.
            foreach (string tween in new[] { "m_NBPositionHorizontal", "m_NBPositionVertical" })
            {
                Set(floater, tween, Add<NBUITweenPosition>(Child(floater.gameObject, tween.Substring(2))));
            }
            Set(floater, "m_NBTweenScale", Add<NBUITweenScale>(floater.gameObject));
            // The vertical tween is read back so OnFinished runs when it ends; the horizontal
            // tween and the scale are not hooked.
            NBUITweener rise = (NBUITweener)Get(floater, "m_NBPositionVertical");
            rise.onFinished.Add(new EventDelegate(floater, "OnFinished"));
            // Fill runs after all parts are added.
            SceneFiller.Fill(floater.gameObject);
            return floater.gameObject;
        }

        static void BuildRewardScreen(RewardScreenUIManager reward)
        {
            GameObject stat = Prefab<RewardStat>("RewardStat").gameObject;
            // The stats go in a grid on the "StatGrid" child, with one random stat text key.
            Set(reward, "m_statPrefab", stat);
            Set(reward, "m_statGrid", Add<UIGrid>(Child(reward.gameObject, "StatGrid")));
            Set(reward, "m_randomStatLocs", new[] { "_REWARDSTATS_RANDOM_1" });
        }

        /// <summary>The gallery page: a button per enemy in a scroll view, and a preview per enemy.</summary>
        static void BuildGallery(GameObject pause)
        {
            EnemyGalleryUIManager gallery = pause.GetComponentInChildren<EnemyGalleryUIManager>(true);
            GameObject scroll = Child(gallery.gameObject, "ScrollView");
            // The panel and scroll view share the "ScrollView" child, and the grid sits inside it.
            Add<UIPanel>(scroll);
            Add<UIScrollView>(scroll);
            Set(gallery, "m_rootGrid", Add<UIGrid>(Child(scroll, "Grid")));
            EnemyGalleryButton button = Add<EnemyGalleryButton>(Child(gallery.gameObject, "EnemyButton"));
            Set(gallery, "m_enemyButtonPrefab", button.gameObject);
            // Fill runs before key navigation is added to the button.
            SceneFiller.Fill(button.gameObject);
            // The stick and d-pad move along the grid's entries.
            Add<UIKeyNavigation>(button.gameObject);
            // Three weakness sprites, Weakness0 to Weakness2, stored as m_weaponSensitivity.
            UISprite[] weaknesses = new UISprite[3];
            for (int i = 0; i < weaknesses.Length; i++)
            {
                weaknesses[i] = Add<UISprite>(Child(gallery.gameObject, "Weakness" + i));
            }
            Set(gallery, "m_weaponSensitivity", weaknesses);
            // Each enemy entry gets an empty object made into a prefab and registered under
            // "EnemiePreview/" plus its prefabName, e.g. "EnemiePreview/Fighter" for a prefabName
            // of Fighter.
            foreach (EnemyInfoData info in EnemyInfoDataFile.Data.enemyInfos)
            {
                GameObject preview = new GameObject(info.prefabName);
                EngineLoop.MakePrefab(preview);
                Resources.Register("EnemiePreview/" + info.prefabName, preview);
            }
        }
        #endregion
    }
}
