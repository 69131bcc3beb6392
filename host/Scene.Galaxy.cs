// The galaxy's part of the scene (jobs 28–31): the solar systems' layout, the cut-scenes, the
// galaxy map, the pause menu's solar-system map and the radar HUD.
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scene
    {
        static partial void WireGalaxy(GameObject game, GameObject ui)
        {
            // An asteroid belt is an orbit without a planet.
            SceneFiller.Hold("OrbitalElements.planet", null);
            SceneFiller.Hold("OrbitalElements.planetResource", null);
            BuildTransitions(game.GetComponentInChildren<ShipTransitionManager>(true));
            BuildRadar(game.GetComponentInChildren<RadarManager>(true));
            GenericUIManager menus = ui.GetComponent<GenericUIManager>();
            BuildGalaxyMap(((GameObject)Get(menus, "galaxyUIPrefab")).GetComponent<GalaxyUIManager>());
            BuildSolarSystemMap(((GameObject)Get(menus, "pauseMenuPrefab")).GetComponentInChildren<SolarSystemMapUIManager>(true));
            GameplayParts.Add(root =>
            {
                SolarSystemGenerator[] systems = (SolarSystemGenerator[])Get(root.GetComponentInChildren<SolarSystemManager>(true), "m_fixedSolarSystems");
                for (int i = 0; i < systems.Length; i++)
                {
                    LayOut(systems[i], i);
                }
            });
        }

        /// <summary>One cut-scene for each transition: a screen with its camera, shown while it plays.</summary>
        static void BuildTransitions(ShipTransitionManager transitions)
        {
            ShipTransitionManager.ShipTransitionScreen[] screens = new ShipTransitionManager.ShipTransitionScreen[(int)ShipTransitionManager.ShipTransitionType.Max];
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i].type = (ShipTransitionManager.ShipTransitionType)i;
                screens[i].Duration = 2f;
                GameObject screen = Child(transitions.gameObject, screens[i].type.ToString());
                screens[i].camera = Add<Camera>(screen);
                screens[i].TimeEvents = new[] { new ShipTransitionManager.timeEvent { enableObject = new[] { screen } } };
            }
            Set(transitions, "m_transitionScreens", screens);
        }

        /// <summary>The radar: a range, each indicator with its distance label, and the blip templates beside them.</summary>
        static void BuildRadar(RadarManager radar)
        {
            Set(radar, "m_radarRadius", 50f);
            foreach (string name in new[] { "Sun", "MotherBase", "wormhole", "Planet", "Boss" })
            {
                GameObject indicator = Child(radar.gameObject, "indicator" + name);
                Set(radar, "m_indicator" + name, indicator);
                Set(radar, "m_distance" + (name == "wormhole" ? "Wormhole" : name) + "Label", Add<UILabel>(Child(indicator, "distance")));
                if (name == "Boss")
                {
                    Set(radar, "m_bossWidget", Add<UIWidget>(indicator));
                }
            }
            foreach (string template in new[] { "m_enemyPrefab", "m_environmentPrefab", "m_BossPrefab", "m_businessmanPrefab", "m_normal_racingGatePrefab", "m_start_racingGate" })
            {
                GameObject blip = Child(radar.gameObject, template.Substring(2));
                blip.SetActive(false);
                Set(radar, template, blip);
            }
            Add<UILabel>(Child(((GameObject)Get(radar, "m_businessmanPrefab")), "distance"));
            Add<UILabel>(Child(((GameObject)Get(radar, "m_start_racingGate")), "distance"));
        }

        /// <summary>The galaxy map: a list item, a camera position and a boss hint for each solar system.</summary>
        static void BuildGalaxyMap(GalaxyUIManager galaxy)
        {
            GameObject list = (GameObject)Get(galaxy, "m_solarListRoot");
            Transform[] cameraPositions = new Transform[SolarSystems];
            string[] bossHints = new string[SolarSystems];
            for (int i = 0; i < SolarSystems; i++)
            {
                SceneFiller.Fill(Add<GalaxySolarItem>(Child(list, "SolarSystem" + (i + 1))).gameObject);
                cameraPositions[i] = Child(galaxy.gameObject, "CameraPosition" + (i + 1)).transform;
                cameraPositions[i].localPosition = new Vector3(i * 500f, 0f, 0f);
                bossHints[i] = "_WORMHOLEUI_DEFEAT_BOSS_" + (i + 1);
            }
            Set(galaxy, "m_cameraPositions", cameraPositions);
            Set(galaxy, "m_defeatBossLocArray", bossHints);
        }

        /// <summary>The pause menu's map page: the sun and a planet item template on a sliding strip.</summary>
        static void BuildSolarSystemMap(SolarSystemMapUIManager map)
        {
            // Pages wake when the menu first shows them, after the pause menu is known.
            map.gameObject.SetActive(false);
            // It hears the keys at the pause menu's level.
            map.input = Add<NBInput>(map.gameObject);
            map.input.inputPriority = NBInputManager.EInputPriority.P04_MenuLow;
            GameObject strip = (GameObject)Get(map, "m_movingRoot");
            GameObject list = (GameObject)Get(map, "m_planetListRoot");
            list.transform.SetParent(strip.transform);
            Add<UIGrid>(list);
            GameObject sun = (GameObject)Get(map, "m_sun");
            sun.transform.SetParent(strip.transform);
            sun.transform.localPosition = new Vector3(-250f, 0f, 0f);
            MapItem(map, sun, false);
            GameObject template = Child(map.gameObject, "PlanetItem");
            template.SetActive(false);
            MapItem(map, template, true);
            Set(map, "m_planetListPrefab", template);
        }

        static void MapItem(SolarSystemMapUIManager map, GameObject go, bool isPlanet)
        {
            SolarSystemMap_PlanetItem item = Add<SolarSystemMap_PlanetItem>(go);
            Set(item, "solarMapUI", map);
            Set(item, "m_isPlanet", isPlanet);
            Set(item, "m_lineRenderer", Add<LineRenderer>(go));
            foreach (string look in new[] { "m_planetRenderer", "m_atmosphereRenderer" })
            {
                MeshRenderer renderer = Add<MeshRenderer>(Child(go, look.Substring(2)));
                renderer.sharedMaterial = new Material((Shader)null);
                Set(item, look, renderer);
            }
            SceneFiller.Fill(go);
            // The stick and d-pad move between the sun and the planets along the strip.
            Add<UIKeyNavigation>(go);
        }

        /// <summary>A tagged trigger circle at the system's centre (moved where the generator puts it).</summary>
        static GameObject Trigger(GameObject parent, string name, string tag, float radius)
        {
            GameObject go = Child(parent, name);
            go.tag = tag;
            CircleCollider2D circle = Add<CircleCollider2D>(go);
            circle.radius = radius;
            circle.isTrigger = true;
            return go;
        }

        /// <summary>
        /// A fixed solar system's layout: two planets and an asteroid belt between them; the
        /// mothership to the right of the sun, the wormhole beside it, the boss across the sun.
        /// </summary>
        static void LayOut(SolarSystemGenerator system, int index)
        {
            GameObject go = system.gameObject;
            Set(system, "IsRandom", false);
            Set(system, "m_musicTrackID", index);
            Set(system, "m_solarSystemColor", ((Color[])Get(system, "m_solarSystemColors"))[0]);
            // The sun burns what touches it; the mothership docks the ship.
            Set(system, "sun", Trigger(go, "Sun", "Sun", 3f));
            GameObject motherbase = Trigger(go, "Motherbase", "Motherbase", 3f);
            Set(system, "motherbase", motherbase);
            Set(system, "motherBaseNameTagTransform", Child(motherbase, "NameTag").transform);
            Set(system, "wormholePositionDegree", -60f);
            Set(system, "bossSpawnerPositionAngle", 180f);
            GameObject wormhole = Child(go, "Wormhole");
            wormhole.tag = "Wormhole";
            CircleCollider2D mouth = Add<CircleCollider2D>(wormhole);
            mouth.isTrigger = true;
            mouth.radius = 3f;
            Set(system, "wormhole", Add<Wormhole>(wormhole));

            GameObject asteroid = new GameObject("BeltAsteroid");
            EngineLoop.MakePrefab(asteroid);
            Add<MeshRenderer>(asteroid);
            Set(system, "m_asteroidPrefab", new[] { asteroid });
            Set(system, "m_asteroidPrefabPercentage", new[] { 1f });
            Set(system, "m_asteroidThicknessMin", -2f);
            Set(system, "m_asteroidThicknessMax", 2f);
            Set(system, "m_asteroidBeltAmountMin", 8);
            Set(system, "m_asteroidBeltAmountMax", 12);

            // Planets orbit by their bodies.
            GameObject planet = (GameObject)Get(system, "m_planetPrefab");
            Add<Rigidbody2D>(planet).isKinematic = true;
            SolarSystemGenerator.OrbitalElements[] elements = new SolarSystemGenerator.OrbitalElements[3];
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i].distanceToSun = 20f + 15f * i;
                if (i != 1)
                {
                    planet.SetActive(false);
                    GameObject instance = UnityEngine.Object.Instantiate(planet);
                    planet.SetActive(true);
                    instance.transform.SetParent(go.transform);
                    instance.SetActive(true);
                    elements[i].type = SolarSystemGenerator.OrbitalType.Planet;
                    elements[i].rotateSpeed = 0.3f / (i + 1);
                    elements[i].planet = instance.GetComponent<RandomizePlanet>();
                    elements[i].planetResource = instance.GetComponent<PlanetResource>();
                }
                else
                {
                    elements[i].type = SolarSystemGenerator.OrbitalType.AsteroidBelt;
                }
            }
            Set(system, "m_elements", elements);
        }
    }
}
