// Jobs 35-41: the music (mixer, pause-menu music player), the advisor and the story, tutorials, the
// checkpoint race, Orbit Rivals and the presentation helpers their objects hold.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Host
{
    public static partial class Scene
    {
        static partial void WireMusicAndStory(GameObject game, GameObject ui)
        {
            GenericUIManager manager = ui.GetComponent<GenericUIManager>();
            AudioMixerGroup pauseGroup = WireMixer(game.GetComponentInChildren<MusicManager>(true));
            GameObject pause = (GameObject)Get(manager, "pauseMenuPrefab");
            WireMusicPlayer(pause.GetComponentInChildren<MusicUIManager>(true), pauseGroup);

            WireAdvisor(((GameObject)Get(manager, "m_advisorPrefab")).GetComponent<Advisor>());
            WireStory(((GameObject)Get(manager, "m_storyPrefab")).GetComponent<Story>());
            Add<FirstBootTutorials>(Child(game, "FirstBootTutorials"));
            // The solar system's own hints, queued when the game scene is up.
            GameplayParts.Add(root => Add<TriggerTutorial>(Child(root, "Tutorials")).tutorials = new[]
            {
                AdvisorDataFile.ETutorialType.PlayerSalvage, AdvisorDataFile.ETutorialType.PlayerSolarSystemEdge,
            });
            GameObject log = (GameObject)Get(pause.GetComponentInChildren<SettingsMenuUIManager>(true), "m_tutorialRoot");
            Set(Add<TutorialDisplay>(log), "m_label", Add<UILabel>(Child(log, "Text")));
            WireRace(ui.GetComponentInChildren<RacingController>(true));
            ShipTransitionManager.ShipTransitionScreen[] screens = (ShipTransitionManager.ShipTransitionScreen[])Get(game.GetComponentInChildren<ShipTransitionManager>(true), "m_transitionScreens");
            WireDockingChain(screens[(int)ShipTransitionManager.ShipTransitionType.EnterMotherBase].camera.gameObject);
            WireSpaceBackground(Child(game, "SpaceBackground"));
            WirePresentation(manager, screens[(int)ShipTransitionManager.ShipTransitionType.EnterMotherBase].camera.gameObject);
        }

        /// <summary>
        /// The presentation helpers the rest of the scene holds: the loading spinner, the controller's
        /// button art, the touch controls a PC turns off, the skippable docking cut-scene and its fader,
        /// the bullets' hit flash, the suns' surfaces, the wormholes' swirls.
        /// </summary>
        static void WirePresentation(GenericUIManager manager, GameObject cutScene)
        {
            LoadingScreen loading = ((GameObject)Get(manager, "m_loadingUIPrefab")).GetComponent<LoadingScreen>();
            UISprite spinner = Add<UISprite>(Child(loading.gameObject, "Spinner"));
            SpriteLooper looper = Add<SpriteLooper>(spinner.gameObject);
            Set(looper, "m_sprite", spinner);
            Set(looper, "m_defaultSpriteName", "Loading0");
            Set(looper, "m_spriteNames", new[] { "Loading1", "Loading2", "Loading3" });
            Set(looper, "m_coolDownTime", 0.25f);
            Set(loading, "m_events", new[]
            {
                new LoadingScreen.LoadingEvent { Percentage = 0f, Event = new EventDelegate(looper, "StartTheLooper") },
                // The bar's sum of steps ends a rounding error short of 1.
                new LoadingScreen.LoadingEvent { Percentage = 0.99f, Event = new EventDelegate(looper, "FinishTheLooper") },
            });

            UIAtlas buttons = Prefab<UIAtlas>("ButtonAtlas");
            platformAtlasController platform = Add<platformAtlasController>(Child(manager.gameObject, "PlatformAtlas"));
            Set(platform, "m_targetAtlas", buttons);
            foreach (string name in new[] { "ps4", "psVita", "xbox", "wiiU", "pc" })
            {
                Set(platform, "m_" + name + "Atlas", Prefab<UIAtlas>("Buttons_" + name));
            }
            UISprite prompt = Add<UISprite>(Child(((TitleScreen)Get(manager, "m_titleScreen")).gameObject, "StartPrompt"));
            prompt.atlas = buttons;
            prompt.spriteName = "Start";

            GameObject hud = ((GenericUIManager.MenuRoot[])Get(manager, "menuRoots"))[(int)MainGameController.EState.GamePlay].root;
            GameObject touch = Child(hud, "TouchControls");
            Add<UISprite>(Child(touch, "Stick"));
            Set(Add<PlatformSpecific>(hud), "m_pc_turnOffGameObject", new[] { touch });

            // Escape skips the docking cut-scene: its fader covers the screen and shrinks away.
            UITexture fade = Add<UITexture>(Child(cutScene, "Fader"));
            fade.transform.localScale = Vector3.zero;
            ScreenFader fader = Add<ScreenFader>(fade.gameObject);
            EventDelegate uncover = new EventDelegate(fader, "BeginFadeIn");
            // Its one parameter, the callback when the fade ends, is wired to nothing.
            uncover.parameters[0].obj = null;
            Add<CutSceneAnimationEventManager>(cutScene).onSkip.Add(uncover);

            PooledObject flash = HitFlash();
            ((GameObject)Resources.Load("Bullets/Bullet")).GetComponent<Projectile>().spawnOnHit = flash.gameObject;
            GameplayParts.Add(root =>
            {
                Pool(root.GetComponentInChildren<ObjectPoolManager>(true).gameObject, flash, 5);
                foreach (SolarSystemGenerator system in root.GetComponentsInChildren<SolarSystemGenerator>(true))
                {
                    Sun((GameObject)Get(system, "sun"));
                    MeshRenderer swirl = Add<MeshRenderer>(Child(((Wormhole)Get(system, "wormhole")).gameObject, "Swirl"));
                    swirl.sharedMaterial = new Material((Shader)null);
                    TweenScaleController pulse = Add<TweenScaleController>(swirl.gameObject);
                    pulse.pingpong = true;
                    pulse.Rate = 2f;
                    pulse.EndState = new Vector3(1.5f, 1.5f, 1f);
                }
            });
        }

        /// <summary>A bullet's hit: a flash of flickering light (on every other flash) that despawns itself.</summary>
        static PooledObject HitFlash()
        {
            PooledObject flash = Prefab<PooledObject>("HitFlash");
            Add<Light>(flash.gameObject);
            WFX_LightFlicker flicker = Add<WFX_LightFlicker>(flash.gameObject);
            InterleavedCuller culler = Add<InterleavedCuller>(flash.gameObject);
            culler.group = "HitFlash";
            culler.modulus = 2;
            culler.targets = new MonoBehaviour[] { flicker };
            Add<Despawn>(flash.gameObject).pooledObject = flash;
            return flash;
        }

        /// <summary>A sun's surface: tinted orange from white, its texture scrolling.</summary>
        static void Sun(GameObject sun)
        {
            MeshRenderer surface = Add<MeshRenderer>(Child(sun, "Surface"));
            surface.sharedMaterial = new Material((Shader)null);
            surface.sharedMaterial.color = Color.white;
            Set(Add<AnimatedUVs>(surface.gameObject), "frameOffset", new Vector2(0.1f, 0f));
            ChangeHueSaturate tint = Add<ChangeHueSaturate>(sun);
            tint.renderers = new Renderer[] { surface };
            tint.hueValue = -150f;
        }

        /// <summary>The docking cut-scene's banner, then its caption, slide down into place one after the other.</summary>
        static void WireDockingChain(GameObject screen)
        {
            Utility.NGUI.TweenChainer chain = Add<Utility.NGUI.TweenChainer>(Child(screen, "Chain"));
            chain.playOnAwake = true;
            chain.tweens = new Utility.NGUI.TweenChainer.ChainedTween[2];
            string[] names = { "Banner", "Caption" };
            for (int i = 0; i < names.Length; i++)
            {
                TweenPosition tween = Add<TweenPosition>(Child(chain.gameObject, names[i]));
                tween.from = new Vector3(0f, 300f - 100f * i, 0f);
                tween.to = new Vector3(0f, 100f - 100f * i, 0f);
                tween.duration = 0.5f;
                tween.enabled = false;
                chain.tweens[i] = new Utility.NGUI.TweenChainer.ChainedTween { tween = tween };
            }
        }

        /// <summary>One star layer of 40-unit tiles that drifts at half the ship's movement and keeps the ship covered.</summary>
        static void WireSpaceBackground(GameObject go)
        {
            GameObject stars = Child(go, "Stars");
            SpaceBackground.SpaceLayer layer = new SpaceBackground.SpaceLayer
            {
                root = stars, center = Child(stars, "Center"), horizontal = Child(stars, "Horizontal"),
                vertical = Child(stars, "Vertical"), diagonal = Child(stars, "Diagonal"),
                layerMovePositionPercentage = 0.5f, moveSpeed = 20f,
            };
            layer.center.transform.localScale = new Vector3(40f, 40f, 1f);
            Set(Add<SpaceBackground>(go), "m_layers", new[] { layer });
        }

        /// <summary>
        /// The checkpoint race: 4 to 5 gates 30 units apart, 30 s from the start gate and 10 more a
        /// gate; the gates' pools go in the game scene.
        /// </summary>
        static void WireRace(RacingController race)
        {
            GameObject[] gates = { Gate("StartGate"), Gate("MidGate"), Gate("EndGate") };
            Set(race, "m_startGatePrefab", gates[0]);
            Set(race, "m_midGatePrefab", gates[1]);
            Set(race, "m_endGatePrefab", gates[2]);
            Set(race, "m_distanceBetweenGates", 30f);
            Set(race, "m_degreeBetweenGates", 30f);
            Set(race, "m_minNodesNumber", 4);
            Set(race, "m_maxNodesNumber", 6);
            Set(race, "m_startTime", 30f);
            Set(race, "m_timeForEachGate", 10f);
            Set(race, "m_rewardMoolahMultiplier", 10f);
            Set(race, "m_gameOverLoc", "_RACING_FAILED");
            Set(race, "m_gameCompleteLoc", "_RACING_COMPLETE");
            GameplayParts.Add(root =>
            {
                GameObject pools = root.GetComponentInChildren<ObjectPoolManager>(true).gameObject;
                foreach (GameObject gate in gates)
                {
                    ObjectPool pool = Add<ObjectPool>(Child(pools, gate.name + "_pool"));
                    Set(pool, "m_prefab", gate.GetComponent<PooledObject>());
                    Set(pool, "m_initialSize", 5);
                }
            });
        }

        /// <summary>
        /// Orbit Rivals, the side game's own scene (the host's --scene OrbitRivals): a turning home
        /// planet with a turret for each player and their ships' pools, the target planet above it and
        /// a rock below, each in a gravity field.
        /// </summary>
        public static void BuildOrbitRivals()
        {
            GameObject root = Root("OrbitRivals");
            GameObject pools = Add<ObjectPoolManager>(Child(root, "ObjectPoolManager")).gameObject;
            OrbitRivalsMainGameManager game = Add<OrbitRivalsMainGameManager>(Child(root, "OrbitRivals"));
            GameObject home = Child(root, "FromPlanet");
            Set(game, "fromPlanet", home);
            for (int i = 1; i <= 2; i++)
            {
                GameObject turret = Child(home, "Player" + i + "Turret");
                turret.transform.localPosition = new Vector3(0f, i == 1 ? 2f : -2f, 0f);
                turret.transform.localRotation = Quaternion.Euler(0f, 0f, i == 1 ? 0f : 180f);
                Set(game, "player" + i + "Turret", turret);
                PooledObject ship = Prefab<PooledObject>("Player" + i + "Ship");
                ship.gameObject.tag = "Player";
                Add<Rigidbody2D>(ship.gameObject).mass = 10f;
                Add<CircleCollider2D>(ship.gameObject).radius = 0.5f;
                // Each launch dresses the ship at random: one of three looks, a stripe or not, a callsign.
                GameObject looks = Child(ship.gameObject, "Looks");
                List<GameObject> dresses = new List<GameObject>();
                for (int k = 0; k < 3; k++)
                {
                    dresses.Add(Child(looks, "Look" + k));
                    dresses[k].SetActive(false);
                }
                Set(Add<PickRandomChild>(looks), "m_objects", dresses);
                Add<EnableRandom>(ship.gameObject).m_gameObject = Child(ship.gameObject, "Stripe");
                RandomTextString callsign = Add<RandomTextString>(ship.gameObject);
                callsign.textMesh = Add<TextMesh>(Child(ship.gameObject, "Callsign"));
                callsign.strings = new[] { "Ace", "Comet", "Nova" };
                Set(game, "player" + i + "ShipPrefab", ship.gameObject);
                // Empty at first: each launch grows the pool by the ship it needs.
                ObjectPool pool = Add<ObjectPool>(Child(pools, ship.name + "_pool"));
                Set(pool, "m_prefab", ship);
                Set(pool, "m_initialSize", 0);
                pool.expandable = true;
            }
            OrbitPlanet(root, "TargetPlanet", new Vector3(0f, 30f, 0f), true);
            OrbitPlanet(root, "Rock", new Vector3(0f, -30f, 0f), false);
            Activate(root);
        }

        /// <summary>A planet a ship crashes on (or wins on, the target) and its gravity field.</summary>
        static void OrbitPlanet(GameObject root, string name, Vector3 position, bool target)
        {
            GameObject planet = Child(root, name);
            Add<CircleCollider2D>(planet).radius = 3f;
            Set(Add<OrbitRivalsTargetPlanet>(planet), "m_isTarget", target);
            GameObject field = Child(planet, "Gravity");
            CircleCollider2D pull = Add<CircleCollider2D>(field);
            pull.radius = 12f;
            pull.isTrigger = true;
            Set(Add<OrbitRivalsPlanetGravity>(field), "m_maxGravityForce", 20f);
            planet.transform.position = position;
        }

        /// <summary>A gate: a ring the player flies through, its colour and its number.</summary>
        static GameObject Gate(string name)
        {
            PooledObject gate = Prefab<PooledObject>(name);
            Add<CircleCollider2D>(gate.gameObject).isTrigger = true;
            gate.GetComponent<CircleCollider2D>().radius = 4f;
            Renderer ring = Add<MeshRenderer>(Child(gate.gameObject, "Ring"));
            ring.sharedMaterial = new Material((Shader)null);
            RacingGate script = Add<RacingGate>(gate.gameObject);
            Set(script, "m_colorChangingComponent", new[] { ring });
            Set(script, "m_gateNumber", new[] { Add<TextMesh>(Child(gate.gameObject, "Number")) });
            Set(script, "m_nextGateColor", new Color(0f, 1f, 0f));
            Set(script, "m_passedGateColor", new Color(0.5f, 0.5f, 0.5f));
            Set(script, "m_otherGateColor", Color.white);
            SceneFiller.Fill(gate.gameObject);
            return gate.gameObject;
        }

        /// <summary>The music mixer: the game's group and the pause menu's.</summary>
        static AudioMixerGroup WireMixer(MusicManager music)
        {
            AudioMixerGroup pauseGroup = new AudioMixerGroup { name = "PauseMenu" };
            Set(music, "mixer", new AudioMixer { name = "Music" });
            Set(music, "pauseMenuGroup", pauseGroup);
            Set(music, "mainGameGroup", new AudioMixerGroup { name = "MainGame" });
            return pauseGroup;
        }

        /// <summary>
        /// The pause menu's music player: a track per solar system and three more, each with two
        /// looping layers (toggles) and a one-shot (a click), buttons for the previous and next track.
        /// </summary>
        static void WireMusicPlayer(MusicUIManager player, AudioMixerGroup pauseGroup)
        {
            GameObject go = player.gameObject;
            // A page of the paged menu is saved hidden: it wakes when first shown, once the pause
            // menu it joins in Awake is known.
            go.SetActive(false);
            player.input.inputPriority = NBInputManager.EInputPriority.P04_MenuLow;
            Add<TweenPosition>(((NB_UIButton)Get(player, "m_hideButton")).gameObject);
            UILabel trackName = Add<UILabel>(Child(go, "TrackName"));
            Set(player, "m_trackNameLabel", new[] { trackName });
            // Shown, the page slides its track name in; its background label types away, in the beat's colours.
            TweenPosition slide = Add<TweenPosition>(trackName.gameObject);
            slide.from = new Vector3(0f, 200f, 0f);
            slide.duration = 0.5f;
            TweenController intro = Add<TweenController>(go);
            Set(intro, "m_tweenEvents", new[] { new TweenController.TweenEvent { tweener = slide } });
            Set(intro, "m_autoPlayOnEnable", true);
            UILabel background = Add<UILabel>(Child(go, "Background"));
            Set(Add<UITypingEffect>(background.gameObject), "m_uilabel", background);
            Set(player, "m_tweenLabelColor", true);
            Set(player, "m_backgroundLabelColorTweener", new[] { background });
            int count = SolarSystems + 3;
            UISprite[] indicators = new UISprite[count];
            MusicUIManager.MusicTrack[] tracks = new MusicUIManager.MusicTrack[count];
            for (int i = 0; i < count; i++)
            {
                indicators[i] = Add<UISprite>(Child(go, "Indicator" + (i + 1)));
                tracks[i].trackName = "Track" + (i + 1);
                tracks[i].m_loopTracks = new[] { Layer(tracks[i].trackName, "Drums"), Layer(tracks[i].trackName, "Bass") };
                tracks[i].m_oneShotTracks = new[] { Layer(tracks[i].trackName, "Stinger") };
            }
            Set(player, "m_musicTracksIndicator", indicators);
            Set(player, "m_tracks", tracks);
            Set(player, "m_pauseMenuGroup", pauseGroup);
            Set(player, "m_LoopTrackPrefab", MusicItemPrefab("LoopTrack", true));
            Set(player, "m_OneShotTrackPrefab", MusicItemPrefab("OneShotTrack", false));
            Button(go, "PrevTrack", player, "SwitchToPrevTrack");
            Button(go, "NextTrack", player, "SwitchToNextTrack");
            SceneFiller.Fill(go);
        }

        static MusicUIManager.track Layer(string track, string name)
        {
            AudioClip clip = new AudioClip { name = track + "_" + name, length = 8f };
            return new MusicUIManager.track { clip = clip, iconName = name };
        }

        /// <summary>A row of the music player: a looping layer is a toggle, a one-shot a click.</summary>
        static GameObject MusicItemPrefab(string name, bool toggle)
        {
            MusicItem item = Prefab<MusicItem>(name);
            if (toggle)
            {
                Add<UIToggle>(item.gameObject).onChange.Add(new EventDelegate(item, "Toggled"));
            }
            return item.gameObject;
        }

        /// <summary>A button whose click calls method on target.</summary>
        static NB_UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
        {
            NB_UIButton button = Add<NB_UIButton>(Child(parent, name));
            button.onClick.Add(new EventDelegate(target, method));
            return button;
        }

        /// <summary>A dialog's input: off until a dialog shows, then above the game and the menus.</summary>
        static void DialogInput(AdvisorWaitForInput wait, params AdvisorVisuals[] speakers)
        {
            foreach (AdvisorVisuals speaker in speakers)
            {
                Set(speaker.typewriter.mouth, "m_openMouth", Child(speaker.typewriter.mouth.gameObject, "OpenMouth"));
            }
            wait.nbInput.inputPriority = NBInputManager.EInputPriority.P08_DialogMed;
            wait.nbInput.enabled = false;
        }

        /// <summary>The advisor: character, speech bubble with its typewriter, blackout, input.</summary>
        static void WireAdvisor(Advisor advisor)
        {
            DialogInput((AdvisorWaitForInput)Get(advisor, "m_waitForInput"), (AdvisorVisuals)Get(advisor, "m_advisorVisuals"));
        }

        /// <summary>The story: the advisor and the enemy speaking, one enemy for each of the six systems.</summary>
        static void WireStory(Story story)
        {
            Set(story, "m_solEnemies", new Story.SolEnemy[6]);
            SceneFiller.Fill(story.gameObject);
            DialogInput((AdvisorWaitForInput)Get(story, "m_waitForInput"), (AdvisorVisuals)Get(story, "m_advisorVisuals"), (AdvisorVisuals)Get(story, "m_enemyVisuals"));
            foreach (Story.SolEnemy enemy in (Story.SolEnemy[])Get(story, "m_solEnemies"))
            {
                Set(enemy.mouth, "m_openMouth", Child(enemy.mouth.gameObject, "OpenMouth"));
            }
        }
    }
}
