/*
 * Most tests drive the game through a HostRun script of frame-timed input: hold, release, press,
 * wait, click, select and show. The output echoes each command after "> " and prints the shown
 * labels, active states and game state, and the asserts search that text. Three tests instead
 * build components directly and check currency text, extractor prices and store perks read from a
 * save. Static values those tests touch are put back in finally blocks. The Engine collection
 * keeps these tests from running alongside the others in it.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 22-27 through the host, and the rules they rest on.</summary>
    [Collection("Engine")]
    public class PlanetsTests
    {
        /// <summary>
        /// From below the mothership, round its right side, up to the nearest planet of the first system
        /// (its tutorial on the way answered, then a nudge into the planet), landing, and the planet
        /// screen's tutorial answered.
        /// </summary>
        static readonly string Land = HostRun.ToPlay + "hold W\nhold D\nwait 60\nrelease D\nwait 140\nrelease W\nwait 30\npress Space\nwait 60\npress Space\nwait 60\n" +
            "hold A\nwait 20\nrelease A\nwait 30\npress Space\nwait 180\npress Space\nwait 60\npress Space\nwait 60\n";

        [Fact]
        public void IncomePaysOverTimeAndATransporterShipsThePlanetsOutput()
        {
            using (HostRun host = new HostRun())
            {
                // After landing, Space buys an extractor, whose cost shows as the negative bubble.
                // The transporter is then ordered, the planet screen is left, and the currency is
                // read twice, 600 frames apart.
                string output = host.Run(Land + "wait 540\npress Space\nwait 10\nshow GamePlay/NegativeCurrencyBubble\nwait 1500\n" +
                    "click PlanetUI(Clone)/Transporter\nwait 60\npress Escape\nwait 200\nshow GamePlay/Currency\nwait 600\nshow GamePlay/Currency\n");
                Assert.Contains("NegativeCurrencyBubble = \"-#15.0\"", output);
                // Splitting on the currency prefix leaves one piece per read. The last two pieces
                // are the two final reads, each cut at its closing quote before parsing.
                string[] shown = output.Split("Currency = \"#");
                double before = double.Parse(shown[shown.Length - 2].Split('"')[0]);
                double after = double.Parse(shown[shown.Length - 1].Split('"')[0]);
                // One a second from the bank, half a second more from the sampler's output.
                Assert.InRange(after - before, 14.5, 15.5);
            }
        }

        [Fact]
        public void LandingOpensThePlanetScreenToBuyExtractorsAndUpgrades()
        {
            using (HostRun host = new HostRun())
            {
                // The script builds the first extractor through Upgrade1 and answers the tips,
                // then selects the planet screen and buys with Space. E is pressed between the
                // cost and buy-max reads. The cheat menu, opened with Shift+F1, gives money so buy
                // max can take several. Last it leaves the planet and pages to the statistics
                // entry with six S presses.
                string output = host.Run(Land + "show MessagesTipsUIManager/BuildingUnlocked\nclick PlanetUI(Clone)/Upgrade1\nwait 60\npress Space\nwait 60\npress Space\nwait 60\n" +
                    "show MessagesTipsUIManager/Message\nselect PlanetUI(Clone)\nwait 600\npress Space\nwait 10\nshow PlanetUI(Clone)\n" +
                    "press E\nwait 5\nshow PlanetUI(Clone)/costLabel\npress Space\nwait 10\nshow MessagesTipsUIManager/Message\n" +
                    "press E\nwait 5\npress E\nwait 5\nshow PlanetUI(Clone)/buyXLabel\npress Space\nwait 10\n" +
                    "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\nclick UI Root/CheatMenu/GiveMoolah\nclick UI Root/CheatMenu/Quit\nwait 5\npress E\nwait 5\n" +
                    "press Space\nwait 5\npress L\nwait 5\npress Space\nwait 5\nshow PlanetUI(Clone)\npress Escape\nwait 200\n" +
                    "press Space\nwait 60\npress Space\nwait 60\n" + ToSettings + "press S\npress S\npress S\npress S\npress S\npress S\nwait 2\nshow " + Settings + "statsRoot\n");
                Assert.Contains("state: UI", output);
                Assert.Contains("Name = \"Surface Sampler\"", output);
                Assert.Contains("Text = \"Build this extractor first.\"", output);
                Assert.Contains("Text = \"You need #", output);
                Assert.Contains("planetName = \"Nepais\"", output);
                Assert.Contains("extractorsNumLabel = \"1\"", output);
                Assert.Contains("baseProductionLabel = \"#0.5\"", output);
                Assert.Contains("costLabel = \"#17.2\"", output);
                Assert.Contains("costLabel = \"#350\"", output);
                Assert.Contains("buyXLabel = \"Buy max(3)\"", output);
                // Buy max counts all it bought: the one before and the three, then one more at x1.
                // Five samplers unlock the Deep Drill, the next button right: the d-pad moves to it and Space buys one.
                Assert.Matches("Count = \"5\"\\s+Count = \"1\"[\\s\\S]*nameLabel = \"Deep Drill\"", output.Substring(output.LastIndexOf("> show PlanetUI(Clone)\n")));
                // Six extractors are built: five samplers and the Deep Drill. Carriage returns are
                // dropped first so the match holds with either line ending.
                Assert.Contains("Extractors built\n6\n", output.Replace("\r", ""));
                // Only the text after the last echoed Escape is searched, so the GamePlay state
                // must come from leaving the planet.
                Assert.Contains("state: GamePlay", output.Substring(output.LastIndexOf("> press Escape")));
                // Any system exception logged after the UI state is first reached fails the test.
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("state: UI")));
            }
        }

        [Fact]
        public void DockingOpensTheMothershipUpgradesThatSellOutAndTheShipSelector()
        {
            using (HostRun host = new HostRun())
            {
                // These path prefixes are joined with the child names in the script; the ones
                // ending in a slash take a bare child name.
                const string Cheat = "click UI Root/CheatMenu/";
                const string Galaxy = "UI Root/UI/GalaxyUI(Clone)/solarListRoot/SolarSystem2";
                const string Page = "MothershipUI(Clone)/ShipUpgradeUIManager";
                const string Ships = "MothershipUI(Clone)/ShipSelectorUIManager/";
                // The first boss counted beaten and money given (cheats); the second system's
                // wormhole built from the galaxy map, the teleport there, and docking at its mothership.
                // The selector pages round to the upgrades, whose Escape leaves.
                string output = host.Run(HostRun.ToPlay + "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\n" + Cheat + "UnlockSolarSystem\n" +
                    Cheat + "GiveMoolah\n" + Cheat + "Quit\nwait 5\nhold S\nwait 30\nhold A\nwait 180\nrelease A\nrelease S\n" +
                    "press Space\nwait 60\npress Space\nwait 60\npress Space\nwait 200\nselect " + Galaxy + "\nwait 30\npress Space\nwait 30\npress Space\nwait 300\n" +
                    "hold W\nwait 40\nrelease W\nwait 60\npress Space\nwait 60\npress Space\nwait 60\npress Space\nwait 180\n" +
                    "click " + Page + "/Upgrade3\nwait 10\nshow " + Page + "\nclick " + Page + "/Upgrade3\nwait 10\nshow MessagesTipsUIManager/Message\n" +
                    "click " + Page + "/Upgrade1\nwait 10\nshow " + Page + "\n" +
                    "press RightControl\nwait 60\npress RightControl\nwait 60\nshow " + Ships + "Ship2/locked\nselect " + Ships + "Ship2\nwait 10\npress Space\nwait 10\n" +
                    "show " + Ships + "Ship1/selector\nshow " + Ships + "Ship2/selector\npress RightControl\nwait 60\npress Escape\nwait 180\n" +
                    "show PlayerShip/PlayerShipVisual(Clone)/Ship1\nshow PlayerShip/PlayerShipVisual(Clone)/Ship2\n");
                // Upgrade3 is clicked twice. The first click buys it, and its cost label then
                // reads Sold out. The second click only brings up the Sold out message.
                Assert.Contains("costLabel = \"Sold out\"", output);
                Assert.Contains("Text = \"Sold out\"", output);
                Assert.Contains("nameLabel = \"Hull Plating\"", output);
                // After Upgrade1 is bought, the next upgrade is expected to be Hull Plating at
                // #15.0.
                Assert.Contains("costLabel = \"#15.0\"", output);
                Assert.Contains("state: UI", output);
                // The second system's ship is open to the selector, equipped, and flown out.
                Assert.Contains("Ship2/locked: inactive", output);
                Assert.Contains("Ship1/selector: inactive", output);
                Assert.Contains("Ship2/selector: active", output);
                Assert.Contains("state: GamePlay", output.Substring(output.LastIndexOf("> press Escape")));
                Assert.Contains("Ship1: inactive", output);
                Assert.Contains("Ship2: active", output);
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("state: UI")));
            }
        }

        [Fact]
        public void TheObjectivesPageShowsTheObjectiveLandingCompleted()
        {
            using (HostRun host = new HostRun())
            {
                // After landing, the planet is left and the pause menu is opened with Return.
                // RightControl pages to the objectives, where the row for objective 1 is selected
                // and its details shown.
                string output = host.Run(Land + "press Escape\nwait 200\npress Return\nwait 60\npress RightControl\nwait 60\n" +
                    "show ObjectiveUIManager/progressLabel\nselect ObjectiveUIManager/ScrollView/Rows/Row(Clone)/1\nwait 2\nshow ObjectiveUIManager\n");
                // One of the six objectives is done: the landing.
                Assert.Contains("progressLabel = \"1/6\"", output);
                Assert.Contains("nameLabel = \"001 Explorer\"", output);
                Assert.Contains("descriptionLabel = \"Land on a planet.\"", output);
                Assert.Contains("statLabel = \"1/1\"", output);
            }
        }

        /// <summary>From GamePlay: pause, then page left round to the settings page.</summary>
        const string ToSettings = "press Tab\nwait 5\npress LeftControl\nwait 5\npress LeftControl\nwait 5\n";
        /// <summary>
        /// Ends with a slash, so the names of the settings page's children can be appended
        /// directly.
        /// </summary>
        const string Settings = "UI Root/Pause/PauseMenu(Clone)/SettingsMenuUIManager/";

        [Fact]
        public void TheStoreOpensFromTheSaveDataListAndClosesBackToIt()
        {
            using (HostRun host = new HostRun())
            {
                const string Store = "UI Root/Pause/StoreUI(Clone)";
                // On the settings page, Space enters the entries and two S presses reach the store
                // entry, which Space opens.
                string output = host.Run(HostRun.ToPlay + ToSettings + "press Space\nwait 3\npress S\npress S\nwait 2\npress Space\nwait 10\n" +
                    "show " + Store + "\nshow " + Settings + "buttonGrid\npress Escape\nwait 10\nshow " + Store + "\nshow " + Settings + "buttonGrid\n");
                // The piece before the first show is dropped, so pieces 1 to 4 are the four shows
                // in script order.
                string[] shows = output.Split("> show ");
                Assert.Contains(Store + ": active", shows[1]);
                Assert.Contains("buttonGrid: inactive", shows[2]);
                Assert.Contains(Store + ": inactive", shows[3]);
                Assert.Contains("buttonGrid: active", shows[4]);
                Assert.Contains("nameLabel = \"Store\"", shows[4]);
                // Closing the store leaves the game state unchanged, so no state line may appear
                // between the two pairs of shows.
                Assert.DoesNotContain("state:", shows[3]);
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("> press Tab")));
            }
        }

        [Fact]
        public void TheStatisticsEntryListsTheStatsAndScrollsThem()
        {
            using (HostRun host = new HostRun())
            {
                // An extractor bought on the first planet; the take-off tutorial answered.
                string output = host.Run(Land + "press Space\nwait 10\npress Escape\nwait 200\npress Space\nwait 60\npress Space\nwait 60\n" + ToSettings +
                    "press S\npress S\npress S\npress S\npress S\npress S\nwait 2\nshow " + Settings + "statsRoot\n" +
                    "hold DownArrow\nwait 30\nrelease DownArrow\nshow " + Settings + "statsRoot/ScrollBar\n");
                // Carriage returns are removed so the multi-line stats text matches with plain
                // newlines.
                string[] shows = output.Replace("\r", "").Split("> show ");
                Assert.Contains("statsRoot: active", shows[1]);
                Assert.Contains("Moolah spent\n#15.0\n\nPlanets explored\n1\n\nExtractors built\n1\n\nObjectives completed\n1\n", shows[1]);
                // The scroll bar starts at 0 before the stick is held.
                Assert.Contains("ScrollBar = 0\n", shows[1]);
                // 30 frames of the right stick down at 0.01 a frame.
                Assert.InRange(double.Parse(shows[2].Split("ScrollBar = ")[1].Split('\n')[0]), 0.29, 0.31);
            }
        }

        static void SetField(object target, string name, object value)
        {
            // Finds the field whether it is public or private, static or instance. If the name is
            // not found, GetField returns null and the call throws.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        static void SetStatic(System.Type type, string name, object value)
        {
            // Passes null as the target, since the field is static.
            type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
        }

        static CurrencyManager.NumberNames Number(string name, int zeros)
        {
            CurrencyManager.NumberNames number = new CurrencyManager.NumberNames();
            number.name = name;
            number.numOfZeros = zeros;
            return number;
        }

        [Fact]
        public void Currency2StringScalesByTheFirstRowAboveTheValue()
        {
            EngineLoop.Reset();
            GameObject go = new GameObject("currency");
            go.SetActive(false);
            CurrencyManager currency = go.AddComponent<CurrencyManager>();
            // The rows sit at 0, 3, 6 and 9 zeros. They are set while the object is inactive, so
            // they are in place before the component is enabled.
            SetField(currency, "m_numberList", new[] { Number("", 0), Number("K", 3), Number("M", 6), Number("", 9) });
            go.SetActive(true);
            try
            {
                // Below the K row no suffix is added. 15.04 shows one decimal as 15.0, while 150
                // shows none.
                Assert.Equal("#15.0", CurrencyManager.Currency2String(15.04));
                // 42.7 gives 42, so the fraction is dropped, not rounded, and the two false flags
                // leave out the currency sign.
                Assert.Equal("42", CurrencyManager.Currency2String(42.7, false, false));
                Assert.Equal("#150", CurrencyManager.Currency2String(150));
                Assert.Equal("#-5", CurrencyManager.Currency2String(-5));
                // 1500 reaches the K row: 1500 / 10^3 = 1.5, shown with three decimals.
                Assert.Equal("#1.500 K", CurrencyManager.Currency2String(1500));
                // 1234567 / 10^6 = 1.234567, rounded to three decimals as 1.235.
                Assert.Equal("#1.235 M", CurrencyManager.Currency2String(1234567));
                // 1e9 reaches the 9-zero row, which is expected to give the too-large text rather
                // than a number. NaN gives the same text.
                Assert.Equal("#" + Localization.Get("_NUM_TOOLARGE"), CurrencyManager.Currency2String(1e9));
                Assert.Equal(Localization.Get("_NUM_TOOLARGE"), CurrencyManager.Currency2String(double.NaN, false));
                Assert.Equal(1.5, CurrencyManager.GetRelativeCurrencyValue(1500, 2000));
            }
            finally
            {
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void ExtractorPricesFollowTheSeriesForTenHundredAndMax()
        {
            EngineLoop.Reset();
            string root = Directory.CreateTempSubdirectory("planets").FullName;
            // One extractor, costing 10 and producing 1, with no stats attached.
            File.WriteAllText(Path.Combine(root, "ResourceDataFile.json"), "{\"extractors\":[{\"cost\":10,\"basicProduction\":1," +
                "\"statType1\":-1,\"statType2\":-1,\"statType3\":-1}]}");
            string previousRoot = Resources.RootPath;
            Resources.RootPath = root;
            // The cached data instance is cleared so that the file under the temporary root is the
            // one used.
            SetStatic(typeof(ResourceDataFile), "m_instance", null);
            PlanetResource.extractorsUnlocked = null;
            GameObject go = new GameObject("planet");
            go.AddComponent<StatisticManager>();
            PlanetResource planet = go.AddComponent<PlanetResource>();
            try
            {
                // n extractors with k already owned cost 10 × 1.15^k × (1.15^n − 1) / 0.15. With k
                // = 0 and n = 2 that is 10 + 11.5 = 21.5.
                Assert.Equal(10.0, planet.GetPriceOfExtractor(0, 1), 6);
                Assert.Equal(21.5, planet.GetPriceOfExtractor(0, 2), 6);
                Assert.Equal(10.0 * (System.Math.Pow(1.15, 10) - 1) / 0.15, planet.GetPriceOfExtractor(0, 10), 6);
                Assert.Equal(10.0 * (System.Math.Pow(1.15, 100) - 1) / 0.15, planet.GetPriceOfExtractor(0, 100), 3);
                // 22 covers two (21.5) but not three (21.5 + 13.225). 9 is below the first price
                // of 10.
                Assert.Equal(2, planet.GetMaxAmountAffordable(0, 22));
                Assert.Equal(0, planet.GetMaxAmountAffordable(0, 9));

                // With two owned, the next one costs 10 × 1.15² = 13.225. 14 buys one, since two
                // would cost 13.225 + 15.20875. Production is 2 × 1 = 2.
                planet.UpdateExtractorAmount(0, 2);
                Assert.Equal(13.225, planet.GetPriceOfExtractor(0, 1), 6);
                Assert.Equal(1, planet.GetMaxAmountAffordable(0, 14));
                Assert.Equal(2f, planet.GetProduction());
            }
            finally
            {
                EngineLoop.Reset();
                Resources.RootPath = previousRoot;
                SetStatic(typeof(ResourceDataFile), "m_instance", null);
                PlanetResource.extractorsUnlocked = null;
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AStorePerkRestoredFromTheSaveTakesEffectAndItsToggleUndoesIt()
        {
            EngineLoop.Reset();
            GameObject go = new GameObject("store");
            StoreInfoManager store = go.AddComponent<StoreInfoManager>();
            // Three items, with item i getting function i, so the save below is read in that
            // order.
            StoreInfoManager.ItemInfo[] items = new StoreInfoManager.ItemInfo[3];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = new StoreInfoManager.ItemInfo();
                items[i].itemFunction = (StoreInfoManager.EStoreFunctionType)i;
            }
            StoreInfoManager.itemInfos = items;
            try
            {
                // The test's own balance: three production boosts owned and on, pollution removal
                // owned and on, the ship visual owned but off.
                MemoryStream save = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(save);
                writer.Write(3); writer.Write(true);
                writer.Write(1); writer.Write(false);
                writer.Write(1); writer.Write(true);
                save.Position = 0;
                BinaryReader reader = new BinaryReader(save);
                StoreInfoManager.ReadFromBuffer(ref reader);
                Assert.Equal(3, CurrencyManager.microtransactionPower);
                Assert.False(PlayerShipVisual.VisualUpgraded);
                Assert.True(PlanetResource.IsRemovePollutedPurchased);

                // Switching an item off and calling UpdateFunction is expected to undo its perk:
                // the production boost falls to 0 and pollution removal is cleared.
                StoreInfoManager.itemInfos[0].switchedOn = false;
                StoreInfoManager.UpdateFunction(0);
                StoreInfoManager.itemInfos[2].switchedOn = false;
                StoreInfoManager.UpdateFunction(2);
                Assert.Equal(0, CurrencyManager.microtransactionPower);
                Assert.False(PlanetResource.IsRemovePollutedPurchased);
            }
            finally
            {
                // These statics outlive the test, so they are put back for the rest of the
                // collection.
                CurrencyManager.microtransactionPower = 0;
                PlanetResource.IsRemovePollutedPurchased = false;
                EngineLoop.Reset();
            }
        }
    }
}
