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

        /// <summary>Job 33: the executives' office is the pause menu's last page (left shoulder from the first).</summary>
        [Fact]
        public void OfficeIsThePauseMenusLastPage()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(HostRun.ToPlay + "press Return\nwait 60\npress LeftControl\nwait 60\nshow UI Root/Pause/PauseMenu(Clone)/ExecutiveUIManager/Room0\n");
                Assert.Contains("state: Pause", output);
                Assert.Contains("ExecutiveUIManager/Room0: active", output);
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
