/*
 * Keeps a single manager over ParticlePool components and plays pooled effects by prefab name.
 * Load collects the pools under this object and moves the pools beneath each
 * solarSystemParticleRoot entry into a per-system list. It then initializes the rest one at a time
 * and maps each prefab name to its position in m_pools. The Play methods look that name up, take
 * an instance, place it and activate it. Update pauses, resumes or releases active instances from
 * MainGameController.State and pool lifetime. LoadSolarSystemParticle, which needs Load's
 * per-system lists, swaps one system's pools out and another's in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    #region Private Variables
    static ParticleManager	m_instance		=   null;
	
	/// <summary>
	/// Maps a prefab name to the index of its pool in m_pools. Only pools that finished
	/// initializing get an entry.
	/// </summary>
	static Dictionary<string, int>                  m_nameToIndex = new Dictionary<string, int>(0);
	static List<ParticlePool>                       m_pools = new List<ParticlePool>();

    /// <summary>
    /// Per-instance record shared with ParticlePool. startTime and startState are set when an
    /// instance is taken, and isPaused records whether Update has paused it.
    /// </summary>
    public class ParticleInfo
    {
        public ParticleSystem rootParticle;
        public ParticleSystem[] childrenParticles;
        public float startTime;
        public MainGameController.EState startState;
        public bool isPaused;
    }

    public GameObject[] solarSystemParticleRoot;
    private List<List<ParticlePool>> m_solarSystemParticlePools = new List<List<ParticlePool>>();

    #endregion

    #region Static Properties
    float loadingProgress;

    public static float ManagerLoadingProgress { 
        get{ return (m_instance != null)?m_instance.loadingProgress:0.0f; } 
    }
    #endregion

    void Awake()
    {
        if(m_instance == null)
		{
            m_instance =    this;
            if(MainGameController.Exists == true)
                MainGameController.MakeChildOf(this.gameObject);
		}
        else if(m_instance!=this)
        {
            Destroy(this.gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }
    }

    #region Initialization
    
    public static void StartLoading()
    {
        m_instance.StartCoroutine(m_instance.Load());
    }

    public IEnumerator Load()
    {
        loadingProgress = 0.0f;
        GameObject Controller = GameObject.FindGameObjectWithTag("GameController");
        if (Controller)
        {
            this.transform.parent = Controller.transform;
        }

        m_pools =  new List<ParticlePool>(GetComponentsInChildren<ParticlePool>(true)); 

        for (int i = 0; i < solarSystemParticleRoot.Length; ++i)
        {
            List<ParticlePool> particlePools = new List<ParticlePool>(solarSystemParticleRoot[i].GetComponentsInChildren<ParticlePool>(true));
            m_solarSystemParticlePools.Add(particlePools);
            // Pools belonging to a solar system are dropped from the shared list here and join it
            // only when LoadSolarSystemParticle loads that system.
            for (int j = 0; j < particlePools.Count; ++j)
                m_pools.Remove(particlePools[j]);
        }

        for (int i=0; i<m_pools.Count; i++)
        {
            // A second pool with an already mapped prefab name is logged and skipped. It is not
            // initialized and gets no name entry, though it stays in m_pools.
            if(m_nameToIndex.ContainsKey(m_pools[i].prefab.name) == true)
            {
                Debug.LogError("ParticleManager.Awake() : Duplicate particle prefabs found \""+m_pools[i].prefab.name +"\" in \""+m_pools[i].name+"\"" );
                continue;
            }

            StartCoroutine(m_pools[i].InitCoroutine());
            while (m_pools[i].InitProgress < 1)
            {
                // Each pool owns an equal share of the progress. With 4 pools and the third (i =
                // 2) half done, this is 2/4 + 1/4 * 0.5 = 0.625.
                loadingProgress = (1.0f *i / m_pools.Count) + (1.0f / m_pools.Count) * m_pools[i].InitProgress;
                yield return null;
            }

            m_nameToIndex.Add(m_pools[i].prefab.name, i);  
        }

        loadingProgress = 1.0f;
    }

    #endregion

    /// <summary>
    /// Walks every active instance of the shared pools each frame to apply game-state pausing and
    /// to return finished instances to their pool.
    /// </summary>
    void Update()
    { 
		float currTime = Time.time;
		
		foreach(ParticlePool pool in m_pools)
		{
            for(int i=0; i<pool.activeParticlesInfos.Count; i++)
            {
                bool isPause = false;

                // In the Tutorial state, effects started outside the tutorial are frozen while
                // tutorial effects keep playing.
                if (MainGameController.State == MainGameController.EState.Tutorial && pool.activeParticlesInfos[i].startState != MainGameController.EState.Tutorial)
                    isPause = true;
                
                if (MainGameController.State == MainGameController.EState.Pause && 
                    pool.activeParticlesInfos[i].startState != MainGameController.EState.Pause && 
                    pool.activeParticlesInfos[i].startState != MainGameController.EState.Tutorial)
                {
                    // In the Pause state, effects started during UI are released at once. Effects
                    // started in any state other than Pause or Tutorial are frozen.
                    if (pool.activeParticlesInfos[i].startState == MainGameController.EState.UI)
                    {
                        pool.ReleaseInstance(pool.activeParticlesInfos[i]);
                        // ReleaseInstance removes the entry from the active list, so the next
                        // entry moves into slot i. Stepping back keeps it from being skipped.
                        i--;
                        continue;
                    }
                    isPause = true;
                }

                if (isPause)
                {
                    // Pushing the start time forward each paused frame keeps paused time out of
                    // the lifetime. An effect started at 10 s with a 2 s lifetime and paused for 1
                    // s is released after 13 s.
                    pool.activeParticlesInfos[i].startTime += Time.deltaTime;
                    PauseParticle(pool.activeParticlesInfos[i]);
                    continue;
                }
                else if (pool.activeParticlesInfos[i].isPaused)
                {
                    UnPauseParticle(pool.activeParticlesInfos[i]);
                }

				// An instance whose object was deactivated elsewhere goes back to the pool.
				// Looping effects are not released by elapsed time.
				if(!pool.activeParticlesInfos[i].rootParticle.gameObject.activeInHierarchy)
				{
					pool.ReleaseInstance(pool.activeParticlesInfos[i]);
					i--;
				}
				else if(currTime - pool.activeParticlesInfos[i].startTime> pool.lifetime && pool.activeParticlesInfos[i].rootParticle.loop == false)
				{
					pool.ReleaseInstance(pool.activeParticlesInfos[i]);
					i--;
				}
			}
		}
	}

    /// <summary>
    /// The isPaused flag makes pausing and resuming happen once per change rather than every frame.
    /// The true argument applies it to child systems too.
    /// </summary>
    void PauseParticle(ParticleInfo info)
    {
        if(info.isPaused == false)
        {
            info.isPaused = true;
            info.rootParticle.Pause(true);
        }
    }
    void UnPauseParticle(ParticleInfo info)
    {
        if (info.isPaused == true)
        {
            info.isPaused = false;
            info.rootParticle.Play(true);
        }
    }

    #region Particle Generation
    /// <summary>
    /// Plays a named effect at a world position, facing +Z with dir as its up vector. An unknown
    /// name is logged and nothing plays.
    /// </summary>
    public static void PlayParticle(string name, Vector3 pos, Vector3 dir)
	{
		int _index = -1;
		
		if(m_nameToIndex.TryGetValue(name, out _index)==false)
		{
			Debug.LogError("ParticleManager.PlayParticle() : Could not find particle \""+name+"\"");
			return;
		}
		
		ParticlePool	_pool = m_pools[_index];

        ParticleInfo    _info = _pool.GetInstance();
        if (_info == null)
        {
            // With no free instance, the pool is asked to make one. An expandable pool places and
            // activates it in this callback once grown, and any other pool passes null, so nothing
            // plays.
            _pool.GenerateInstanceAsync(delegate(ParticleInfo callbackObj)
            {
                _info = callbackObj;
                if (_info != null)
                {
                    _info.rootParticle.transform.position = pos;
                    _info.rootParticle.transform.LookAt(pos + Vector3.forward, dir);
                    _info.rootParticle.gameObject.SetActive(true);
                }
            });
        }
        else
        {
            _info.rootParticle.transform.position = pos;
            _info.rootParticle.transform.LookAt(pos + Vector3.forward, dir);
            _info.rootParticle.gameObject.SetActive(true);
        }
	}

    /// <summary>
    /// Attaches a named effect under attachedOBJ at localPos and returns its transform. It returns
    /// null for an empty or unknown name, when a looping instance of that effect is already on the
    /// object, or when the pool has no free instance. This version never grows the pool.
    /// </summary>
    public static Transform PlayParticleOnObject(string name, GameObject attachedOBJ, Vector3 dir, Vector3 localPos)
    {
        if (name == string.Empty) return null;
        int _index = -1;

        if (m_nameToIndex.TryGetValue(name, out _index) == false)
        {
            Debug.LogError("ParticleManager.PlayParticle() : Could not find particle \"" + name + "\". In GameObject: " + attachedOBJ);
            return null;
        }

        ParticlePool _pool = m_pools[_index];

        //search if any loops of this type are already playing on the object
        for (int i = 0; i < _pool.activeParticlesInfos.Count; ++i)
        {
            // IsChildOf is true for the object itself and any descendant, so each object tree
            // holds at most one looping instance of each effect.
            if (_pool.activeParticlesInfos[i].rootParticle.transform.IsChildOf(attachedOBJ.transform) && _pool.activeParticlesInfos[i].rootParticle.loop == true)
                return null;
        }

        ParticleInfo    _info = _pool.GetInstance();
        if (_info == null)
        {
            Debug.Log("ParticleManager.PlayParticle() : out of instance \"" + name + "\"");
            return null;
        }

        _info.rootParticle.transform.parent         = attachedOBJ.transform;
        _info.rootParticle.transform.localPosition = localPos;
        _info.rootParticle.transform.LookAt(attachedOBJ.transform.position + Vector3.forward, dir);
        _info.rootParticle.gameObject.SetActive(true);
        return _info.rootParticle.transform;
    }



    /// <summary>
    /// Makes the same checks as PlayParticleOnObject, but the instance comes from
    /// GenerateInstanceAsync, so an expandable pool can grow. Each failure here passes null to the
    /// callback, and on success the callback gets the attached effect's transform.
    /// </summary>
    public static void PlayParticleOnObjectAsync(string name, GameObject attachedOBJ, Vector3 dir, Vector3 localPos, Action<Transform> callback)
    {
        if (name == string.Empty)
        {
            if (callback != null)
                callback(null);
            return;
        }
        
        int _index = -1;

        if (m_nameToIndex.TryGetValue(name, out _index) == false)
        {
            Debug.LogError("ParticleManager.PlayParticle() : Could not find particle \"" + name + "\". In GameObject: " + attachedOBJ);
            if (callback != null)
                callback(null);
            return;
        }

        ParticlePool _pool = m_pools[_index];

        //search if any loops of this type are already playing on the object
        for (int i = 0; i < _pool.activeParticlesInfos.Count; ++i)
        {
            if (_pool.activeParticlesInfos[i].rootParticle.transform.IsChildOf(attachedOBJ.transform) && _pool.activeParticlesInfos[i].rootParticle.loop == true )
            {
                if (callback != null)
                    callback(null);
                return;
            }
        }

        _pool.GenerateInstanceAsync(delegate(ParticleInfo particleInfo)
        {
            if (particleInfo == null)
            {
                Debug.Log("ParticleManager.PlayParticle() : out of instance \"" + name + "\"");
                if (callback != null)
                    callback(null);
            }
            else
            {
                particleInfo.rootParticle.transform.parent = attachedOBJ.transform;
                particleInfo.rootParticle.transform.localPosition = localPos;
                particleInfo.rootParticle.transform.LookAt(attachedOBJ.transform.position + Vector3.forward, dir);
                particleInfo.rootParticle.gameObject.SetActive(true);
                if (callback != null)
                    callback(particleInfo.rootParticle.transform);
            }
        });
    }

    /// <summary>
    /// Returns every active instance of one named effect on attachedOBJ or its children to the
    /// pool, looping or not. A null or empty name does nothing.
    /// </summary>
    public static void ReleaseAttachedParticle(string name, GameObject attachedOBJ)
    {
        if (name == null || name == string.Empty)
            return;

		int _index = -1;

        if (m_nameToIndex.TryGetValue(name, out _index) == false)
        {
            Debug.LogError("ParticleManager.PlayParticle() : Could not find particle \"" + name + "\"");
            return;
        }
		
		 ParticlePool	_pool = m_pools[_index];
		 
		  for (int i = 0; i < _pool.activeParticlesInfos.Count; ++i)
        {
            if (_pool.activeParticlesInfos[i].rootParticle.transform.IsChildOf(attachedOBJ.transform))
            {
				_pool.ReleaseInstance(_pool.activeParticlesInfos[i]);
                --i;
            }
        }
	}

    public static void ReleaseAllParticlesAttached(GameObject attachedOBJ)
    {
        for (int i = 0; i < m_pools.Count; ++i)
        {
            ParticlePool p = m_pools[i];
            for (int j = 0; j < p.activeParticlesInfos.Count; ++j)
            {
                if ( p.activeParticlesInfos[j].rootParticle.transform.IsChildOf(attachedOBJ.transform) )
                {
                    p.ReleaseInstance( p.activeParticlesInfos[j] );
                    --j;
                }
            }
        }
    }


    #endregion

    #region SolarSystem Loading

    /// <summary>
    /// Pass -1 as the previous index when no system is loaded yet. Both indices select lists built
    /// by Load.
    /// </summary>
    public static IEnumerator LoadSolarSystemParticle(int _prevSolarSystemIndex, int _solarSystemIndex)
    {
        if (_prevSolarSystemIndex != -1)
        {
            for (int i = 0; i < m_instance.m_solarSystemParticlePools[_prevSolarSystemIndex].Count; ++i)
            {
                // Old pools that are not in the shared list were never added, so they are not
                // cleared.
                if (!m_pools.Contains(m_instance.m_solarSystemParticlePools[_prevSolarSystemIndex][i]))
                    continue;
				yield return m_instance.StartCoroutine(m_instance.m_solarSystemParticlePools[_prevSolarSystemIndex][i].Clear());

                m_nameToIndex.Remove(m_instance.m_solarSystemParticlePools[_prevSolarSystemIndex][i].prefab.name);
                m_pools.Remove(m_instance.m_solarSystemParticlePools[_prevSolarSystemIndex][i]);
            }
        }

        // Empties the list returned by WeaponManager.getRegisteredEnemies() between unloading and
        // loading, then waits about one frame.
        WeaponManager.getRegisteredEnemies().Clear();

        yield return new WaitForSeconds(Time.deltaTime);

        for(int i=0; i<m_instance.m_solarSystemParticlePools[_solarSystemIndex].Count; ++i)
        {
            // A pool without a prefab, or whose prefab name is already mapped, is renamed to mark
            // the error and left out of the shared list.
            if (m_instance.m_solarSystemParticlePools[_solarSystemIndex][i].prefab == null)
            {
                Debug.LogWarning("ParticleManager.InitCoroutine() : Pool is missing a prefab - this pool will not be initialized.");
                m_instance.m_solarSystemParticlePools[_solarSystemIndex][i].name = "ERROR_POOL_MISSING_PREFAB";
                continue;
            }
            else if (m_nameToIndex.ContainsKey(m_instance.m_solarSystemParticlePools[_solarSystemIndex][i].prefab.name))
            {
                Debug.LogWarning("ParticleManager.InitCoroutine() : Duplicate prefab found \"" + m_instance.m_solarSystemParticlePools[_solarSystemIndex][i].prefab.name + "\" - this pool will not be initialized.");
                m_instance.m_solarSystemParticlePools[_solarSystemIndex][i].name = "ERROR_DUPLICATE_PREFAB";
                continue;
            }

            m_instance.StartCoroutine(m_instance.m_solarSystemParticlePools[_solarSystemIndex][i].InitCoroutine());
            while (m_instance.m_solarSystemParticlePools[_solarSystemIndex][i].InitProgress < 1)
            {
                yield return null;
            }

            // Loaded pools are appended, so the map entry is the new last index. With 6 pools
            // present, the next one gets index 6.
            m_pools.Add(m_instance.m_solarSystemParticlePools[_solarSystemIndex][i]);
            m_nameToIndex.Add(m_instance.m_solarSystemParticlePools[_solarSystemIndex][i].prefab.name, m_pools.Count - 1);
        }


        // Forces a collection of generations 0 and 1 after the swap, then waits for the end of the
        // frame.
        GC.Collect(1,GCCollectionMode.Forced);
        yield return new WaitForEndOfFrame();
    }

    #endregion
}
