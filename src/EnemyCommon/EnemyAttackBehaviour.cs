using UnityEngine;

namespace EnemyCommon
{
    /// <summary>
    /// How the enemy's guns fire while attacking.
    /// </summary>
    public enum AttackMode
    {
        None,
        FireBulletsBasedOnGunRotation,
        FireBulletsBasedOnGunPosition
    }

    /// <summary>
    /// How the enemy moves while attacking.
    /// </summary>
    public enum AttackMoveMode
    {
        KeepDistance,
        Orbit,
        Flank,
        Stay,
        Kamikaze,
        Dash
    }

    /// <summary>
    /// One attack of an enemy: range, how long it lasts, how the enemy moves and fires, and the
    /// damage of a collision. The asset is shared by prefabs; every enemy works on its own clone,
    /// because the dash fields change while it attacks.
    /// </summary>
    public class EnemyAttackBehaviour : ScriptableObject
    {
        [Header("Attack")]
        public AttackMode       attackMode = AttackMode.None;
        public float            attackRange = 10f;
        /// <summary>
        /// Seconds before the enemy goes on to its next attack.
        /// </summary>
        public float            behaviourLength = 5f;

        [Header("Movement")]
        public AttackMoveMode   moveMode = AttackMoveMode.KeepDistance;
        /// <summary>
        /// KeepDistance and Orbit: hold keepDistance from the target, or else stay between
        /// minimumDistance and maximumDistance.
        /// </summary>
        public bool             fixedDistance = true;
        public float            keepDistance = 5f;
        public float            minimumDistance = 3f;
        public float            maximumDistance = 8f;
        public float            forceMultiplier = 1f;
        public float            orbitForce = 1f;

        [Header("Dash")]
        public float            dashAlertDuration = 1f;
        public float            dashDuration = 0.5f;
        public float            dashForce = 20f;
        /// <summary>
        /// Time in the current wind-up or dash.
        /// </summary>
        [System.NonSerialized]
        public float            dashTimer;
        /// <summary>
        /// Zero while winding up; the locked direction while dashing.
        /// </summary>
        [System.NonSerialized]
        public Vector3          dashDir;

        /// <summary>
        /// Share of the other side's health plus shield taken on a collision.
        /// </summary>
        [Header("Collision")]
        public float            collidedDamagePercentageToPlayer = 0.1f;
        public float            collidedDamagePercentageToEnemy = 0.05f;

        public EnemyAttackBehaviour makeClone()
        {
            return Instantiate(this);
        }
    }
}
