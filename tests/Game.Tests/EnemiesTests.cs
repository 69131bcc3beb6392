using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 15 (enemies), 17 (the boss and scout battles), 18 (drones), 21 (the gallery), and the rules they rest on.</summary>
    [Collection("Engine")]
    public class EnemiesTests
    {
        /// <summary>
        /// The waves around the player start after 80 s of play: fighters come, hit the ship with
        /// their spread (2-point floaters) and die ramming it; each kill pays salvage (a currency
        /// bubble), XP (a level up and its pop-up) and the kill stat (the First Blood objective).
        /// Then a scout comes, spots the ship and calls a screen-locked battle that ends in the
        /// reward screen. The asteroid field keeps no more than its three asteroids.
        /// </summary>
        [Fact]
        public void FightersFireAndDieRammingThenAScoutCallsABattle()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(HostRun.ToPlay + "wait 4400\n" + string.Concat(Enumerable.Repeat("wait 60\nshow UI Root/LevelUp\nshow UI Root/GamePlay\n", 17)) +
                    "show UI Root/GamePlay\nshow UI Root/levelLabel\nshow MessagesTipsUIManager\n" +
                    "wait 900\n" + string.Concat(Enumerable.Repeat("press Space\nwait 100\n", 4)) + "wait 600\nshow UI Root/RewardScreenUIManager\n" +
                    "show " + Field + "Asteroid_3\nshow " + Field + "Asteroid_4\n").Replace("\r", "");
                string play = output.Substring(output.IndexOf("> wait 4400"));
                string hud = play.Substring(play.LastIndexOf("> show UI Root/GamePlay"), play.IndexOf("> wait 900") - play.LastIndexOf("> show UI Root/GamePlay"));
                string scout = play.Substring(play.IndexOf("> wait 900"));

                Assert.Contains("UI Root/LevelUp: active", play);
                Assert.Matches("hpLabel = \"2\\.\\d\"", play);
                Assert.Matches("healthLabel = \"0/1\\d\"", hud);
                Assert.Matches("CurrencyBubble = \"\\+#", hud);
                Assert.Matches("levelLabel = \"[2-9]\"\\s+> show MessagesTipsUIManager", hud);
                Assert.Contains("Name = \"First Blood\"", hud);
                Assert.Contains("titleLabel = \"Battle won!\"", scout);
                Assert.Contains("statName = \"Time taken\"", scout);
                Assert.Contains("AsteroidField/Asteroid_3: active", scout);
                Assert.Contains("not found: " + Field + "Asteroid_4", scout);
                Assert.DoesNotContain("LogError: System", play);
            }
        }

        const string Field = "Gameplay/SolarSystem1/AsteroidField/";

        /// <summary>
        /// With the wormhole's price in hand (the cheat menu's money) the ship flies toward the boss:
        /// the story warns, the screen locks with the boss battle UI, the snake grows its body and
        /// tail and fights; killed (the cheat menu's kill), it unlocks the screen, shows the reward
        /// rows (the boss alone fell: no fighter counted) and sets the boss-defeated stat (the Boss
        /// Hunter objective, shown for its 3 s).
        /// </summary>
        [Fact]
        public void TheSnakeBossLocksTheScreenAndPaysOnDefeat()
        {
            using (HostRun host = new HostRun())
            {
                const string Cheat = "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\nclick UI Root/CheatMenu/";
                const string Snake = "Gameplay/SolarSystem1/BossSpawner/BossBattle/SnakeLair/";
                string output = host.Run(HostRun.ToPlay + Cheat + "GiveMoolah\nclick UI Root/CheatMenu/Quit\nhold A\nwait 330\nrelease A\n" +
                    string.Concat(Enumerable.Repeat("wait 100\npress Space\n", 4)) + "wait 120\nshow UI Root/screenSpaceBattleUI_Boss\nshow " + Snake + "BossSnake_1/Body/SnakeTail_1\n" +
                    Cheat + "KillAllEnemies\nclick UI Root/CheatMenu/Quit\nwait 120\nshow UI Root/RewardScreenUIManager\nshow UI Root/screenSpaceBattleUI_Boss\nshow MessagesTipsUIManager\n").Replace("\r", "");
                string[] after = output.Split("click UI Root/CheatMenu/KillAllEnemies");

                Assert.Contains("UI Root/screenSpaceBattleUI_Boss: active", after[0]);
                Assert.Contains("SnakeTail_1: active", after[0]);
                Assert.Contains("titleLabel = \"Boss defeated!\"", after[1]);
                Assert.Matches("statName = \"Enemies destroyed\"\\s+statValue = \"0\"", after[1]);
                Assert.Contains("statName = \"Time taken\"", after[1]);
                Assert.Contains("UI Root/screenSpaceBattleUI_Boss: inactive", after[1]);
                Assert.Contains("Name = \"Boss Hunter\"", after[1]);
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("GiveMoolah")));
            }
        }

        /// <summary>
        /// The drone upgrade bought in the mothership (the cheat menu's money; Escape leaves straight
        /// from the upgrades page, the weapon mixer never opened): a kill (the
        /// target drone below the ship, killed by the cheat menu twice: the first only takes its
        /// shield) then brings a drone that orbits the ship about 3 units out (it follows its slot
        /// with a lag) and fights the nearest enemy: its 2-point shots take the fresh target drone's
        /// bar (30, 6 units below) down while the player never fires. When the fighters come, the
        /// drone, hit in turn, is lost.
        /// </summary>
        [Fact]
        public void TheDroneUpgradeGivesKillsADroneThatOrbitsFightsAndIsLost()
        {
            using (HostRun host = new HostRun())
            {
                const string Upgrade = "UI Root/UI/MothershipUI(Clone)/ShipUpgradeUIManager/Upgrade10";
                const string Kill = "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\nclick UI Root/CheatMenu/KillAllEnemies\nclick UI Root/CheatMenu/Quit\n";
                string output = host.Run(HostRun.ToPlay + "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\nclick UI Root/CheatMenu/GiveMoolah\nclick UI Root/CheatMenu/Quit\n" +
                    "hold W\nwait 30\nrelease W\nwait 300\npress Space\nwait 60\npress Space\nwait 120\nclick " + Upgrade + "\nwait 10\nshow " + Upgrade + "\n" +
                    "wait 70\npress Escape\nwait 200\n" + Kill + "wait 30\n" + Kill + string.Concat(Enumerable.Repeat("wait 60\nshow PlayerPerkDrone_1\nshow PlayerShip\nshow UI Root/GamePlay\n", 8)) +
                    "wait 3800\n" + string.Concat(Enumerable.Repeat("wait 60\nshow PlayerPerkDrone_1\n", 16))).Replace("\r", "");
                string fight = output.Substring(output.IndexOf("> wait 3800"));

                Assert.Contains("Level = \"1\"", output.Substring(output.IndexOf("> show " + Upgrade)));
                System.Text.RegularExpressions.MatchCollection orbits = System.Text.RegularExpressions.Regex.Matches(output,
                    "PlayerPerkDrone_1: active at \\(([-\\d.]+), ([-\\d.]+), 0.0\\).*\\n> show PlayerShip\\nPlayerShip: active at \\(([-\\d.]+), ([-\\d.]+),");
                Assert.NotEmpty(orbits);
                foreach (System.Text.RegularExpressions.Match orbit in orbits)
                {
                    float[] p = orbit.Groups.Cast<System.Text.RegularExpressions.Group>().Skip(1).Select(g => float.Parse(g.Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    Assert.InRange(new Vector2(p[0] - p[2], p[1] - p[3]).magnitude, 1.5f, 4.5f);
                }
                System.Text.RegularExpressions.MatchCollection target = System.Text.RegularExpressions.Regex.Matches(output.Substring(0, output.IndexOf("> wait 3800")), "healthLabel = \"(\\d+)/30\"");
                Assert.Contains(target.Cast<System.Text.RegularExpressions.Match>(), m => int.Parse(m.Groups[1].Value) is > 0 and <= 26);
                Assert.Matches("PlayerPerkDrone_1: active[\\s\\S]*PlayerPerkDrone_1: inactive", fight);
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("GiveMoolah")));
            }
        }

        /// <summary>
        /// Kills (the cheat menu twice: the first takes the target drone's shield and breaks an
        /// asteroid, entry 5; the second kills the drone, entry 0) unlock their gallery buttons; the
        /// page shows the first entry's name and description, and the enemies never killed stay "???".
        /// </summary>
        [Fact]
        public void AKillUnlocksItsGalleryEntry()
        {
            using (HostRun host = new HostRun())
            {
                const string Kill = "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\nclick UI Root/CheatMenu/KillAllEnemies\nclick UI Root/CheatMenu/Quit\n";
                string output = host.Run(HostRun.ToPlay + Kill + "wait 30\n" + Kill +
                    string.Concat(Enumerable.Repeat("wait 100\npress Space\n", 3)) + "wait 120\npress Return\nwait 30\n" +
                    string.Concat(Enumerable.Repeat("press RightControl\nwait 40\n", 2)) + "show EnemyGalleryUIManager\npress D\nwait 10\nshow EnemyGalleryUIManager/nameLabel\n").Replace("\r", "");
                string page = output.Substring(output.IndexOf("> show EnemyGalleryUIManager"));

                Assert.Contains("EnemyGalleryUIManager: active", page);
                Assert.Contains("nameLabel = \"Fighter\"", page);
                Assert.Contains("discriptionLabel = \"A light fighter that guards the system's miners.\"", page);
                Assert.Matches("classLabel = \"Normal\"(\\s+classLabel = \"\\?\\?\\?\"){4}\\s+classLabel = \"Environment\"(\\s+classLabel = \"\\?\\?\\?\"){3}", page);
                // The stick moves the selection on to the second entry.
                Assert.Contains("nameLabel = \"Small Loot Crate\"", output.Substring(output.IndexOf("> show EnemyGalleryUIManager/nameLabel")));
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("KillAllEnemies")));
            }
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
