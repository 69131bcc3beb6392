using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 28–31 through the host: the solar system, its map, the galaxy map, the radar.</summary>
    public class GalaxyTests
    {
        /// <summary>
        /// Into free play, then up into the mothership (its first visit's tutorial closed), docked once the
        /// fighters' first wave is over (docking clears the enemies round the ship, not their bullets).
        /// </summary>
        const string Dock = "hold W\nwait 40\nrelease W\nwait 120\npress Space\nwait 400\npress Space\nwait 120\n";

        /// <summary>From the mothership down-left to the wormhole, its first visit's tutorial closed.</summary>
        const string ToWormhole = "hold A\nhold S\nwait 190\nrelease A\nrelease S\nwait 250\npress Space\nwait 60\n";

        const string Upgrades = "MothershipUI(Clone)/ShipUpgradeUIManager/";
        const string Map = "UI Root/Pause/PauseMenu(Clone)/SolarSystemMapUIManager";
        const string Galaxy = "UI Root/UI/GalaxyUI(Clone)/";
        const string Radar = "UI Root/GamePlay/RadarManager/";

        /// <summary>The local position a show printed for the path.</summary>
        static Vector3 At(string output, string path)
        {
            Match m = Regex.Match(output, Regex.Escape(path) + ": \\w+ at \\(([-0-9.]+), ([-0-9.]+), ([-0-9.]+)\\)");
            Assert.True(m.Success, path);
            return new Vector3(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value));
        }

        /// <summary>Degrees turned anticlockwise round the sun, from a to b.</summary>
        public static float Turn(Vector3 a, Vector3 b)
        {
            return (float)((Math.Atan2(b.y, b.x) - Math.Atan2(a.y, a.x)) * 180.0 / Math.PI);
        }

        /// <summary>No exception is logged once the input starts (the boot's belong to other parts).</summary>
        static void NoThrow(string output)
        {
            Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("> press Space")));
        }

        static string Words(string list)
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "Assets", "Resources", "NameLists")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return "(" + string.Join("|", File.ReadAllLines(Path.Combine(dir, "Assets", "Resources", "NameLists", list + ".txt")).Where(w => w.Length > 0).Select(Regex.Escape)) + ")?";
        }

        [Fact]
        public void FixedSystemPlacesNamedPlanetsBeltAndLandmarksAndThePlanetsOrbit()
        {
            string[] names;
            using (HostRun host = new HostRun())
            {
                string output = host.Run(HostRun.ToPlay + "show UI Root/GamePlay\nshow Gameplay/SolarSystem1/Motherbase\nshow Gameplay/SolarSystem1/Wormhole\n" +
                    "show Gameplay/SolarSystem1/BossSpawner\nshow Gameplay/SolarSystem1/BeltAsteroid(Clone)\n");
                names = Regex.Matches(output, "nameLabelPrefab\\(Clone\\) = \"(.+)\"").Select(m => m.Groups[1].Value).ToArray();
                Assert.Equal(4, names.Length);
                Regex word = new Regex("^" + Words("planet_firstNames") + Words("planet_middleNames") + Words("planet_lastNames") + "$");
                Assert.All(names, name => Assert.Matches(word, name));
                // Orbit labels carry the same names (pointing the way round to the planet).
                Assert.Matches("labelPrefab\\(Clone\\) = \"(<<<)?" + Regex.Escape(names[0]) + "(>>>)?\"", output);

                // Orbits at 20, 35 (the belt) and 50: the edge is 80 from the sun, the mothership half
                // way on the right, the wormhole 60 degrees round from it, the boss across the sun.
                Assert.Equal(new Vector3(40f, 0f, 0f), At(output, "SolarSystem1/Motherbase"));
                Assert.Equal(new Vector3(20f, -34.6f, 0f), At(output, "SolarSystem1/Wormhole"));
                Assert.Equal(new Vector3(-40f, 0f, 0f), At(output, "SolarSystem1/BossSpawner"));
                Vector3 asteroid = At(output, "BeltAsteroid(Clone)");
                Assert.InRange(((Vector2)asteroid).magnitude, 32.9f, 37.1f);
                NoThrow(output);
            }
            using (HostRun host = new HostRun())
            {
                string planets = "show Gameplay/SolarSystem1/" + names[0] + "\nshow Gameplay/SolarSystem1/" + names[1] + "\n";
                string[] output = host.Run(HostRun.ToPlay + planets + "wait 600\n" + planets).Split("> wait 600");
                // 0.3 and 0.1 degrees a second, for ten seconds, on their orbits.
                float[] radius = { 20f, 50f };
                float[] turn = { 3f, 1f };
                for (int i = 0; i < 2; i++)
                {
                    Vector3 before = At(output[0], names[i]);
                    Vector3 after = At(output[1], names[i]);
                    Assert.Equal(radius[i], ((Vector2)before).magnitude, 0.1f);
                    Assert.Equal(radius[i], ((Vector2)after).magnitude, 0.1f);
                    Assert.Equal(turn[i], Turn(before, after), 0.3f);
                }
            }
        }

        [Fact]
        public void SolarSystemMapShowsTheSystemAndItsPlanetsAndTracksOneOnceTheRadarUpgradeIsBought()
        {
            using (HostRun host = new HostRun())
            {
                const string Item = Map + "/movingRoot/planetListRoot/PlanetItem(Clone)";
                string output = host.Run(HostRun.ToPlay + "press Return\nwait 60\nshow " + Map + "/movingRoot/planetListRoot\n" +
                    "select " + Map + "/movingRoot/sun\nwait 60\nshow " + Map + "\n" +
                    "select " + Item + "\nwait 30\nshow " + Map + "/movingRoot\n" +
                    "press Space\nwait 10\nshow " + Map + "\nshow " + Map + "/movingRoot\nshow " + Map + "/planetTrackRoot\npress Return\nwait 10\n" +
                    Dock + "click " + Upgrades + "Upgrade6\nwait 10\nshow " + Upgrades + "Upgrade6\npress Escape\nwait 120\npress Return\nwait 60\nselect " + Item + "\nwait 30\n" +
                    "show " + Map + "/planetTrackRoot\npress Space\nwait 10\nshow " + Map + "/untrackLabel\nshow " + Item + "\npress Space\nwait 10\nshow " + Map + "/untrackLabel\n" +
                    "press D\nwait 120\nshow " + Map + "/movingRoot\n");
                string[] shows = output.Split("> show ");
                Assert.Contains("state: Pause", shows[0]);
                // One item for each planet.
                Assert.Equal(2, Regex.Matches(shows[1], "trackedDistLabel").Count);
                // The sun: the system's summary.
                Assert.Contains("NameLabel = \"SolarSystem1\"", shows[2]);
                Assert.Contains("solarSystemExtractorsAmountLabel = \"0\"", shows[2]);
                Assert.Contains("systemBonusLabel = \"0%\"", shows[2]);
                // A planet not landed on yet is unknown; the strip slides to it.
                Assert.Contains("NameLabel = \"Unknown\"", shows[4]);
                Assert.InRange(At(shows[5], "movingRoot").x, 0f, At(shows[3], "movingRoot").x - 1f);
                // No planet radar yet: nothing to track. Return closes the map.
                Assert.Contains("planetTrackRoot: inactive", shows[6]);
                Assert.Contains("state: GamePlay", shows[6]);
                // With the planet radar bought at the mothership, Space tracks the planet and again untracks it.
                Assert.Contains("Level = \"1\"", shows[7]);
                Assert.Contains("planetTrackRoot: active", shows[8]);
                Assert.Contains("untrackLabel: active", shows[9]);
                Assert.Contains("trackedDistLabel = \"Tracked\"", shows[10]);
                Assert.Contains("untrackLabel: inactive", shows[11]);
                // The stick picks the second planet item: the strip slides on to it (250 along).
                Assert.InRange(At(shows[12], "movingRoot").x, -260f, -200f);
                NoThrow(output);
            }
        }

        [Fact]
        public void GalaxyMapRefusesALockedSystemThenBuildsItsWormholeAndTeleportsThereWithTheCutScene()
        {
            using (HostRun host = new HostRun())
            {
                const string Cut = "GameController/ShipTransitionManager/";
                const string Second = "select " + Galaxy + "solarListRoot/SolarSystem2\nwait 30\n";
                string output = host.Run(HostRun.ToPlay + ToWormhole + "press Space\nwait 30\nshow " + Cut + "EnterWormhole\nwait 170\nshow " + Galaxy + "teleportPad\nshow " + Galaxy + "\n" +
                    Second + "show " + Galaxy + "solarSytemLockedPad\npress Space\nwait 10\nshow GameController/MessagesTipsUIManager\n" +
                    "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\nclick UI Root/CheatMenu/UnlockSolarSystem\nclick UI Root/CheatMenu/GiveMoolah\nclick UI Root/CheatMenu/Quit\nwait 30\n" +
                    Second + "show " + Galaxy + "\nshow " + Galaxy + "buildWormholePad\npress Space\nwait 10\nshow " + Galaxy + "teleportPad\nshow UI Root/GamePlay/Currency\n" +
                    "press Space\nwait 60\nshow " + Cut + "TeleportSolarSystem\nwait 190\nshow GameController/PlayerShip\nshow Gameplay/SolarSystem1\nshow Gameplay/SolarSystem2/Motherbase\nshow GameController/MusicManager\n");
                string[] shows = output.Split("> show ");
                Assert.Contains("state: CutScene", shows[0]);
                Assert.Contains("EnterWormhole: active", shows[1]);
                Assert.Contains("state: UI", shows[1]);
                Assert.Contains("teleportPad: active", shows[2]);
                Assert.Contains("solarSystemNameLabel = \"SolarSystem2\"", shows[3]);
                Assert.Contains("defeatBossDescription = \"Defeat the boss of the first solar system.\"", shows[3]);
                // The second system waits for the first one's boss.
                Assert.Contains("solarSytemLockedPad: active", shows[4]);
                Assert.DoesNotContain("state:", shows[4]);
                Assert.Contains("Text = \"Meet the unlock criteria first.\"", shows[5]);
                // The cheat beats the bosses and gives 100,000: the wormhole is for sale, Space builds it.
                Assert.Contains("state: Max", shows[5]);
                Assert.Contains("buildWormholeDescription = \"#100.000 thousand\"", shows[6]);
                Assert.Contains("buildWormholePad: active", shows[7]);
                Assert.Contains("teleportPad: active", shows[8]);
                Assert.Matches("Currency = \"#[0-9.]+\"", shows[9]);
                // Space teleports there: the cut-scene plays, the first system goes, the ship comes out below the second's mothership.
                Assert.Contains("state: CutScene", shows[9]);
                Assert.Contains("TeleportSolarSystem: active", shows[10]);
                Assert.Contains("state: GamePlay", shows[10]);
                Assert.Contains("PlayerShip: active at (40.0, -10.0, 0.0)", shows[11]);
                Assert.Contains("SolarSystem1: inactive", shows[12]);
                Assert.Contains("SolarSystem2/Motherbase: active at (40.0, 0.0, 0.0)", shows[13]);
                // Only the second system's track is heard: the first track's twelve layers (its clips unloaded) are silent, the second's IDLE plays.
                Assert.Matches("MusicManager: active[^\n]*(\n  \\w+ = stopped){13}\n  IDLE = playing[^\n]*(\n  \\w+ = stopped){10}(?!\n  )", shows[14]);
                NoThrow(output);
            }
        }

        [Fact]
        public void RadarShowsTheMothershipBlipANewGameHasAndATrackedPlanetWithItsDistanceOnceBought()
        {
            using (HostRun host = new HostRun())
            {
                const string Item = "select " + Map + "/movingRoot/planetListRoot/PlanetItem(Clone)\nwait 30\n";
                string output = host.Run(HostRun.ToPlay + "show " + Radar + "indicatorMotherBase\nshow " + Radar + "indicatorSun\nshow " + Radar + "indicatorwormhole\n" +
                    "show " + Radar + "indicatorPlanet\nshow " + Radar + "indicatorBoss\n" + Dock + "click " + Upgrades + "Upgrade6\nwait 10\nclick " + Upgrades + "Upgrade6\nwait 10\nshow " + Upgrades + "Upgrade6\n" +
                    "press Escape\nwait 120\npress Return\nwait 60\n" + Item + "press Space\nwait 10\nshow " + Map + "/movingRoot/planetListRoot\npress Return\nwait 60\n" +
                    "show " + Radar + "indicatorPlanet\nshow " + Radar + "indicatorMotherBase\n").Replace("\r", "");
                string[] shows = output.Split("> show ");
                // 10 below the mothership, in a range of 50 on a radar 200 wide: 40 up, no distance.
                Assert.Contains("indicatorMotherBase: active at (0.0, 40.0, 0.0) local (0.0, 40.0, 0.0)\n  distance = \"\"", shows[1]);
                for (int i = 2; i < 6; i++)
                {
                    Assert.Contains(": inactive", shows[i]);
                }
                // The planet radar's second level: the planet tracked on the map shows on the radar, with its distance.
                Assert.Contains("Level = \"2\"", shows[6]);
                float tracked = float.Parse(Regex.Match(shows[7], "trackedDistLabel = \"([0-9.]+)\"").Groups[1].Value);
                float distance = float.Parse(Regex.Match(shows[8], "indicatorPlanet: active .*\n  distance = \"([0-9]+\\.[0-9])\"").Groups[1].Value);
                Assert.InRange(distance, 1f, 90f);
                Assert.Equal(tracked, distance, 1f);
                // Placed by its distance over the range, a planet out of range on the rim.
                Vector3 blip = At(shows[8], "indicatorPlanet");
                Assert.Equal(200f * Math.Min(distance, 50f) / 50f, ((Vector2)blip).magnitude, 1f);
                // Out of the mothership, 3.5 below it.
                Assert.Contains("indicatorMotherBase: active at (0.0, 13.8, 0.0)", shows[9]);
                NoThrow(output);
            }
        }
    }

    /// <summary>The rule the galaxy's names rest on: names from the lists.</summary>
    [Collection("Engine")]
    public class GalaxyRuleTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Any).SetValue(target, value);
        }

        [Fact]
        public void NamesJoinAnOptionalWordFromEachListAndAreNeverEmpty()
        {
            EngineLoop.Reset();
            GameObject go = new GameObject("names");
            go.SetActive(false);
            RandomNameGeneratorManager names = go.AddComponent<RandomNameGeneratorManager>();
            string[][] lists = { new[] { "Ka", "Zo" }, new[] { "ri" }, new[] { "on" }, new[] { "Sol" }, new[] { "an" }, new[] { " Major" } };
            string[] fields = { "planet_firstNames", "planet_middleNames", "planet_lastNames", "solarsystem_firstNames", "solarsystem_middleNames", "solarsystem_lastNames" };
            for (int i = 0; i < fields.Length; i++)
            {
                Set(names, fields[i] + "Text", new TextAsset(string.Join("\n", lists[i]) + "\n"));
            }
            go.SetActive(true);

            HashSet<string> planets = new HashSet<string>();
            HashSet<string> systems = new HashSet<string>();
            for (int i = 0; i < 500; i++)
            {
                planets.Add(RandomNameGeneratorManager.GenerateRandomPlanetName());
                systems.Add(RandomNameGeneratorManager.GenerateRandomSolarSystemName());
            }
            HashSet<string> expected = new HashSet<string>();
            foreach (string first in new[] { "", "Ka", "Zo" })
            {
                foreach (string middle in new[] { "", "ri" })
                {
                    foreach (string last in new[] { "", "on" })
                    {
                        expected.Add(first + middle + last);
                    }
                }
            }
            expected.Remove("");
            Assert.Equal(expected.OrderBy(n => n), planets.OrderBy(n => n));
            Assert.Equal(new[] { " Major", "Sol", "Sol Major", "Solan", "Solan Major", "an", "an Major" }, systems.OrderBy(n => n, StringComparer.Ordinal));
            EngineLoop.Reset();
        }
    }
}
