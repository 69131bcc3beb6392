/*
 * Spawner fired by the player's trigger contacts instead of the base cooldown. Entering or leaving
 * the trigger spawns every prefab in m_toSpawn around the player once coolDownTime of gameplay has
 * passed, then restarts the timer. This FixedUpdate replaces the base one without calling it, so
 * the base wave limit, cooldown, pruning and home despawn do not run.
 */
using UnityEngine;

public class triggerSpawner : Spawner
{
    #region variables
    [SerializeField]
    private PooledObject[] m_toSpawn;

    [Header("Trigger Spawner settings")]
    [SerializeField]
    private float coolDownTime = 10f;
    [SerializeField]
    private float spawnMaxRadius = 20f;
    [SerializeField]
    private float spawnMinRadius = 10f;

    /// <summary>
    /// Starts at zero, so the first trigger spawn needs coolDownTime (10 s by default) of gameplay
    /// while the screen is unlocked.
    /// </summary>
    private float m_timer;
    #endregion

    #region methods
    protected override void FixedUpdate()
    {
        if (MainGameController.Exists && MainGameController.State != MainGameController.EState.GamePlay)
        {
            return;
        }

        if (MainGameController.IsScreenLocked)
            return;

        m_timer += Time.fixedDeltaTime;
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player") && m_timer >= coolDownTime)
        {
            spawn();
            m_timer = 0;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && m_timer >= coolDownTime)
        {
            spawn();
            m_timer = 0;
        }
    }

    protected override Vector3 getLocalSpawnPosition()
    {
        // Offset from the spawner to a point 10 to 20 units from the player by default; the base
        // spawn adds the spawner's position back.
        return PlayerShip.GetTransform().position - transform.position + (Vector3)(Random.insideUnitCircle.normalized * Random.Range(spawnMinRadius, spawnMaxRadius));
    }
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
    #endregion

    #region debug methods
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, spawnMaxRadius);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, spawnMinRadius);
    }
    #endregion
}
