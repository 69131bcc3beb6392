using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BusinessTests
    {
        /// <summary>
        /// Job 32: an extractor bought on Kaloia, the business radar bought at the mothership; a
        /// businessman (a consultant) spawns with his oxygen bar, the ship flies into him, the manager
        /// HUD shows his boost, hides, and E brings it back.
        /// </summary>
        [Fact]
        public void WithTheBusinessRadarAndAProducingPlanetABusinessmanSpawnsAndJoins()
        {
            using (HostRun host = new HostRun())
            {
                const string Hud = "show UI Root/GamePlay/ManagerHUD\n";
                string output = host.Run(HostRun.ToPlay +
                    // To Kaloia, its tutorial, land, the planet screen's tutorial, buy a sampler, leave.
                    "hold A\nhold W\nwait 225\nrelease W\nwait 40\nrelease A\nwait 30\npress Space\nwait 60\npress Space\nwait 60\npress Space\nwait 200\n" +
                    "press Space\nwait 60\npress Space\nwait 60\npress Space\nwait 30\npress Escape\nwait 200\npress Space\nwait 60\npress Space\nwait 60\n" +
                    // To the mothership, its tutorial, dock, buy the business radar, undock.
                    "hold D\nhold S\nwait 140\nrelease S\nwait 60\nrelease D\nwait 60\npress Space\nwait 60\npress Space\nwait 60\npress Space\nwait 200\npress Space\nwait 60\n" +
                    "click UI Root/UI/MothershipUI(Clone)/ShipUpgradeUIManager/Upgrade4\nwait 10\nshow UI Root/UI/MothershipUI(Clone)/ShipUpgradeUIManager\npress Escape\nwait 900\n" +
                    // The spawn's tutorial; fly into the consultant; his tutorial.
                    "press Space\nwait 10\nshow UI Root/GamePlay/OxygenBar(Clone)\nhold W\nhold A\nwait 50\nrelease W\nwait 340\nrelease A\nwait 30\n" +
                    "show MessagesTipsUIManager\n" + Hud + "press Space\nwait 60\npress Space\nwait 300\n" + Hud + "press E\nwait 60\n" + Hud);
                Assert.Contains("nameLabel = \"Business Radar\"", output);
                Assert.Contains("OxygenBar(Clone): active", output);
                Assert.Contains("Text = \"Consultant hired: production +200% for 60 seconds\"", output);
                string[] huds = output.Split("> show UI Root/GamePlay/ManagerHUD");
                Assert.Equal(4, huds.Length);
                Assert.Contains("ManagerHUD: active", huds[1]);
                Assert.Contains("Production = \"X2\"", huds[1]);
                Assert.Contains("Bonus = \"200%\"", huds[1]);
                Assert.Contains("ManagerHUD: inactive", huds[2]);
                Assert.Contains("ManagerHUD: active", huds[3]);
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("> hold A")));
            }
        }

        const string Office = "UI Root/Pause/PauseMenu(Clone)/ExecutiveUIManager/Room0/";

        /// <summary>The cheat menu recruits every executive (its tutorial answered); pause, the office page, its room.</summary>
        const string ToOffice = "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\nclick UI Root/CheatMenu/UnlockExecutives\npress Escape\nwait 10\n" +
            "press Space\nwait 60\npress Space\nwait 60\npress Space\nwait 60\npress Return\nwait 60\npress LeftControl\nwait 60\nclick " + Office + "\nwait 5\n";

        /// <summary>
        /// Job 33: recruited executives sit in the office, the pause menu's last page; an
        /// executive's dream bubble zooms into its tamagotchi, whose stats show the items and a
        /// boost that falls as the needs decay; Escape goes back to its menu and out.
        /// </summary>
        [Fact]
        public void TheOfficeOpensAnExecutivesTamagotchiWithItsStats()
        {
            using (HostRun host = new HostRun())
            {
                string stats = "show " + Office + "Andreas/Tamagotchi/Stats\n";
                string output = host.Run(HostRun.ToPlay + ToOffice + "show " + Office + "Andreas\nclick " + Office + "Andreas/Bubble\nwait 90\n" +
                    "show " + Office + "Andreas/Tamagotchi/HappyFace\npress Space\nwait 10\n" + stats + "wait 600\n" + stats +
                    "press Escape\nwait 10\nshow " + Office + "Andreas/Tamagotchi/Menu\npress Escape\nwait 90\nshow " + Office + "Andreas/Bubble\n");
                Assert.Contains("state: Pause", output);
                Assert.Contains("Room0/Andreas: active", output);
                Assert.Contains("HappyFace: active", output);
                // 75 in every need: -25% + 75% of the 75-point range; ten seconds later each need lost 5.
                string[] shown = output.Split("> show " + Office + "Andreas/Tamagotchi/Stats");
                Assert.Contains("Production = \"+28%\"", shown[1]);
                Assert.Contains("Food = \"0\"", shown[1]);
                Assert.Contains("Production = \"+24%\"", shown[2]);
                Assert.Contains("Tamagotchi/Menu: active", output);
                Assert.Contains("Andreas/Bubble: active", output.Substring(output.LastIndexOf("> show")));
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("state: Pause")));
            }
        }

        /// <summary>
        /// Job 34: each executive's minigame from its tamagotchi menu: start, play, quit to game over
        /// (score, high score, supplies earned), back to the start screen and the menu. The
        /// supplies won feed an executive.
        /// </summary>
        [Fact]
        public void EachExecutivesMinigamePlaysToAHighScoreAndEarnsSupplies()
        {
            using (HostRun host = new HostRun())
            {
                string input = HostRun.ToPlay + ToOffice;
                // Andreas guesses higher twice, Danielle moves a lane left and shoots, David chops, Eva waits for the crate (a supply).
                string[] plays = { "press W\nwait 10\npress W\nwait 10\n", "press A\nwait 5\nhold Space\nwait 600\nrelease Space\nwait 2\n",
                    "hold D\nhold Space\nwait 300\nrelease D\nrelease Space\nwait 2\n", "wait 300\n" };
                string[] executives = { "Andreas", "Danielle", "David", "Eva" };
                for (int i = 0; i < executives.Length; i++)
                {
                    string game = Office + executives[i] + "/Tamagotchi/Minigame";
                    input += "click " + Office + executives[i] + "/Bubble\nwait 90\npress S\nwait 10\npress Space\nwait 20\nshow " + game + "/Start\npress Space\nwait 10\n" +
                        plays[i] + "press Escape\nwait 10\nshow " + game + "\npress Escape\nwait 10\nshow " + game + "/Start\npress Escape\nwait 10\npress Escape\nwait 90\n";
                }
                string stats = "show " + Office + "David/Tamagotchi/Stats\n";
                input += "click " + Office + "David/Bubble\nwait 90\npress Space\nwait 10\npress S\nwait 10\n" + stats + "press Space\nwait 10\npress Space\nwait 10\n" + stats;
                string output = host.Run(input);

                string[] overs = output.Split("/Tamagotchi/Minigame\n");
                Assert.Equal(5, overs.Length);
                Assert.Contains("Score = \"2\"", overs[1]);
                Assert.Contains("HighScore = \"2\"", overs[1]);
                // Danielle's enemies fall in random lanes: the run ends on the game-over screen with its best.
                Assert.Contains("HighScore = \"", overs[2]);
                Assert.Contains("HighScore = \"1\"", overs[3]);
                Assert.Contains("Food = \"1\"", overs[3]);
                Assert.Contains("HighScore = \"5\"", overs[4]);
                Assert.Equal(9, output.Split("/Minigame/Start: active").Length);
                string[] shown = output.Split("> show " + Office + "David/Tamagotchi/Stats");
                // Down selects food, Space feeds one: one item fewer, a higher boost.
                int food = int.Parse(shown[1].Split("Food = \"")[1].Split('"')[0]);
                Assert.True(food >= 1);
                Assert.Contains("Food = \"" + (food - 1) + "\"", shown[2]);
                Assert.NotEqual(shown[1].Split("Production = ")[1].Split('\n')[0], shown[2].Split("Production = ")[1].Split('\n')[0]);
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("state: Pause")));
            }
        }

        /// <summary>Managers on one object, filled as a scene would be, with the tamagotchi beeps, awake.</summary>
        private static GameObject Managers(params System.Type[] scripts)
        {
            EngineLoop.Reset();
            GameObject go = new GameObject("managers");
            go.SetActive(false);
            foreach (System.Type script in scripts)
            {
                go.AddComponent(script);
            }
            for (int i = 1; i <= 3; i++)
            {
                GameObject beep = new GameObject("Tamagotchi_Beep" + i);
                beep.transform.SetParent(go.transform);
                beep.AddComponent<AudioData>().audioClip = new AudioClip();
                beep.GetComponent<AudioData>().audioClip.name = beep.name;
            }
            SceneFiller.Fill(go);
            go.SetActive(true);
            EngineLoop.Step();
            return go;
        }

        [Fact]
        public void RecruitedExecutivesNeedsDecayEachSecondItemsFeedThemAndTheBoostFollows()
        {
            GameObject go = Managers(typeof(StatisticManager), typeof(ManagerHUD), typeof(ExecutiveManager));
            ExecutiveManager.ExecutiveSettings[] executives = ExecutiveManager.GetExecutiveInfomations();
            executives[0].HungerNeedsDecay = 10f;
            executives[0].ThirstNeedsDecay = 5f;
            executives[0].MaxPositiveProductionBoost = 1f;
            executives[0].currentLevel = 1;
            ExecutiveManager.NumOfExecutives = 1;

            EngineLoop.RunFrames(61);
            Assert.Equal(65f, executives[0].currentHungerStat);
            Assert.Equal(70f, executives[0].currentThirstStat);
            Assert.Equal(75f, executives[1].currentHungerStat);
            // Mean need 70/100 between bounds 0 and 1.
            Assert.Equal(0.7f, ExecutiveManager.TotalProductionBoost, 3);

            Assert.False(ExecutiveManager.GiveItem(0, ExecutiveManager.NeedsItemType.Food));
            ExecutiveManager.ItemQuantity[0] = 2;
            Assert.True(ExecutiveManager.GiveItem(0, ExecutiveManager.NeedsItemType.Food));
            Assert.Equal(85f, executives[0].currentHungerStat);
            Assert.True(ExecutiveManager.GiveItem(0, ExecutiveManager.NeedsItemType.Food));
            Assert.Equal(100f, executives[0].currentHungerStat);
            Assert.Equal(0, ExecutiveManager.ItemQuantity[0]);
        }

        [Fact]
        public void FpsGameLosesALifePerEnemyHitAndEndsSavingTheHighScore()
        {
            GameObject go = Managers(typeof(StatisticManager), typeof(SoundManager), typeof(NBInput), typeof(TamagotchiFPSGameManager));
            TamagotchiFPSGameManager game = go.GetComponent<TamagotchiFPSGameManager>();
            game.State = TamagotchiMinigameBase.EState.GamePlay;
            game.EnemyKilled(1);
            game.EnemyKilled(1);
            Assert.Equal(10f, game.Score);
            game.EnemyHitPlayer(TamagotchiFPSGameManager.HitDirection.left);
            game.EnemyHitPlayer(TamagotchiFPSGameManager.HitDirection.right);
            Assert.Equal(TamagotchiMinigameBase.EState.GamePlay, game.State);
            game.EnemyHitPlayer(TamagotchiFPSGameManager.HitDirection.behind);
            Assert.Equal(TamagotchiMinigameBase.EState.GameOver, game.State);
            Assert.Equal(10f, StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_HigherLower));
        }
    }
}
