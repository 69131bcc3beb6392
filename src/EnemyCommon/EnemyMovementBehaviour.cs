using UnityEngine;

namespace EnemyCommon
{
    /// <summary>
    /// Where the enemy turns: towards its target (towards its motion while dashing), or not at all.
    /// </summary>
    public enum FaceMode
    {
        FacePlayer,
        DontTurn
    }

    /// <summary>
    /// Speed, turning and sideways wobble of an enemy while seeking or attacking. Each enemy holds
    /// its own, so the wobble phase is its own.
    /// </summary>
    [System.Serializable]
    public class EnemyMovementBehaviour
    {
        public float        speed = 5f;
        public FaceMode     faceMode = FaceMode.FacePlayer;
        /// <summary>
        /// Degrees a second.
        /// </summary>
        public float        turnSpeed = 180f;
        /// <summary>
        /// Sideways push; 0 turns the wobble off.
        /// </summary>
        public float        wobbleAmount = 0f;
        /// <summary>
        /// Wobbles a second.
        /// </summary>
        public float        wobbleSpeed = 1f;
        [System.NonSerialized]
        public float        wobbleAngle;
    }
}
