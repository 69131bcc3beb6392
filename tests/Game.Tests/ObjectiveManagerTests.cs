/*
 * Writes a temporary data folder with three objectives, one level and no extractors, and points
 * resource loading at it. It then reloads the objective and level data, clears the objective
 * dictionaries and adds the statistic and experience managers. Stat changes are expected to reveal
 * an objective once any of its stats makes progress. An objective completes once when all its
 * stats are met, raising the completion count and awarding its experience. The finally block
 * resets and reloads again so that the temporary data does not outlive the test.
 */
using System.IO;
using UnityEngine;
using Xunit;
using Stat = StatisticManager.StatType;
using State = ObjectiveManager.EObjectiveState;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ObjectiveManagerTests
    {
        /// <summary>
        /// Builds one objective's JSON by concatenation: stats are written as their enum numbers,
        /// and the third slot is always none. The values use default number-to-text conversion, so
        /// 3 and 10f are written as "3" and "10".
        /// </summary>
        private static string Objective(int id, Stat stat1, double value1, Stat stat2, double value2, float experience)
        {
            return "{\"id\":" + id + ",\"statType1\":" + (int)stat1 + ",\"statValue1\":" + value1 +
                   ",\"statType2\":" + (int)stat2 + ",\"statValue2\":" + value2 +
                   ",\"statType3\":" + (int)Stat.STAT_NONE + ",\"awardExperience\":" + experience + "}";
        }

        [Fact]
        public void ProgressRevealsAndMeetingEveryStatCompletesOnce()
        {
            EngineLoop.Reset();
            string root = Directory.CreateTempSubdirectory("objectives").FullName;
            File.WriteAllText(Path.Combine(root, "ObjectiveDataFile.json"), "{\"objectives\":[" +
                Objective(1, Stat.STAT_PlayerDiedTimes, 3, Stat.STAT_NONE, 0, 10f) + "," +
                Objective(2, Stat.STAT_PlayerDiedTimes, 3, Stat.STAT_PlayerDamageTaken, 1, 5f) + "," +
                Objective(3, Stat.STAT_MoolahLostEver, 5, Stat.STAT_NONE, 0, 0f) + "]}");
            File.WriteAllText(Path.Combine(root, "LevelDataFile.json"), "{\"levels\":[{\"experienceNeededForNextLevel\":1000}]}");
            File.WriteAllText(Path.Combine(root, "ResourceDataFile.json"), "{\"extractors\":[]}");
            Resources.RootPath = root;
            ObjectiveDataFile.Reload();
            LevelDataFile.Reload();
            ObjectiveManager.ResetObjectiveDictionaries();
            GameObject managers = new GameObject("managers");
            managers.AddComponent<StatisticManager>();
            managers.AddComponent<ExperienceManager>();
            try
            {
                // One death is progress towards objectives 1 and 2, so both turn Revealed.
                StatisticManager.IncrementStat(Stat.STAT_PlayerDiedTimes, 1);
                // Moolah lost set to -2 is below zero, so objective 3, with a target of 5, is
                // expected to stay Unknown.
                StatisticManager.SetStat(Stat.STAT_MoolahLostEver, -2);
                Assert.Equal(State.Revealed, ObjectiveManager.GetObjectiveState(1));
                Assert.Equal(State.Revealed, ObjectiveManager.GetObjectiveState(2));
                Assert.Equal(State.Unknown, ObjectiveManager.GetObjectiveState(3));

                // This increment already brings deaths to 1 + 2 = 3, meeting objective 1's target.
                // The next one takes it to 4, and the objective must not complete a second time,
                // so the completion count stays 1 and experience stays 10.
                StatisticManager.IncrementStat(Stat.STAT_PlayerDiedTimes, 2);
                StatisticManager.IncrementStat(Stat.STAT_PlayerDiedTimes, 1);
                Assert.Equal(State.Completed, ObjectiveManager.GetObjectiveState(1));
                Assert.Equal(State.Revealed, ObjectiveManager.GetObjectiveState(2));
                Assert.Equal(1, StatisticManager.GetStat(Stat.STAT_TotalObjectiveCompleted));
                Assert.Equal(10f, ExperienceManager.CurrentExperience);

                // One damage taken meets objective 2's second stat, its deaths already being at 4
                // against 3. Completions become 2 and experience 10 + 5 = 15.
                StatisticManager.IncrementStat(Stat.STAT_PlayerDamageTaken, 1);
                Assert.Equal(State.Completed, ObjectiveManager.GetObjectiveState(2));
                Assert.Equal(2, StatisticManager.GetStat(Stat.STAT_TotalObjectiveCompleted));
                Assert.Equal(15f, ExperienceManager.CurrentExperience);
            }
            finally
            {
                EngineLoop.Reset();
                ObjectiveDataFile.Reload();
                LevelDataFile.Reload();
                ObjectiveManager.ResetObjectiveDictionaries();
                Directory.Delete(root, true);
            }
        }
    }
}
