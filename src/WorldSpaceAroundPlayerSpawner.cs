/*
 * Spawner that, each wave, spawns every prefab in m_toSpawn at its own random point on a ring
 * around the player, falling back to the async pool path when no instance is ready.
 */
using UnityEngine;

public class WorldSpaceAroundPlayerSpawner : Spawner
{
    #region variables
    public PooledObject[] m_toSpawn;

    [Header("World space Spawner settings")]
    [SerializeField]
    private float spawnRadius = 20f;
    [SerializeField]
    private float spawnMinRadius = 5f;
    #endregion

    #region methods
    protected override void spawn()
    {
        if (m_toSpawn != null)
        {
            for (int i = 0; i < m_toSpawn.Length; ++i)
            {
                if (spawn(m_toSpawn[i]) == null)
                {
                    spawnAsync(m_toSpawn[i], null);
                }
            }
        }

        base.spawn();
    }

    protected override Vector3 getLocalSpawnPosition()
    {
        Vector3 spawnOffset = (Vector3)(Random.insideUnitCircle.normalized * Random.Range(spawnMinRadius, spawnRadius));
        // Player position minus the spawner's position, so that once the base spawn adds the
        // spawner's position back, the world point lies 5 to 20 units from the player by default.
        return PlayerShip.GetTransform().position - transform.position + spawnOffset;
    }
    #endregion
}
