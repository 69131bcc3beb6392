/*
 * Abstract base for the spawners. FixedUpdate counts down a cooldown and, when shouldSpawn allows,
 * calls spawn. Subclasses override spawn to create objects through the protected spawn or
 * spawnAsync helpers, then call base.spawn to count the wave. Both helpers place a pooled instance
 * at getLocalSpawnPosition plus the spawner's position, turn attacking enemies toward the player,
 * assign a home according to homeType and add the object to m_spawnedList. That list drives
 * pruning, the home-distance despawn and Cleared; ResetAndActivate releases everything and
 * restarts the wave count and timer.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class Spawner : MonoBehaviour
{
    public enum EHomeType
    {
        NoHome,
        SpawnerAsHome,
        PlayerAsHome
    }

    #region variables
    [Header("Home")]
    public EHomeType homeType;

    [Header("Wave and cooldown")]
    public int m_numOfWaves = 5; // use -1 to always spawn
    public float cooldown = 5f;

    /// <summary>
    /// Number of waves spawned since the last reset, counted in onSpawnGroup.
    /// </summary>
    private int spawnTimes;
    public float startDelay;
    private float cooldownTimer;
    /// <summary>
    /// Number of pool requests still pending; Cleared reports false while any remain.
    /// </summary>
    private int m_asyncWaitingCount;

    /// <summary>
    /// Used both as the home radius given to enemies and as the despawn distance in FixedUpdate.
    /// </summary>
    public float setHomeDistanceTo = 20f;

    /// <summary>
    /// Live spawned objects this spawner is responsible for; entries leave when they are released,
    /// reparented or moved too far from home.
    /// </summary>
    protected List<PooledObject> m_spawnedList = new List<PooledObject>();
    #endregion

    #region methods
    protected virtual void Awake()
    {
        // Unity runs OnEnable right after Awake for an active object, so the reset happens twice
        // on first activation.
        ResetAndActivate();
    }

    protected virtual void spawn()
    {
        // Subclass overrides call this last, so each group of spawns counts as one wave.
        onSpawnGroup();
    }
    /// <summary>
    /// Returns null both for a null prefab and when the pool hands back nothing; callers then fall
    /// back to spawnAsync.
    /// </summary>
    protected PooledObject spawn(PooledObject itemPrefab)
    {
        if (itemPrefab == null)
        {
            return null;
        }

        // Subclasses return an offset from the spawner, so the spawner's position is added here to
        // get the world point.
        Vector3 spawnPos = getLocalSpawnPosition() + transform.position;

        PooledObject spawnedObj = ObjectPoolManager.GetObjectInstance(
                                            itemPrefab.name,
                                            transform,
                                            spawnPos,
                                            Quaternion.identity,
                                            itemPrefab.transform.localScale);
        if (spawnedObj != null)
        {
            EnemyAI enemy = spawnedObj.GetComponent<EnemyAI>();
            // For enemies which has attack behaviour
            if (enemy.attackBehaviours.Length > 0)
            {
                // For enemy which not EnemyCommon.FaceMode.DontTurn
                if (enemy.Attack.movementBehaviour.faceMode != EnemyCommon.FaceMode.DontTurn)
                {
                    // LookRotation with Vector3.forward turns the object only within the 2D plane,
                    // pointing its up axis at the player.
                    enemy.transform.rotation = Quaternion.LookRotation(Vector3.forward,
                                                                (PlayerShip.GetTransform().position - spawnPos).normalized);
                }
            }

            switch (homeType)
            {
                case EHomeType.NoHome:
                    enemy.home = null;
                    break;
                case EHomeType.SpawnerAsHome:
                    enemy.home = transform;
                    enemy.homeRadius = setHomeDistanceTo;
                    break;
                case EHomeType.PlayerAsHome:
                    enemy.home = PlayerShip.GetTransform();
                    enemy.homeRadius = setHomeDistanceTo;
                    break;
            }
            // onSpawn runs once per object, while onSpawnGroup runs once per wave.
            onSpawn();
            m_spawnedList.Add(spawnedObj);
            return spawnedObj;
        }
        else
        {
             return null;
        }
    }

    protected void spawnAsync(PooledObject itemPrefab, System.Action<PooledObject> callback)
    {
        if (itemPrefab == null)
        {
            if (callback != null)
                callback(null);
            return;
        }

        // Position and facing use the point computed now, even though the instance arrives later.
        Vector3 pos = getLocalSpawnPosition() + transform.position;
        m_asyncWaitingCount += 1;
        ObjectPoolManager.GenerateObjectInstanceAsync(
                                            itemPrefab.name,
                                            transform,
                                            pos,
                                            Quaternion.identity,
                                            itemPrefab.transform.localScale,
                                            delegate(PooledObject spawnedObj) {
                                                // The counter does not go below zero, because
                                                // ResetAndActivate can zero it while a request is
                                                // still pending.
                                                if (m_asyncWaitingCount > 0)
                                                    m_asyncWaitingCount -= 1;
                                                if (spawnedObj != null)
                                                {
                                                    EnemyAI enemy = spawnedObj.GetComponent<EnemyAI>();
                                                    // For enemies which has attack behaviour
                                                    if (enemy.attackBehaviours.Length > 0)
                                                    {
                                                        // For enemy which not EnemyCommon.FaceMode.DontTurn
                                                        if (enemy.Attack.movementBehaviour.faceMode != EnemyCommon.FaceMode.DontTurn)
                                                        {
                                                            enemy.transform.rotation = Quaternion.LookRotation(Vector3.forward,
                                                                                                        (PlayerShip.GetTransform().position - pos).normalized);
                                                        }
                                                    }

                                                    switch (homeType)
                                                    {
                                                        case EHomeType.NoHome:
                                                            enemy.home = null;
                                                            break;
                                                        case EHomeType.SpawnerAsHome:
                                                            enemy.home = transform;
                                                            enemy.homeRadius = setHomeDistanceTo;
                                                            break;
                                                        case EHomeType.PlayerAsHome:
                                                            enemy.home = PlayerShip.GetTransform();
                                                            enemy.homeRadius = setHomeDistanceTo;
                                                            break;
                                                    }
                                                    onSpawn();
                                                    m_spawnedList.Add(spawnedObj);
                                                    if (callback != null)
                                                        callback(spawnedObj);
                                                }
                                            });
        // The callback is also called with null right away, so callers must accept null and may
        // see a second call with the real object.
        if (callback != null)
            callback(null);
    }

    protected virtual void FixedUpdate()
    {
        if (MainGameController.Exists && MainGameController.State != MainGameController.EState.GamePlay)
        {
            return;
        }

        {
            cooldownTimer -= Time.fixedDeltaTime;
            if (cooldownTimer <= 0 && shouldSpawn())
            {
                // Overshoot is kept by adding the cooldown instead of resetting the timer: with
                // cooldown 5, a timer at -0.02 becomes 4.98. While shouldSpawn stays false the
                // timer keeps falling, so once spawning is allowed again, waves follow on each
                // step until the timer climbs back above zero.
                cooldownTimer += cooldown;
                spawn();
            }
        }

        for (int i = 0; i < m_spawnedList.Count; i++)
        {
            // Drops destroyed entries and objects moved under another parent, so HiveSpawner's
            // reparented spawns leave the list here. The index steps back after RemoveAt so that
            // no entry is skipped.
            if (m_spawnedList[i] == null || m_spawnedList[i].transform.parent != transform)
            {
                m_spawnedList.RemoveAt(i);
                i--;
            }
        }

        switch (homeType)
        {
            case EHomeType.NoHome:
                break;
            case EHomeType.SpawnerAsHome:
                for (int i = 0; i < m_spawnedList.Count; ++i)
                {
                    // Compares squared distances: with setHomeDistanceTo 20, anything farther than
                    // 400 in squared distance from the spawner is sent OnDisappear and removed
                    // from the list.
                    if ((m_spawnedList[i].transform.position - transform.position).sqrMagnitude > setHomeDistanceTo * setHomeDistanceTo)
                    {
                        m_spawnedList[i].gameObject.SendMessage("OnDisappear");
                        m_spawnedList.RemoveAt(i);
                        --i;
                    }
                }
                break;
            case EHomeType.PlayerAsHome:
                for (int i = 0; i < m_spawnedList.Count; ++i)
                {
                    // The same test, measured from the player ship instead of the spawner.
                    if ((m_spawnedList[i].transform.position - PlayerShip.GetTransform().position).sqrMagnitude > setHomeDistanceTo * setHomeDistanceTo)
                    {
                        m_spawnedList[i].gameObject.SendMessage("OnDisappear");
                        m_spawnedList.RemoveAt(i);
                        --i;
                    }
                }
                break;
        }
    }

    protected virtual void OnEnable()
    {
        ResetAndActivate();
    }

    public virtual void Clear()
    {
        for (int i = 0; i < m_spawnedList.Count; ++i)
        {
            if (m_spawnedList[i] != null)
            {
                m_spawnedList[i].ReleaseInstance();
            }
        }
        m_spawnedList.Clear();

        // Also releases any PooledObject still under this spawner, inactive ones included, which
        // catches objects that are no longer in the list.
        PooledObject[] childPooledObj = GetComponentsInChildren<PooledObject>(true);
        for (int i = 0; i < childPooledObj.Length; i++)
        {
            childPooledObj[i].ReleaseInstance();
        }
    }

    protected virtual Vector3 getLocalSpawnPosition()
    {
        return Vector3.zero;
    }

    /// <returns>true if this spawner is ready for next spawn</returns>
    protected virtual bool shouldSpawn()
    {
        if (m_numOfWaves <= 0)
        {
            return true;
        }
        return spawnTimes < m_numOfWaves;
    }
    protected virtual void onSpawn()
    {
    }
    protected virtual void onSpawnGroup()
    {
        ++spawnTimes;
    }

    /// <returns>true if all enemies from spawner are killed/despawned</returns>
    public virtual bool Cleared()
    {
        // Cleared needs no live or pending spawns and, for limited waves, all waves used: with 5
        // waves it stays false after the third wave even if nothing is alive.
        if (m_spawnedList.Count == 0 && m_asyncWaitingCount == 0)
        {
            if (m_numOfWaves <= 0)
            {
                return true;
            }
            else
            {
                return spawnTimes >= m_numOfWaves;
            }
        }
        else
        {
            return false;
        }
    }

    public virtual void ResetAndActivate()
    {
        Clear();
        enabled = true;
        spawnTimes = 0;
        // The first spawn waits startDelay, and after that the cooldown spaces the waves.
        cooldownTimer = startDelay;
        m_asyncWaitingCount = 0;
    }
    #endregion
}
