using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BusinessTests
    {
        /// <summary>Job 33: the executives' office is the pause menu's last page (left shoulder from the first).</summary>
        [Fact]
        public void OfficeIsThePauseMenusLastPage()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(HostRun.ToGame + "press Return\nwait 60\npress LeftControl\nwait 60\nshow UI Root/Pause/PauseMenu(Clone)/ExecutiveUIManager/Room0\n");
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
