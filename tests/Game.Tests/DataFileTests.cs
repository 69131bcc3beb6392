/*
 * Checks that DataFile.Load turns an asset path under Assets/Resources into a JSON file under
 * Resources.RootPath. The loaded object is named by that path without the prefix or extension. A
 * path with no file still gives an instance with its name and an empty levels array.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so tests that set the static
    /// Resources.RootPath do not overlap.
    /// </summary>
    [Collection("Engine")]
    public class DataFileTests
    {
        [Fact]
        public void AnAssetPathLoadsItsJsonResourceAndAMissingOneGivesAnEmptyInstance()
        {
            EngineLoop.Reset();
            string root = Directory.CreateTempSubdirectory("datafile").FullName;
            Directory.CreateDirectory(Path.Combine(root, "Data"));
            File.WriteAllText(Path.Combine(root, "Data", "Levels.json"),
                "{\"levels\":[{\"experienceNeededForNextLevel\":250.5},{\"experienceNeededForNextLevel\":600,\"enemyDamageAddedMultiplier\":1.5}]}");
            Resources.RootPath = root;

            // For example, Assets/Resources/Data/Levels.asset reads root/Data/Levels.json.
            LevelDataFile loaded = DataFile.Load<LevelDataFile>("Assets/Resources/Data/Levels.asset");
            Assert.Equal("Data/Levels", loaded.name);
            Assert.Equal(2, loaded.levels.Length);
            Assert.Equal(250.5f, loaded.levels[0].experienceNeededForNextLevel);
            Assert.Equal(600f, loaded.levels[1].experienceNeededForNextLevel);
            Assert.Equal(1.5f, loaded.levels[1].enemyDamageAddedMultiplier);

            LevelDataFile missing = DataFile.Load<LevelDataFile>("Assets/Resources/Data/Nothing.asset");
            Assert.NotNull(missing);
            Assert.Equal("Data/Nothing", missing.name);
            Assert.Empty(missing.levels);
            Directory.Delete(root, true);
        }
    }
}
