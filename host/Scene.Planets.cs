// The planets part of the scene (jobs 22-27): money formatting and its HUD labels, the planet
// screen, the mothership pages, the store, the stats page, the objectives page, and the planets and
// mothership the ship lands on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scene
    {
        /// <summary>
        /// Each lookup here depends on what Build has already made: the menu roots and the
        /// mothership and pause prefabs from BuildUI, the particle manager stored in m_initList,
        /// and the player ship's visual prefab. The planet collider setup cannot run now, because
        /// solar systems exist only once the Gameplay scene is built, so it is queued in
        /// GameplayParts.
        /// </summary>
        static partial void WirePlanets(GameObject game, GameObject ui)
        {
            GenericUIManager manager = ui.GetComponent<GenericUIManager>();
            // Read back through reflection. Entries are indexed by casting
            // MainGameController.EState to int, so rootNames in BuildUI must stay in the enum's
            // order.
            GenericUIManager.MenuRoot[] roots = (GenericUIManager.MenuRoot[])Get(manager, "menuRoots");
            // Replaces the whole scale table. Each entry pairs a localization key with the count
            // of zeros that step covers, rising by three from 0 to 18.
            Set(game.GetComponentInChildren<CurrencyManager>(true), "m_numberList", new[]
            {
                Number("", 0), Number("_NUM_THOUSAND", 3), Number("_NUM_MILLION", 6), Number("_NUM_BILLION", 9),
                Number("_NUM_TRILLION", 12), Number("_NUM_QUADRILLION", 15), Number("", 18),
            });
            // The HUD is the root at the GamePlay state's index, the same root BuildUI gave the
            // HealthUIManager and RacingController objects.
            GameObject hud = roots[(int)MainGameController.EState.GamePlay].root;
            // The field takes an array, so the single HUD label is wrapped in one.
            Set(manager, "currencyLabel", new[] { Add<UILabel>(Child(hud, "Currency")) });
            // Both bubbles are built the same way. Each one's tween ends by calling this manager's
            // HideCurrencyBubble.
            Set(manager, "bonusCurrencyBubble", Bubble(hud, "CurrencyBubble", manager));
            Set(manager, "negativeCurrencyBubble", Bubble(hud, "NegativeCurrencyBubble", manager));

            // This takes the same ParticleManager prefab Build put into the GameController's
            // m_initList. The ParticlePools made below are therefore children of the manager the
            // game uses.
            ParticleManager particles = (ParticleManager)Get(Get(game.GetComponent<GameController>(), "m_initList"), "particleManagerPrefab");
            // Overwrites the bare PlanetUI prefab BuildUI set with the fully built one.
            Set(manager, "planetUIPrefab", PlanetUI(particles));
            // This is the MultiUI made by Pages, with one child per MothershipPages row. The
            // GetComponentInChildren calls below find each page's script on those children.
            GameObject mothership = (GameObject)Get(manager, "mothershipUIPrefab");
            // The mothership pages at the menus' priority, as its weapon mixer page listens.
            mothership.GetComponent<MultiUI>().input.inputPriority = NBInputManager.EInputPriority.P04_MenuLow;
            // The true argument lets the lookup reach components on inactive objects, which the
            // pages are.
            ShipUpgradePage(game, mothership.GetComponentInChildren<ShipUpgradeUIManager>(true).gameObject, particles);
            // The selector gets the visual prefab so it can hide every ship look but the first.
            ShipSelectorPage(mothership.GetComponentInChildren<ShipSelectorUIManager>(true).gameObject, (GameObject)Get(game.GetComponentInChildren<PlayerShip>(true), "m_playerVisualPrefab"));
            // The pause menu's pages were built by Pages from PausePages, so its
            // ObjectiveUIManager and SettingsMenuUIManager children already exist.
            GameObject pause = (GameObject)Get(manager, "pauseMenuPrefab");
            ObjectivesPage(pause.GetComponentInChildren<ObjectiveUIManager>(true).gameObject);
            SettingsParts(game, pause.GetComponentInChildren<SettingsMenuUIManager>(true));

            // Runs inside BuildGameplay after the solar systems and scout spawners exist and
            // before the Gameplay root is activated.
            GameplayParts.Add(root =>
            {
                // Each system got its own planet prefab from PlanetPrefab, so each one is changed
                // separately.
                foreach (SolarSystemGenerator system in root.GetComponentsInChildren<SolarSystemGenerator>(true))
                {
                    // The ship lands where its collider meets a planet's or the mothership's trigger.
                    GameObject planet = (GameObject)Get(system, "m_planetPrefab");
                    // The tag marks the prefab so the ship's collision with a planet can be told
                    // apart from other contacts.
                    planet.tag = "Planet";
                    // PlanetPrefab made this collider solid with radius 1. As a trigger it reports
                    // the ship's overlap without pushing it back.
                    planet.GetComponent<CircleCollider2D>().isTrigger = true;
                }
            });
        }

        /// <summary>
        /// Builds one row of the currency scale. For example, ("_NUM_MILLION", 6) is the step
        /// covering six zeros.
        /// </summary>
        static CurrencyManager.NumberNames Number(string name, int zeros)
        {
            CurrencyManager.NumberNames number = new CurrencyManager.NumberNames();
            number.name = name;
            number.numOfZeros = zeros;
            return number;
        }

        /// <summary>A money bubble: shown on a change, hidden by its tween a second later.</summary>
        static UILabel Bubble(GameObject parent, string name, GenericUIManager manager)
        {
            UILabel bubble = Add<UILabel>(Child(parent, name));
            // Restarts the child tweens each time the bubble is enabled, so every money change
            // replays the motion from its start.
            Add<ResetChildrenTweensOnEnable>(bubble.gameObject);
            // When the position tween finishes, the manager's HideCurrencyBubble runs. That call
            // is what hides the bubble again.
            Add<TweenPosition>(bubble.gameObject).onFinished.Add(new EventDelegate(manager, "HideCurrencyBubble"));
            bubble.gameObject.SetActive(false);
            return bubble;
        }

        /// <summary>An extractor's animated icon: one sprite per upgrade level.</summary>
        static void AnimatedIconPrefab(string name)
        {
            // The object is made a prefab before its children are added, so the whole icon stays
            // out of the live scene.
            GameObject go = new GameObject(name);
            EngineLoop.MakePrefab(go);
            GameObject[] levels = new GameObject[4];
            // Four levels, with sprite names built from the icon name. "Drill" would give Drill_1
            // up to Drill_4 on children Level1 to Level4.
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = Child(go, "Level" + (i + 1));
                Add<UISprite>(levels[i]).spriteName = name + "_" + (i + 1);
            }
            Set(Add<AnimatedIcon>(go), "m_levels", levels);
            // Registered under AnimatedIconPrefabs/ plus the data's icon name, the path the icons
            // are looked up by.
            Resources.Register("AnimatedIconPrefabs/" + name, go);
        }

        /// <summary>The planet screen: the planet with its extractors, the extractor, upgrade and transporter buttons, the info panel.</summary>
        static GameObject PlanetUI(ParticleManager particles)
        {
            // One icon prefab is made per extractor entry in the resource data, before the planet
            // screen that shows them.
            foreach (PlanetExtractorData data in ResourceDataFile.Data.extractors)
            {
                AnimatedIconPrefab(data.animatedIconName);
            }
            GameObject go = new GameObject("PlanetUI");
            EngineLoop.MakePrefab(go);
            Add<NBInput>(go);
            PlanetUIManager planet = Add<PlanetUIManager>(go);

            // Each listed field name is also the child's name. Every renderer gets its own
            // shaderless material, so changing one look leaves the others alone.
            foreach (string look in new[] { "surfaceRenderer", "continentRenderer", "cloudRenderer", "atmosphereRenderer", "solarSystemBackgroundRenderer", "planetRotatorRenderer" })
            {
                Renderer renderer = Add<MeshRenderer>(Child(go, look));
                renderer.sharedMaterial = new Material((Shader)null);
                Set(planet, look, renderer);
            }
            // The extractor template sits under the rotator, so copies made from it turn with the
            // planet.
            Transform rotator = Child(go, "ExtractorRotator").transform;
            GameObject extractor = Child(rotator.gameObject, "Extractor");
            Add<UISprite>(Child(extractor, "Sprite"));
            Add<UILabel>(Child(extractor, "Count"));
            Child(extractor, "ParticleLocator");
            Set(planet, "extractorRotator", rotator);
            Set(planet, "extractorPrefab", extractor);

            GameObject scroll = Child(go, "ScrollView");
            // The panel is 700 wide and the grid cells are 100 apart, so about seven extractor
            // buttons fill the visible width.
            Add<UIPanel>(scroll).width = 700;
            Set(planet, "m_scrollView", Add<UIScrollView>(scroll));
            GameObject buttons = Child(scroll, "ExtractorButtons");
            Add<UIGrid>(buttons).cellWidth = 100;
            Set(planet, "m_extractorButtonRoot", buttons);
            SceneFiller.Hold("PlanetUIManager.m_extractorButtonPrefab", typeof(ExtractorButton));

            // The upgrade buttons sit in a row under the extractor buttons.
            ExtractorUpgradeButton[] upgrades = new ExtractorUpgradeButton[3];
            // Three upgrade buttons at x = 0, 100 and 200, all 150 below the origin. For example,
            // i = 2 gives (200, -150, 0).
            for (int i = 0; i < upgrades.Length; i++)
            {
                GameObject button = Child(go, "Upgrade" + (i + 1));
                button.transform.localPosition = new Vector3(i * 100f, -150f, 0f);
                Add<ResetNBTweenOnEnable>(button);
                Add<UIKeyNavigation>(button);
                upgrades[i] = Add<ExtractorUpgradeButton>(button);
            }
            Set(planet, "m_upgradeButtons", upgrades);
            Set(planet, "m_transporterButton", Add<TransporterButton>(Child(go, "Transporter")));
            // Three empty tracker slots, the same count the objectives page gets.
            Set(planet, "m_statTrackers", new ObjectiveUIManager.StatTracker[3]);
            // The cost label is white when the player can pay and red when not.
            Set(planet, "costLabelEnough", Color.white);
            Set(planet, "costLabelNotEnough", Color.red);
            // Localization keys for the buy-amount captions: 1, 10, 100 and max.
            Set(planet, "m_buyOneLoc", "_PLANETUI_BUY_1");
            Set(planet, "m_buyTenLoc", "_PLANETUI_BUY_10");
            Set(planet, "m_buyHundredLoc", "_PLANETUI_BUY_100");
            Set(planet, "m_buyMaxLoc", "_PLANETUI_BUY_MAX");
            // Particle also adds an expandable pool for this effect under the particle manager, so
            // the screen and the pool share one prefab.
            Set(planet, "m_buildParticlePrefab", Particle(particles, "ExtractorBuilt"));
            Set(planet, "m_levelUpParticlePrefab", Particle(particles, "ExtractorUpgraded"));
            // Fill must run first, because the extractor button prefab the next lines reach is set
            // by it.
            SceneFiller.Fill(go);
            // The stick and d-pad move along the extractor buttons (and down to the upgrades).
            Add<UIKeyNavigation>((GameObject)Get(planet, "m_extractorButtonPrefab"));
            // Saved hidden: Show wakes it once a planet is landed on.
            go.SetActive(false);
            // The returned prefab replaces BuildUI's placeholder in planetUIPrefab.
            return go;
        }

        /// <summary>The mothership's upgrades: a ship upgrade bought without end, one bought a few times, a radar upgrade bought once, the businessmen's, the race's and the planets' radars bought twice.</summary>
        static void ShipUpgradePage(GameObject game, GameObject page, ParticleManager particles)
        {
            // The six new entries go first and whatever m_upgradeInfos already held follows. With
            // three existing entries, the array grows to nine.
            Set(game.GetComponentInChildren<ShipUpgrades>(true), "m_upgradeInfos", new[]
            {
                Upgrade(ShipUpgrades.EUpgradeFunction.Unlimited_HPCapacity, "_UPGRADE_HP", 20f, 10f, ShipUpgrades.EUpgradeType.UnlimitedTimes, 0),
                Upgrade(ShipUpgrades.EUpgradeFunction.Limited_IncreaseBoostPower, "_UPGRADE_BOOST_POWER", 5f, 20f, ShipUpgrades.EUpgradeType.LimitedTimes, 3),
                Upgrade(ShipUpgrades.EUpgradeFunction.Once_DetectionRadius, "_UPGRADE_RADAR_RADIUS", 50f, 15f, ShipUpgrades.EUpgradeType.Once, 0),
                Upgrade(ShipUpgrades.EUpgradeFunction.Limited_Manager, "_UPGRADE_MANAGER_RADAR", 1f, 20f, ShipUpgrades.EUpgradeType.LimitedTimes, 2),
                Upgrade(ShipUpgrades.EUpgradeFunction.Limited_Racing, "_UPGRADE_RACING", 1f, 20f, ShipUpgrades.EUpgradeType.LimitedTimes, 2),
                // Its first level tracks a planet chosen on the solar-system map, its second shows the distance.
                Upgrade(ShipUpgrades.EUpgradeFunction.Limited_Planet, "_UPGRADE_RADAR_PLANET", 1f, 20f, ShipUpgrades.EUpgradeType.LimitedTimes, 2),
            }.Concat((ShipUpgrades.UpgradeInfo[])Get(game.GetComponentInChildren<ShipUpgrades>(true), "m_upgradeInfos")).ToArray());
            // Menu-low priority, the same priority the mothership's MultiUI and the other pages
            // use.
            Add<NBInput>(page).inputPriority = NBInputManager.EInputPriority.P04_MenuLow;
            ShipUpgradeUIManager upgrades = page.GetComponent<ShipUpgradeUIManager>();
            upgrades.upgradeParticle = Particle(particles, "ShipUpgraded");
            // The field is read again after the Concat, so the button count includes both the new
            // and the earlier upgrades.
            MothershipUpgradeButton[] buttons = new MothershipUpgradeButton[((ShipUpgrades.UpgradeInfo[])Get(game.GetComponentInChildren<ShipUpgrades>(true), "m_upgradeInfos")).Length];
            for (int i = 0; i < buttons.Length; i++)
            {
                GameObject button = Child(page, "Upgrade" + (i + 1));
                buttons[i] = Add<MothershipUpgradeButton>(button);
                // Button i is bound to entry i's function, so button order follows the array order
                // built above.
                Set(buttons[i], "m_function", ((ShipUpgrades.UpgradeInfo[])Get(game.GetComponentInChildren<ShipUpgrades>(true), "m_upgradeInfos"))[i].upgradeFunction);
                Set(buttons[i], "upgradeLevelLabel", Add<UILabel>(Child(button, "Level")));
                // Every button gets three star objects, whatever its upgrade type or limit.
                GameObject[] stars = new GameObject[3];
                for (int s = 0; s < stars.Length; s++)
                {
                    stars[s] = Child(button, "Star" + (s + 1));
                }
                Set(buttons[i], "m_upgradeStars", stars);
            }
            Set(upgrades, "m_upgradeButtons", buttons);
            // Fill runs after the buttons are set, so only references still unset are filled.
            SceneFiller.Fill(page);
            // Hidden until the mothership's paged menu shows this page.
            page.SetActive(false);
        }

        /// <summary>
        /// The description key is the name plus _DESC, so "_UPGRADE_HP" gives "_UPGRADE_HP_DESC".
        /// The effect multiplier (1), cost multiplier (0.5), lack of prerequisite and 5 experience
        /// are the same for every upgrade. Only LimitedTimes entries are given a nonzero limit.
        /// </summary>
        static ShipUpgrades.UpgradeInfo Upgrade(ShipUpgrades.EUpgradeFunction function, string name, float effect, float cost, ShipUpgrades.EUpgradeType type, int limit)
        {
            ShipUpgrades.UpgradeInfo info = new ShipUpgrades.UpgradeInfo();
            info.upgradeFunction = function;
            info.name = name;
            info.description = name + "_DESC";
            info.basicEffect = effect;
            info.effectMultipliedPerPurchase = 1f;
            info.basicCost = cost;
            info.costMultipliedPerPurchase = 0.5f;
            info.requestUpgrade = ShipUpgrades.EUpgradeFunction.None;
            info.awardedExp = 5f;
            info.upgradeType = type;
            info.limitedLevel = limit;
            return info;
        }

        /// <summary>One ship-look button for each solar system's ship; the ship is saved showing its first look.</summary>
        static void ShipSelectorPage(GameObject page, GameObject visual)
        {
            // These are the looks made by PlayerVisualPrefab, one per solar system.
            PlayerShipVisual.VisualInfo[] looks = (PlayerShipVisual.VisualInfo[])Get(visual.GetComponent<PlayerShipVisual>(), "m_shipVisuals");
            // Starts at 1, so index 0 stays active and the saved ship shows the first look.
            for (int i = 1; i < looks.Length; i++)
            {
                looks[i].root.SetActive(false);
            }
            // One button per solar system, matching the looks array's length.
            ShipSelectorButton[] buttons = new ShipSelectorButton[SolarSystems];
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = Add<ShipSelectorButton>(Child(page, "Ship" + (i + 1)));
            }
            Set(page.GetComponent<ShipSelectorUIManager>(), "m_shipVisualButtons", buttons);
            SceneFiller.Fill(page);
            // Set after Fill, which fills unset references such as this input.
            page.GetComponent<ShipSelectorUIManager>().input.inputPriority = NBInputManager.EInputPriority.P04_MenuLow;
            // Hidden until the mothership's paged menu shows it.
            page.SetActive(false);
        }

        /// <summary>The objectives page: one row grid per layout row in a scrolling panel, the info panel with three trackers.</summary>
        static void ObjectivesPage(GameObject page)
        {
            ObjectiveUIManager objectives = page.GetComponent<ObjectiveUIManager>();
            GameObject panel = Child(page, "ScrollView");
            // The visible area is 100 high and the rows scroll vertically inside it.
            Add<UIPanel>(panel).height = 100;
            Add<UIScrollView>(panel).canMoveVertically = true;
            // Each cell of the root grid is 100 by 100 and holds one row grid.
            UIGrid grid = Add<UIGrid>(Child(panel, "Rows"));
            grid.cellWidth = 100;
            grid.cellHeight = 100;
            Set(objectives, "m_rootGrid", grid);
            // The row prefab sets only its width. Items within a row sit 100 apart horizontally.
            UIGrid row = Prefab<UIGrid>("Row");
            row.cellWidth = 100;
            Set(objectives, "m_rowGridPrefab", row);
            // NB_UIButton is added before ObjectiveItem so the button exists when the item is
            // attached and the item prefab is filled.
            GameObject item = new GameObject("ObjectiveItem");
            EngineLoop.MakePrefab(item);
            Add<NB_UIButton>(item);
            Set(objectives, "m_objectiveItemPrefab", Add<ObjectiveItem>(item));
            SceneFiller.Fill(item);
            // Three empty tracker slots, matching the planet screen's.
            Set(objectives, "m_statTrackers", new ObjectiveUIManager.StatTracker[3]);
            // The input is assigned directly here, unlike the selector page, and given the
            // menu-low priority before Fill runs.
            objectives.input = Add<NBInput>(page);
            objectives.input.inputPriority = NBInputManager.EInputPriority.P04_MenuLow;
            // Fill runs last, once the grids, prefabs and input are set.
            SceneFiller.Fill(page);
            // The paged menu shows its pages one at a time; they are saved hidden.
            page.SetActive(false);
        }

        /// <summary>The settings page's store and stats log.</summary>
        static void SettingsParts(GameObject game, SettingsMenuUIManager settings)
        {
            // Replaces the store's item list with three entries, each with keys derived by
            // StoreItem.
            Set(game.GetComponentInChildren<StoreInfoManager>(true), "m_itemInfos", new[]
            {
                StoreItem(StoreInfoManager.EStoreFunctionType.ProductionBoost, "_STORE_PRODUCTION_BOOST"),
                StoreItem(StoreInfoManager.EStoreFunctionType.PlayerShipVisual, "_STORE_SHIP_VISUAL"),
                StoreItem(StoreInfoManager.EStoreFunctionType.RemovePollution, "_STORE_REMOVE_POLLUTION"),
            });
            // Prefab already ran Fill, so the connecting message object exists when it is hidden.
            StoreUIManager store = Prefab<StoreUIManager>("StoreUI");
            // No purchase is under way when the store opens.
            ((GameObject)Get(store, "m_connectingMessage")).SetActive(false);
            Set(settings, "m_storeUIPrefab", store.gameObject);

            // The stats root is the SettingsMenuUIManager's own field, filled when Pages built the
            // pause menu.
            GameObject stats = (GameObject)Get(settings, "m_statsRoot");
            StatsDisplay display = Add<StatsDisplay>(stats);
            // The two money stats are flagged as currency; explored planets, extractors built and
            // objectives completed are plain counts.
            StatsDisplay.DisplayStat[] shown =
            {
                Stat(StatisticManager.StatType.STAT_CollectedMoolahEver, true),
                Stat(StatisticManager.StatType.STAT_MoolahSpentEver, true),
                Stat(StatisticManager.StatType.STAT_PlanetExplored, false),
                Stat(StatisticManager.StatType.STAT_TotalNumberOfExtractorBuilt, false),
                Stat(StatisticManager.StatType.STAT_TotalObjectiveCompleted, false),
            };
            Set(display, "m_displayStats", shown);
            GameObject view = Child(stats, "ScrollView");
            // The panel is 300 high, and the bounds below are 600 high, twice the visible height.
            Add<UIPanel>(view).height = 300;
            UIScrollView scroll = Add<UIScrollView>(view);
            scroll.canMoveVertically = true;
            // The list is taller than the panel that shows it.
            scroll.bounds = new Bounds(Vector3.zero, new Vector3(400, 600, 0));
            Set(display, "m_label", Add<UILabel>(Child(view, "Stats")));
            // One bar, at the top, shows and moves the list.
            UIScrollBar bar = Add<UIScrollBar>(Child(stats, "ScrollBar"));
            // The bar starts at 0.
            bar.value = 0f;
            Set(display, "m_scrollbar", bar);
            // StatsScroll shares the scroll view, the bar and the settings page's input, so that
            // input moves the same list the bar shows.
            StatsScroll scroller = Add<StatsScroll>(stats);
            Set(scroller, "m_scrollView", scroll);
            Set(scroller, "m_scrollBar", bar);
            Set(scroller, "m_input", settings.GetComponent<NBInput>());
            SceneFiller.Fill(stats);

            // The store is opened from the save data menu.
            SettingsMenuUIManager.FunctionSettings open = new SettingsMenuUIManager.FunctionSettings();
            open.function = SettingsMenuUIManager.ESettingFunction.Store;
            open.nameLoc = "_SETTINGS_STORE";
            open.descriptionLoc = "_SETTINGS_STORE_DESC";
            open.OnClickFunction = new List<EventDelegate> { new EventDelegate(settings, "OpenStoreUI") };
            // The existing sub-functions are copied into a list and the store entry is appended
            // last. With two entries already there, the store becomes the third.
            List<SettingsMenuUIManager.FunctionSettings> saveData = new List<SettingsMenuUIManager.FunctionSettings>((SettingsMenuUIManager.FunctionSettings[])Get(settings, "m_saveDataSubFunction"));
            saveData.Add(open);
            Set(settings, "m_saveDataSubFunction", saveData.ToArray());
        }

        /// <summary>
        /// The description adds _DESC to the name, and the sprite uses the name itself.
        /// "_STORE_REMOVE_POLLUTION" gives description "_STORE_REMOVE_POLLUTION_DESC" and a sprite
        /// of the same name as the key.
        /// </summary>
        static StoreInfoManager.ItemInfo StoreItem(StoreInfoManager.EStoreFunctionType function, string name)
        {
            StoreInfoManager.ItemInfo item = new StoreInfoManager.ItemInfo();
            item.itemFunction = function;
            item.name = name;
            item.description = name + "_DESC";
            item.spriteName = name;
            return item;
        }

        /// <summary>
        /// currency marks a stat whose value is money, as opposed to a count.
        /// </summary>
        static StatsDisplay.DisplayStat Stat(StatisticManager.StatType type, bool currency)
        {
            StatsDisplay.DisplayStat stat = new StatsDisplay.DisplayStat();
            stat.statType = type;
            stat.currency = currency;
            return stat;
        }
    }
}
