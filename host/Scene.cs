// Builds in code what the game's scenes held (scenes are not files here; art is blank): the boot
// scene with the managers and the UI, and the additive scenes GameLoaderManager's list names.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scene
    {
        /// <summary>The additive scenes GameLoaderManager loads, in its list order.</summary>
        static readonly string[] AdditiveScenes = { "Gameplay" };

        public static void Build()
        {
            SceneManager.RegisterScene("Gameplay", BuildGameplay);
            BuildProjectiles();

            GameObject game = Root("GameController");
            Set(Get(Add<GameController>(game), "m_initList"), "particleManagerPrefab", Prefab<ParticleManager>("ParticleManager"));
            Add<MainGameController>(game);
            Set(Add<GameLoaderManager>(game), "m_scenesToLoad", new List<string>(AdditiveScenes));
            Add<SaveDataManager>(Child(game, "SaveDataManager"));
            Add<SoundManager>(Child(game, "SoundManager"));
            BuildVideo(game);
            AddScripts(game, BootManagers);
            BuildMusic(game.GetComponentInChildren<MusicManager>(true));
            BuildNames(game.GetComponentInChildren<RandomNameGeneratorManager>(true));
            BuildPlayer(game);

            GameObject ui = BuildUI();

            Activate(game);
            Activate(ui);
        }

        #region Boot scene
        static void BuildVideo(GameObject parent)
        {
            VideoController video = Add<VideoController>(Child(parent, "VideoController"));
            Renderer movie = Add<MeshRenderer>(Child(video.gameObject, "MovieTexture"));
            movie.sharedMaterial = new Material((Shader)null);
            movie.sharedMaterial.mainTexture = new MovieTexture();
            Set(video, "m_rendererMovieTexture", movie);
            Set(video, "m_camera", Add<Camera>(Child(video.gameObject, "VideoCamera")));
        }

        /// <summary>One music track (a layer per event, blank clips) for each solar system.</summary>
        static void BuildMusic(MusicManager music)
        {
            Set(music, "musicSyncPrefab", Prefab<MusicSyncBase>("MusicSync").gameObject);
            Array events = Enum.GetValues(typeof(MusicManager.EventType));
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
            ship.tag = "Player";
            ship.layer = LayerMask.NameToLayer("Player");
            Add<Rigidbody2D>(ship);
            Add<CircleCollider2D>(ship).radius = 0.5f;
            Add<NBInput>(ship);
            Add<Health>(ship);
            Add<PlayerShipMovement>(ship);
            Add<WeaponFirer>(ship).weapons = new Weapon[5];
            Add<WeaponInfo>(ship);
            Add<PlayerShip>(ship);

            GameObject camera = Child(parent, "PlayerCamera");
            camera.tag = "MainCamera";
            Add<Camera>(camera).orthographicSize = 10f;
            Set(Add<PlayerCamera>(camera), "m_tweenOrthoSize", Add<TweenOrthoSize>(camera));
        }

        /// <summary>The projectile prefabs Weapon loads from Resources/Bullets by the data's names.</summary>
        static void BuildProjectiles()
        {
            foreach (string name in new[] { "Bullet", "Laser", "Missile" })
            {
                Projectile projectile = Prefab<Projectile>(name);
                if (name == "Laser")
                {
                    projectile.projectileType = Projectile.ProjectileType.Laser;
                }
                Resources.Register("Bullets/" + name, projectile.gameObject);
            }
        }

        /// <summary>Solar systems in the galaxy.</summary>
        const int SolarSystems = 1;

        static GameObject BuildUI()
        {
            GameObject root = Root("UI Root");
            GenericUIManager ui = Add<GenericUIManager>(root);
            Camera camera = Add<Camera>(Child(root, "UICamera"));
            Add<UICamera>(camera.gameObject);
            Set(ui, "m_UICamera", camera);

            string[] rootNames = { "Loading", "FrontEnd", "GamePlay", "Pause", "UI", "CutScene", "Tutorial" };
            GenericUIManager.MenuRoot[] roots = new GenericUIManager.MenuRoot[rootNames.Length];
            for (int i = 0; i < roots.Length; i++)
            {
                roots[i].root = Child(root, rootNames[i]);
            }
            Set(ui, "menuRoots", roots);

            Set(ui, "m_titleScreen", Add<TitleScreen>(Child(roots[(int)MainGameController.EState.FrontEnd].root, "TitleScreen")));

            Set(ui, "planetUIPrefab", Prefab<PlanetUIManager>("PlanetUI").gameObject);
            Set(ui, "mothershipUIPrefab", Prefab<MultiUI>("MothershipUI").gameObject);
            Set(ui, "galaxyUIPrefab", Prefab<GalaxyUIManager>("GalaxyUI").gameObject);
            Set(ui, "pauseMenuPrefab", Prefab<MultiUI>("PauseMenu").gameObject);
            Set(ui, "m_cancelConfirmMenuPrefab", Prefab<CancelConfirmMenu>("CancelConfirmMenu").gameObject);
            Set(ui, "m_confirmMenuPrefab", Prefab<CancelConfirmMenu>("ConfirmMenu").gameObject);
            Set(ui, "m_loadingUIPrefab", Prefab<LoadingScreen>("LoadingUI").gameObject);
            Set(ui, "m_advisorPrefab", Prefab<Advisor>("Advisor").gameObject);
            Set(ui, "m_storyPrefab", Prefab<Story>("Story").gameObject);
            return root;
        }
        #endregion

        #region Additive scenes
        /// <summary>The game's managers, each on its own object under the game controller.</summary>
        static readonly string[] BootManagers =
        {
            "StatisticManager", "CurrencyManager", "ExperienceManager", "ExecutiveManager", "BusinessmanManager",
            "ComboManager", "MusicManager", "RandomNameGeneratorManager", "RangedCullingManager", "SalvageManager",
            "WeaponManager", "RadarManager", "ShipUpgrades", "StoreInfoManager", "DroneController",
            "ShipTransitionManager", "LocalizationLanguage",
        };

        /// <summary>The world: pools, bullets and the solar systems.</summary>
        static readonly string[] GameplayManagers = { "ObjectPoolManager", "NB_UbhBulletController", "SolarSystemManager" };

        static void AddScripts(GameObject root, string[] names)
        {
            foreach (string name in names)
            {
                Child(root, name).AddComponent(typeof(MainGameController).Assembly.GetType(name));
            }
        }

        static void BuildGameplay()
        {
            GameObject root = Root("Gameplay");
            AddScripts(root, GameplayManagers);
            SolarSystemGenerator[] systems = new SolarSystemGenerator[SolarSystems];
            for (int i = 0; i < systems.Length; i++)
            {
                systems[i] = Add<SolarSystemGenerator>(Child(root, "SolarSystem" + (i + 1)));
                Set(systems[i], "m_solarSystemColors", new[] { new Color(0.05f, 0.05f, 0.15f) });
            }
            Set(root.GetComponentInChildren<SolarSystemManager>(true), "m_fixedSolarSystems", systems);
            Activate(root);
        }
        #endregion

        #region Helpers
        /// <summary>A scene root, built inactive so nothing wakes before it is wired.</summary>
        static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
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
            GameObject go = new GameObject(name);
            EngineLoop.MakePrefab(go);
            T component = go.AddComponent<T>();
            SceneFiller.Fill(go);
            return component;
        }

        /// <summary>Fills the unset references under root, then wakes it.</summary>
        static void Activate(GameObject root)
        {
            SceneFiller.Fill(root);
            root.SetActive(true);
        }

        const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, AnyField | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>Sets a serialized field as the inspector would.</summary>
        static void Set(object target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
        }

        static object Get(object target, string field)
        {
            return Field(target.GetType(), field).GetValue(target);
        }
        #endregion
    }
}
