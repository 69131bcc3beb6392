// Jobs 32-34: businessmen and their pools, oxygen bars and the manager HUD; the executives' needs,
// their office (a page of the pause menu, as ExecutiveCollider hands input back to that menu) with a
// tamagotchi for each executive, and the tamagotchis' minigames.
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scene
    {
        /// <summary>The executives that have an office, each with its tamagotchi's minigame.</summary>
        static readonly BusinessmanManager.EBusinessmanType[] Executives =
        {
            BusinessmanManager.EBusinessmanType.Andreas, BusinessmanManager.EBusinessmanType.Danielle,
            BusinessmanManager.EBusinessmanType.David, BusinessmanManager.EBusinessmanType.Eva,
        };

        /// <summary>
        /// WireBusiness fills the game and UI objects with businessmen, the executives' settings,
        /// the HUD panels and the office page. Pool work is handed to GameplayParts as a callback
        /// that looks things up under the root it receives rather than under game.
        /// </summary>
        static partial void WireBusiness(GameObject game, GameObject ui)
        {
            // Businessmen: one prefab per regular type, equally likely, and one per executive.
            BusinessmanManager businessmen = game.GetComponentInChildren<BusinessmanManager>(true);
            // One slot per regular type, covering enum values 0 up to _INTERNAL_Businessman_Max -
            // 1. Each value is cast back to the type and built into a prefab named after it.
            GameObject[] regular = new GameObject[(int)BusinessmanManager.EBusinessmanType._INTERNAL_Businessman_Max];
            for (int i = 0; i < regular.Length; i++)
            {
                regular[i] = BusinessmanPrefab((BusinessmanManager.EBusinessmanType)i);
            }
            // The manager's executive prefab array is filled at the slot ExecutiveTypeToIndex
            // gives each executive. The local executives is read again in the callback to pool the
            // same prefabs.
            GameObject[] executives = (GameObject[])Get(businessmen, "m_ExecutivePrefab");
            foreach (BusinessmanManager.EBusinessmanType type in Executives)
            {
                executives[ExecutiveManager.ExecutiveTypeToIndex(type)] = BusinessmanPrefab(type);
            }
            Set(businessmen, "m_businessManPrefab", regular);
            Set(businessmen, "m_businessmanSpawnPossibilities", new[] { 1f, 1f, 1f });
            Set(businessmen, "m_executiveSpawnPossibility", 0.25f);
            // The callback captures regular and executives, so it pools exactly the prefabs built
            // above.
            GameplayParts.Add(root =>
            {
                GameObject pools = root.GetComponentInChildren<ObjectPoolManager>(true).gameObject;
                foreach (GameObject prefab in regular)
                {
                    // Each prefab gets its own pool, named after it, through BusinessmanPool.
                    BusinessmanPool(pools, prefab);
                }
                foreach (BusinessmanManager.EBusinessmanType type in Executives)
                {
                    BusinessmanPool(pools, executives[ExecutiveManager.ExecutiveTypeToIndex(type)]);
                }
                foreach (SolarSystemGenerator system in root.GetComponentsInChildren<SolarSystemGenerator>(true))
                {
                    // Every solar system under the root gets the same four executives as its
                    // executive set.
                    Set(system, "m_executiveSets", Executives);
                }
            });

            // Executives' needs: each need loses 0.5 a second; the boost runs from -25% to +50%.
            ExecutiveManager.ExecutiveSettings[] settings = (ExecutiveManager.ExecutiveSettings[])Get(game.GetComponentInChildren<ExecutiveManager>(true), "executives");
            // Settings are matched to types by position: entry i gets the (i+1)-th type after
            // _INTERNAL_Executive_LINE, so entry 0 takes the first executive type in the enum's
            // order.
            for (int i = 0; i < settings.Length; i++)
            {
                settings[i].type = BusinessmanManager.EBusinessmanType._INTERNAL_Executive_LINE + 1 + i;
                // The chained assignment gives all three needs the same decay.
                settings[i].HungerNeedsDecay = settings[i].ThirstNeedsDecay = settings[i].HappynessNeedsDecay = 0.5f;
                settings[i].MaxPositiveProductionBoost = 0.5f;
                settings[i].MaxNegativeProductionBoost = -0.25f;
            }

            GenericUIManager manager = ui.GetComponent<GenericUIManager>();
            // menuRoots is indexed by the GamePlay state's numeric value, so its order must follow
            // EState.
            GameObject hud = ((GenericUIManager.MenuRoot[])Get(manager, "menuRoots"))[(int)MainGameController.EState.GamePlay].root;
            BuildBusinessmanUI(Child(hud, "BusinessmanUIManager"));
            // BuildManagerHUD returns the component it built, so the manager gets it in the same
            // step.
            Set(manager, "m_managerHUD", BuildManagerHUD(Child(hud, "ManagerHUD")));

            // The office: the last page of the pause menu.
            MultiUI pause = ((GameObject)Get(manager, "pauseMenuPrefab")).GetComponent<MultiUI>();
            GameObject office = Child(pause.gameObject, "ExecutiveUIManager");
            // The office is deactivated before its components are added, so Unity holds their
            // Awake and OnEnable until the object is activated.
            office.SetActive(false);
            BuildOffice(Add<ExecutiveUIManager>(office));
            // Fill runs after BuildOffice, so it sees the office's whole hierarchy.
            SceneFiller.Fill(office);
            // menus and menuNames grow together, so the office and its name share the last index;
            // growing only one of them would pair pages with the wrong names.
            Set(pause, "menus", Append((GameObject[])Get(pause, "menus"), office));
            Set(pause, "menuNames", Append((string[])Get(pause, "menuNames"), "_PAUSE_EXECUTIVES"));
        }

        /// <summary>
        /// Returns a new array one longer with item at the end, e.g. {a, b} and c give {a, b, c};
        /// the given array is not modified.
        /// </summary>
        static T[] Append<T>(T[] array, T item)
        {
            T[] longer = new T[array.Length + 1];
            array.CopyTo(longer, 0);
            longer[array.Length] = item;
            return longer;
        }

        /// <summary>A businessman of the type: a trigger the player flies into.</summary>
        static GameObject BusinessmanPrefab(BusinessmanManager.EBusinessmanType type)
        {
            // The prefab is named after the type, e.g. Andreas.
            PooledObject pooled = Prefab<PooledObject>(type.ToString());
            // The trigger collider reports overlaps without a physical push. Businessman keeps the
            // type, so each spawned copy knows which kind it is.
            Add<CircleCollider2D>(pooled.gameObject).isTrigger = true;
            Add<Businessman>(pooled.gameObject).m_type = type;
            return pooled.gameObject;
        }

        static void BusinessmanPool(GameObject pools, GameObject prefab)
        {
            // The pool is a child of pools named after the prefab plus "_pool", e.g.
            // "Andreas_pool", and starts with two objects.
            ObjectPool pool = Add<ObjectPool>(Child(pools, prefab.name + "_pool"));
            Set(pool, "m_prefab", prefab.GetComponent<PooledObject>());
            Set(pool, "m_initialSize", 2);
        }

        /// <summary>
        /// Makes a child named name under parent, gives it a UILabel and returns the label for
        /// wiring.
        /// </summary>
        static UILabel Label(GameObject parent, string name)
        {
            return Add<UILabel>(Child(parent, name));
        }

        /// <summary>Oxygen bars and the investors' currency floaters over the HUD.</summary>
        static void BuildBusinessmanUI(GameObject go)
        {
            BusinessmanUIManager manager = Add<BusinessmanUIManager>(go);
            OxygenBarUI bar = Prefab<OxygenBarUI>("OxygenBar");
            Set(manager, "m_oxygenBarPrefab", bar.gameObject);
            CurrencyFloater floater = Prefab<CurrencyFloater>("CurrencyFloater");
            // The floater's amount text is its child "Amount". Both prefabs are stored on the
            // manager as GameObjects, not as their components.
            Set(floater, "m_currencyLabel", Label(floater.gameObject, "Amount"));
            Set(manager, "m_currencyFloaterPrefab", floater.gameObject);
        }

        /// <summary>The panel listing items, executives, managers, consultants, investors and the bonus.</summary>
        static ManagerHUD BuildManagerHUD(GameObject go)
        {
            ManagerHUD hud = Add<ManagerHUD>(go);
            Set(hud, "m_grid", Add<UIGrid>(Child(go, "Grid")));
            GameObject executive = Child(go, "Executives");
            // m_exeutiveRoot and m_exeLabel are used as the fields are spelled.
            Set(hud, "m_exeutiveRoot", executive);
            Set(hud, "m_exeLabel", Label(executive, "Boost"));
            GameObject managers = Child(go, "Managers");
            Set(hud, "m_managerRoot", managers);
            Set(hud, "m_managerProductionLabel", Label(managers, "Production"));
            // Consultant and Investor panels share one layout: a "Production" label and a "Time"
            // sprite of the Filled type, whose fill amount can show a fraction.
            foreach (string prefab in new[] { "Consultant", "Investor" })
            {
                GameObject panel = Child(go, prefab + "Panel");
                Label(panel, "Production");
                Add<UISprite>(Child(panel, "Time")).type = UIBasicSprite.Type.Filled;
                // The field name is built from the word: "Consultant" gives m_consultantPrefab,
                // while "Investor" stays m_InvestorPrefab.
                Set(hud, "m_" + prefab.Replace("Consultant", "consultant") + "Prefab", panel);
            }
            // Each item gets a fresh ItemsPanel with its root and number label, stored as
            // m_foodPanel, m_drinkPanel and m_entertainmentPanel.
            foreach (string item in new[] { "food", "drink", "entertainment" })
            {
                ManagerHUD.ItemsPanel panel = new ManagerHUD.ItemsPanel();
                panel.root = Child(go, item + "Panel");
                panel.numberLabel = Label(panel.root, "Number");
                Set(hud, "m_" + item + "Panel", panel);
            }
            Set(hud, "m_bonusLabel", Label(go, "Bonus"));
            return hud;
        }

        /// <summary>One room holding the executives; each executive opens its tamagotchi.</summary>
        static void BuildOffice(ExecutiveUIManager office)
        {
            GameObject go = Child(office.gameObject, "Room0");
            ExecutiveRoomCollider room = Add<ExecutiveRoomCollider>(go);
            Set(room, "m_executiveUI", office);
            // All four neighbours point back at the same room, so moving left, right, up or down
            // stays in Room0.
            room.leftRoom = room.rightRoom = room.upRoom = room.downRoom = room;
            room.executives = new ExecutiveRoomCollider.ExecutiveUI[Executives.Length];
            // Entry i pairs Executives[i] with the object built for it, so the room's list follows
            // the order of Executives.
            for (int i = 0; i < Executives.Length; i++)
            {
                room.executives[i].executiveType = Executives[i];
                room.executives[i].root = BuildExecutive(go, Executives[i]);
            }
        }

        static ExecutiveCollider BuildExecutive(GameObject room, BusinessmanManager.EBusinessmanType type)
        {
            // The child is named after the type. The index comes from the same
            // ExecutiveTypeToIndex as the manager's prefab array, which keeps the office and the
            // prefabs aligned.
            GameObject go = Child(room, type.ToString());
            ExecutiveCollider executive = Add<ExecutiveCollider>(go);
            executive.m_executiveIndex = ExecutiveManager.ExecutiveTypeToIndex(type);
            // m_dreamBubbletRoot is used as the field is spelled.
            Set(executive, "m_dreamBubbletRoot", Child(go, "DreamBubble"));
            // The bubble to click: it zooms into the tamagotchi, and hides while that is open.
            GameObject bubble = Child(go, "Bubble");
            Set(executive, "m_dreamBubbleSprite", bubble);
            // The click calls EnableTamagotchi with the bubble's activeSelf as its argument;
            // indexing parameters[0] relies on that method taking one parameter.
            EventDelegate open = new EventDelegate(executive, "EnableTamagotchi");
            open.parameters[0].obj = bubble;
            open.parameters[0].field = "activeSelf";
            Add<NB_UIButton>(bubble).onClick.Add(open);
            ExecutiveCollider.ExecutiveAnim anim = new ExecutiveCollider.ExecutiveAnim();
            anim.spineAnim = Add<SkeletonAnimation>(Child(go, "Spine"));
            // Both mood positions are the executive's own transform, so a change of mood does not
            // move the animation.
            anim.normalPosition = anim.angryPosition = go.transform;
            anim.idleAnimName = "idle";
            anim.propAnimName = "prop";
            anim.angryAnimName = "angry";
            Set(executive, "m_executiveAnim", anim);
            GameObject tamagotchi = Child(go, "Tamagotchi");
            // The tween moves the tamagotchi toward the transform of the ZoomedIn child.
            Add<TweenTransform>(tamagotchi).to = Child(go, "ZoomedIn").transform;
            TamagotchiManager manager = Add<TamagotchiManager>(tamagotchi);
            // The manager starts disabled, so Unity runs none of its Update calls until something
            // enables it.
            manager.enabled = false;
            Set(executive, "m_tamagotchiRoot", tamagotchi);
            Set(manager, "m_happyFace", Child(tamagotchi, "HappyFace"));
            Set(manager, "m_unhappyFace", Child(tamagotchi, "UnhappyFace"));
            GameObject menu = Child(tamagotchi, "Menu");
            Set(manager, "m_menuRoot", menu);
            // Two pointers in menu order: index 0 for stats and index 1 for the minigame.
            Set(manager, "m_menuPointer", new[] { Child(menu, "StatsPointer"), Child(menu, "MinigamePointer") });
            GameObject stats = Child(tamagotchi, "Stats");
            Set(manager, "m_statsRoot", stats);
            Set(manager, "m_foodsNum", Label(stats, "Food"));
            Set(manager, "m_drinksNum", Label(stats, "Drink"));
            Set(manager, "m_entertainmentsNum", Label(stats, "Entertainment"));
            Set(manager, "m_production", Label(stats, "Production"));
            // Three pointers in the same order as the three supply labels above.
            Set(manager, "m_statsPointer", new[] { Child(stats, "FoodPointer"), Child(stats, "DrinkPointer"), Child(stats, "EntertainmentPointer") });
            // Names come from each word. For example, "spoil" gives the child spoilRoot, stored as
            // spoilRoot, and a one-entry array spoils holding the child spoil0. Each root starts
            // hidden.
            foreach (string item in new[] { "food", "drink", "spoil" })
            {
                GameObject shown = Child(tamagotchi, item + "Root");
                shown.SetActive(false);
                Set(manager, item + "Root", shown);
                Set(manager, item + "s", new[] { Child(shown, item + "0") });
            }
            GameObject minigame = Child(tamagotchi, "Minigame");
            // Hidden until opened. The minigame component returned by BuildMinigame, not the child
            // object, is stored as m_minigameRoot.
            minigame.SetActive(false);
            Set(manager, "m_minigameRoot", BuildMinigame(minigame, type));
            return executive;
        }

        /// <summary>Each executive's tamagotchi plays its own game.</summary>
        static TamagotchiMinigameBase BuildMinigame(GameObject go, BusinessmanManager.EBusinessmanType type)
        {
            // The minigame root takes input at P99_Highest.
            Add<NBInput>(go).inputPriority = NBInputManager.EInputPriority.P99_Highest;
            GameObject start = Child(go, "Start");
            GameObject play = Child(go, "GamePlay");
            GameObject over = Child(go, "GameOver");
            TamagotchiMinigameBase game;
            // Andreas, Danielle and David each get their own game; Eva and any other type fall to
            // the first-person game.
            switch (type)
            {
                case BusinessmanManager.EBusinessmanType.Andreas:
                    game = HigherLower(go, play);
                    break;
                case BusinessmanManager.EBusinessmanType.Danielle:
                    game = DodgeShoot(go, play);
                    break;
                case BusinessmanManager.EBusinessmanType.David:
                    game = TreeChopper(go, play);
                    break;
                default:
                    game = Fps(go, play);
                    break;
            }
            // The four games share this wiring: start, play and game-over roots and the score
            // labels, set after the switch whichever game was chosen.
            Set(game, "m_startRoot", start);
            Set(game, "m_gamePlayRoot", play);
            Set(game, "m_gameOverRoot", over);
            // One score label sits in play and one on the game-over screen.
            Set(game, "m_scoreLabel", new[] { Label(play, "Score"), Label(over, "Score") });
            Set(game, "m_highScoreLabel", Label(over, "HighScoreTitle"));
            Set(game, "m_highScoreLabelVal", Label(over, "HighScore"));
            // The supply labels hang under "Supplies", a sibling of the three phase roots, so
            // hiding a phase root does not hide them.
            GameObject supplies = Child(go, "Supplies");
            Set(game, "m_foodLabel", Label(supplies, "Food"));
            Set(game, "m_drinkLabel", Label(supplies, "Drink"));
            Set(game, "m_entertainmentLabel", Label(supplies, "Entertainment"));
            return game;
        }

        /// <summary>
        /// Builds an 8 by 8 by 1 trigger box holding a dropping item of the given type, linked back
        /// to game.
        /// </summary>
        static TamagotchiMinigame_DroppingItem Item(GameObject parent, string name, TamagotchiMinigame_DroppingItem.ItemType type, TamagotchiMinigameBase game)
        {
            GameObject go = Child(parent, name);
            BoxCollider box = Add<BoxCollider>(go);
            box.size = new Vector3(8f, 8f, 1f);
            box.isTrigger = true;
            TamagotchiMinigame_DroppingItem item = Add<TamagotchiMinigame_DroppingItem>(go);
            item.itemType = type;
            Set(item, "m_minigameManager", game);
            return item;
        }

        static TamagotchiMinigameBase HigherLower(GameObject go, GameObject play)
        {
            TamagotchiHigherLowerManager game = Add<TamagotchiHigherLowerManager>(go);
            Set(game, "m_minigameType", TamagotchiMinigameBase.MinigameType.HigherLower);
            Set(game, "m_cardLabel", new[] { Label(play, "Card") });
            // The bonus card is hidden until the game deals it.
            TamagotchiMinigame_DroppingItem bonus = Item(play, "Bonus", TamagotchiMinigame_DroppingItem.ItemType.RandomSupplys, game);
            bonus.gameObject.SetActive(false);
            Set(game, "m_bonusPrefab", bonus);
            // Rewards come in rounds 2 to 3.
            Set(game, "m_minRewardRound", 2);
            Set(game, "m_maxRewardRound", 3);
            return game;
        }

        /// <summary>A ship in 4 lanes shooting up at falling enemies and food, over a scrolling background.</summary>
        static TamagotchiMinigameBase DodgeShoot(GameObject go, GameObject play)
        {
            TamagotchiMoveDodgeShootGameManager game = Add<TamagotchiMoveDodgeShootGameManager>(go);
            Set(game, "m_minigameType", TamagotchiMinigameBase.MinigameType.SpaceLaser);
            GameObject player = Child(play, "Player");
            player.tag = "Player";
            // The player starts at (-8, -24) with an 8 by 8 box; the 2 by 4 bullet box follows
            // below.
            player.transform.localPosition = new Vector3(-8f, -24f, 0f);
            Add<BoxCollider>(player).size = new Vector3(8f, 8f, 1f);
            Set(game, "m_player", player);
            Set(game, "m_canShoot", true);
            // Bullets travel from bottom to top at speed 60.
            Set(game, "m_bulletMovement", TamagotchiMoveDodgeShootGameManager.EBulletMovementType.Down2Up);
            Set(game, "m_bulletSpeed", 60f);
            GameObject bullet = Child(play, "Bullet");
            bullet.tag = "Bullet";
            Add<BoxCollider>(bullet).size = new Vector3(2f, 4f, 1f);
            Set(game, "m_bulletPrefab", bullet);

            TamagotchiDroppingItemManager items = Add<TamagotchiDroppingItemManager>(go);
            TamagotchiDroppingItemManager.DroppingItem enemy = new TamagotchiDroppingItemManager.DroppingItem();
            // Enemies: possibility 0.5, frequency 16, spawned randomly each wave.
            enemy.droppingPrefab = Item(play, "Enemy", TamagotchiMinigame_DroppingItem.ItemType.Enemy, game).gameObject;
            enemy.droppingPossibility = 0.5f;
            enemy.m_droppingForwardSpeedMultiplier = 1f;
            enemy.m_droppingFrequency = 16;
            enemy.m_spawnType = TamagotchiDroppingItemManager.ESpawnType.RandomlyEveryWave;
            // food is assigned from enemy and then given its own prefab, a frequency of 40 and one
            // spawn each wave.
            TamagotchiDroppingItemManager.DroppingItem food = enemy;
            food.droppingPrefab = Item(play, "Food", TamagotchiMinigame_DroppingItem.ItemType.Food, game).gameObject;
            food.m_droppingFrequency = 40;
            food.m_spawnType = TamagotchiDroppingItemManager.ESpawnType.OneEveryWave;
            Set(items, "m_droppingItems", new[] { enemy, food });
            // Four lanes across a screen 64 pixels wide.
            Set(items, "m_numOfLanes", 4);
            Set(items, "m_screenWidthPixel", 64);
            Set(items, "m_player", player);
            Set(items, "m_gamePlayRoot", play);

            // One background layer: the Star child moves at half speed over a range of 30 and
            // drops at frequency 16.
            TamagotchiBackgroundManager background = Add<TamagotchiBackgroundManager>(go);
            TamagotchiBackgroundManager.BackgroundSettings stars = new TamagotchiBackgroundManager.BackgroundSettings();
            stars.backgroundPrefab = Child(play, "Star");
            stars.movingSpeedMultiplier = 0.5f;
            stars.backgroundMoveRange = 30f;
            stars.backgroundDroppingFrequency = 16f;
            Set(background, "m_backgrounds", new[] { stars });
            Set(background, "m_gamePlayRoot", play);
            return game;
        }

        /// <summary>A lumberjack chopping a tree from either side, under a draining timer.</summary>
        static TamagotchiMinigameBase TreeChopper(GameObject go, GameObject play)
        {
            TamagotchiTreeChopperManager game = Add<TamagotchiTreeChopperManager>(go);
            Set(game, "m_minigameType", TamagotchiMinigameBase.MinigameType.WoodGuy);
            game.m_playerRoot = Child(play, "Player");
            // Four stance sprites are created in the order Idle, Chopping, Dazed, Bonk.
            foreach (string stance in new[] { "Idle", "Chopping", "Dazed", "Bonk" })
            {
                Add<UISprite>(Child(game.m_playerRoot, stance));
            }
            // The stance numbers 0 to 3 follow that creation order.
            game.m_idleStance = 0;
            game.m_choppingStance = 1;
            game.m_dazedStance = 2;
            game.m_bonkStance = 3;
            Set(game, "m_TreeSegmentPrefab", Child(play, "Segment"));
            GameObject branch = Child(play, "Branch");
            // The Fruit food item is a child of the branch, so every copy of the branch prefab
            // carries one.
            Item(branch, "Fruit", TamagotchiMinigame_DroppingItem.ItemType.Food, game);
            Set(game, "m_BranchPrefab", branch);
            GameObject timer = Child(play, "Timer");
            Set(game, "m_Timer", timer);
            Set(game, "m_TimerInner", Add<UISprite>(Child(timer, "Inner")));
            Set(game, "timeOutLabel", Label(play, "TimeOut"));
            // Segments are 12 wide and 16 high, the player is 4 wide, and every 4th segment gives
            // a reward.
            Set(game, "SegmentWidth", 12f);
            Set(game, "SegmentHeight", 16f);
            Set(game, "playerWidth", 4f);
            Set(game, "RewardEveryXSegment", 4);
            return game;
        }

        /// <summary>A first-person arena: an enemy walks at the player, a crate lies ahead.</summary>
        static TamagotchiMinigameBase Fps(GameObject go, GameObject play)
        {
            TamagotchiFPSGameManager game = Add<TamagotchiFPSGameManager>(go);
            Set(game, "m_minigameType", TamagotchiMinigameBase.MinigameType.ZombieAttack);
            // One life.
            Set(game, "m_maxLives", 1);
            Set(game, "m_livesLabel", Label(play, "Lives"));
            GameObject[] indicators = new GameObject[4];
            for (int i = 0; i < indicators.Length; i++)
            {
                // Child names come from the HitDirection value: "Hit" followed by the enum member
                // for each of 0 to 3.
                indicators[i] = Child(play, "Hit" + (TamagotchiFPSGameManager.HitDirection)i);
            }
            Set(game, "m_hitIndicators", indicators);
            GameObject player = Child(play, "Player");
            Add<BoxCollider>(player).size = Vector3.one;
            FPSMiniGameOnCollision body = Add<FPSMiniGameOnCollision>(player);
            Set(body, "m_FPSManagerInstance", game);
            // Two masks: touching an object tagged FPSEnemy hurts the player, and touching a Crate
            // collects it.
            FPSMiniGameOnCollision.CollisionMask hit = new FPSMiniGameOnCollision.CollisionMask { tag = "FPSEnemy", behaviour = FPSMiniGameOnCollision.Behaviour.enemyHitPlayer };
            FPSMiniGameOnCollision.CollisionMask crate = new FPSMiniGameOnCollision.CollisionMask { tag = "Crate", behaviour = FPSMiniGameOnCollision.Behaviour.collectItem };
            Set(body, "m_collisionMasks", new[] { hit, crate });
            GameObject enemy = Child(play, "Enemy");
            enemy.tag = "FPSEnemy";
            // The enemy starts 12 units ahead along +z and the crate 4 units ahead; both are given
            // a velocity of 1 unit a second along -z, toward the player.
            enemy.transform.localPosition = new Vector3(0f, 0f, 12f);
            Add<BoxCollider>(enemy).size = Vector3.one;
            Add<Rigidbody>(enemy).velocity = new Vector3(0f, 0f, -1f);
            GameObject box = Child(play, "Crate");
            box.tag = "Crate";
            box.transform.localPosition = new Vector3(0f, 0f, 4f);
            Add<BoxCollider>(box).size = Vector3.one;
            Add<Rigidbody>(box).velocity = new Vector3(0f, 0f, -1f);
            return game;
        }
    }
}
