// Builds in code what the game's scenes held (scenes are not files here; art is blank): the boot
// scene with the managers and the UI, and the additive scenes GameLoaderManager's list names.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scene
    {
        /// <summary>The additive scenes GameLoaderManager loads, in its list order.</summary>
        static readonly string[] AdditiveScenes = { "Gameplay" };

        /// <summary>
        /// The build runs in a set order: the Gameplay builder is registered, projectiles come
        /// next, then the boot objects, the UI, and the Wire parts. The game and UI roots are built
        /// inactive and only activated at the end, so no component on them wakes until all wiring
        /// is done.
        /// </summary>
        public static void Build()
        {
            // The name matches the single entry of AdditiveScenes, so loading that scene runs
            // BuildGameplay.
            SceneManager.RegisterScene("Gameplay", BuildGameplay);
            // Projectiles are registered under Bullets/ before any weapon exists that could load
            // them.
            BuildProjectiles();

            GameObject game = Root("GameController");
            ParticleManager particles = Prefab<ParticleManager>("ParticleManager");
            // Creates one folder per solar system under the particle manager, named Particles1 and
            // Particles2.
            particles.solarSystemParticleRoot = SolarSystemRoots(particles.gameObject, "Particles");
            // The prefab is stored inside GameController's m_initList object. WirePlanets reads it
            // back from there.
            Set(Get(Add<GameController>(game), "m_initList"), "particleManagerPrefab", particles);
            Add<MainGameController>(game);
            // The manager gets its own list built from the array, so changes to it leave
            // AdditiveScenes untouched.
            Set(Add<GameLoaderManager>(game), "m_scenesToLoad", new List<string>(AdditiveScenes));
            Add<SaveDataManager>(Child(game, "SaveDataManager"));
            BuildSounds(Add<SoundManager>(Child(game, "SoundManager")));
            BuildVideo(game);
            // Each manager gets its own child object. The MusicManager and
            // RandomNameGeneratorManager lookups just below depend on this running first.
            AddScripts(game, BootManagers);
            BuildMusic(game.GetComponentInChildren<MusicManager>(true));
            BuildNames(game.GetComponentInChildren<RandomNameGeneratorManager>(true));
            BuildPlayer(game);

            // BuildUI must come before the Wire calls, which read its prefabs and menu roots.
            GameObject ui = BuildUI();

            // Each Wire part only has an effect if it is implemented somewhere; by C# rules, an
            // unimplemented partial method's calls do nothing.
            WireMenus(game, ui);
            WireFlight(game, ui);
            WireEnemies(game, ui);
            WirePlanets(game, ui);
            WireGalaxy(game, ui);
            WireBusiness(game, ui);
            WireMusicAndStory(game, ui);

            // Fills leftover references and then wakes each root, game first.
            Activate(game);
            Activate(ui);
        }

        #region Boot scene
        /// <summary>
        /// A video controller with its own camera and a movie renderer that has a shaderless
        /// material.
        /// </summary>
        static void BuildVideo(GameObject parent)
        {
            VideoController video = Add<VideoController>(Child(parent, "VideoController"));
            Renderer movie = Add<MeshRenderer>(Child(video.gameObject, "MovieTexture"));
            movie.sharedMaterial = new Material((Shader)null);
            // The intro: a blank 20-second movie.
            movie.sharedMaterial.mainTexture = new MovieTexture { duration = 20f };
            Set(video, "m_rendererMovieTexture", movie);
            Set(video, "m_camera", Add<Camera>(Child(video.gameObject, "VideoCamera")));
        }

        /// <summary>The named sounds the code plays (blank clips).</summary>
        static void BuildSounds(SoundManager sounds)
        {
            // Each sound's child object and clip are named after the sound, and every clip is 1
            // second long.
            foreach (string name in new[] { "Planet_Landing", "SolarSystem_Warp", "Tamagotchi_Beep1", "Tamagotchi_Beep2", "Tamagotchi_Beep3" })
            {
                AudioClip clip = new AudioClip();
                clip.name = name;
                clip.length = 1f;
                Add<AudioData>(Child(sounds.gameObject, name)).audioClip = clip;
            }
        }

        /// <summary>One music track (a layer per event, blank clips) for each solar system.</summary>
        static void BuildMusic(MusicManager music)
        {
            // The music sync prefab is stored as a GameObject, not as its component.
            Set(music, "musicSyncPrefab", Prefab<MusicSyncBase>("MusicSync").gameObject);
            Array events = Enum.GetValues(typeof(MusicManager.EventType));
            // One track per solar system. Each track gets one event for every EventType value, in
            // enum order.
            MusicManager.MusicTrack[] tracks = new MusicManager.MusicTrack[SolarSystems];
            for (int t = 0; t < tracks.Length; t++)
            {
                tracks[t].trackName = "Track" + (t + 1);
                tracks[t].enemyKillUntriggerTime = 5f;
                tracks[t].musicEventsTrack = new MusicManager.MusicEvent[events.Length];
                for (int e = 0; e < events.Length; e++)
                {
                    MusicManager.MusicEvent ev = new MusicManager.MusicEvent();
                    ev.type = (MusicManager.EventType)events.GetValue(e);
                    ev.FadeInTime = 1f;
                    ev.FadeOutTime = 1f;
                    AudioClip clip = new AudioClip();
                    // Clip names join the track and event, as in Track1_ followed by the event
                    // type's name. Each clip is 60 seconds, looping, at full volume.
                    clip.name = tracks[t].trackName + "_" + ev.type;
                    clip.length = 60f;
                    ev.clips = new[] { new MusicManager.AudioClipInfo { clip = clip, isloop = true, maxVolume = 1f } };
                    tracks[t].musicEventsTrack[e] = ev;
                }
            }
            Set(music, "musicTracks", tracks);
        }

        /// <summary>The name lists, text assets in Assets/Resources/NameLists named as the fields.</summary>
        static void BuildNames(RandomNameGeneratorManager names)
        {
            // The field names add Text to each list name. For example, planet_firstNamesText loads
            // NameLists/planet_firstNames.
            foreach (string list in new[] { "planet_firstNames", "planet_middleNames", "planet_lastNames",
                "solarsystem_firstNames", "solarsystem_middleNames", "solarsystem_lastNames" })
            {
                Set(names, list + "Text", Resources.Load<TextAsset>("NameLists/" + list));
            }
        }

        /// <summary>The player's ship and the camera that follows it.</summary>
        static void BuildPlayer(GameObject parent)
        {
            GameObject ship = Child(parent, "PlayerShip");
            // The tag and layer name are both Player. NameToLayer gives -1 if the layer is
            // missing.
            ship.tag = "Player";
            ship.layer = LayerMask.NameToLayer("Player");
            Add<Rigidbody2D>(ship);
            Add<CircleCollider2D>(ship).radius = 0.5f;
            Add<NBInput>(ship);
            Add<Health>(ship);
            Add<PlayerShipMovement>(ship);
            // Five empty weapon slots.
            Add<WeaponFirer>(ship).weapons = new Weapon[5];
            Add<WeaponInfo>(ship);
            Set(Add<PlayerShip>(ship), "m_playerVisualPrefab", PlayerVisualPrefab());

            GameObject camera = Child(parent, "PlayerCamera");
            camera.tag = "MainCamera";
            // Orthographic size 10, so the view is 20 units high.
            Add<Camera>(camera).orthographicSize = 10f;
            PlayerCamera follow = Add<PlayerCamera>(camera);
            Set(follow, "m_tweenOrthoSize", Add<TweenOrthoSize>(camera));
            // The area a locked battle keeps bullets in, centred on the camera.
            GameObject boundary = Child(camera, "ScreenLockBoundary");
            boundary.tag = "ScreenLockBoundary";
            // A 36 by 20 box centred on the camera, following it as a child.
            Add<BoxCollider2D>(boundary).size = new Vector2(36f, 20f);
            // The screen-space walls, each with the effector that picks what it blocks.
            foreach (string wall in new[] { "m_leftCollider", "m_rightCollider", "m_upCollider", "m_downCollider" })
            {
                GameObject go = Child(camera, wall.Substring(2));
                Add<PlatformEffector2D>(go);
                Set(follow, wall, Add<BoxCollider2D>(go));
            }
        }

        /// <summary>The ship's looks: one for each solar system's ship, each with its thrusters.</summary>
        static GameObject PlayerVisualPrefab()
        {
            // All looks are left active here; ShipSelectorPage later hides every look after the
            // first.
            PlayerShipVisual visual = Prefab<PlayerShipVisual>("PlayerShipVisual");
            PlayerShipVisual.VisualInfo[] looks = new PlayerShipVisual.VisualInfo[SolarSystems];
            for (int i = 0; i < looks.Length; i++)
            {
                looks[i].root = Child(visual.gameObject, "Ship" + (i + 1));
                looks[i].shipFX = Add<PlayerShipFX>(looks[i].root);
            }
            Set(visual, "m_shipVisuals", looks);
            return visual.gameObject;
        }

        /// <summary>The projectile prefabs Weapon loads from Resources/Bullets by the data's names.</summary>
        static void BuildProjectiles()
        {
            // Only Laser gets its projectile type set; Bullet and Missile keep the type's default
            // value.
            foreach (string name in new[] { "Bullet", "Laser", "Missile" })
            {
                Projectile projectile = Prefab<Projectile>(name);
                if (name == "Laser")
                {
                    projectile.projectileType = Projectile.ProjectileType.Laser;
                }
                // Each prefab is registered under Bullets/ plus its name, for example
                // Bullets/Missile.
                Resources.Register("Bullets/" + name, projectile.gameObject);
            }
        }

        /// <summary>Solar systems in the galaxy.</summary>
        const int SolarSystems = 2;

        static GameObject BuildUI()
        {
            // The UI root starts inactive, like the game root, until Build activates it.
            GameObject root = Root("UI Root");
            GenericUIManager ui = Add<GenericUIManager>(root);
            Add<CheatMenu>(root);
            Camera camera = Add<Camera>(Child(root, "UICamera"));
            Add<UICamera>(camera.gameObject);
            // The screen shake and the rumble go through the UI camera's post-processing.
            Add<PostProcessing_Manager>(camera.gameObject);
            Set(ui, "m_UICamera", camera);

            // The array's order must follow MainGameController.EState, because roots are looked up
            // by casting that enum to int.
            string[] rootNames = { "Loading", "FrontEnd", "GamePlay", "Pause", "UI", "CutScene", "Tutorial" };
            GenericUIManager.MenuRoot[] roots = new GenericUIManager.MenuRoot[rootNames.Length];
            for (int i = 0; i < roots.Length; i++)
            {
                roots[i].root = Child(root, rootNames[i]);
            }
            Set(ui, "menuRoots", roots);

            // The title screen sits under the FrontEnd state's root.
            Set(ui, "m_titleScreen", Add<TitleScreen>(Child(roots[(int)MainGameController.EState.FrontEnd].root, "TitleScreen")));
            AddScripts(roots[(int)MainGameController.EState.GamePlay].root, HudScripts);
            AddScripts(root, MessageScripts);

            // A bare placeholder that WirePlanets replaces with the full planet screen.
            Set(ui, "planetUIPrefab", Prefab<PlanetUIManager>("PlanetUI").gameObject);
            // Both paged menus get one page per table row.
            Set(ui, "mothershipUIPrefab", Pages(Prefab<MultiUI>("MothershipUI"), MothershipPages));
            Set(ui, "galaxyUIPrefab", Prefab<GalaxyUIManager>("GalaxyUI").gameObject);
            Set(ui, "pauseMenuPrefab", Pages(Prefab<MultiUI>("PauseMenu"), PausePages));
            Set(ui, "m_cancelConfirmMenuPrefab", Prefab<CancelConfirmMenu>("CancelConfirmMenu").gameObject);
            Set(ui, "m_confirmMenuPrefab", Prefab<CancelConfirmMenu>("ConfirmMenu").gameObject);
            Set(ui, "m_loadingUIPrefab", Prefab<LoadingScreen>("LoadingUI").gameObject);
            Set(ui, "m_advisorPrefab", Prefab<Advisor>("Advisor").gameObject);
            Set(ui, "m_storyPrefab", Prefab<Story>("Story").gameObject);
            return root;
        }

        /// <summary>The pause menu's pages: tab name and the page's script.</summary>
        static readonly string[,] PausePages =
        {
            { "_PAUSE_SOLARSYSTEM_MAP", "SolarSystemMapUIManager" }, { "_PAUSE_OBJECTIVES", "ObjectiveUIManager" }, { "_PAUSE_ENEMY_GALLERY", "EnemyGalleryUIManager" },
            { "_PAUSE_MUSIC", "MusicUIManager" }, { "_PAUSE_SETTINGS", "SettingsMenuUIManager" },
        };

        /// <summary>The mothership's pages.</summary>
        static readonly string[,] MothershipPages =
        {
            { "_MOTHERSHIP_UPGRADES", "ShipUpgradeUIManager" }, { "_PAUSE_WEAPONS", "WeaponUIManager" },
            { "_PAUSE_SHIPS", "ShipSelectorUIManager" },
        };

        /// <summary>Gives a paged menu one page for each script, with its tab name.</summary>
        static GameObject Pages(MultiUI multi, string[,] pages)
        {
            // GetLength(0) is the row count, so MothershipPages gives 3 pages and PausePages gives
            // 5.
            GameObject[] menus = new GameObject[pages.GetLength(0)];
            string[] names = new string[menus.Length];
            for (int i = 0; i < menus.Length; i++)
            {
                names[i] = pages[i, 0];
                // Each page object is named after its script, and the script type is looked up by
                // that name in the assembly that defines MultiUI.
                menus[i] = Child(multi.gameObject, pages[i, 1]);
                menus[i].AddComponent(typeof(MultiUI).Assembly.GetType(pages[i, 1]));
            }
            Set(multi, "menus", menus);
            Set(multi, "menuNames", names);
            // Fill runs after menus and menuNames are set, so it only fills what is still unset.
            SceneFiller.Fill(multi.gameObject);
            return multi.gameObject;
        }

        /// <summary>The HUD's parts, under the GamePlay menu root.</summary>
        static readonly string[] HudScripts = { "HealthUIManager", "RacingController" };

        /// <summary>The pop-ups shown over any menu, under the UI root itself.</summary>
        static readonly string[] MessageScripts = { "MessagesTipsUIManager", "RewardScreenUIManager" };
        #endregion

        #region Additive scenes
        /// <summary>The game's managers, each on its own object under the game controller.</summary>
        static readonly string[] BootManagers =
        {
            "StatisticManager", "CurrencyManager", "ExperienceManager", "ExecutiveManager", "BusinessmanManager", "LayerMasks",
            "ComboManager", "MusicManager", "RandomNameGeneratorManager", "RangedCullingManager", "SalvageManager",
            "WeaponManager", "RadarManager", "ShipUpgrades", "StoreInfoManager", "DroneController",
            "ShipTransitionManager", "LocalizationLanguage",
        };

        /// <summary>The world: pools, bullets and the solar systems.</summary>
        static readonly string[] GameplayManagers = { "ObjectPoolManager", "NB_UbhBulletController", "SolarSystemManager" };

        /// <summary>
        /// The child object and its component share one name. The type is resolved in the assembly
        /// that defines MainGameController.
        /// </summary>
        static void AddScripts(GameObject root, string[] names)
        {
            foreach (string name in names)
            {
                Child(root, name).AddComponent(typeof(MainGameController).Assembly.GetType(name));
            }
        }

        /// <summary>The enemies each solar system pools (names as in EnemyInfoDataFile).</summary>
        static readonly string[] SolarSystemEnemies = { "Fighter", "Asteroid", "Scout" };

        /// <summary>An enemy: body, collider, health and its AI.</summary>
        static PooledObject EnemyPrefab(string name)
        {
            // Prefab already ran Fill once. It runs again here so the new body, collider, health
            // and AI parts get their references filled too.
            PooledObject enemy = Prefab<PooledObject>(name);
            GameObject go = enemy.gameObject;
            // The layer name is Enemy. NameToLayer gives -1 if the layer is missing.
            go.layer = LayerMask.NameToLayer("Enemy");
            Add<Rigidbody2D>(go);
            Add<CircleCollider2D>(go).radius = 0.5f;
            Add<Health>(go);
            Add<EnemyAI>(go);
            SceneFiller.Fill(go);
            return enemy;
        }

        /// <summary>
        /// Builds the Gameplay scene: world managers, enemy pools per solar system, solar systems,
        /// scout events, and the Wire parts. It is activated only at the end.
        /// </summary>
        static void BuildGameplay()
        {
            GameObject root = Root("Gameplay");
            AddScripts(root, GameplayManagers);
            ObjectPoolManager pools = root.GetComponentInChildren<ObjectPoolManager>(true);
            // Creates one enemy folder per solar system, named Enemies1 and Enemies2.
            pools.solarSystemEnemiesRoot = SolarSystemRoots(pools.gameObject, "Enemies");
            // Every system gets its own pool and its own prefab for each enemy name: 2 systems × 3
            // enemies = 6 pools, each starting with 5 objects.
            foreach (GameObject enemies in pools.solarSystemEnemiesRoot)
            {
                foreach (string enemy in SolarSystemEnemies)
                {
                    ObjectPool pool = Add<ObjectPool>(Child(enemies, enemy + "_pool"));
                    Set(pool, "m_prefab", EnemyPrefab(enemy));
                    Set(pool, "m_initialSize", 5);
                }
            }
            SolarSystemGenerator[] systems = new SolarSystemGenerator[SolarSystems];
            for (int i = 0; i < systems.Length; i++)
            {
                systems[i] = BuildSolarSystem(Child(root, "SolarSystem" + (i + 1)));
            }
            // The SolarSystemManager's fixed list is in creation order, SolarSystem1 first.
            Set(root.GetComponentInChildren<SolarSystemManager>(true), "m_fixedSolarSystems", systems);
            // One scout event per solar system, each with a single spawner prefab: ScoutEvent1 and
            // ScoutEvent2.
            ScoutSpawnerController.solarSystemScoutEvent[] scouts = new ScoutSpawnerController.solarSystemScoutEvent[SolarSystems];
            for (int i = 0; i < scouts.Length; i++)
            {
                scouts[i] = new ScoutSpawnerController.solarSystemScoutEvent();
                scouts[i].eventSpawners = new[] { Prefab<EventSpawner>("ScoutEvent" + (i + 1)) };
            }
            Set(Add<ScoutSpawnerController>(Child(root, "ScoutSpawnerController")), "m_solarSystemEventSpawnerPrefabs", scouts);
            // The parts run in the order they were added, after everything above exists and before
            // the scene wakes.
            foreach (Action<GameObject> part in GameplayParts)
            {
                part(root);
            }
            Activate(root);
        }

        /// <summary>A solar system: sun, mothership, wormhole, boss spawner and its prefabs (planets, labels).</summary>
        static SolarSystemGenerator BuildSolarSystem(GameObject go)
        {
            // Each system gets one dark-blue colour, its own planet prefab, and a boss spawner
            // whose triggered story index is 1.
            SolarSystemGenerator system = Add<SolarSystemGenerator>(go);
            Set(system, "m_solarSystemColors", new[] { new Color(0.05f, 0.05f, 0.15f) });
            Set(system, "m_planetPrefab", PlanetPrefab());
            Set(Add<BossSpawner>(Child(go, "BossSpawner")), "m_triggeredStoryIndex", 1);
            // The spawner made on the line above is read back from the children and stored in the
            // system.
            Set(system, "bossSpawner", go.GetComponentInChildren<BossSpawner>(true));
            return system;
        }

        /// <summary>A planet: its look, name, resource and extractors.</summary>
        static GameObject PlanetPrefab()
        {
            // The body and the atmosphere each get their own shaderless material.
            GameObject planet = new GameObject("Planet");
            EngineLoop.MakePrefab(planet);
            Add<MeshRenderer>(planet).sharedMaterial = new Material((Shader)null);
            Renderer atmosphere = Add<MeshRenderer>(Child(planet, "Atmosphere"));
            atmosphere.sharedMaterial = new Material((Shader)null);
            // A solid collider of radius 1 here. WirePlanets makes it a trigger once the scene is
            // built.
            Add<CircleCollider2D>(planet).radius = 1f;
            RandomizePlanet look = Add<RandomizePlanet>(planet);
            RandomNameGenerator name = Add<RandomNameGenerator>(planet);
            name.IsRandomise = true;
            Set(look, "nameGenerator", name);
            Set(look, "atmosphereRender", atmosphere);
            // Each colour array holds white only.
            foreach (string colors in new[] { "surfaceColorArray", "continentColorArray", "cloudColorArray" })
            {
                Set(look, colors, new[] { Color.white });
            }
            // The random size lies between 1 and 3.
            Set(look, "minSize", 1f);
            Set(look, "maxSize", 3f);
            Add<PlanetResource>(planet);
            SceneFiller.Fill(planet);
            return planet;
        }

        /// <summary>One folder object per solar system under parent, for its own pools.</summary>
        static GameObject[] SolarSystemRoots(GameObject parent, string name)
        {
            // Child names are the given name plus the system's number from 1, for example Enemies1
            // and Enemies2.
            GameObject[] roots = new GameObject[SolarSystems];
            for (int i = 0; i < roots.Length; i++)
            {
                roots[i] = Child(parent, name + (i + 1));
            }
            return roots;
        }
        #endregion

        #region Parts of the scene for each group of jobs (host/Scene.*.cs)
        static partial void WireMenus(GameObject game, GameObject ui);
        static partial void WireFlight(GameObject game, GameObject ui);
        static partial void WireEnemies(GameObject game, GameObject ui);
        static partial void WirePlanets(GameObject game, GameObject ui);
        static partial void WireGalaxy(GameObject game, GameObject ui);
        static partial void WireBusiness(GameObject game, GameObject ui);
        static partial void WireMusicAndStory(GameObject game, GameObject ui);
        /// <summary>What the Wire parts add to the Gameplay scene when it loads, before it wakes.</summary>
        static readonly List<Action<GameObject>> GameplayParts = new List<Action<GameObject>>();
        #endregion

        #region Helpers
        /// <summary>A pool of the ObjectPoolManager (or of a system's enemies) for prefab.</summary>
        static void Pool(GameObject parent, PooledObject prefab, int size)
        {
            // The pool's child is named after the prefab with _pool added.
            ObjectPool pool = Add<ObjectPool>(Child(parent, prefab.name + "_pool"));
            Set(pool, "m_prefab", prefab);
            Set(pool, "m_initialSize", size);
        }

        /// <summary>A pooled effect of the particle manager, played by its name; returns its prefab.</summary>
        static GameObject Particle(ParticleManager particles, string name)
        {
            // The pool is made expandable and is named after the effect, for example
            // ExtractorBuilt_pool. The caller gets the effect prefab back, not the pool.
            ParticleSystem effect = Prefab<ParticleSystem>(name);
            ParticlePool pool = Add<ParticlePool>(Child(particles.gameObject, name + "_pool"));
            pool.prefab = effect;
            pool.expandable = true;
            return effect.gameObject;
        }

        /// <summary>A scene root, built inactive so nothing wakes before it is wired.</summary>
        static GameObject Root(string name)
        {
            // Deactivated at creation, so components added afterwards do not wake until the root
            // is activated.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
            // The new object sits at the origin and is parented to the given object; parent must
            // not be null.
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        /// <summary>A prefab: an object out of the scene holding T, its references filled.</summary>
        static T Prefab<T>(string name) where T : Component
        {
            // The object is made a prefab, given its component, and then filled, so callers get
            // back a component whose unset references are already filled.
            GameObject go = new GameObject(name);
            EngineLoop.MakePrefab(go);
            T component = go.AddComponent<T>();
            SceneFiller.Fill(go);
            return component;
        }

        /// <summary>Fills the unset references under root, then wakes it.</summary>
        static void Activate(GameObject root)
        {
            // Fill runs before SetActive, so references are in place when components wake.
            SceneFiller.Fill(root);
            root.SetActive(true);
        }

        /// <summary>
        /// Covers public and non-public instance fields; static fields are not included.
        /// </summary>
        const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static FieldInfo Field(Type type, string name)
        {
            // Walks up from the runtime type, one type at a time with DeclaredOnly, so private
            // fields declared on base classes are found too. The first match from the most derived
            // type wins.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, AnyField | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            // If no type in the chain declares the name, it throws with the type's name and the
            // field name.
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>Sets a serialized field as the inspector would.</summary>
        static void Set(object target, string field, object value)
        {
            // The value is not converted, so its type must be assignable to the field's or
            // SetValue throws.
            Field(target.GetType(), field).SetValue(target, value);
        }

        static object Get(object target, string field)
        {
            // Value-type fields come back as boxed copies, but an array field returns the array
            // itself, so changes to its elements reach the target.
            return Field(target.GetType(), field).GetValue(target);
        }
        #endregion
    }
}
