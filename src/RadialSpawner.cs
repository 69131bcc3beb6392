/*
 * Spawner for one pooled prefab that, like HiveSpawner, spawns on a ring around itself while the
 * player is inside a detection band and fewer than maxExist spawns exist. It tries to pick points
 * outside the camera view and registers each spawn for ranged culling. It pauses while the screen
 * is locked and clears its spawns whenever it is enabled.
 */
using UnityEngine;

public class RadialSpawner : Spawner
{
    #region Variables
    [Header("Radial Spawner settings")]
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
        Vector3 spawnOffset = Vector3.zero;
        bool isOutBound = false;
        int count = 0;
        // Makes up to 10 tries to find an off-screen point; if every try lands on screen, the last
        // one is used anyway.
        do
        {
            Vector3 vect2d = (Vector3)Random.insideUnitCircle.normalized;
            spawnOffset = vect2d * Random.Range(spawnMinRadius, spawnMaxRadius);
            // The off-screen test takes a world position, so the spawner's position is added back
            // to the local offset.
            isOutBound = PlayerCamera.isOffScreen(spawnOffset + transform.position);
            count++;
        } while (!isOutBound && count < 10);
        
        
        return spawnOffset;
    }

    protected override void spawn()
    {
        if (toSpawn != null)
        {
            PooledObject enemySpawned = spawn(toSpawn);
            if (enemySpawned == null)
            {
                // On a pool miss, culling registration happens once the instance arrives, and null
                // callbacks are ignored.
                spawnAsync(toSpawn, delegate(PooledObject callbackObj) {
                    enemySpawned = callbackObj;
                    if (enemySpawned != null)
                    {
                        enemySpawned.rangedCulling.RegisterRangedCulling();
                    }
                });
            }
            else
            {
                enemySpawned.rangedCulling.RegisterRangedCulling();
            }
        }

        base.spawn();
    }

    protected override bool shouldSpawn()
    {
        if (numExistent < maxExist && base.shouldSpawn())
        {
            float distanceSqr = (PlayerShip.GetTransform().position - transform.position).sqrMagnitude;
            return (distanceSqr >= detectMinRadius * detectMinRadius && distanceSqr <= detectMaxRadius * detectMaxRadius);
        }
        else
            return false;
    }

    protected override void FixedUpdate()
    {
        // While the screen is locked, the cooldown does not count down and no pruning or home
        // checks run.
        if ( MainGameController.IsScreenLocked )
        {
            return;
        }

        base.FixedUpdate();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Clear();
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
