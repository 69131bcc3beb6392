/*
 * Checks how Health splits damage between shield and health and how it regenerates, on objects
 * stepped by EngineLoop with no HUD.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class HealthTests
    {
        /// <summary>A health with no bar and no floaters, so no HUD is needed.</summary>
        private static Health NewHealth(float maxHealth, float maxShield)
        {
            Health health = new GameObject("health").AddComponent<Health>();
            // The bar goes off first so no HUD is needed; the resets then fill both pools to the
            // maxima just set.
            health.DisableHealthbar();
            health.MaxHealthPoints = maxHealth;
            health.MaxShieldPoints = maxShield;
            health.ResetHealth();
            health.ResetShield();
            return health;
        }

        private static void Change(Health health, float hp)
        {
            Health.ChangeHealthArgument arg = new Health.ChangeHealthArgument();
            arg.hp = hp;
            // Floaters off keeps the HUD out of it; a negative hp damages and a positive one
            // heals.
            arg.doFloater = false;
            health.ChangeHealth(arg, new Health.DamageInfo());
        }

        [Fact]
        public void DamageEmptiesTheShieldFirstStopsAtZeroAndHealingIsCapped()
        {
            EngineLoop.Reset();
            Health health = NewHealth(100f, 50f);

            // Trace: the shield's 50 takes the 30, leaving 20; the next 40 empties it and the
            // other 20 comes off health; an overkill stops at 0.
            Change(health, -30f);
            Assert.Equal(20f, health.ShieldPoints);
            Assert.Equal(100f, health.HealthPoints);
            Change(health, -40f);
            Assert.Equal(0f, health.ShieldPoints);
            Assert.Equal(80f, health.HealthPoints);
            Change(health, -500f);
            Assert.Equal(0f, health.HealthPoints);

            // ResetHealth refills health only, so the shield stays at 0 through the invincible hit
            // and the heal capped at 100.
            health.ResetHealth();
            Change(health, -30f);
            health.Invincible = true;
            Change(health, -50f);
            Assert.Equal(70f, health.HealthPoints);
            Change(health, 50f);
            Assert.Equal(100f, health.HealthPoints);
            Assert.Equal(0f, health.ShieldPoints);
        }

        [Fact]
        public void HealthRegeneratesAlwaysTheShieldOnlyOutOfCombatAndNothingAtZero()
        {
            EngineLoop.Reset();
            Health health = NewHealth(100f, 50f);
            health.HealthRegenerate = 6f;
            health.ShieldRegenerate = 30f;
            health.OutCombatTime = 1f;

            EngineLoop.RunFrames(120);
            // The shield takes 50 of the hit and health 10, leaving 90; the asserted 93 means 30
            // frames are half a second at 6 a second, while the shield waits its one second out of
            // combat.
            Change(health, -60f);
            EngineLoop.RunFrames(30);
            Assert.Equal(93f, health.HealthPoints, 2);
            Assert.Equal(0f, health.ShieldPoints);

            // Two seconds after the hit, health is capped and the shield has had about one second
            // at 30 a second.
            EngineLoop.RunFrames(90);
            Assert.Equal(100f, health.HealthPoints);
            Assert.InRange(health.ShieldPoints, 28f, 31f);

            Change(health, -1000f);
            EngineLoop.RunFrames(120);
            Assert.Equal(0f, health.HealthPoints);
            Assert.Equal(0f, health.ShieldPoints);
        }
    }
}
