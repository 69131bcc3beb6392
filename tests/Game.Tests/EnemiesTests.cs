using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 15 (enemies) and 19 (health bars, floaters), and the rules they rest on.</summary>
    [Collection("Engine")]
    public class EnemiesTests
    {
        /// <summary>
        /// The waves around the player start after 80 s: a fighter wing comes, fires its spread (a
        /// 2-point floater over the ship), then rams the ship and dies of it (its bar emptied).
        /// </summary>
        [Fact]
        public void FightersSpawnNearThePlayerFireAndDieRamming()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(HostRun.ToGame + "wait 4700\nshow UI Root/GamePlay\nwait 620\nshow UI Root/GamePlay\n").Replace("\r", "");
                string[] shows = output.Split("> show UI Root/GamePlay");

                Assert.DoesNotContain("hpLabel = \"2.0\"", shows[1]);
                Assert.Contains("hpLabel = \"2.0\"", shows[2]);
                Assert.Matches("healthLabel = \"0/1[01]\"", shows[2]);
                Assert.DoesNotContain("LogError: System", output.Split("state: GamePlay")[1].Split("state: Tutorial")[0]);
            }
        }

        [Fact]
        public void SpawnerIsClearedOnlyWhenEveryWaveHasSpawned()
        {
            EngineLoop.Reset();
            RadialSpawner spawner = new GameObject("spawner").AddComponent<RadialSpawner>();
            spawner.m_numOfWaves = 2;
            Assert.False(spawner.Cleared());
            spawner.m_numOfWaves = -1;
            Assert.True(spawner.Cleared());
        }

        [Fact]
        public void DamageIsScaledByTheAverageWeaknessToTheWeaponsTypes()
        {
            // The scout (gallery entry 6) takes 1.5 from bullets and 1 from lasers.
            Assert.Equal(15f, WeaponManager.GetDamageBasedOnWeaponSensitivity(10f, 1, 6));
            Assert.Equal(12.5f, WeaponManager.GetDamageBasedOnWeaponSensitivity(10f, (2 << 8) | 1, 6));
            Assert.Equal(10f, WeaponManager.GetDamageBasedOnWeaponSensitivity(10f, 0, 6));
        }

        [Fact]
        public void LevelsPastTheFileNeedTheAverageTimesTheLevelAndKeepTheLastMultipliers()
        {
            EngineLoop.Reset();
            new GameObject("experience").AddComponent<ExperienceManager>();
            Assert.Equal(200f, LevelDataFile.GetTargetLevelData(1).experienceNeededForNextLevel);
            // 10 levels, the last needing 1000: an average of 100 a level.
            LevelData past = LevelDataFile.GetTargetLevelData(14);
            Assert.Equal(1500f, past.experienceNeededForNextLevel);
            Assert.Equal(1.9f, past.enemyAwardAddedMultiplier);
            Assert.Equal(0.45f, past.enemyDamageAddedMultiplier);
        }
    }
}
