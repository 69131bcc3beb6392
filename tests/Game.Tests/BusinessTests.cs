using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BusinessTests
    {
        /// <summary>
        /// Job 32: an extractor bought on the first planet, the business radar bought at the
        /// mothership; a businessman spawns with his oxygen bar, the ship flies into him, the manager
        /// HUD shows him, hides, and E brings it back. The planet and the businessman lie where the
        /// game puts them: a first run shows the planet, a second where the businessman spawned (the
        /// same input replays the same game), and the last flies there.
        /// </summary>
        [Fact]
        public void WithTheBusinessRadarAndAProducingPlanetABusinessmanSpawnsAndJoins()
        {
            // Each run a new game, in a save folder of its own.
            using (HostRun first = new HostRun(), second = new HostRun(), host = new HostRun())
            {
                // A first hop away from the mothership, then where the ship and the planet are.
                string input = HostRun.ToPlay + "hold A\nwait 60\nrelease A\nwait 70\nshow PlayerShip\n";
                string output = first.Run(input + "show Atmosphere\n");
                Vector2 ship = Shown(output, "PlayerShip"), planet = Shown(output, "Atmosphere");
                // The planet orbits the sun at 0.3 degrees a second while the ship flies there.
                string route = "";
                Vector2 stop = ship;
                for (int i = 0; i < 3; i++)
                {
                    route = Fly(ship, Quaternion.Euler(0f, 0f, 0.3f * Frames(route) / 60f) * planet, 3.2f, out stop);
                }
                // Its tutorial, land, the planet screen's tutorial, buy a sampler, leave.
                input += route + "wait 30\npress Space\nwait 60\npress Space\nwait 60\npress Space\nwait 200\n" +
                    "press Space\nwait 60\npress Space\nwait 60\npress Space\nwait 30\npress Escape\nwait 200\npress Space\nwait 60\npress Space\nwait 60\n" +
                    // To the mothership, its tutorial, dock, buy the business radar, undock; the spawn's tutorial.
                    Fly(stop, new Vector2(40f, 0f), 0f, out stop) + "wait 60\npress Space\nwait 60\npress Space\nwait 60\npress Space\nwait 200\npress Space\nwait 60\n" +
                    "click UI Root/UI/MothershipUI(Clone)/ShipUpgradeUIManager/Upgrade4\nwait 10\nshow UI Root/UI/MothershipUI(Clone)/ShipUpgradeUIManager\npress Escape\nwait 900\n" +
                    "press Space\nwait 10\nshow UI Root/GamePlay/OxygenBar(Clone)\nshow PlayerShip\n";
                // The businessmen's pools, two of each kind.
                string[] kinds = { "Manager", "Consultant", "Investor", "Andreas", "Danielle", "David", "Eva" };
                foreach (string kind in kinds)
                {
                    input += "show " + kind + "_1\nshow " + kind + "_2\n";
                }
                output = second.Run(input);
                System.Text.RegularExpressions.Match businessman = System.Text.RegularExpressions.Regex.Match(output, @"\n((\w+)_\d): active");
                string spawned = businessman.Groups[2].Value;
                Assert.Contains(spawned, kinds);
                // Fly into him; his tutorial (an executive's is three lines).
                const string Hud = "show UI Root/GamePlay/ManagerHUD\n";
                output = host.Run(input + Fly(Shown(output, "PlayerShip"), Shown(output, businessman.Groups[1].Value), 0f, out stop) + "show MessagesTipsUIManager\n" + Hud +
                    "press Space\nwait 60\npress Space\nwait 60\npress Space\nwait 300\n" + Hud + "press E\nwait 60\n" + Hud);
                Assert.Contains("nameLabel = \"Business Radar\"", output);
                Assert.Contains("OxygenBar(Clone): active", output);
                Assert.Matches("Text = \"(Middle manager hired: production \\+|Consultant hired: production \\+200% for 60 seconds|An investor paid you |" + spawned + " joined your board!)", output);
                string[] huds = output.Split("> show UI Root/GamePlay/ManagerHUD");
                Assert.Equal(4, huds.Length);
                Assert.Contains("ManagerHUD: active", huds[1]);
                if (spawned == "Consultant")
                {
                    Assert.Contains("Production = \"X2\"", huds[1]);
                    Assert.Contains("Bonus = \"200%\"", huds[1]);
                }
                Assert.Contains("ManagerHUD: inactive", huds[2]);
                Assert.Contains("ManagerHUD: active", huds[3]);
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("> show PlayerShip")));
            }
        }

        /// <summary>Where the last `show` of the object printed it (world x, y).</summary>
        static Vector2 Shown(string output, string name)
        {
            string[] at = output.Substring(output.LastIndexOf(name + ": ")).Split(" at (")[1].Split(',');
            return new Vector2(float.Parse(at[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(at[1], System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>The frames an input waits.</summary>
        static int Frames(string input)
        {
            int frames = 0;
            foreach (string line in input.Split('\n'))
            {
                frames += line.StartsWith("wait ") ? int.Parse(line.Substring(5)) : 0;
            }
            return frames;
        }

        /// <summary>
        /// Flies the ship at rest towards a point: a diagonal leg, then a straight one (the straight
        /// one first where the other way passes within 6 of the sun at the origin), each from rest to
        /// rest (the ship speeds up at 20 a second squared, diagonally too, to 10 a
        /// second, and brakes at 10). Where the way first comes within reach of the point (a planet's
        /// tutorial holds the ship where it enters), the ship stops.
        /// </summary>
        static string Fly(Vector2 from, Vector2 to, float reach, out Vector2 stop)
        {
            Vector2 move = to - from;
            float diagonal = Mathf.Min(Mathf.Abs(move.x), Mathf.Abs(move.y));
            Vector2 corner = new Vector2(Mathf.Sign(move.x), Mathf.Sign(move.y)) * diagonal;
            string keys = (move.x < 0f ? "A" : "D") + (move.y < 0f ? "S" : "W");
            string first = Leg(keys, diagonal * Mathf.Sqrt(2f));
            string second = Leg(Mathf.Abs(move.x) > Mathf.Abs(move.y) ? keys.Substring(0, 1) : keys.Substring(1), (move - corner).magnitude);
            if (Reaches(from, from + corner, to, Vector2.zero, 6f, out stop))
            {
                (first, second, corner) = (second, first, move - corner);
            }
            Reaches(from, from + corner, to, to, reach, out stop);
            return first + second;
        }

        /// <summary>Whether the way from a point by a turn to another comes within reach of a point, and where it first does (else its end).</summary>
        static bool Reaches(Vector2 from, Vector2 turn, Vector2 to, Vector2 point, float reach, out Vector2 first)
        {
            for (float t = 0f; t < 2f; t += 0.001f)
            {
                first = t < 1f ? from + (turn - from) * t : turn + (to - turn) * (t - 1f);
                if ((first - point).magnitude < reach)
                {
                    return true;
                }
            }
            first = to;
            return false;
        }

        /// <summary>Holds the keys until braking at 10 ends the distance, and waits until the ship stops.</summary>
        static string Leg(string keys, float distance)
        {
            // Speeding up to 10 takes half a second over 2.5, braking from 10 covers 5; held t
            // seconds below that speed, the ship covers 10 t² and brakes over 20 t².
            float seconds = distance >= 7.5f ? (distance - 7.5f) / 10f + 0.5f : Mathf.Sqrt(distance / 30f);
            int frames = Mathf.RoundToInt(seconds * 60f);
            if (frames == 0)
            {
                return "";
            }
            string hold = "", release = "";
            foreach (char key in keys)
            {
                hold += "hold " + key + "\n";
                release += "release " + key + "\n";
            }
            return hold + "wait " + frames + "\n" + release + "wait 70\n";
        }

        const string Office = "UI Root/Pause/PauseMenu(Clone)/ExecutiveUIManager/Room0/";

        /// <summary>The cheat menu recruits every executive (its tutorial answered); pause, the office page, its room.</summary>
        const string ToOffice = "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\nclick UI Root/CheatMenu/UnlockExecutives\npress Escape\nwait 10\n" +
            "press Space\nwait 60\npress Space\nwait 60\npress Space\nwait 60\npress Return\nwait 60\npress LeftControl\nwait 60\nclick " + Office + "\nwait 5\n";

        /// <summary>
        /// Job 33: recruited executives sit in the office, the pause menu's last page; an
        /// executive's dream bubble zooms into its tamagotchi, whose stats show the items and a
        /// boost that falls as the needs decay; Escape goes back to its menu and out, then closes the pause menu.
        /// </summary>
        [Fact]
        public void TheOfficeOpensAnExecutivesTamagotchiWithItsStats()
        {
            using (HostRun host = new HostRun())
            {
                string stats = "show " + Office + "Andreas/Tamagotchi/Stats\n";
                string output = host.Run(HostRun.ToPlay + ToOffice + "show " + Office + "Andreas\nclick " + Office + "Andreas/Bubble\nwait 90\n" +
                    "show " + Office + "Andreas/Tamagotchi/HappyFace\npress Space\nwait 10\n" + stats + "wait 600\n" + stats +
                    "press Escape\nwait 10\nshow " + Office + "Andreas/Tamagotchi/Menu\npress Escape\nwait 90\nshow " + Office + "Andreas/Bubble\npress Escape\nwait 10\n");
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
                // Escape inside the tamagotchi went back in it; out of it, Escape closes the pause menu as on every page.
                Assert.Matches("Andreas/Bubble: active[^>]*> press Escape\nstate: GamePlay", output);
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
            // Each run a new game, in a save folder of its own.
            using (HostRun first = new HostRun(), host = new HostRun())
            {
                string input = HostRun.ToPlay + ToOffice;
                // A first game shows which way Andreas's hidden card lies (the same input deals the
                // same cards): a guess of higher either scores and shows it or ends the game showing it.
                string cards = Office + "Andreas/Tamagotchi/Minigame";
                string[] dealt = first.Run(input + "click " + Office + "Andreas/Bubble\nwait 90\npress S\nwait 10\npress Space\nwait 20\npress Space\nwait 10\n" +
                    "show " + cards + "\npress W\nwait 10\nshow " + cards + "\n").Split("> show " + cards);
                string guess = Card(dealt[2]) >= Card(dealt[1]) ? "W" : "S";
                // Andreas guesses right, Danielle moves a lane left and shoots, David chops, Eva waits for the crate (a supply).
                string[] plays = { "press " + guess + "\nwait 10\n", "press A\nwait 5\nhold Space\nwait 600\nrelease Space\nwait 2\n",
                    "hold D\nhold Space\nwait 300\nrelease D\nrelease Space\nwait 2\n", "wait 300\n" };
                string[] executives = { "Andreas", "Danielle", "David", "Eva" };
                for (int i = 0; i < executives.Length; i++)
                {
                    string game = Office + executives[i] + "/Tamagotchi/Minigame";
                    input += "click " + Office + executives[i] + "/Bubble\nwait 90\npress S\nwait 10\npress Space\nwait 20\nshow " + game + "/Start\npress Space\nwait 10\n" +
                        plays[i] + "press Escape\nwait 10\nshow " + game + "\npress Escape\nwait 10\nshow " + game + "/Start\npress Escape\nwait 10\npress Escape\nwait 90\n";
                }
                string stats = "show " + Office + "David/Tamagotchi/Stats\n";
                input += "click " + Office + "David/Bubble\nwait 90\npress Space\nwait 10\npress S\nwait 10\n" + stats + "press Space\nwait 10\npress Space\nwait 60\n" + stats;
                // Eva's arena a second time: the crate comes at the player again.
                input += "press Escape\nwait 10\npress Escape\nwait 90\nclick " + Office + "Eva/Bubble\nwait 90\npress S\nwait 10\npress Space\nwait 20\npress Space\nwait 240\n" +
                    "show " + Office + "Eva/Tamagotchi/Minigame/GamePlay\n";
                string output = host.Run(input);

                string[] overs = output.Split("/Tamagotchi/Minigame\n");
                Assert.Equal(5, overs.Length);
                Assert.Contains("Score = \"1\"", overs[1]);
                Assert.Contains("HighScore = \"1\"", overs[1]);
                // Danielle's enemies fall in random lanes: the run ends on the game-over screen with its best.
                Assert.Contains("HighScore = \"", overs[2]);
                Assert.Contains("HighScore = \"1\"", overs[3]);
                Assert.Contains("Food = \"1\"", overs[3]);
                Assert.Contains("HighScore = \"5\"", overs[4]);
                Assert.Equal(9, output.Split("/Minigame/Start: active").Length);
                string[] shown = output.Split("> show " + Office + "David/Tamagotchi/Stats");
                // Down selects food, Space feeds one: one item fewer, a higher boost at the next second's count.
                int food = int.Parse(shown[1].Split("Food = \"")[1].Split('"')[0]);
                Assert.True(food >= 1);
                // Every supply held was won in a game, as its game-over screen showed.
                System.Func<string, int> supplies = text => System.Text.RegularExpressions.Regex.Matches(text.Split("\n> ")[0], "(Food|Drink|Entertainment) = \"(\\d+)\"").Sum(m => int.Parse(m.Groups[2].Value));
                Assert.Equal(overs.Skip(1).Sum(supplies), supplies(shown[1]));
                Assert.Contains("Food = \"" + (food - 1) + "\"", shown[2]);
                Assert.NotEqual(shown[1].Split("Production = ")[1].Split('\n')[0], shown[2].Split("Production = ")[1].Split('\n')[0]);
                Assert.Contains("Score = \"5\"", output.Substring(output.LastIndexOf("> show " + Office + "Eva/Tamagotchi/Minigame/GamePlay")));
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("state: Pause")));
            }
        }

        /// <summary>The value of the card a show printed, ace 1 to king 13.</summary>
        static int Card(string shown)
        {
            string card = shown.Split("Card = \"")[1].Split('"')[0].Split('\n')[1];
            return System.Array.IndexOf(new[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" }, card) + 1;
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
            // The type the scene gives the FPS game picks its high-score stat.
            typeof(TamagotchiMinigameBase).GetField("m_minigameType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(game, TamagotchiMinigameBase.MinigameType.ZombieAttack);
            game.State = TamagotchiMinigameBase.EState.GamePlay;
            game.EnemyKilled(1);
            game.EnemyKilled(1);
            Assert.Equal(10f, game.Score);
            game.EnemyHitPlayer(TamagotchiFPSGameManager.HitDirection.left);
            game.EnemyHitPlayer(TamagotchiFPSGameManager.HitDirection.right);
            Assert.Equal(TamagotchiMinigameBase.EState.GamePlay, game.State);
            game.EnemyHitPlayer(TamagotchiFPSGameManager.HitDirection.behind);
            Assert.Equal(TamagotchiMinigameBase.EState.GameOver, game.State);
            Assert.Equal(10f, StatisticManager.GetStat(StatisticManager.StatType.STAT_Minigame_HighScore_ZombieAttack));
        }
    }
}
