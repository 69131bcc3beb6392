using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 19 (combo, XP, difficulty relief) and 20 (loot).</summary>
    public class LootAndComboTests
    {
        const string Cheat = "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\nclick UI Root/CheatMenu/";

        /// <summary>
        /// Missiles bought in the mothership's weapon page (then back to its upgrades page, which
        /// Escape leaves) hit the target drone below the ship: the combo rises, then drains over a
        /// second to 0. Firing on, the kills (the drone, then the fighters that come) give XP: a level
        /// up and its pop-up. Raised to level 10 (the cheat menu), the ship dies past the system's
        /// edge; the enemies met after the respawn come 5 levels lower (levels 5 to 7, which neither
        /// the start, below 5, nor level 10 without the relief, 8 and up, can give).
        /// </summary>
        [Fact]
        public void HitsRaiseTheComboKillsGiveLevelsAndDeathLowersTheEnemiesLevels()
        {
            using (HostRun host = new HostRun())
            {
                const string Combo = "show GameController/ComboManager\n";
                string output = host.Run(HostRun.ToPlay + "wait 400\nhold W\nwait 40\nrelease W\nwait 120\npress Space\nwait 60\npress Space\nwait 120\n" +
                    "press RightControl\nwait 30\nclick WeaponUIManager/Slot1\nclick WeaponUIManager/Slot1\nclick WeaponUIManager/Slot1/Upgrade\nwait 10\n" +
                    "press LeftControl\nwait 40\npress Escape\nwait 130\n" + Combo + "hold DownArrow\nwait 120\n" + Combo + "release DownArrow\nwait 110\n" + Combo + "wait 40\n" + Combo +
                    "hold S\nwait 40\nrelease S\nwait 60\nhold DownArrow\n" + string.Concat(Enumerable.Repeat("wait 120\npress Space\nshow UI Root/LevelUp\n", 31)) +
                    "release DownArrow\nshow UI Root/levelLabel\n" + Cheat + string.Concat(Enumerable.Repeat("LevelUp\nclick UI Root/CheatMenu/", 8)) + "Quit\nwait 10\nshow UI Root/levelLabel\n" +
                    "hold A\nwait 30\nrelease A\nhold S\nwait 2200\nrelease S\nwait 60\npress Space\nwait 460\npress Space\nwait 600\n" +
                    string.Concat(Enumerable.Repeat("press Space\nwait 120\nshow UI Root/GamePlay\n", 8))).Replace("\r", "");
                string[] combos = output.Split("> " + Combo.TrimEnd());

                Assert.Contains("comboLabel = \"0\"", combos[1]);
                Assert.True(int.Parse(Regex.Match(combos[2], "comboLabel = \"(\\d+)\"").Groups[1].Value) > 1);
                // Part way through the drain some of the combo is left; it is gone when the drain ends.
                Assert.True(int.Parse(Regex.Match(combos[3], "comboLabel = \"(\\d+)\"").Groups[1].Value) > 1);
                Assert.Contains("comboLabel = \"0\"", combos[4].Split("> ")[0]);
                string levels = combos[4].Substring(0, combos[4].IndexOf("> click UI Root/CheatMenu/LevelUp"));
                Assert.Contains("UI Root/LevelUp: active", levels);
                Assert.Matches("levelLabel = \"[2-9]\"\\s*> hold LeftShift", levels);
                Assert.Contains("levelLabel = \"10\"", output.Substring(output.IndexOf("CheatMenu/Quit")));
                string after = output.Substring(output.LastIndexOf("> wait 600"));
                // The pod's death: the game-over cut-scene, then play again.
                Assert.Matches("state: CutScene\\s+state: GamePlay", after);
                Assert.Matches("levelLabel = \"[5-7]\"", after);
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("> press RightControl")));
            }
        }

        /// <summary>
        /// With executives aboard (the cheat menu), the fighters that come after 80 s die at the ship:
        /// each drops money and an item (food, drink or entertainment), the ship's attractor pulls
        /// them in, and the money shows its bubble while the items count up in the manager HUD.
        /// </summary>
        [Fact]
        public void KillsDropMoneyAndItemsThatTheShipPullsIn()
        {
            using (HostRun host = new HostRun())
            {
                const string Shown = "show UI Root/GamePlay/ManagerHUD\nshow UI Root/GamePlay/CurrencyBubble\n";
                string output = host.Run(HostRun.ToPlay + Cheat + "UnlockExecutives\nclick UI Root/CheatMenu/Quit\n" + string.Concat(Enumerable.Repeat("wait 100\npress Space\n", 4)) +
                    Shown + "wait 4400\n" + string.Concat(Enumerable.Repeat("wait 60\npress Space\n" + Shown, 12))).Replace("\r", "");
                string[] shows = output.Split("> show UI Root/GamePlay/ManagerHUD");

                // Nothing before the fighters come.
                Assert.DoesNotMatch("Number = \"\\d", shows[1]);
                Assert.Contains("CurrencyBubble = \"\"", shows[1]);
                string last = shows[shows.Length - 1];
                Assert.Matches("CurrencyBubble = \"\\+#[0-9.]+\"", last);
                Assert.True(Regex.Matches(last, "Number = \"(\\d+)\"").Sum(m => int.Parse(m.Groups[1].Value)) >= 1);
                Assert.DoesNotContain("LogError: System", output.Substring(output.IndexOf("UnlockExecutives")));
            }
        }
    }
}
