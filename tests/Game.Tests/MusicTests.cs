using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 35 and 36: the in-game music layers and the pause menu's music player.</summary>
    public class MusicTests
    {
        /// <summary>The text after the n-th occurrence of the command, up to the next command.</summary>
        internal static string After(string output, string command, int n = 1)
        {
            int at = -1;
            for (int i = 0; i < n; i++)
            {
                at = output.IndexOf("> " + command, at + 1);
            }
            int end = output.IndexOf("\n> ", at + 1);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        [Fact]
        public void TitleThenIdleMusicAndFlyingFadesLayersInAndOut()
        {
            using (HostRun host = new HostRun())
            {
                const string music = "show GameController/MusicManager";
                string output = host.Run(HostRun.ToTitle + music + "\n" + HostRun.ToPlay.Substring(HostRun.ToTitle.Length) + music + "\nhold D\nwait 30\n" + music + "\nwait 90\n" + music + "\nrelease D\nwait 200\n" + music
                    + "\npress Return\nwait 100\n" + music + "\n");

                Assert.Matches("TITLE = playing 0.75", After(output, music, 1));
                Assert.Matches("IDLE = playing 0.75", After(output, music, 2));
                Assert.DoesNotMatch("TITLE = playing", After(output, music, 2));
                // Half way through the crossfade both layers play at part volume.
                Assert.Matches("IDLE = playing 0\\.[1-6]", After(output, music, 3));
                Assert.Matches("FLYING = playing 0\\.[1-6]", After(output, music, 3));
                Assert.Matches("FLYING = playing 0.75", After(output, music, 4));
                Assert.DoesNotMatch("IDLE = playing", After(output, music, 4));
                Assert.Matches("IDLE = playing 0.75", After(output, music, 5));
                Assert.DoesNotMatch("FLYING = playing", After(output, music, 5));
                // The pause menu stops the game's layers; its map page plays the menus' layer.
                Assert.Contains("state: Pause", output);
                Assert.DoesNotMatch("IDLE = playing", After(output, music, 6));
                Assert.Matches("UI_Generic = playing", After(output, music, 6));
            }
        }

        [Fact]
        public void MusicPlayerTogglesLayersPlaysOneShotsAndSwitchesTrack()
        {
            using (HostRun host = new HostRun())
            {
                const string page = "UI Root/Pause/PauseMenu(Clone)/MusicUIManager";
                string output = host.Run(HostRun.ToPlay + "press Return\nwait 30\n"
                    + "press RightControl\nwait 40\npress RightControl\nwait 40\npress RightControl\nwait 40\n"
                    + "show " + page + "\n"
                    + "click " + page + "/musicItemGridRoot/LoopTrack(Clone)\nclick " + page + "/musicItemGridRoot/OneShotTrack(Clone)\nwait 60\n"
                    + "show " + page + "\n"
                    + "click " + page + "/musicItemGridRoot/LoopTrack(Clone)\nwait 90\nshow " + page + "\n"
                    + "click " + page + "/NextTrack\nwait 10\nshow " + page + "\n"
                    + "click " + page + "/PrevTrack\nwait 10\nshow " + page + "\n"
                    + "click " + page + "/NextTrack\nclick " + page + "/musicItemGridRoot/LoopTrack(Clone)\npress Escape\n" + SideGameTests.Dock);

                string shown = After(output, "show " + page, 1);
                Assert.Contains(": active", shown);
                Assert.Contains("TrackName = \"Track1\"", shown);
                Assert.Equal(3, Regex.Matches(shown, "Track\\(Clone\\) = stopped").Count);
                // The first looping layer and the one-shot play; the second layer waits.
                shown = After(output, "show " + page, 2);
                Assert.Matches("LoopTrack\\(Clone\\) = playing 0.75\n  LoopTrack\\(Clone\\) = stopped\n  OneShotTrack\\(Clone\\) = playing", shown);
                // Toggled off, the layer fades out.
                Assert.Matches("LoopTrack\\(Clone\\) = stopped\n  LoopTrack\\(Clone\\) = stopped", After(output, "show " + page, 3));
                // Next: past the locked second system, the extra track after the systems; previous: back to the first.
                Assert.Contains("TrackName = \"Track3\"", After(output, "show " + page, 4));
                Assert.Contains("TrackName = \"Track1\"", After(output, "show " + page, 5));
                // A layer played on the third track is a remix, kept in the save made at docking.
                Assert.Equal(1.0, SavedStat(host, StatisticManager.StatType.STAT_Remix_The_Third_Song));
            }
        }

        [Fact]
        public void MusicPageSlidesItsTrackNameInAndTypesItsBackground()
        {
            using (HostRun host = new HostRun())
            {
                const string page = "UI Root/Pause/PauseMenu(Clone)/MusicUIManager/";
                string output = host.Run(HostRun.ToPlay + "press Return\nwait 30\npress RightControl\nwait 2\npress RightControl\nwait 2\npress RightControl\nwait 10\n"
                    + "show " + page + "TrackName\nwait 60\nshow " + page + "TrackName\nshow " + page + "Background\nwait 120\nshow " + page + "Background\n");

                // The page's tween controller slides the track name in when the page shows.
                Match sliding = Regex.Match(After(output, "show " + page + "TrackName", 1), "local \\(0\\.0, ([\\d.]+), 0\\.0\\)");
                Assert.InRange(float.Parse(sliding.Groups[1].Value, CultureInfo.InvariantCulture), 1f, 199f);
                Assert.Contains("local (0.0, 0.0, 0.0)", After(output, "show " + page + "TrackName", 2));
                // Its background label types random capitals and spaces, a few a second.
                string first = Regex.Match(After(output, "show " + page + "Background", 1), "Background = \"([^\"]*)\"").Groups[1].Value;
                string later = Regex.Match(After(output, "show " + page + "Background", 2), "Background = \"([^\"]*)\"").Groups[1].Value;
                Assert.Matches("^[A-Z \n]{2,}$", first);
                Assert.StartsWith(first, later);
                Assert.InRange(later.Length - first.Length, 5, 14);
            }
        }

        [Fact]
        public void PresentationHelpersDoTheirWork()
        {
            using (HostRun host = new HostRun())
            {
                const string stars = "GameController/SpaceBackground/Stars", chain = "GameController/ShipTransitionManager/EnterMotherBase/Chain/";
                const string tiles = "show " + stars + "\nshow " + stars + "/Center\nshow " + stars + "/Vertical\nshow " + stars + "/Diagonal\n";
                const string fader = "show GameController/ShipTransitionManager/EnterMotherBase/Fader\n", flash = "show HitFlash_2\nwait 1\n";
                string output = host.Run("press Space\nwait 20\nshow UI Root/Loading\nwait 380\nshow UI Root/FrontEnd\nshow UI Root/Loading\n" + HostRun.ToPlay.Substring(HostRun.ToTitle.Length)
                    + "show UI Root/GamePlay/TouchControls\nshow SolarSystem1/Sun\nshow SolarSystem1/Wormhole\n" + tiles
                    + "hold D\nwait 12\nrelease D\nwait 60\nhold DownArrow\nwait 20\nrelease DownArrow\nwait 4\nshow HitFlash_1\n" + flash + flash + flash + flash + "wait 150\nshow HitFlash_1\n"
                    + "hold W\nwait 30\nrelease W\nwait 300\n" + tiles
                    + "press Space\nwait 60\npress Space\nwait 20\nshow " + chain + "Banner\nshow " + chain + "Caption\nwait 50\nshow " + chain + "Caption\n"
                    + "press Escape\nwait 30\n" + fader + "wait 60\n"
                    + "press Escape\nwait 130\npress Tab\nwait 5\npress LeftControl\nwait 5\npress LeftControl\nwait 5\npress Space\nwait 3\npress Space\nwait 3\n"
                    + "press Escape\nwait 3\npress S\nwait 2\npress Space\nwait 60\nshow UI Root/Pause/CloudSyncUI(Clone)/Data\n");

                // Loading, the spinner loops its sprites; the title's prompt takes the PC's button art.
                Assert.Contains("Spinner = sprite Loading1", After(output, "show UI Root/Loading"));
                Assert.Contains("Spinner = sprite Loading0", After(output, "show UI Root/Loading", 2));
                Assert.Contains("StartPrompt = sprite Start of Buttons_pc", After(output, "show UI Root/FrontEnd"));
                Assert.Contains("TouchControls: inactive", After(output, "show UI Root/GamePlay/TouchControls"));
                // The sun's surface is tinted orange and scrolls; the wormhole's swirl pulses back and forth.
                Assert.Matches("Surface = material _Color RGBA\\(1\\.000, 0\\.500, 0\\.000, 1\\.000\\) _MainTex offset \\([1-9]", After(output, "show SolarSystem1/Sun"));
                Assert.Contains("_BoolVal1 0 _BoolVal2 1", After(output, "show SolarSystem1/Wormhole"));
                // The star layer's 40-unit tiles make a 2x2 block round the ship (40, -10): the
                // vertical and diagonal tiles go below, on its side; flying up drifts the layer up.
                Assert.Contains("Center: active at (40.0, 0.0, 0.0)", After(output, "show " + stars + "/Center"));
                Assert.Contains("at (40.0, -40.0, 0.0)", After(output, "show " + stars + "/Vertical"));
                Assert.Contains("at (80.0, -40.0, 0.0)", After(output, "show " + stars + "/Diagonal"));
                Match drift = Regex.Match(After(output, "show " + stars + "\n", 2), "at \\([\\d.]+, ([\\d.]+), 0\\.0\\)");
                Assert.InRange(float.Parse(drift.Groups[1].Value, CultureInfo.InvariantCulture), 0.5f, 5f);
                // Bullets hitting the target flash; only every other flash flickers, and each despawns.
                Assert.Contains("HitFlash_1 = light on", After(output, "show HitFlash_1"));
                string flashes = string.Concat(After(output, "show HitFlash_2", 1), After(output, "show HitFlash_2", 2), After(output, "show HitFlash_2", 3), After(output, "show HitFlash_2", 4));
                Assert.Contains("HitFlash_2 = light on", flashes);
                Assert.Contains("HitFlash_2 = light off", flashes);
                Assert.Contains("HitFlash_1: inactive", After(output, "show HitFlash_1", 2));
                // The docking cut-scene's chain slides its banner in, and only then its caption;
                // Escape skips it and the fader shrinks away.
                Assert.Matches("local \\(0\\.0, 1\\d\\d\\.\\d, 0\\.0\\)", After(output, "show " + chain + "Banner"));
                Assert.Contains("local (0.0, 200.0, 0.0)", After(output, "show " + chain + "Caption"));
                Assert.Contains("local (0.0, 0.0, 0.0)", After(output, "show " + chain + "Caption", 2));
                Assert.Matches("scale \\(2\\d\\d\\d\\.", After(output, fader.Trim()));
                // Behind the cloud panel, ones and zeros type away.
                Assert.Matches("Data = \"[01\\s]*[01]", After(output, "show UI Root/Pause/CloudSyncUI(Clone)/Data"));

                // Orbit Rivals dresses each launched ship at random: one look, a stripe or not, a callsign.
                string looks = "";
                foreach (string part in new[] { "", "/Looks/Look0", "/Looks/Look1", "/Looks/Look2", "/Stripe" })
                {
                    looks += "show Player1Ship_1" + part + "\nshow Player2Ship_1" + part + "\n";
                }
                output = host.Run("wait 10\npress Return\npress KeypadEnter\nwait 5\n" + looks, "--scene OrbitRivals");
                foreach (string ship in new[] { "Player1Ship_1", "Player2Ship_1" })
                {
                    Assert.Single(Regex.Matches(output, ship + "/Looks/Look\\d: active"));
                    Assert.Matches("Callsign = \"(Ace|Comet|Nova)\"", After(output, "show " + ship));
                }
                Assert.Contains("Player1Ship_1/Stripe: active", output);
                Assert.Contains("Player2Ship_1/Stripe: inactive", output);
            }
        }

        /// <summary>A statistic as the save file holds it: after the count of stats (785), each as a double.</summary>
        internal static double SavedStat(HostRun host, StatisticManager.StatType stat)
        {
            byte[] save = File.ReadAllBytes(host.SaveFile);
            int at = 0;
            while (BitConverter.ToInt32(save, at) != 785)
            {
                at++;
            }
            return BitConverter.ToDouble(save, at + 4 + 8 * (int)stat);
        }
    }

    [Collection("Engine")]
    public class ScreenFaderTests
    {
        [Fact]
        public void AFadeStartedWhenTheLastOneEndsRuns()
        {
            UnityEngine.EngineLoop.Reset();
            ScreenFader fader = new UnityEngine.GameObject("Fader").AddComponent<ScreenFader>();
            bool covered = false;
            fader.BeginFadeIn(() => fader.BeginFadeOut(() => covered = true));
            for (int i = 0; i < 150; i++)
            {
                UnityEngine.EngineLoop.Step();
            }
            Assert.True(covered);
            Assert.Equal(5000f, fader.transform.localScale.x);
        }
    }

    /// <summary>Jobs 39 and 40: the checkpoint race and Orbit Rivals.</summary>
    public class SideGameTests
    {
        /// <summary>From the ship's start below the mothership: dock (answering its tutorial), which saves.</summary>
        internal const string Dock = "hold W\nwait 30\nrelease W\nwait 300\npress Space\nwait 60\npress Space\nwait 120\n";

        /// <summary>Into play, docked to buy the racing radar (fifth upgrade), out again until a race's gates and its tutorial come.</summary>
        static readonly string ToRace = HostRun.ToPlay + Dock + "click MothershipUI(Clone)/ShipUpgradeUIManager/Upgrade5\nwait 10\npress Escape\nwait 900\nshow UI Root/Advisor(Clone)\npress Space\nwait 100\n";

        const string Reward = "show UI Root/RewardScreenUIManager";

        static float[] At(string output, string path)
        {
            Match at = Regex.Match(output, Regex.Escape(path) + ": \\w+ at \\(([-\\d.]+), ([-\\d.]+)");
            return at.Success ? new[] { float.Parse(at.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(at.Groups[2].Value, CultureInfo.InvariantCulture) } : null;
        }

        /// <summary>
        /// Flies from rest to rest, across then up: the ship reaches 10 units a second in half a second
        /// (2.5 units) and stops in one (5 units), so holding n frames moves n²/120 units below 30
        /// frames and 7.5 + (n - 30)/6 from there.
        /// </summary>
        static string Fly(float[] from, float[] to)
        {
            StringBuilder input = new StringBuilder();
            for (int axis = 0; axis < 2; axis++)
            {
                float distance = Math.Abs(to[axis] - from[axis]);
                int frames = (int)Math.Round(distance >= 7.5f ? 30 + 6 * (distance - 7.5f) : Math.Sqrt(120 * distance));
                string key = axis == 0 ? (to[0] > from[0] ? "D" : "A") : (to[1] > from[1] ? "W" : "S");
                if (frames > 0)
                {
                    input.Append("hold " + key + "\nwait " + frames + "\nrelease " + key + "\nwait 60\n");
                }
            }
            return input.ToString();
        }

        [Fact]
        public void GatesFlownInOrderCompleteTheRaceAndStoppingAfterTheStartRunsOutOfTime()
        {
            const string gates = "Gameplay/SolarSystem1/";
            string[] names = { "StartGate_1", "MidGate_1", "MidGate_2", "MidGate_3", "MidGate_4", "EndGate_1" };
            string course;
            using (HostRun host = new HostRun())
            {
                course = host.Run(ToRace + "show PlayerShip\nshow " + gates + string.Join("\nshow " + gates, names) + "\n");
            }
            float[] ship = At(course, "PlayerShip");
            List<float[]> path = new List<float[]>();
            StringBuilder flight = new StringBuilder();
            foreach (string name in names)
            {
                if (At(course, gates + name) != null)
                {
                    path.Add(At(course, gates + name));
                    flight.Append(Fly(path.Count == 1 ? ship : path[path.Count - 2], path[path.Count - 1]));
                }
            }
            string complete, late;
            using (HostRun host = new HostRun())
            {
                complete = host.Run(ToRace + flight + "wait 300\n" + Reward + "\n");
            }
            using (HostRun host = new HostRun())
            {
                late = host.Run(ToRace + Fly(ship, path[0]) + "wait 600\nshow UI Root/GamePlay/RacingController\nwait 1300\n" + Reward + "\n");
            }

            // The radar's upgrade spawns 4 or 5 gates and the racing tutorial.
            Assert.InRange(path.Count, 4, 5);
            Assert.Contains("Fly through every gate before the time runs out!", course);
            // Through all of them in time: the reward screen with the time left and the checkpoints.
            string shown = MusicTests.After(complete, Reward);
            Assert.Contains("titleLabel = \"Race complete!\"", shown);
            Assert.Matches("statValue = \"[1-9][0-9]?\\.[0-9]{2} s\"", shown);
            Assert.Contains("statValue = \"" + path.Count + "\"", shown);
            // The start gate alone starts the clock (30 s), which runs out: the fail screen, no rewards.
            Assert.Matches("timeLebel = \"1[0-9]\\.[0-9]{2}\"", MusicTests.After(late, "show UI Root/GamePlay/RacingController"));
            shown = MusicTests.After(late, Reward);
            Assert.Contains("titleLabel = \"Out of time!\"", shown);
            Assert.DoesNotContain("statName", shown);
        }

        [Fact]
        public void OrbitRivalsShipLaunchedAtTheTargetWinsAndOneAtTheRockCrashes()
        {
            using (HostRun host = new HostRun())
            {
                // The home planet turns a degree a frame: near a full turn player 1's turret faces the
                // target and player 2's the rock; each launches, then boosts.
                string output = host.Run("wait 355\npress Return\npress KeypadEnter\nwait 10\npress Return\npress KeypadEnter\nwait 120\n"
                    + "show Player1Ship_1\nshow Player2Ship_1\nwait 300\npress KeypadEnter\nwait 5\nshow Player2Ship_1\n", "--scene OrbitRivals");

                Assert.DoesNotContain("state:", output);
                Assert.DoesNotContain("WIN!!!", output.Substring(0, output.IndexOf("> wait 120")));
                Assert.Contains("WIN!!!", MusicTests.After(output, "wait 120"));
                Assert.Contains("Player1Ship_1: active", MusicTests.After(output, "show Player1Ship_1"));
                Assert.Contains("Player2Ship_1: inactive", output);
                // Past the cooldown player 2 relaunches the ship the pool took back.
                Assert.Contains("Player2Ship_1: active", MusicTests.After(output, "show Player2Ship_1", 2));
            }
        }
    }
}
