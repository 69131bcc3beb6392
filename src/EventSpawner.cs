/*
 * Runs a timed sequence of enemy waves: each SpawnEvent waits a random delay, then activates one
 * random spawner prefab or all of them, pooled per event by prefab name. Events marked
 * pauseUntilClearAllEnemies hold the sequence until their spawners report cleared; the others are
 * passed over and rechecked in a final phase after the last event. When everything is cleared, a
 * screen-locking spawner unlocks the screen and shows a reward screen, then a Once spawner
 * disables itself and the sequence resets. Enabling or disabling the component resets all events
 * and returns active spawners to the pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventSpawner : MonoBehaviour
{
	public enum EMainState
	{
		SpawningPhase,
		FinalCheck
	}

	public enum EeventState
	{
		WaitToSpawn,
		Spawned,
		Cleared,
		Skipped
		
	}

    public enum PlayType
    {
        Once,
        Loop
    }

	/// <summary>
	/// Inspector data for one wave plus non-serialized runtime state that Awake and Reset rebuild.
	/// </summary>
	[System.Serializable]
	public struct SpawnEvent
	{
		/// <summary>
		/// Bounds for the random delay before this wave spawns, rerolled each time the wave is
		/// reset or finished.
		/// </summary>
		public float yieldTimeMin;
		public float yieldTimeMax;
		public GameObject[] m_randomSpawnerPrefabs;
		public bool m_spawnAll;
		public bool pauseUntilClearAllEnemies;


        [System.NonSerialized]
		public float m_yieldTime;
		[System.NonSerialized]
		public float m_spawnTimer;
		[System.NonSerialized]
		public List<Spawner> m_currentSpawners;
		[System.NonSerialized]
		public Dictionary<string, List<Spawner>> m_FreeSpawners;
		[System.NonSerialized]
		public EeventState m_State;
	}
	
	[SerializeField] PlayType m_playType = PlayType.Once;
	[SerializeField] SpawnEvent[] m_events = null;
    [SerializeField] bool m_lockScreen = false;
	
	int m_currentEvent = 0;
	
	bool m_isPaused = false;
    float m_timeSpent = 0f;
	/// <summary>
	/// Kill count captured at Reset, used to show kills made during this run on the reward screen.
	/// </summary>
	int m_enemiesKilled_cached = 0;
    /// <summary>
    /// Children present at Awake; ClearSpawnList destroys only children added after this index.
    /// </summary>
    int m_OriginalChildCount = 0;
    
    [Header("Reward")]
    [SerializeField] float m_moolahDrop = 1000f;
    [SerializeField] float m_moolahVisualScale = 1000f;

	EMainState m_mainState = EMainState.SpawningPhase;
	
	public bool Paused { get { return m_isPaused; } set{ m_isPaused = value; } }
	
	void Awake()
	{
		// Spawners already placed under this object are switched off; waves use instances made by
		// GetFreeSpawner.
		Spawner[] spawnerList = GetComponentsInChildren<Spawner>();
		for(int i = 0; i < spawnerList.Length; i ++ )
		{
			spawnerList[i].gameObject.SetActive( false );
		}
		
		
		for(int i = 0; i < m_events.Length; i ++ )
		{
			m_events[i].m_yieldTime = Random.Range(m_events[i].yieldTimeMin, m_events[i].yieldTimeMax);
			m_events[i].m_currentSpawners = new List<Spawner>();
			m_events[i].m_FreeSpawners = new Dictionary<string, List<Spawner>>();
			m_events[i].m_State = EeventState.WaitToSpawn;
		}
		m_currentEvent = 0;


        m_OriginalChildCount = transform.childCount;
	}

	void OnEnable()
	{
		Reset();
		// The screen is locked only when gameplay is running, so enabling during another state
		// leaves the lock alone.
		if (m_lockScreen && MainGameController.State == MainGameController.EState.GamePlay)
		{
			MainGameController.IsScreenLocked = true;
		}
	}

	void OnDisable()
	{
		Reset();
		MusicManager.UnTriggerMusic(MusicManager.EventType.PLAYER_SURROUNDING_ENEMY);
		this.enabled = false;
	}
	
	void Update()
	{
		// Spawners that don't lock the screen wait while another lock or a race is active;
		// lock-screen spawners keep running through their own lock.
		if(!m_lockScreen)
		{
			if(MainGameController.IsScreenLocked || RacingController.IsStarted )
			{
				return;
			}
		}


	
	
		if(MainGameController.Exists && MainGameController.State != MainGameController.EState.GamePlay )
		{
			MusicManager.UnTriggerMusic(MusicManager.EventType.PLAYER_SURROUNDING_ENEMY);

			// A cutscene ends a one-shot sequence: the lock is released and the component
			// disabled, which through OnDisable also resets it.
			if (MainGameController.State == MainGameController.EState.CutScene && m_playType == PlayType.Once)
			{
                if (m_lockScreen)
                {
                    MainGameController.IsScreenLocked = false;
                }

                this.enabled = false;
			}

			return;
		}
	
		// Pause Check
		if(m_isPaused )
		{
			MusicManager.UnTriggerMusic(MusicManager.EventType.PLAYER_SURROUNDING_ENEMY);

	        return;
		}

        m_timeSpent += Time.deltaTime;
		
		// Make sure no nulls, did have some buggy crividor events when repetitive events were present
		if( m_events[m_currentEvent].m_currentSpawners == null )
		{
			m_events[m_currentEvent].m_currentSpawners = new List<Spawner>();
		}

		switch(m_mainState)
		{
			
		case EMainState.SpawningPhase:
			switch(m_events[m_currentEvent].m_State)
			{
				
			case EeventState.WaitToSpawn:
				
				// The timer grows until it passes m_yieldTime, so with a 2.5 s delay the wave
				// spawns on the first frame after 2.5 s have accumulated.
				if(m_events[m_currentEvent].m_spawnTimer <= m_events[m_currentEvent].m_yieldTime)
				{
					m_events[m_currentEvent].m_spawnTimer += Time.deltaTime;
				}
				else
				{
					SpawnEventEnemies(ref m_events[m_currentEvent]);

					m_events[m_currentEvent].m_State = EeventState.Spawned;
				}
				
				break;
			case EeventState.Spawned:
				
				// Waves without this flag go to Skipped at once, leaving their spawners active for
				// FinalCheck.
				if(m_events[m_currentEvent].pauseUntilClearAllEnemies)
				{
					// check if all the spawns are cleared
					bool cleared = true;
					if(m_events[m_currentEvent].m_currentSpawners.Count > 0 )
					{
						for(int i = 0; i < m_events[m_currentEvent].m_currentSpawners.Count; i ++ )
						{
							if(m_events[m_currentEvent].m_currentSpawners[i].Cleared() == false )
							{
								cleared = false;
							}
							else
							{
								ClearedSpawner(ref m_events[m_currentEvent], i );
									// ClearedSpawner removed index i, so stepping back re-examines
									// the spawner that slid into its place.
									i --;
							}
						}
					}
					
					if(cleared)
					{
						m_events[m_currentEvent].m_State = EeventState.Cleared;
					}
					else
					{
						MusicManager.TriggerMusic(MusicManager.EventType.PLAYER_SURROUNDING_ENEMY);
					}
				}
				else
				{
					m_events[m_currentEvent].m_State = EeventState.Skipped;
				}
				
				break;
			// Cleared and Skipped both reroll the delay and advance; after the last event the
			// index wraps to 0 and FinalCheck begins.
			case EeventState.Cleared:
				
                m_events[m_currentEvent].m_spawnTimer = 0f;
				m_events[m_currentEvent].m_yieldTime = Random.Range(m_events[m_currentEvent].yieldTimeMin, m_events[m_currentEvent].yieldTimeMax);
				m_currentEvent ++;
				if(m_currentEvent >= m_events.Length )
				{
					m_currentEvent = 0;
					m_mainState = EMainState.FinalCheck;
				}
				MusicManager.UnTriggerMusic(MusicManager.EventType.PLAYER_SURROUNDING_ENEMY);
				
				break;
			case EeventState.Skipped:

                m_events[m_currentEvent].m_spawnTimer = 0f;
				m_events[m_currentEvent].m_yieldTime = Random.Range(m_events[m_currentEvent].yieldTimeMin, m_events[m_currentEvent].yieldTimeMax);
				m_currentEvent ++;
				if(m_currentEvent >= m_events.Length )
				{
					m_currentEvent = 0;
					m_mainState = EMainState.FinalCheck;
				}
				
				break;
			}
			break;
			
		case EMainState.FinalCheck:
			// check if all the spawns are cleared
			bool allCleared = true;
			// Only Skipped events are checked here; allCleared is shared across events, so the
			// loop stops at the first event with a live spawner and later events wait for another
			// frame.
			for(int j = 0; j < m_events.Length; j ++ )
			{
				if(m_events[j].m_State == EeventState.Skipped )
				{
					if(m_events[j].m_currentSpawners.Count > 0 )
					{
						for(int i = 0; i < m_events[j].m_currentSpawners.Count; i ++ )
						{
							if(m_events[j].m_currentSpawners[i].Cleared() == false )
							{
								allCleared = false;
							}
							else
							{
								ClearedSpawner(ref m_events[j], i );
								i --;
							}
						}
					}
					
					// An event becomes Cleared only if it and all earlier skipped events are
					// clear, so it is not checked again on later frames.
					if(allCleared)
					{
						m_events[j].m_State = EeventState.Cleared;
					}
				}
				
				if(allCleared == false )
				{
					break;
				}
			}
			
			if(allCleared )
			{
				m_currentEvent = 0;

                if(m_lockScreen )
                {
                    MainGameController.IsScreenLocked = false;
                    
                    // Three rows: kills since Reset, total kills, and elapsed time in seconds with
                    // two decimals, e.g. "12.34 s".
                    RewardScreenUIManager.RewardStruct[] rs = new RewardScreenUIManager.RewardStruct[3];
                    rs[0].statName = Localization.Get("_REWARDSTATS_1");
                    rs[0].statValue = (StatisticManager.GetStat(StatisticManager.StatType.STAT_EnemiesKilled) - m_enemiesKilled_cached).ToString();
                    rs[1].statName = Localization.Get("_REWARDSTATS_2");
                    rs[1].statValue = StatisticManager.GetStat(StatisticManager.StatType.STAT_EnemiesKilled).ToString();
                    rs[2].statName = Localization.Get("_REWARDSTATS_3");
                    rs[2].statValue = m_timeSpent.ToString("F2") + " s";
                    // The title depends on whether the current solar system's boss has spawned;
                    // the payout is m_moolahDrop times the production boost and the level's award
                    // multiplier, e.g. 1000 * 2 * 1.5 = 3000.
                    if (SolarSystemManager.CurrentSolarSystem.GetBossSpawner().isSpawned)
                    {
                        RewardScreenUIManager.Show(Localization.Get("_REWARDTITLE_BOSS"), rs, m_moolahDrop * CurrencyManager.GetProductionBoostInTotal() * LevelDataFile.GetTargetLevelData(ExperienceManager.CurrentLevel).enemyAwardAddedMultiplier, m_moolahVisualScale, 1);
                    }
                    else
                    {
                        RewardScreenUIManager.Show(Localization.Get("_REWARDTITLE_SCREENLOCK"), rs, m_moolahDrop * CurrencyManager.GetProductionBoostInTotal() * LevelDataFile.GetTargetLevelData(ExperienceManager.CurrentLevel).enemyAwardAddedMultiplier, m_moolahVisualScale, 1);
                    }
                }


				// Disabling a Once spawner runs OnDisable, which resets it; a Loop spawner stays
				// enabled and the Reset below starts the sequence over.
				if(m_playType == PlayType.Once )
				{
					this.enabled = false;
				}
				
				// reset
				
				Reset();
				
				
			}
			else
			{
				MusicManager.TriggerMusic(MusicManager.EventType.PLAYER_SURROUNDING_ENEMY);
			}
			
			break;
		}
		
	}



	/// <summary>
	/// Returns a finished spawner to the event's free pool under its name and removes it from the
	/// active list, shifting later indices down by one, which callers allow for.
	/// </summary>
	void ClearedSpawner( ref SpawnEvent _event, int currentSpawnerIndex )
	{
        _event.m_currentSpawners[currentSpawnerIndex].Clear();
		_event.m_currentSpawners[currentSpawnerIndex].enabled = false;
		
		if(_event.m_FreeSpawners.ContainsKey(_event.m_currentSpawners[currentSpawnerIndex].name) )
		{
			_event.m_FreeSpawners[_event.m_currentSpawners[currentSpawnerIndex].name].Add(_event.m_currentSpawners[currentSpawnerIndex] );
		}
		else
		{
			_event.m_FreeSpawners.Add(_event.m_currentSpawners[currentSpawnerIndex].name, new List<Spawner>( new Spawner[]{_event.m_currentSpawners[currentSpawnerIndex]}));
		}
		
		_event.m_currentSpawners.RemoveAt(currentSpawnerIndex);
	}


	public void ClearSpawnList()
	{
		for(int i = 0; i < m_events.Length; i ++ )
		{
			m_events[i].m_FreeSpawners.Clear();

			m_events[i].m_State = EeventState.WaitToSpawn;
			m_events[i].m_currentSpawners.Clear();
			
			m_events[i].m_spawnTimer = 0;
		}
		// Children beyond those present at Awake are the spawners made by GetFreeSpawner; Destroy
		// takes effect at frame end, so childCount stays fixed while looping.
		for( int i = m_OriginalChildCount; i < transform.childCount; i ++ )
		{
			Destroy( transform.GetChild( i ).gameObject );
		}

		m_currentEvent = 0;
	}


	/// <summary>
	/// Reuses a free spawner matching the prefab's name or instantiates one under this object at
	/// its local origin; the instance is renamed to the prefab's name so ClearedSpawner files it
	/// under the same key.
	/// </summary>
	Spawner GetFreeSpawner( ref SpawnEvent _event, GameObject spawnerPrefab )
	{
		Spawner spawner = null;

        if (_event.m_FreeSpawners.ContainsKey(spawnerPrefab.name))
		{
			if(_event.m_FreeSpawners[spawnerPrefab.name].Count > 0)
			{
				spawner = _event.m_FreeSpawners[spawnerPrefab.name][0];
				spawner.ResetAndActivate();
				_event.m_FreeSpawners[spawnerPrefab.name].RemoveAt(0);
			}
			else
			{
				GameObject g = Instantiate( spawnerPrefab ) as GameObject;
				g.transform.parent = transform;
                g.SetActive( true );
                g.transform.localPosition = Vector3.zero;
				spawner = g.GetComponent<Spawner>();
                spawner.name = spawnerPrefab.name;
			}
		}
		else
		{
			_event.m_FreeSpawners.Add( spawnerPrefab.name, new List<Spawner>() );
			
			GameObject g = Instantiate( spawnerPrefab ) as GameObject;
			g.transform.parent = transform;
            g.transform.localPosition = Vector3.zero;
			g.SetActive( true );
			spawner = g.GetComponent<Spawner>();
            spawner.name = spawnerPrefab.name;
		}

		return spawner;
	}

	// event spawn calculation is here
	void SpawnEventEnemies( ref SpawnEvent _event )
	{
        // An event with no prefabs spawns nothing and does not lock the screen, but the caller
        // still moves it on to Spawned.
        if (_event.m_randomSpawnerPrefabs.Length == 0)
        {
            return;
        }
        if (m_lockScreen)
        {
            MainGameController.IsScreenLocked = true;
        }


		if(_event.m_spawnAll == false)
		{
			// The integer overload of Random.Range excludes the upper bound, so every prefab index
			// can be picked.
			GameObject spawnerPrefab = _event.m_randomSpawnerPrefabs[Random.Range(0, _event.m_randomSpawnerPrefabs.Length)];
			Spawner spawnerOBJ = GetFreeSpawner(ref _event, spawnerPrefab);
			if(spawnerOBJ != null )
			{
				_event.m_currentSpawners.Add( spawnerOBJ );
			}
		}
		// spawn all of them
		else
		{
			for(int i = 0; i < _event.m_randomSpawnerPrefabs.Length; i ++ )
			{
				Spawner spawnerOBJ = GetFreeSpawner(ref _event, _event.m_randomSpawnerPrefabs[i]);
				if(spawnerOBJ != null )
				{
					_event.m_currentSpawners.Add( spawnerOBJ );
				}
			}
		}
	}
	
	/// <summary>
	/// Appends an event by copying into an array one longer; a null array counts as empty.
	/// </summary>
	public void addSpawnEvent( SpawnEvent e )
	{
		if( m_events == null )
		{
			m_events = new SpawnEvent[0];
		}
		
		SpawnEvent[] tempList = new SpawnEvent[ m_events.Length + 1];
		
		m_events.CopyTo( tempList, 0 );
		tempList[tempList.Length-1] = e;
		
		m_events = tempList;
	}


    public void Reset()
	{
        for (int i = 0; i < m_events.Length; i++)
		{
			m_events[i].m_yieldTime = Random.Range(m_events[i].yieldTimeMin, m_events[i].yieldTimeMax);
			m_events[i].m_spawnTimer = 0f;
			m_events[i].m_State = EeventState.WaitToSpawn;

			// spawned events would be in the current action.
			if( m_events[i].m_currentSpawners != null )
			{
				// The iterator lowers and raises j, leaving it at 0, and ClearedSpawner removes
				// entry 0 each pass, so the loop empties the list.
				for(int j = 0; j < m_events[i].m_currentSpawners.Count; j -- , j ++  )
				{
					ClearedSpawner(ref m_events[i], j );
				}
			}
		}
		m_mainState = EMainState.SpawningPhase;
		m_currentEvent = 0;
        
        m_timeSpent = 0;
        // Baseline for the reward screen's kills-since-start row.
        m_enemiesKilled_cached = (int)StatisticManager.GetStat(StatisticManager.StatType.STAT_EnemiesKilled);
	}
}
