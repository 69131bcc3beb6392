/*
 * Spawns collectible businessmen in the current solar system and turns each collection into a
 * lasting production bonus, a timed bonus, a currency grant or an executive recruit. A single
 * scene instance, kept in a static field, runs a per-frame loop. During gameplay a randomized
 * timer triggers Spawn, consultant timers count down, managers are wiped while the player ship is
 * a pod, and collected or deactivated businessmen are dropped from the tracked list. Spawn rolls
 * for an executive first and otherwise falls back to a weighted pick among ordinary prefabs,
 * taking pooled objects or generating them asynchronously. The static manager and consultant lists
 * feed ReculculateProductionBoost, which has to run after either list changes so ProductionBoost
 * stays current.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility;

public class BusinessmanManager : MonoBehaviour
{
    #region Enums
    /// <summary>
    /// Values below _INTERNAL_Businessman_Max are ordinary types. Executive types sit strictly
    /// between _INTERNAL_Executive_LINE (20) and _INTERNAL_Executive_Max (33), so the first
    /// executive value is 21. Subtracting 21 turns an executive into a zero-based index, and both
    /// managers use that index for their per-executive arrays.
    /// </summary>
    public enum EBusinessmanType
    {
        Manager,        // Manager
        Consultant,     // Consultant
        Investor,       // Investor
        _INTERNAL_Businessman_Max,

        _INTERNAL_Executive_LINE = 20,

        Andreas,    // Executive
        Danielle,   // Executive
        David,      // Executive
        Eva,        // Executive
        Gordon,     // Executive
        Jamie,      // Executive
        Kexin,      // Executive
        Kieran,     // Executive
        Michael,    // Executive
        Monkey,     // Executive
        Oeil,       // Executive
        Robot,      // Executive

        _INTERNAL_Executive_Max
    }
    #endregion

    #region Data
    private static BusinessmanManager m_instance = null;

    /// <summary>
    /// Bookkeeping for one collected consultant. production multiplies into the boost while
    /// remainingTime counts down each frame; totalTime keeps the starting duration and is not
    /// changed here.
    /// </summary>
    public class ConsultantInfo
    {
        public float totalTime;
        public float production;
        public float remainingTime;
    }

    /// <summary>
    /// Bounds in seconds for the random delay between spawn attempts; equal bounds give a fixed
    /// interval.
    /// </summary>
    [SerializeField]
    private float m_yieldTimeMin = 10.0f;
    [SerializeField]
    private float m_yieldTimeMax = 10.0f;

    /// <summary>
    /// Chance of trying for an executive on each Spawn call, compared as Random.value &lt;= this
    /// value.
    /// </summary>
    [SerializeField]
    private float m_executiveSpawnPossibility = 0.0f;
    [SerializeField]
    private GameObject[] m_ExecutivePrefab = new GameObject[(int)(EBusinessmanType._INTERNAL_Executive_Max - (EBusinessmanType._INTERNAL_Executive_LINE + 1))];
    [SerializeField]
    private GameObject[] m_businessManPrefab;
    [SerializeField]
    private float[] m_businessmanSpawnPossibilities;

    /// <summary>
    /// Seconds left until the next spawn attempt.
    /// </summary>
    private float m_timer = 0.0f;
    private float m_totalPossibility = 0.0f;
    private float m_currencyTimer = 0.0f;

    /// <summary>
    /// Each entry is one collected manager's multiplier. The list is static, so it outlives any
    /// single instance and is shared through the static accessors.
    /// </summary>
    private static List<float> m_managersList = new List<float>();
    private static List<ConsultantInfo> m_consultantInfoList = new List<ConsultantInfo>();
    private static List<Businessman> m_businessmanList = new List<Businessman>();
    /// <summary>
    /// Realtime timestamps of recent collections. They stay oldest first because entries are only
    /// appended, and they are used to count collections within 120 seconds.
    /// </summary>
    private List<float> m_businessmanCollectingTimeList = new List<float>();
    /// <summary>
    /// Cached result of ReculculateProductionBoost, read through ProductionBoost; it is only as
    /// fresh as the last recalculation.
    /// </summary>
    private static float m_productionBoost = 0;
    #endregion

    #region Accessors
    public static float ProductionBoost 
    { get { return m_productionBoost; } }
    public static int NumOfManagers //STAT
    { get { return m_managersList.Count; } }
    public static int NumOfConsultant //STAT
    { get { return m_consultantInfoList.Count; } }

    public static List<float> CurrentManager
    {
        get { return m_managersList; }
        // Replacing the manager list also recalculates the boost through the instance, so an
        // instance must already be awake when this is assigned.
        set 
		{
			m_managersList = value;
			m_instance.ReculculateProductionBoost();
		}
    }
    public static List<ConsultantInfo> CurrentConsultant
    {
        get { return m_consultantInfoList; }
        // Replacing the consultant list does not recalculate the boost; the new list takes effect
        // at the next recalculation, such as a consultant expiring or a collection.
        set
        {
            m_consultantInfoList = value;
        }
    }
    public static List<Businessman> CurrentBusinessMen
    {
        get { return m_businessmanList; }
    }
    #endregion

    #region Unity Functions
    /// <summary>
    /// Registers the first instance as the singleton and parents it under the main game controller
    /// when one exists; a later copy destroys its own object.
    /// </summary>
    private void Awake()
    { 
        //Fix singleton
        if (m_instance == null) //Is no other copies of this object
        {
            m_instance = this; //Make this our only copy

            if(MainGameController.Exists)
                MainGameController.MakeChildOf(gameObject);
        }
        else if (m_instance != this) //If second copy check to see if it is the same as the first
        {
            Destroy(gameObject);
            //debug purpose only
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }

        // Randomizes the first spawn delay and sums the spawn weights once. For example, weights
        // 3, 1, 1 give a total of 5, which SpawnBusinessman rolls against.
        m_timer = Random.Range(m_yieldTimeMin, m_yieldTimeMax);

        //stores total spawn possibility
        for (int i = 0; i < m_businessmanSpawnPossibilities.Length; ++i)
        {
            m_totalPossibility += m_businessmanSpawnPossibilities[i];
        }
    }

    void Update()
    {
        // Nothing advances on the front end, so consultant timers also pause there.
        if (MainGameController.State == MainGameController.EState.FrontEnd)
            return;

        if (MainGameController.State == MainGameController.EState.GamePlay)
        {
            #region Spawn businessmen | Yield

            // The delay is redrawn after every expiry whether or not a spawn happened, so attempts
            // keep a steady random cadence.
            m_timer -= UnityEngine.Time.deltaTime;
            if (m_timer <= 0)
            {
                // Businessmen only spawn once the radar upgrade that points at them has been
                // bought and the solar system produces something.
                if (RadarManager.RadarUpgrades[(int)RadarManager.RadarUpgradeType.IndicatorToBusinessman] > 0 && SolarSystemManager.GetUniversalProduction() > 0)
                {
                    Spawn(true);
                }
                m_timer = Random.Range(m_yieldTimeMin, m_yieldTimeMax);
            }
            #endregion
        }
        #region Update manager and consultant yield
        //moved here in case time limit was removed from consultants in future
        for (int i = 0; i < m_consultantInfoList.Count; ++i)
        {
            // Consultants count down in every state except the front end. An expired one is
            // removed and the boost is recomputed, so its multiplier drops out at once.
            m_consultantInfoList[i].remainingTime -= UnityEngine.Time.deltaTime;
            if (m_consultantInfoList[i].remainingTime <= 0)
            {
                // RemoveAt shifts later entries down, so the index steps back to visit the entry
                // now at i.
                m_consultantInfoList.RemoveAt(i);
                --i; //reloop the item that was swaped in

                ReculculateProductionBoost();
            }
        }
        #endregion

		#region Reset manager when get killed
		// While the player ship is a pod, all managers are lost at once. The flushed count feeds
		// the running total and the one-go record, then the list is cleared, the boost
		// recalculated and the HUD refreshed. The non-zero check stops this from repeating on
		// later frames.
		if (PlayerShip.IsPod && m_managersList.Count != 0)
		{
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_NumMiddleManagerFlushedOut, m_managersList.Count);
            if (m_managersList.Count >= StatisticManager.GetStat(StatisticManager.StatType.STAT_MaxMiddleManagerFlushedOutInOneGo)) //STAT
            {
                StatisticManager.SetStat(StatisticManager.StatType.STAT_MaxMiddleManagerFlushedOutInOneGo, m_managersList.Count);
            }

            m_managersList.Clear();
			ReculculateProductionBoost();
            StatisticManager.SetStat(StatisticManager.StatType.STAT_NumCurrentMiddleManager, m_managersList.Count); //STAT
            ManagerHUD.UpdateManager();
		}
        #endregion

        //recaulcuate businessman after cleaning up blackholed ones
        for (int i = 0; i < m_businessmanList.Count; ++i)
        {
            // Drops businessmen that were collected or whose object is inactive, so the tracked
            // list holds only live ones; the index steps back after each removal.
            if (m_businessmanList[i].Collected || !m_businessmanList[i].gameObject.activeSelf)
            {
                m_businessmanList.RemoveAt(i);
                --i;
            }
        }

        if(MainGameController.State == MainGameController.EState.GamePlay)
        {
            // During gameplay, time spent with 36 or more managers accumulates frame by frame;
            // falling below 36 resets the streak to 0.
            if (m_managersList.Count >= 36)
            {
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TimeKeepingEnoughMiddleManagers, Time.deltaTime); //STAT
            }
            else
            {
                StatisticManager.SetStat(StatisticManager.StatType.STAT_TimeKeepingEnoughMiddleManagers, 0); //STAT
            }
        }
    }
    #endregion

    #region Linked function 
    /// <summary>
    /// With _isRandom the passed position is ignored and replaced by a random point inside the
    /// current system's visible radius. Because Random.insideUnitCircle is used, z is 0.
    /// </summary>
    public static void Spawn(bool _isRandom = true, Vector3 _spawnPos = default(Vector3))
    {
        if(_isRandom)
        {
            _spawnPos = Random.insideUnitCircle * SolarSystemManager.CurrentSolarSystem.GetVisibleEdgeRadius();
            //within visible player range
        }

        // One roll decides executive versus ordinary. With a possibility of 0.1, a roll of 0.07
        // tries for an executive and a roll of 0.4 does not.
        float possibility = Random.value;
        // executive
        if (possibility <= m_instance.m_executiveSpawnPossibility)
        {
            // Only executives assigned to the current solar system whose level is still 0 are
            // candidates. Every other path falls back to SpawnBusinessman.
            BusinessmanManager.EBusinessmanType[] executiveSet = SolarSystemManager.CurrentSolarSystem.GetExecutiveSets();
            // a planet has an executive and it is assigned to this planet
            if (executiveSet != null)
            {
                // get all executive settings so we know their current level
                ExecutiveManager.ExecutiveSettings[] allExecutives = ExecutiveManager.GetExecutiveInfomations();
                // we will store the index of those who weren't recruited
                List<int> notRecruitedExecutives = new List<int>();
                for (int i = 0; i < executiveSet.Length; i++)
                {
                    // Subtracting 21 maps the first executive value to 0 and the last, 32, to 11.
                    int typeIndex = (int)executiveSet[i] - (int)EBusinessmanType._INTERNAL_Executive_LINE - 1;
                    if (typeIndex < 0 || typeIndex >= allExecutives.Length)
                    {
                        Debug.LogError("Solar system " + SolarSystemManager.CurrentSolarSystem.name + "'s executive sets has wrong value, they have to be executive type.");
                    }
                    if (allExecutives[typeIndex].currentLevel <= 0)
                    {
                        // Stores the position within executiveSet rather than the type index, so
                        // the chosen entry is mapped again below.
                        notRecruitedExecutives.Add(i);
                    }
                }
                // we can spawn a not recruited executive
                if (notRecruitedExecutives.Count > 0)
                {
                    // get random index from existing indices (that executive is not recruited)
                    int index = notRecruitedExecutives[Random.Range(0, notRecruitedExecutives.Count)];
                    int typeIndex = (int)executiveSet[index] - (int)EBusinessmanType._INTERNAL_Executive_LINE - 1;
                    GameObject _businessmanPrefab = m_instance.m_ExecutivePrefab[typeIndex];

                    // Tries a ready pooled instance first. When none is available the object is
                    // generated asynchronously and is only added to the tracked list in the
                    // callback, so it is not yet in CurrentBusinessMen when this call returns.
                    PooledObject temp2 = ObjectPoolManager.GetObjectInstance(_businessmanPrefab.name, SolarSystemManager.CurrentSolarSystem.transform, _spawnPos, _businessmanPrefab.transform.rotation, _businessmanPrefab.transform.localScale);
                    if (temp2 == null)
                    {
                        ObjectPoolManager.GenerateObjectInstanceAsync(
                            _businessmanPrefab.name, SolarSystemManager.CurrentSolarSystem.transform, _spawnPos, _businessmanPrefab.transform.rotation, _businessmanPrefab.transform.localScale,
                            (callbackObj) =>
                            {
                                if (callbackObj != null)
                                {
                                    Businessman temp1 = callbackObj.GetComponent<Businessman>();
                                    m_businessmanList.Add(temp1);
                                }
                            }
                        );
                    }
                    else
                    {
                        Businessman temp1 = temp2.GetComponent<Businessman>();
                        m_businessmanList.Add(temp1);
                    }
                }
                // every executives are recruited, we don't want to spawn one again, let's spawn something else
                else
                {
                    // With _isRandom still true, SpawnBusinessman draws a fresh random position
                    // instead of reusing the one picked above.
                    m_instance.SpawnBusinessman(_isRandom, _spawnPos);
                }
            }
            else
            {
                m_instance.SpawnBusinessman(_isRandom, _spawnPos);
            }
        }
        // not executive
        else
        {
            m_instance.SpawnBusinessman(_isRandom, _spawnPos);
        }

        // The spawn tutorial is queued after every spawn attempt, executive or not.
        Advisor.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.SpawnBusinessman));
    }

    private void SpawnBusinessman(bool _isRandom = true, Vector3 _spawnPos = default(Vector3))
    {
        if (_isRandom)
        {
            _spawnPos = Random.insideUnitCircle * SolarSystemManager.CurrentSolarSystem.GetVisibleEdgeRadius();
            //within visible player range
        }

        // Weighted pick: a roll in 0..total is compared with running sums of the weights, and the
        // first index whose sum reaches the roll is spawned. With weights 3, 1, 1 and a roll of
        // 3.5, the sums 3 and then 4 are checked, so index 1 wins.
        float possibility = Random.Range(0, m_totalPossibility);
        float tempSpawnPossibility = 0;

        for (int i = 0; i < m_businessmanSpawnPossibilities.Length; ++i)
        {
            tempSpawnPossibility += m_businessmanSpawnPossibilities[i];

            if (possibility <= tempSpawnPossibility)
            {
                GameObject _businessmanPrefab = m_businessManPrefab[i];
                
                // Uses the same pooled-or-async path as executives; the break keeps it to at most
                // one prefab per call.
                PooledObject temp2 = ObjectPoolManager.GetObjectInstance(_businessmanPrefab.name, SolarSystemManager.CurrentSolarSystem.transform, _spawnPos, _businessmanPrefab.transform.rotation, _businessmanPrefab.transform.localScale);
                if (temp2 == null)
                {
                    ObjectPoolManager.GenerateObjectInstanceAsync(
                        _businessmanPrefab.name, SolarSystemManager.CurrentSolarSystem.transform, _spawnPos, _businessmanPrefab.transform.rotation, _businessmanPrefab.transform.localScale, 
                        (callbackObj) =>
                        {
                            if (callbackObj != null)
                            {
                                Businessman temp1 = callbackObj.GetComponent<Businessman>();
                                m_businessmanList.Add(temp1);
                            }
                        }
                    );
                }
                else
                {
                    Businessman temp1 = temp2.GetComponent<Businessman>();
                    m_businessmanList.Add(temp1);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Manager multipliers are added, while consultant multipliers are multiplied together and the
    /// product is added once. Managers 0.5 and 0.25 with consultants 1.5 and 2 give 0.75 + 3 =
    /// 3.75. With no consultants, nothing is added for them, rather than the product's starting
    /// value of 1.
    /// </summary>
    private void ReculculateProductionBoost()
    {
        m_productionBoost = 0;
        for (int i = 0; i < m_managersList.Count; ++i)
        {
            m_productionBoost += m_managersList[i];
        }
        if (m_consultantInfoList.Count > 0)
        {
            float totalConsultantBonus = 1;
            for (int i = 0; i < m_consultantInfoList.Count; ++i)
            {
                totalConsultantBonus *= m_consultantInfoList[i].production;
            }

            m_productionBoost += totalConsultantBonus;
        }
    }

    /// <summary>
    /// Applies a collected businessman's effect according to its type and notifies the HUD. It also
    /// tracks how many collections happened in the last 120 seconds.
    /// </summary>
    public static void CollectBusinessMan(Businessman businessman)
    {
        //add collecting time to buffer and check to see if player hit max clicks
        m_instance.m_businessmanCollectingTimeList.Add(Time.realtimeSinceStartup);

        // Timestamps are in append order, so pruning stops at the first one younger than 120
        // seconds. Five or more remaining sets the saver stat to 1.
        for (int i = 0; i < m_instance.m_businessmanCollectingTimeList.Count; ++i)
        {
            if(Time.realtimeSinceStartup - m_instance.m_businessmanCollectingTimeList[i] > 120)
            {//i am old and should be removed
                m_instance.m_businessmanCollectingTimeList.RemoveAt(i);
                --i;
            }
            else
            {//i am newer than 120 seconds and the rest are also new
                break;
            }
        }
        if(m_instance.m_businessmanCollectingTimeList.Count >= 5)
        {
            StatisticManager.SetStat(StatisticManager.StatType.STAT_ManagerSaver, 1); //STAT
        }

		switch (businessman.m_type)
		{
		    #region Manager
            case EBusinessmanType.Manager:
                // A manager's multiplier stays in the list until a pod loss clears it; the current
                // and peak manager counts are updated alongside.
                m_managersList.Add(businessman.m_managerMultiplier);
                m_instance.ReculculateProductionBoost();
                StatisticManager.SetStat(StatisticManager.StatType.STAT_NumCurrentMiddleManager, m_managersList.Count); //STAT
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_NumMiddleManagersEver, 1); //STAT
                if(m_managersList.Count >= StatisticManager.GetStat(StatisticManager.StatType.STAT_MaxCurrentMiddleManager))
                {
                    StatisticManager.SetStat(StatisticManager.StatType.STAT_MaxCurrentMiddleManager, m_managersList.Count); //STAT
                }
                break;
		    #endregion
		    #region Consultant
            case EBusinessmanType.Consultant:
                // A consultant starts with its full duration remaining; Update counts it down and
                // removes it.
                ConsultantInfo temp = new ConsultantInfo();
                temp.totalTime = businessman.m_consultantDuration;
                temp.remainingTime = businessman.m_consultantDuration;
                temp.production = businessman.m_consultantMultiplier;
                m_consultantInfoList.Add(temp);
                m_instance.ReculculateProductionBoost();
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_NumConsultantsEver, 1); //STAT
                break;
		    #endregion
		    #region Investor
            case EBusinessmanType.Investor:
                // An investor pays a share of current currency: 1000 currency with a 0.1
                // multiplier grants 100, shown as a floater at the player ship.
                double amount = CurrencyManager.Currency * businessman.investorMultiplier;

                CurrencyManager.GiveCurrency(amount, true);
                BusinessmanUIManager.PlaycurrencyFloater(amount, PlayerShip.GetTransform().position);
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_NumInvestorsEver, 1); //STAT
                break;
		    #endregion
		    #region Executive
            default:
                // Executive values lie strictly between the two internal markers; any other value,
                // including the markers themselves, does nothing here.
                if(businessman.m_type > EBusinessmanType._INTERNAL_Executive_LINE && businessman.m_type < EBusinessmanType._INTERNAL_Executive_Max)
                {
                    ExecutiveManager.CollectedExecutive(businessman.m_type);
                }
                break;
		    #endregion
		}
        ManagerHUD.CollectedBusinessman(businessman);
    }

    /// <summary>
    /// Returns each tracked businessman through ReleaseInstance and empties the list. The boost is
    /// then recalculated from the manager and consultant lists, which this call leaves untouched.
    /// </summary>
    public static void ClearAllSpawnedBusinessman()
    {
        for (int i = 0; i < m_businessmanList.Count; ++i)
        {
            m_businessmanList[i].ReleaseInstance();
        }

        m_businessmanList.Clear();
		m_instance.ReculculateProductionBoost();
    }
    #endregion
}
