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

        /// <summary>Into the game, money earned for 30 s, then the pause menu's weapon page.</summary>
        const string ToMixer = HostRun.ToGame + "wait 1800\npress Return\nwait 30\npress RightControl\nwait 30\n";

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
                string output = host.Run(HostRun.ToGame + "show PlayerShip\nshow PlayerCamera\nhold D\nwait 60\n" +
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
        public void BoostDrainsTheShieldAndSlowMotionNeedsItsUpgrade()
        {
            using (HostRun host = new HostRun())
            {
                // Without the upgrade the left trigger does nothing; the boost burns 10 shield a second.
                string output = host.Run(HostRun.ToGame + "hold LeftShift\nwait 30\nrelease LeftShift\nshow " + Bar + "\n" +
                    "hold D\nhold RightShift\nwait 60\nshow PlayerShip/PlayerShipVisual(Clone)/Ship1/Boosting\nrelease RightShift\nrelease D\nshow " + Bar + "\n" +
                    "wait 30\npress Return\nwait 30\npress RightControl\nwait 30\npress Escape\nwait 120\n");
                string[] bars = output.Split("> show " + Bar);
                Assert.Contains("shieldLabel = \"50/50\"", bars[1]);
                Assert.Contains("Ship1/Boosting: active", output);
                Assert.Matches("shieldLabel = \"(3[89]|4[0-7])/50\"", bars[2]);

                // A saved game with the slow-down upgrade bought (level of Once_slowDown, after the
                // version, currency, time, level, experience and volumes).
                string save = Path.Combine(host.DataPath, "VostokSaveData.dat");
                byte[] data = File.ReadAllBytes(save);
                BitConverter.GetBytes(1).CopyTo(data, 32 + 4 * 2);
                File.WriteAllBytes(save, data);
                output = host.Run(HostRun.ToGame + "wait 60\nhold LeftShift\nwait 30\nrelease LeftShift\nshow " + Bar + "\n");
                Assert.Contains("Game loaded", output);
                Assert.Matches("shieldLabel = \"4[5-8]/50\"", output.Substring(output.LastIndexOf("> show")));
            }
        }

        [Fact]
        public void MissilesFromTheMixerSwitchedByTheDPadHitAndPushTheTarget()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(ToMixer + "click WeaponUIManager/Slot1\nclick WeaponUIManager/Slot1\nclick WeaponUIManager/Slot1/Upgrade\n" +
                    "press I\nwait 10\npress Escape\nwait 120\nshow Target_1\nshow UI Root/GamePlay\nhold J\nwait 2\nrelease J\nhold I\nwait 2\nrelease I\n" +
                    "hold DownArrow\nwait 100\nrelease DownArrow\nshow Target_1\nshow UI Root/GamePlay\n");

                string[] shows = output.Split("> show UI Root/GamePlay");
                // The empty favourite 3 is refused; favourite 0 holds the missiles.
                Assert.DoesNotContain("favourite #3", output);
                Assert.Contains("Changed weapon to favourite #0", output);
                // Before firing only the player's bar shows; after, the target's shows its damage.
                Assert.Single(Regex.Matches(shows[1].Split("> ")[0], "healthLabel = \"\\d"));
                int health = int.Parse(Regex.Match(shows[2], "healthLabel = \"(\\d+)/33\"").Groups[1].Value);
                Assert.InRange(health, 0, 30);
                // The hits knock it away from where it appeared.
                List<Vector2> target = Positions(output, "Target_1");
                Assert.True((target[1] - target[0]).magnitude > 1f);
            }
        }

        [Fact]
        public void TheMixerCombinesSlotTypesBuysAFavouriteAndPays()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(ToMixer + "show WeaponUIManager\nclick WeaponUIManager/Slot1\nclick WeaponUIManager/Slot1/Upgrade\nshow WeaponUIManager\n" +
                    "press I\nclick WeaponUIManager/Slot2\nclick WeaponUIManager/Slot2/Upgrade\nshow WeaponUIManager\nclick WeaponUIManager/Slot2/Upgrade\npress Escape\nwait 120\n");

                string[] shows = output.Split("> show WeaponUIManager");
                Assert.Contains("weaponName = \"Blaster\"", shows[1]);
                // Slot 1 turned to lasers and bought (20): the combined weapon is a laser.
                Assert.Contains("weaponName = \"Laser\"", shows[2]);
                Assert.Contains("Equipped _WEAPON_L to favourite 1", output);
                // Slot 2 bought bullets (10): lasers and bullets make a new weapon.
                Assert.Contains("Equipped _WEAPON_LB to favourite 5", output);
                Assert.Contains("weaponName = \"Laser Blaster\"", shows[3]);
                Assert.Matches("upgradeLabel = \"1\"\\s+upgradeLabel = \"1\"", shows[3]);
                // The second bullet level costs 20, more than is left: still level 1, money kept.
                double currency = BitConverter.ToDouble(File.ReadAllBytes(Path.Combine(host.DataPath, "VostokSaveData.dat")), 4);
                Assert.InRange(currency, 0.0, 9.0);
            }
        }

        [Fact]
        public void HazardsTurnTheShipIntoAPodThenKillItAndItRespawnsAtTheMothership()
        {
            using (HostRun host = new HostRun())
            {
                // Out past the system's edge, where it burns 30 points a second.
                string output = host.Run(HostRun.ToGame + "show PlayerShip\nhold A\nwait 30\nrelease A\nhold S\nwait 2200\nrelease S\nwait 60\npress Space\n" +
                    "wait 400\nshow " + Bar + "\nwait 60\npress Space\nwait 600\nshow PlayerShip\nwait 60\nshow PlayerShip\nshow " + Bar + "\n");

                string[] bars = output.Split("> show " + Bar);
                // The ship's 100 health and 50 shield are gone: the escape pod has 20.
                Assert.Contains("healthLabel = \"20/20\"", bars[1]);
                // The pod dies too: the game-over cut-scene, then back 10 units below the mothership, whole.
                string death = output.Substring(output.IndexOf("> wait 600"));
                Assert.Contains("state: CutScene", death);
                Assert.Contains("state: GamePlay", death);
                List<Vector2> ship = Positions(output, "PlayerShip");
                Assert.True(ship[1].y < -150f);
                Assert.Equal(ship[0], ship[2]);
                Assert.Contains("healthLabel = \"100/100\"", bars[2]);
                Assert.Contains("shieldLabel = \"50/50\"", bars[2]);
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
