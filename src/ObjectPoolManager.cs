/*
 * Holds the global set of object pools, finds them by prefab name and loads them one after another
 * while exposing progress for a loading screen. Awake registers one manager, collects all child
 * pools and sets aside those under each solarSystemEnemiesRoot entry as per-system enemy pools.
 * StartLoading must follow Awake; it runs Load, which initializes each general pool in turn and
 * records its name-to-index entry. LoadSolarSystemEnemy later swaps one system's enemy pools out
 * and another's in, keeping m_pools and the name index aligned.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ObjectPoolManager : MonoBehaviour
{
	public const float solarSystemInitializingLoadingBarPercentage = 0.2f;

	/// <summary>
	/// Statics let the static API reach the single manager; m_prefabNameToIndex maps prefab names
	/// to positions in m_pools, so every removal from m_pools must shift the stored indices.
	/// </summary>
	private static ObjectPoolManager m_poolManager = null;
	private static Dictionary<string, int> m_prefabNameToIndex = new Dictionary<string, int>(0);
	private static List<ObjectPool> m_pools;
	private List<List<ObjectPool>> m_solarSystemEnemyPools = new List<List<ObjectPool>> ();
	public GameObject [] solarSystemEnemiesRoot;

	private float loadingProgress = 0;
	public static float ManagerLoadingProgress
	{
		get
		{
			return m_poolManager != null ? m_poolManager.loadingProgress : 0;
		}
	}

	public static bool Exists
	{
		get
		{
			return (m_poolManager != null);
		}
	}
	#region Init
	private void Awake()
	{
		if(m_poolManager != null)
		{
			Debug.LogError("[" + name + "]:ObjectPoolManager.Awake() : Duplicate ObjectPoolManagers detected. Duplicates will be deleted.");
			// Destroy(this) removes only this component and leaves its GameObject in place.
			Destroy( this );
		}
		else
		{
			m_poolManager = this;
			DontDestroyOnLoad(gameObject);

			m_pools = new List<ObjectPool>(GetComponentsInChildren<ObjectPool>(true));

			for(int i=0; i<solarSystemEnemiesRoot.Length; i++)
			{
				List<ObjectPool> enemiesPools = new List<ObjectPool> (solarSystemEnemiesRoot[i].GetComponentsInChildren<ObjectPool> (true));
				m_solarSystemEnemyPools.Add(enemiesPools);
				for(int iSub=0; iSub< enemiesPools.Count; iSub++)
				{
					// Enemy pools are taken out of m_pools so Load skips them; they join m_pools
					// only when their system is loaded.
					m_pools.Remove(enemiesPools[iSub]);
				}
			}
		}
	}
	public static void StartLoading()
	{
		// Relies on Awake having set m_poolManager; before that the call throws a
		// NullReferenceException.
		m_poolManager.StartCoroutine(m_poolManager.Load());
	}
	public IEnumerator Load()
	{
		loadingProgress = 0;

		if(MainGameController.Exists)
		{
			MainGameController.MakeChildOf(gameObject);
		}

		for(int i=0; i<m_pools.Count; i++)
		{
			// error checking
			if(m_pools[i].Prefab == null)
			{
				Debug.LogWarning("ObjectPoolManager.InitCoroutine() : Pool is missing a prefab - this pool will not be initialized.");
				m_pools[i].name = "ERROR_POOL_MISSING_PREFAB";
				continue;
			}
			else if(m_prefabNameToIndex.ContainsKey(m_pools[i].Prefab.name))
			{
				Debug.LogWarning("ObjectPoolManager.InitCoroutine() : Duplicate prefab found \"" + m_pools[i].Prefab.name + "\" - this pool will not be initialized.");
				m_pools[i].name = "ERROR_DUPLICATE_PREFAB";
				continue;
			}
			
			StartCoroutine(m_pools[i].InitCoroutine());
			// Pools initialize strictly one at a time because this loop waits for each to finish
			// before moving on.
			while(m_pools[i].InitProgress < 1)
			{
				// With 4 pools and i = 1 this reads 0.25 while pool 1 loads, since its
				// InitProgress stays 0 until done, so the value rises in steps of one pool.
				loadingProgress = (float)i/(float)m_pools.Count + (1f/m_pools.Count)*m_pools[i].InitProgress;
				yield return null;
			}

			// The name is added only after the pool finishes, so lookups for it fail during its
			// initialization.
			m_prefabNameToIndex.Add(m_pools[i].Prefab.name, i);
		}

		loadingProgress = 1f;
	}

	/// <summary>
	/// Must be run as a coroutine by the caller; pass -1 as the previous index when no system was
	/// loaded before.
	/// </summary>
	public static IEnumerator LoadSolarSystemEnemy( int _prevSolarSystemIndex , int _solarSystemIndex )
	{

        // Clear previous enemies
		if(_prevSolarSystemIndex != -1)
		{
			for(int i=0; i<m_poolManager.m_solarSystemEnemyPools[_prevSolarSystemIndex].Count; i++)
			{
				// Each old pool is cleared and waited on before it is removed from m_pools and the
				// name index.
				yield return m_poolManager.StartCoroutine (m_poolManager.m_solarSystemEnemyPools[_prevSolarSystemIndex][i].Clear ());
				RemovePool(m_poolManager.m_solarSystemEnemyPools[_prevSolarSystemIndex][i]);
			}
		}

        // For loading screen
		if(MainGameController.State == MainGameController.EState.Loading)
		{
			GenericUIManager.GetLoadingScreen().ChangeProgressBar(GenericUIManager.GetLoadingScreen().GetProgressBarValue()+0.2f*0.2f);
		}

        // Reset all registered enemies
		WeaponManager.getRegisteredEnemies().Clear ();
		yield return new WaitForSeconds (Time.deltaTime);
		for(int i=0; i<m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex].Count; i++)
		{
            // Debug
			if(m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex][i].Prefab == null)
			{
				Debug.LogWarning("ObjectPoolManager.InitCoroutine() : Pool is missing a prefab - this pool will not be initialized.");
				m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex][i].name = "ERROR_POOL_MISSING_PREFAB";
				continue;
			}
			else if(m_prefabNameToIndex.ContainsKey(m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex][i].Prefab.name))
			{
				Debug.LogWarning("ObjectPoolManager.InitCoroutine() : Duplicate prefab found \"" + m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex][i].Prefab.name + "\" - this pool will not be initialized.");
				m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex][i].name = "ERROR_DUPLICATE_PREFAB";
				continue;
			}

            // Init new enemies
			m_poolManager.StartCoroutine (m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex][i].InitCoroutine ());
			while(m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex][i].InitProgress < 1)
			{
				yield return null;
			}
            // Update dictionaries
			m_pools.Add(m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex][i]);
			// The pool was just appended, so its index is m_pools.Count - 1.
			m_prefabNameToIndex.Add(m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex][i].Prefab.name, m_pools.Count-1);


            // For loading screen
			if(MainGameController.State == MainGameController.EState.Loading)
			{
				// With 4 enemy pools and none skipped, each adds 0.8 / 4 × 0.2 = 0.04, so together
				// with the 0.04 added after clearing the whole call raises the bar by 0.2.
				GenericUIManager.GetLoadingScreen().ChangeProgressBar(GenericUIManager.GetLoadingScreen().GetProgressBarValue()+0.8f/m_poolManager.m_solarSystemEnemyPools[_solarSystemIndex].Count*0.2f);
			}
		}
        // Free memory
		System.GC.Collect (1, System.GCCollectionMode.Forced);
		yield return new WaitForEndOfFrame ();

	}

	/// <summary>
	/// Removing index 2 of 5 pools shifts the stored indices 3 and 4 down to 2 and 3, keeping every
	/// name pointing at its pool.
	/// </summary>
	private static void RemovePool(ObjectPool pool)
	{
		int removedIndex = m_pools.IndexOf(pool);
		if(removedIndex < 0) return;
		int index;
		// The name entry is dropped only if it points at this pool, so a same-named pool
		// registered elsewhere keeps its entry.
		if(pool.Prefab != null && m_prefabNameToIndex.TryGetValue(pool.Prefab.name, out index) && index == removedIndex)
		{
			m_prefabNameToIndex.Remove(pool.Prefab.name);
		}
		m_pools.RemoveAt(removedIndex);
		foreach(string key in new List<string>(m_prefabNameToIndex.Keys))
		{
			if(m_prefabNameToIndex[key] > removedIndex) m_prefabNameToIndex[key]--;
		}
	}

	#endregion
	#region API
	public static void AddPool(ObjectPool pool)
	{
		// this can be used to create pools on the fly
		
		if(m_prefabNameToIndex.ContainsKey(pool.Prefab.name))
		{
			Debug.LogError("ObjectPoolManager.AddPool() : Cannot add pool for prefab \"" + pool.Prefab.name + "\" a duplicate pool already exists.");
			return;
		}
		
		// The index is taken before the add, so it equals the new pool's position.
		m_prefabNameToIndex.Add(pool.Prefab.name, m_pools.Count);
		m_pools.Add(pool);
		pool.transform.parent = m_poolManager.transform;	// make sure the parent gets set in case this is a prefab
		// Uses the synchronous Init, so instances arrive over the following frames through
		// GrowCoroutine.
		if(!pool.Initialized) pool.Init();
	}
	
    // for get instance
	public static PooledObject GetObjectInstance(string instanceName, Transform parent, Vector3 pos, Quaternion rotation, Vector3 scale)
	{
		int index;
		// Returns null both for an unknown name and when that pool has no free instance.
		if(m_prefabNameToIndex.TryGetValue(instanceName, out index))
		{
			return m_pools[index].GetInstance(parent, pos, rotation, scale);
		}
        else
            return null;
	}

	public static void GenerateObjectInstanceAsync(string instanceName, Transform parent, Vector3 pos, Quaternion rotation, Vector3 scale, Action<PooledObject> callback)
	{
		int index;
		if(m_prefabNameToIndex.TryGetValue(instanceName, out index))
		{
			m_pools[index].GenerateInstanceAsync(parent, pos, rotation, scale, callback);
		}
		else
		{
			// An unknown name still completes the callback, with null.
			if(callback!=null) callback(null);
		}
	}
	#endregion
}
