/*
 * Drives a segmented snake enemy made of one head and a trailing chain of pooled body pieces
 * capped by a tail. Awake puts the head at index 0 of four parallel lists (segments, cached
 * positions, EnemyAI components, colliders), and every later add or remove touches all four at the
 * same index. While alive, Update grows the chain one piece per spawn interval, drags the pieces
 * behind the head through Move, and prunes deactivated pieces, charging the head a share of its
 * health for each loss. OnInstanceGet and OnInstanceRelease bound one pooled life: release trims
 * the chain back to the head, and at zero health it launches Explode, which frees the pieces one
 * by one and then spawns the splitInto enemies.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BossSnake : MonoBehaviour {

    [SerializeField]
    private GameObject headObject;

    [SerializeField]
    private GameObject bodyObject;

    [SerializeField]
    private GameObject tailObject;

    [SerializeField]
    private float bodySpawnFrequency, distance = 1f;

    [SerializeField]
    private int NumOfTails = 1;

    [SerializeField]
    private Transform bodyTransformRoot;

    [SerializeField]
    private float m_splitHealthPercentage;

    [SerializeField]
    private PooledObject[] splitInto = new PooledObject[] { };

    private PooledObject headPooledObject, tailPooledObject;

    private List<PooledObject> snakeBodyList = new List<PooledObject>();

    private List<Vector3> bodyCachedPosition = new List<Vector3>();

    private List<EnemyAI> m_enemyAIList = new List<EnemyAI>();

    private List<Collider2D> m_colliderList = new List<Collider2D>();

    private bool isSnakeAlive;

    private float m_spawnTimer;

    private EnemyAI m_headEnemyAI;

    private int m_spawnedCount;

    /// <summary>
    /// Incremented on every release, so an async spawn callback can tell whether it belongs to the
    /// current life.
    /// </summary>
    private int m_lifeId;

    private struct tailInfo
    {
        int index;
        Vector3 position;
    }

    private void Awake()
    {
        // Index 0 of every parallel list is the head, which is never removed; the pruning and
        // trimming loops all start at 1.
        m_headEnemyAI = headObject.GetComponent<EnemyAI>();
        headPooledObject = headObject.GetComponent<PooledObject>();
        snakeBodyList.Add(headPooledObject);
        bodyCachedPosition.Add(transform.position);
        m_enemyAIList.Add(headPooledObject.GetComponent<EnemyAI>());
        m_colliderList.Add(headPooledObject.GetComponent<Collider2D>());
    }

    private void Update()
    { 
        if (isSnakeAlive)
        {
            // Body phase: m_spawnedCount counts requests, not arrivals, so async pieces may still
            // be pending when it reaches NumOfTails.
            if (m_spawnedCount < NumOfTails)
            {
                m_spawnTimer += Time.deltaTime;
                if (m_spawnTimer >= bodySpawnFrequency)
                {
                    m_spawnTimer = 0;
                    ++m_spawnedCount;
                    // The new piece goes distance units behind the current last piece, along its
                    // negative up axis, and faces the same way.
                    Vector3 pos = snakeBodyList[snakeBodyList.Count - 1].transform.position - snakeBodyList[snakeBodyList.Count - 1].transform.up * distance;
                    Quaternion rot = Quaternion.LookRotation(Vector3.forward, snakeBodyList[snakeBodyList.Count - 1].transform.up);

                    PooledObject body = ObjectPoolManager.GetObjectInstance(bodyObject.name, bodyTransformRoot, pos, rot, bodyObject.transform.localScale);

                    if (!body)
                    {
                        // Captured so a callback that completes after OnInstanceRelease returns
                        // the piece to its pool instead of attaching it to a later life.
                        int lifeId = m_lifeId;
                        ObjectPoolManager.GenerateObjectInstanceAsync(bodyObject.name, bodyTransformRoot, pos, rot, bodyObject.transform.localScale, delegate(PooledObject callbackObj)
                            {
                                body = callbackObj;
                                if (body != null && lifeId != m_lifeId)
                                {
                                    body.transform.parent = body.ParentPool.transform;
                                    body.ReleaseInstance();
                                }
                                else if (body != null)
                                {
                                    snakeBodyList.Add(body);
                                    bodyCachedPosition.Add(snakeBodyList[snakeBodyList.Count - 1].transform.position);
                                    m_enemyAIList.Add(snakeBodyList[snakeBodyList.Count - 1].GetComponent<EnemyAI>());
                                    m_colliderList.Add(snakeBodyList[snakeBodyList.Count - 1].GetComponent<Collider2D>());
                                    m_headEnemyAI.CheckParentAndChildren();
                                }
                            });
                    }
                    else
                    {
                        snakeBodyList.Add(body);
                        bodyCachedPosition.Add(snakeBodyList[snakeBodyList.Count - 1].transform.position);
                        m_enemyAIList.Add(snakeBodyList[snakeBodyList.Count - 1].GetComponent<EnemyAI>());
                        m_colliderList.Add(snakeBodyList[snakeBodyList.Count - 1].GetComponent<Collider2D>());
                        m_headEnemyAI.CheckParentAndChildren();
                    }
                }
            }
            else if (m_spawnedCount == NumOfTails)
            {
                // The tail is requested only when the head plus all NumOfTails bodies have
                // actually arrived, so it always ends up last in the chain; with NumOfTails 3 this
                // waits for Count 4.
                if (snakeBodyList.Count == NumOfTails + 1)
                {
                    m_spawnTimer += Time.deltaTime;
                    if (m_spawnTimer >= bodySpawnFrequency)
                    {
                        m_spawnTimer = 0;
                        ++m_spawnedCount;
                        Vector3 pos = snakeBodyList[snakeBodyList.Count - 1].transform.position - snakeBodyList[snakeBodyList.Count - 1].transform.up * distance;
                        Quaternion rot = Quaternion.LookRotation(Vector3.forward, snakeBodyList[snakeBodyList.Count - 1].transform.up);

                        PooledObject pooledObj = ObjectPoolManager.GetObjectInstance(tailObject.name, bodyTransformRoot, pos, rot, tailObject.transform.localScale);

                        if (!pooledObj)
                        {
                            ObjectPoolManager.GenerateObjectInstanceAsync(tailObject.name, bodyTransformRoot, pos, rot, tailObject.transform.localScale, delegate(PooledObject callbackObj)
                                {
                                    pooledObj = callbackObj;
                                    if (pooledObj != null)
                                    {
                                        tailPooledObject = pooledObj;

                                        snakeBodyList.Add(tailPooledObject);
                                        bodyCachedPosition.Add(snakeBodyList[snakeBodyList.Count - 1].transform.position);
                                        m_enemyAIList.Add(snakeBodyList[snakeBodyList.Count - 1].GetComponent<EnemyAI>());
                                        m_colliderList.Add(snakeBodyList[snakeBodyList.Count - 1].GetComponent<Collider2D>());
                                        m_headEnemyAI.CheckParentAndChildren();
                                    }
                                });
                        }
                        else
                        {
                            tailPooledObject = pooledObj;

                            snakeBodyList.Add(tailPooledObject);
                            bodyCachedPosition.Add(snakeBodyList[snakeBodyList.Count - 1].transform.position);
                            m_enemyAIList.Add(snakeBodyList[snakeBodyList.Count - 1].GetComponent<EnemyAI>());
                            m_colliderList.Add(snakeBodyList[snakeBodyList.Count - 1].GetComponent<Collider2D>());
                            m_headEnemyAI.CheckParentAndChildren();
                        }
                    }
                }
            }

            // Movement is only recomputed when this object's position differs from the first
            // cached entry; the cache is then refreshed so the next frame compares against current
            // positions.
            if (transform.position != bodyCachedPosition[0])
            {
                Move();
                for (int i = 0; i < snakeBodyList.Count; i++)
                {
                    bodyCachedPosition[i] = snakeBodyList[i].transform.position;
                }
            }

            // A piece found inactive has been destroyed in play; it is returned to its pool and
            // removed from the parallel lists at the same index.
            for (int i = 1; i < snakeBodyList.Count; i++)
            {
                if (!snakeBodyList[i].gameObject.activeSelf)
                {
                    snakeBodyList[i].transform.parent = snakeBodyList[i].ParentPool.transform;
                    m_headEnemyAI.CheckParentAndChildren();
                    snakeBodyList[i].ReleaseInstance();
                    snakeBodyList.RemoveAt(i);
                    m_enemyAIList.RemoveAt(i);
                    m_colliderList.RemoveAt(i);
                    // Guarded so the cached-position list is only shortened when it still has an
                    // entry at this index.
                    if (i < bodyCachedPosition.Count)
                    {
                        bodyCachedPosition.RemoveAt(i);
                    }

                    // The head's health plus shield is split over the pieces that remain; with 80
                    // health, 20 shield and 4 remaining pieces, the share is 100 * 1/4 = 25,
                    // passed to DoDamage negated.
                    float totalHealth = m_enemyAIList[0].health.HealthPoints + m_enemyAIList[0].health.ShieldPoints;
                    float damageToDeal = totalHealth * (1f / snakeBodyList.Count);

                    m_enemyAIList[0].DoDamage(-damageToDeal, new Health.DamageInfo());

                    // Removal shifts the next piece into index i, so the index is stepped back to
                    // examine it.
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Pulls each piece toward its predecessor like a rope: the piece keeps its old bearing from
    /// the predecessor's new position and sits exactly distance units away. Example: predecessor
    /// now at (0,0), piece previously cached at (3,4), distance 1 gives v = (0.6,0.8) and a new
    /// position of (0.6,0.8).
    /// </summary>
    private void Move()
    {
        for(int i = 1; i < snakeBodyList.Count; i++)
        {
            // Refreshed first because piece i-1 was just moved in the previous iteration, and
            // piece i must follow where it is now.
            bodyCachedPosition[i - 1] = snakeBodyList[i - 1].transform.position;
            Vector3 v = (bodyCachedPosition[i] - bodyCachedPosition[i - 1]).normalized; //direction 

            snakeBodyList[i].transform.position = v * distance + snakeBodyList[i - 1].transform.position;

            // The piece's up axis points back toward its predecessor, matching the spawn
            // orientation used in Update.
            snakeBodyList[i].transform.up = -v;
        }
    }

    /// <summary>
    /// Spawns each splitInto prefab at a random point within one unit of the snake, facing the
    /// player, and kicks it outward along that same random offset.
    /// </summary>
    private void onSplit()
    {
        for (int i = 0; i < splitInto.Length; i++)
        {
            Vector3 randVec = Random.insideUnitCircle;
            randVec.z = 0f;
            Vector3 spawnPos = transform.position + randVec;

            Quaternion rot = Quaternion.LookRotation(Vector3.forward, (PlayerShip.GetTransform().position - spawnPos).normalized);
            PooledObject pooledObj = ObjectPoolManager.GetObjectInstance(splitInto[i].name, transform.parent, spawnPos, rot, splitInto[i].transform.localScale);

            if (!pooledObj)
            {
                ObjectPoolManager.GenerateObjectInstanceAsync(splitInto[i].name, transform.parent, spawnPos, rot, splitInto[i].transform.localScale, delegate (PooledObject callbackObj)
                    {
                        pooledObj = callbackObj;
                        if (pooledObj != null)
                        {
                            Rigidbody2D rb = pooledObj.GetComponent<Rigidbody2D>();
                            if (rb != null)
                            {
                                // Random.Range with integers excludes the upper bound, so the
                                // impulse is the offset times mass times 1 to 4.
                                rb.AddForce(randVec * (rb.mass * Random.Range(1, 5)), ForceMode2D.Impulse);
                            }
                        }
                    });
            }
            else
            {
                Rigidbody2D rb = pooledObj.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    rb.AddForce(randVec * (rb.mass * Random.Range(1, 5)), ForceMode2D.Impulse);
                }
            }
        }
    }

    /// <summary>
    /// Resets the spawn counter so the chain regrows from the head alone; the lists were trimmed on
    /// the previous release.
    /// </summary>
    public void OnInstanceGet()
    {
        isSnakeAlive = true;
        m_spawnedCount = 0;
    }

    /// <summary>
    /// Detaches every non-head piece, then re-enables and explodes them one every 0.2 seconds
    /// before splitting.
    /// </summary>
    private IEnumerator Explode()
    {
        if(snakeBodyList != null)
        {
            // The piece components are copied into local lists so the staggered loop below does
            // not read the shared lists across its yields.
            List<EnemyAI> enemyList = new List<EnemyAI>();
            List<Collider2D> collidersList = new List<Collider2D>();

            #region Unparent snake Body
            for (int i = 1; i < snakeBodyList.Count; i++)
            {
                snakeBodyList[i].transform.parent = snakeBodyList[i].ParentPool.transform;

                // AI and collider stay disabled until each piece's turn in the staggered loop
                // below.
                m_enemyAIList[i].enabled = false;
                m_colliderList[i].enabled = false;

                enemyList.Add(m_enemyAIList[i]);
                collidersList.Add(m_colliderList[i]);
            }
            #endregion

            // Called after reparenting so the head sees that the pieces are no longer under it.
            m_headEnemyAI.CheckParentAndChildren();

            for (int i = 0; i < enemyList.Count; i++)
            {
                enemyList[i].OnExplode(false);
                enemyList[i].enabled = true;
                collidersList[i].enabled = true;

                yield return new WaitForSeconds(.2f);
            }

            onSplit();
        }
    }

    public void OnInstanceRelease()
    {
        isSnakeAlive = false;
        ++m_lifeId;

        // Only an exact zero of HealthPoints triggers the explosion; other releases just trim the
        // chain.
        if (m_headEnemyAI.health.HealthPoints == 0)
        {
            // Run through MainGameController.StartCoroutineOutside rather than this component, so
            // the staggered explosion is driven from outside this object.
            MainGameController.StartCoroutineOutside(Explode());
        }

        // Keeps only index 0, the head, in each parallel list so the next life starts from a
        // single segment.
        snakeBodyList.RemoveRange(1, snakeBodyList.Count - 1);
        m_enemyAIList.RemoveRange(1, m_enemyAIList.Count - 1);
        m_colliderList.RemoveRange(1, m_colliderList.Count - 1);
        bodyCachedPosition.RemoveRange(1, bodyCachedPosition.Count - 1);
    }
}
