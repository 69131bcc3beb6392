using UnityEngine;

namespace EnemyCommon
{
    /// <summary>
    /// What the enemy does while its target is out of attack range.
    /// </summary>
    public enum SeekMode
    {
        Chase,
        Stay
    }

    /// <summary>
    /// An enemy's seek asset; each enemy keeps its own clone.
    /// </summary>
    public class EnemySeekBehaviour : ScriptableObject
    {
        public SeekMode seekMode = SeekMode.Chase;

        public EnemySeekBehaviour makeClone()
        {
            return Instantiate(this);
        }
    }
}
