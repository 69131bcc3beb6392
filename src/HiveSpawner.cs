/*
 * Spawner that keeps a capped number of one pooled prefab alive. It spawns on a ring around itself
 * only while the player is inside a detection band, and it moves each spawned object under the
 * current solar system.
 */
using UnityEngine;

public class HiveSpawner : Spawner
{
    #region Variables
    [Header("Hive Spawner settings")]
    public PooledObject toSpawn;

    public float spawnMaxRadius = 100f;
    public float spawnMinRadius = 80f;

    public float detectMaxRadius = 110f;
    public float detectMinRadius = 70f;
    public int maxExist = 10;
    #endregion

    #region Accessors
    protected int numExistent
    {
        get { return m_spawnedList.Count; }
    }
    #endregion

    #region Methods
    protected override Vector3 getLocalSpawnPosition()
    {
        // Normalizing the random unit-circle point keeps only a direction, and the separate radius
        // keeps spawns in the ring between spawnMinRadius and spawnMaxRadius (80 to 100 by
        // default).
        Vector3 spawnOffset = (Vector3)Random.insideUnitCircle.normalized;
        Vector3 result = spawnOffset * Random.Range(spawnMinRadius, spawnMaxRadius);

        return result;
    }

    protected override void spawn()
    {
        if (toSpawn != null)
        {
            PooledObject enemySpawned = spawn(toSpawn);
            if (enemySpawned == null)
            {
                // When the pool has no free instance, the object arrives later through the
                // callback and is reparented there; the callback can also receive null, which is
                // skipped.
                spawnAsync(toSpawn, delegate(PooledObject callbackObj) {
                    enemySpawned = callbackObj;
                    if (enemySpawned != null)
                        enemySpawned.transform.parent = SolarSystemManager.CurrentSolarSystem.transform;
                });
            }
            else
                enemySpawned.transform.parent = SolarSystemManager.CurrentSolarSystem.transform;
        }

        base.spawn();
    }

    protected override bool shouldSpawn()
    {
        if (numExistent < maxExist && base.shouldSpawn())
        {
            float distanceSqr = (PlayerShip.GetTransform().position - transform.position).sqrMagnitude;
            // Squared distances avoid a square root: by default the player must be 70 to 110 units
            // away, which is 4900 to 12100 squared.
            return (distanceSqr >= detectMinRadius * detectMinRadius && distanceSqr <= detectMaxRadius * detectMaxRadius);
        }
        else
            return false;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }
    #endregion

    #region Shape Debugs
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, spawnMaxRadius);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, spawnMinRadius);
    }
    #endregion
}
