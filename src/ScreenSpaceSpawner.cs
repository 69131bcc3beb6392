/*
 * Spawner that sends enemies along screen-space patterns, where each m_toSpawn entry is a group
 * with its own pattern choices and enemy choices. ResetAndActivate picks and clones one pattern
 * per group. Each wave spawns one random enemy per group and hands it that group's pattern through
 * EnemyAI. Spawn positions come from the pattern's first screen node: either a point near the
 * player in that node's direction, or that node's own point in the world.
 */
using UnityEngine;

public class ScreenSpaceSpawner : Spawner
{
    #region Struct and enums
    public enum ESpawnPosition
    {
        SpawnOffScreen,
        SpawnOnFirstPoint
    }

    [System.Serializable]
    public struct patternSettings
    {
        public ScreenSpacePattern pattern;
        [Tooltip("Default value will be 1")]
        public float speedMultiplier;

        public Vector2 patternOffset;
    }

    [System.Serializable]
    public struct spawnInfo
    {
        public patternSettings[] availablePatterns;
        public PooledObject[] availableEnemies;
    }
    #endregion

    #region variables
    private const float SpawnRadius = 20f;

    [Header("Patterns and enemies")]
    [SerializeField]
    private spawnInfo[] m_toSpawn;
    [SerializeField]
    private ESpawnPosition m_spawnPosition;

    private ScreenSpacePattern m_justSpawnedPattern;
    /// <summary>
    /// Holds one cloned pattern per m_toSpawn entry at the same index; the array is allocated once
    /// and refilled on every reset.
    /// </summary>
    private ScreenSpacePattern[] m_spawnedPattern;
    #endregion

    #region methods
    public override void ResetAndActivate()
    {
        base.ResetAndActivate();

        if (m_spawnedPattern == null)
        {
            m_spawnedPattern = new ScreenSpacePattern[m_toSpawn.Length];
        }

        for (int i = 0; i < m_spawnedPattern.Length; ++i)
        {
            int pattern_i = Random.Range(0, m_toSpawn[i].availablePatterns.Length);
            // A fresh clone is made on each reset with the chosen offset and speed multiplier, so
            // each group gets its own pattern object.
            m_spawnedPattern[i] = m_toSpawn[i].availablePatterns[pattern_i].pattern.makeClone(
                m_toSpawn[i].availablePatterns[pattern_i].patternOffset,
                m_toSpawn[i].availablePatterns[pattern_i].speedMultiplier);
        }
    }

    protected override Vector3 getLocalSpawnPosition()
    {
        if (m_spawnPosition == ESpawnPosition.SpawnOffScreen)
        {
            // Direction from the screen centre (0.5, 0.5) to the first node: a node at (1, 0.5)
            // gives (1, 0), placing the enemy SpawnRadius (20) units to the player's right.
            Vector3 spawnOffset = (Vector3)(m_justSpawnedPattern.screenNodes[0].screenPos - new Vector2(0.5f, 0.5f)).normalized;
            // Subtracting transform.position turns the world point into a local offset, which the
            // base spawn adds back.
            return (PlayerShip.GetTransform().position - transform.position + spawnOffset * SpawnRadius);
        }
        else
        {
            // Screen node coordinates are fractions of the screen; they are scaled to pixels here
            // and projected at the camera's near clip plane.
            Vector3 result = PlayerShip.GetCamera().ScreenToWorldPoint(
                        new Vector3(m_justSpawnedPattern.screenNodes[0].screenPos.x * Screen.width,
                                    m_justSpawnedPattern.screenNodes[0].screenPos.y * Screen.height,
                                    PlayerCamera.GetCamera().nearClipPlane));
            // Flattened onto the z = 0 plane.
            result.z = 0;
            return result - transform.position;
        }
    }

    protected override void spawn()
    {
        if (m_toSpawn != null)
        {
            for (int i = 0; i < m_toSpawn.Length; ++i)
            {
                // Set before spawn so getLocalSpawnPosition and the callbacks use this group's
                // pattern; an async callback running later uses the copy captured for this group.
                m_justSpawnedPattern = m_spawnedPattern[i];
                ScreenSpacePattern groupPattern = m_spawnedPattern[i];

                // One randomly chosen enemy per group each wave.
                PooledObject toSpawn = m_toSpawn[i].availableEnemies[ Random.Range(0, m_toSpawn[i].availableEnemies.Length) ];
                PooledObject enemy = spawn(toSpawn);
                if (enemy == null)
                {
                    spawnAsync(toSpawn, delegate(PooledObject callbackObj) {
                        enemy = callbackObj;
                        if (enemy != null)
                        {
                            EnemyAI enemyAI = enemy.GetComponent<EnemyAI>();
                            if (enemyAI != null)
                                enemyAI.screenSpacePattern = groupPattern;
                        }
                    });
                }
                else
                {
                    EnemyAI enemyAI = enemy.GetComponent<EnemyAI>();
                    if (enemyAI != null)
                        enemyAI.screenSpacePattern = m_justSpawnedPattern;
                }
            }
        }

        base.spawn();
    }
    #endregion
}
