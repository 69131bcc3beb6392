using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 11-14 and 16: flying, boost, weapons, the weapon mixer, damage and death.</summary>
    public class FlightTests
    {
        const string Bar = "UI Root/GamePlay/healthBarPrefab(Clone)";

        /// <summary>Up from the ship's start into the mothership's ring: its first visit's hint, then docking.</summary>
        const string Dock = "hold W\nwait 40\nrelease W\nwait 120\npress Space\nwait 60\npress Space\nwait 120\n";

        /// <summary>Into free play, money earned for 7 s more, docked, then the mothership's weapon page.</summary>
        static readonly string ToMixer = HostRun.ToPlay + "wait 400\n" + Dock + "press RightControl\nwait 30\n";

        /// <summary>Escape on the mixer leaves the mothership.</summary>
        const string Leave = "press Escape\nwait 130\n";

        /// <summary>The x and y of each "PATH: active at (x, y, z)" line of the path, in order.</summary>
        static List<Vector2> Positions(string output, string path)
        {
            List<Vector2> list = new List<Vector2>();
            foreach (Match m in Regex.Matches(output, Regex.Escape(path) + @": \w+ at \(([-0-9.]+), ([-0-9.]+)"))
            {
                list.Add(new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)));
            }
            return list;
        }

        [Fact]
        public void TheStickMovesTheShipWithItsThrustersAndTheCameraFollows()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(HostRun.ToPlay + "show PlayerShip\nshow PlayerCamera\nhold D\nwait 60\n" +
                    "show PlayerShip/PlayerShipVisual(Clone)/Ship1/LeftRear\nrelease D\nwait 120\nshow PlayerShip\nshow PlayerCamera\n" +
                    "show PlayerShip/PlayerShipVisual(Clone)/Ship1/LeftRear\n");

                List<Vector2> ship = Positions(output, "PlayerShip");
                List<Vector2> camera = Positions(output, "PlayerCamera");
                // One second of thrust to the right at up to 10 units/s, then braking to a stop.
                Assert.InRange(ship[1].x - ship[0].x, 8f, 15f);
                Assert.Equal(ship[0].y, ship[1].y, 1);
                Assert.InRange(camera[1].x - camera[0].x, 5f, 15f);
                Assert.Contains("Ship1/LeftRear: active", output);
                Assert.Contains("Ship1/LeftRear: inactive", output);
            }
        }

        [Fact]
        public void BoostDrainsTheShieldAndItsAssistsNeedTheirUpgrades()
        {
            // Slow motion, a burst aimed straight down (just past the target below), a boost beside the target.
            string assists = "hold LeftShift\nwait 30\nrelease LeftShift\nshow " + Bar + "\nhold DownArrow\nwait 60\nrelease DownArrow\nwait 5\nshow UI Root/GamePlay\n" +
                "hold D\nhold RightShift\nwait 30\nshow PlayerShip/PlayerShipVisual(Clone)/Ship1/Boosting\nrelease RightShift\nrelease D\nwait 5\nshow UI Root/GamePlay\n";
            using (HostRun host = new HostRun())
            {
                // Without the upgrades: no slow motion, the burst misses, the boost only burns 10 shield a second.
                string[] shows = host.Run(HostRun.ToPlay + assists).Split("> show ");
                Assert.Contains("shieldLabel = \"50/50\"", shows[1]);
                Assert.Single(Regex.Matches(shows[2], "healthLabel = \"\\d"));
                Assert.Contains("Ship1/Boosting: active", shows[3]);
                Assert.Matches("shieldLabel = \"4[0-8]/50\"", shows[4]);
                Assert.Single(Regex.Matches(shows[4], "healthLabel = \"\\d"));
            }
            using (HostRun host = new HostRun())
            {
                // Slow motion, the explosive boost and the target assist bought in the mothership, then
                // back down beside the target (there again once the docking cleared it).
                const string Upgrades = "click MothershipUI(Clone)/ShipUpgradeUIManager/Upgrade";
                string[] shows = host.Run(HostRun.ToPlay + Dock + Upgrades + "7\n" + Upgrades + "8\n" + Upgrades + "9\npress Escape\nwait 130\n" +
                    "hold S\nwait 30\nrelease S\nwait 60\n" + assists +
                    "show UI Root/targetAssistRoot\npress Q\nwait 5\nshow UI Root/targetAssistRoot\n").Split("> show ");
                Assert.Matches("shieldLabel = \"4[5-8]/50\"", shows[1]);
                // The assist turned the burst onto the target; the boost's blast took 10 more.
                Match hit = Regex.Matches(shows[2], "healthLabel = \"(\\d+)/(\\d+)\"")[1];
                int health = int.Parse(hit.Groups[1].Value);
                Assert.InRange(health, 1, int.Parse(hit.Groups[2].Value) - 1);
                Assert.InRange(health - int.Parse(Regex.Matches(shows[4], "healthLabel = \"(\\d+)/")[1].Groups[1].Value), 9, 11);
                Assert.Contains("hpLabel = \"10.0\"", shows[4]);
                // The assist's pop-up shows only when Q toggles it.
                Assert.Contains("targetAssistRoot: inactive", shows[5]);
                Assert.Contains("targetAssistRoot: active", shows[6]);
            }
        }

        [Fact]
        public void MissilesFromTheMixerSwitchedByTheDPadHitAndPushTheTarget()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(ToMixer + "click WeaponUIManager/Slot1\nclick WeaponUIManager/Slot1\nclick WeaponUIManager/Slot1/Upgrade\n" +
                    "press I\nwait 10\n" + Leave + "show Target_1\nshow UI Root/GamePlay\nhold J\nwait 2\nrelease J\nhold I\nwait 2\nrelease I\n" +
                    "hold DownArrow\nwait 100\nrelease DownArrow\nshow Target_1\nshow UI Root/GamePlay\nwait 300\nshow Target_1\nwait 60\nshow Target_1\n");

                string[] shows = output.Split("> show UI Root/GamePlay");
                // The empty favourite 3 is refused; favourite 0 holds the missiles.
                Assert.DoesNotContain("favourite #3", output);
                Assert.Contains("Changed weapon to favourite #0", output);
                // Before firing only the player's bar shows; after, the target's shows its damage.
                Assert.Single(Regex.Matches(shows[1].Split("> ")[0], "healthLabel = \"\\d"));
                Match health = Regex.Matches(shows[2], "healthLabel = \"(\\d+)/(\\d+)\"")[1];
                Assert.InRange(int.Parse(health.Groups[1].Value), 0, int.Parse(health.Groups[2].Value) - 1);
                // The hits knock it away from where it appeared; its drag then brings it to rest.
                List<Vector2> target = Positions(output, "Target_1");
                Assert.True((target[1] - target[0]).magnitude > 1f);
                Assert.True((target[3] - target[2]).magnitude < 0.5f);
            }
        }

        [Fact]
        public void TheMixerCombinesSlotTypesBuysAFavouriteAndPays()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(ToMixer + "show WeaponUIManager\nclick WeaponUIManager/Slot1\nclick WeaponUIManager/Slot1/Upgrade\nshow WeaponUIManager\n" +
                    "press I\nclick WeaponUIManager/Slot2\nclick WeaponUIManager/Slot2/Upgrade\nshow WeaponUIManager\n" +
                    "click WeaponUIManager/Slot2/Upgrade\nclick WeaponUIManager/Slot2/Upgrade\nshow WeaponUIManager\n" +
                    "press RightControl\nwait 40\nshow MothershipUI(Clone)/ShipUpgradeUIManager\npress Escape\nwait 130\n");

                string[] shows = output.Split("> show WeaponUIManager");
                Assert.Contains("weaponName = \"Blaster\"", shows[1]);
                double start = double.Parse(Regex.Match(shows[1], "currencyLabel = \"#([0-9.]+)\"").Groups[1].Value, CultureInfo.InvariantCulture);
                // Slot 1 turned to lasers and bought (20): the combined weapon is a laser.
                Assert.Contains("weaponName = \"Laser\"", shows[2]);
                Assert.Contains("Equipped _WEAPON_L to favourite 1", output);
                // Slot 2 bought bullets (10): lasers and bullets make a new weapon.
                Assert.Contains("Equipped _WEAPON_LB to favourite 5", output);
                Assert.Contains("weaponName = \"Laser Blaster\"", shows[3]);
                Assert.Matches("upgradeLabel = \"1\"\\s+upgradeLabel = \"1\"", shows[3]);
                // The second bullet level costs 20; the third, 40, is more than is left: refused (the
                // save at leaving, 3 to 4 s of earnings later, holds what is left).
                Assert.Matches("upgradeLabel = \"1\"\\s+upgradeLabel = \"2\"", shows[4]);
                double currency = BitConverter.ToDouble(File.ReadAllBytes(host.SaveFile), 4);
                Assert.InRange(currency, start - 50.0, start - 45.0);
                // The mothership pages on from the mixer, past the ship selector (one system open) round
                // to the upgrades, whose Escape leaves.
                Assert.Contains("ShipUpgradeUIManager: active", shows[4]);
                Assert.Contains("state: GamePlay", output.Substring(output.LastIndexOf("> press Escape")));
            }
        }

        [Fact]
        public void TheMegaLaserBurnsAndPullsTheTarget()
        {
            using (HostRun host = new HostRun())
            {
                // Money for three laser slots (20 each), then the beam held on the target below.
                string output = host.Run(ToMixer + "click WeaponUIManager/Slot1\nclick WeaponUIManager/Slot1/Upgrade\n" +
                    "click WeaponUIManager/Slot2\nclick WeaponUIManager/Slot2\nclick WeaponUIManager/Slot2/Upgrade\n" +
                    "click WeaponUIManager/Slot3\nclick WeaponUIManager/Slot3\nclick WeaponUIManager/Slot3/Upgrade\n" + Leave +
                    "show PlayerShip\nshow Target_1\nhold DownArrow\nwait 100\nshow Target_1\nrelease DownArrow\nwait 5\nshow UI Root/GamePlay\n");

                Assert.Contains("Equipped _WEAPON_LLL to favourite 5", output);
                Vector2 ship = Positions(output, "PlayerShip")[0];
                List<Vector2> target = Positions(output, "Target_1");
                Assert.True((target[0] - ship).magnitude - (target[1] - ship).magnitude > 0.5f);
                Match health = Regex.Matches(output.Substring(output.LastIndexOf("> show")), "healthLabel = \"(\\d+)/(\\d+)\"")[1];
                Assert.InRange(int.Parse(health.Groups[1].Value), 0, int.Parse(health.Groups[2].Value) - 1);
            }
        }

        [Fact]
        public void HazardsTurnTheShipIntoAPodThenKillItAndItRespawnsAtTheMothershipWithHalfTheMoney()
        {
            using (HostRun host = new HostRun())
            {
                // Out past the system's edge, where it burns 30 points a second.
                string output = host.Run(HostRun.ToPlay + "show PlayerShip\nhold A\nwait 30\nrelease A\nhold S\nwait 2200\nrelease S\nwait 60\npress Space\n" +
                    "wait 400\nshow " + Bar + "\nshow PlayerShip\nshow UI Root/GamePlay/Currency\nwait 60\npress Space\nwait 600\n" +
                    "show UI Root/GamePlay/NegativeCurrencyBubble\nshow PlayerShip\nshow " + Bar + "\n");

                string[] bars = output.Split("> show " + Bar);
                // The ship's 100 health and 50 shield are gone: the escape pod has 20.
                Assert.Matches("healthLabel = \"\\d+/20\"", bars[1]);
                // The pod dies too: half the money lost, the game-over cut-scene, then back 10 units
                // below the mothership (where the game starts), whole.
                string death = output.Substring(output.IndexOf("> wait 600"));
                Assert.Contains("state: CutScene", death);
                Assert.Contains("state: GamePlay", death);
                double money = double.Parse(Regex.Match(bars[1], "Currency = \"#([0-9.]+)\"").Groups[1].Value, CultureInfo.InvariantCulture);
                double lost = double.Parse(Regex.Match(death, "NegativeCurrencyBubble = \"-#([0-9.]+)\"").Groups[1].Value, CultureInfo.InvariantCulture);
                Assert.InRange(lost, money / 2, money / 2 + 3);
                List<Vector2> ship = Positions(output, "PlayerShip");
                Assert.True(ship[1].y < -100f);
                Assert.Equal(ship[0], ship[2]);
                Assert.Contains("healthLabel = \"100/100\"", bars[2]);
                Assert.Contains("shieldLabel = \"50/50\"", bars[2]);
            }
        }

        [Fact]
        public void TheSunBurnsOnEntryAndEverySecondAndDockingRestoresAll()
        {
            using (HostRun host = new HostRun())
            {
                // To the sun at the system's centre, 10 s in it, then back to the mothership to dock.
                string output = host.Run(HostRun.ToPlay + "hold A\nhold W\nwait 50\nrelease W\nwait 150\nshow " + Bar + "\nwait 50\nrelease A\n" +
                    "wait 600\nshow " + Bar + "\nhold D\nwait 250\nrelease D\nwait 200\npress Space\nwait 60\npress Space\nwait 150\nshow " + Bar + "\n");

                string[] bars = output.Split("> show " + Bar);
                Assert.Contains("shieldLabel = \"50/50\"", bars[1]);
                // 9 on entry and 9 a second: the shield is gone and the health burns.
                Assert.Contains("shieldLabel = \"0/50\"", bars[2]);
                Assert.InRange(int.Parse(Regex.Match(bars[2], "healthLabel = \"(\\d+)/100\"").Groups[1].Value), 40, 70);
                Assert.Contains("fly through the sun", output);
                Assert.Contains("state: UI", bars[2]);
                Assert.Contains("healthLabel = \"100/100\"", bars[3]);
                Assert.Contains("shieldLabel = \"50/50\"", bars[3]);
            }
        }
    }

    /// <summary>The weapon slot combination the mixer and the favourites rest on.</summary>
    [Collection("Engine")]
    public class WeaponSlotTests
    {
        [Fact]
        public void SlotTypesCombineInAnyOrderIntoOneWeaponAndAnUnknownMixIsUnarmed()
        {
            EngineLoop.Reset();
            string root = Directory.CreateTempSubdirectory("weapons").FullName;
            File.WriteAllText(Path.Combine(root, "WeaponDataFile.json"),
                "{\"weapons\":[{\"id\":258,\"name\":\"_WEAPON_LB\",\"projectilePrefab\":\"Laser\"},{\"id\":1,\"name\":\"_WEAPON_B\"}]}");
            Resources.RootPath = root;

            // Types are sorted down: lasers (2) in the low byte, bullets (1) in the next.
            Assert.Equal(2 | 1 << 8, Weapon.generateID(new List<WeaponType> { WeaponType.Bullets, WeaponType.Lasers }));
            Assert.Equal(3 | 2 << 8 | 1 << 16, WeaponData.GenerateId(1, 3, 2));
            Assert.Equal(new List<WeaponType> { WeaponType.Lasers, WeaponType.Bullets, WeaponType.None }, Weapon.getSlotsFromID(258));

            // A weapon keeps the order its slots were given in; its data is the combination's.
            Weapon weapon = Weapon.create(new List<WeaponType> { WeaponType.None, WeaponType.Bullets, WeaponType.Lasers }, WeaponTarget.Enemies);
            Assert.Equal("_WEAPON_LB", weapon.data.name);
            Assert.Equal(new[] { WeaponType.None, WeaponType.Bullets, WeaponType.Lasers }, weapon.getWeaponOrderedSlots());
            Assert.Equal(1, Weapon.create(1, WeaponTarget.Enemies).data.id);

            // A combination missing from the data is the unarmed dummy, which never fires.
            Weapon none = Weapon.create(new List<WeaponType> { WeaponType.Missiles }, WeaponTarget.Enemies);
            Assert.Equal(0, none.data.id);
            Vector2 kickback;
            Assert.Null(none.shoot(Vector2.zero, Quaternion.identity, null, Vector2.zero, out kickback));
            Directory.Delete(root, true);
        }
    }
}
