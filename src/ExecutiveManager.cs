/*
 * Tracks the hunger, thirst and happiness needs of recruited executives and turns them into a
 * combined production boost. A single instance, kept in a static field, holds one
 * ExecutiveSettings entry per executive type. BusinessmanManager raises an entry's level through
 * CollectedExecutive and reads the entries to decide which executives can still spawn. Once any
 * executive is recruited, Update decays the needs on a fixed interval, counts happy and angry
 * executives for statistics and recomputes the boost. GiveItem spends owned items to restore
 * needs, and the HUD reads averages and totals through the static accessors.
 */
using UnityEngine;

public class ExecutiveManager : MonoBehaviour
{
    #region Enums
    /// <summary>
    /// Max doubles as the item count (3): it sizes the item array and divides summed needs into an
    /// average.
    /// </summary>
    public enum NeedsItemType
    {
        Food,
        Drink,
        Entertainment,
        Max
    }
    #endregion

    #region Attributes
    // Manager Instance
    private static ExecutiveManager m_instance = null;

    /// <summary>
    /// Need values range from 0 to StatMaxValue. New recruits start at 75, count as happy while all
    /// three needs stay at or above 50, and each item restores 20.
    /// </summary>
    public const int StatMaxValue = 100;
    public const int StatInitValue = 75;
    public const int StatAlertValue = 50;
    public const float NeedsItemIncreasedValue = 20;
    #region Executive level settings
    /// <summary>
    /// Serialized fields are designer-tuned per executive, and NonSerialized fields are runtime
    /// state reset in Awake. Because this is a struct, an element copied out of the array must be
    /// written back for changes to stick.
    /// </summary>
    [System.Serializable]
    public struct ExecutiveSettings
    {
        public BusinessmanManager.EBusinessmanType type;
        /// <summary>
        /// Amount removed from a need on each decay tick, not per second.
        /// </summary>
        public float HungerNeedsDecay;
        public float ThirstNeedsDecay;
        public float HappynessNeedsDecay;

        /// <summary>
        /// Boost range: all needs at 0 give MaxNegativeProductionBoost, and all needs at 100 give
        /// MaxPositiveProductionBoost.
        /// </summary>
        public float MaxPositiveProductionBoost;
        public float MaxNegativeProductionBoost;
        [System.NonSerialized]
        public float currentHungerStat;
        [System.NonSerialized]
        public float currentThirstStat;
        [System.NonSerialized]
        public float currentHappynessStat;

        [System.NonSerialized]
        public int currentLevel;
        [System.NonSerialized]
        public float currentProductionBoost;
    }

    // Number of items owned by the player
    private int[] m_itemQuantity = new int[(int)NeedsItemType.Max];
    // how much time between decays of executives needs
    [SerializeField]
    private float m_timeBetweenStatDecay = 1f;
    // executives settings
    [SerializeField]
    private ExecutiveSettings[] executives = new ExecutiveSettings[(int)(BusinessmanManager.EBusinessmanType._INTERNAL_Executive_Max - BusinessmanManager.EBusinessmanType._INTERNAL_Executive_LINE - 1)];
    // add up every recruited executives production boost
    private float m_totalProductionBoost = 0f;
    // number of recruited executive
    private int m_numOfExecutives = 0;
    // counting the time between executives needs settings to decay
    private float m_decayTimer = 0.0f;
    #endregion
    #region Accessors
    // return the number of items the player own, id 0 - 2 (food, drink, entainment)
    public static int[] ItemQuantity
    {
        // Returns the array itself, so callers such as GiveItem that decrement elements change the
        // stored counts directly.
        get
        { return m_instance.m_itemQuantity; }
        set
        { m_instance.m_itemQuantity = value; }
    }
    // Return current recruited executives total production boost
    public static float TotalProductionBoost
    { get { return m_instance.m_totalProductionBoost; } }
    // how many executives have been recruited
    public static int NumOfExecutives
    {
        // Incremented on every collection in CollectedExecutive and used as the divisor in
        // GetExecutivesAverageHappiness.
        get { return m_instance.m_numOfExecutives; }
        set { m_instance.m_numOfExecutives = value; }
    }
    #endregion
    #endregion

    #region Unity Functions
    /// <summary>
    /// After the singleton check, every executive's runtime state is reset: needs to 75, level and
    /// boost to 0.
    /// </summary>
    void Awake()
    {
        if (m_instance == null) //Is no other copies of this object
        {
            m_instance = this; //Make this our only copy
            
            if (MainGameController.Exists)
                MainGameController.MakeChildOf(gameObject);
        }
        else if (m_instance != this) //If second copy check to see if it is the same as the first
        {
            Destroy(gameObject);
            //debug purpose only
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }

        // just in case the defined executives length doesn't match the number of executives
        if (executives.Length != (int)BusinessmanManager.EBusinessmanType._INTERNAL_Executive_Max - (int)BusinessmanManager.EBusinessmanType._INTERNAL_Executive_LINE - 1)
        {
            // The expected length is 33 - 20 - 1 = 12; a mismatch is logged and Awake continues.
            Debug.LogError("The amount of executive settings doesn't match the amount of executive types, please fix that!!!!!!");
        }

        // all setting are reset on this awake
        for (int i = 0; i < executives.Length; i++)
        {
            executives[i].currentHungerStat = StatInitValue;
            executives[i].currentThirstStat = StatInitValue;
            executives[i].currentHappynessStat = StatInitValue;

            executives[i].currentLevel = 0;
            executives[i].currentProductionBoost = 0;
        }
    }

    void Update()
    {
        // Decay only runs after at least one executive has been recruited.
        if (m_numOfExecutives > 0)
        {
            m_decayTimer += Time.deltaTime;

            if (m_decayTimer >= m_timeBetweenStatDecay)
            {
                // Subtracting the interval keeps the leftover time: a 1 second interval with 1.3
                // seconds accumulated leaves 0.3. At most one decay step happens per frame.
                m_decayTimer -= m_timeBetweenStatDecay;

                #region count number of "good" executives | count number of "bad" executives ( deal with buff/debuff )
                int _numOfHappyExecutives = 0;
                int _numOfAngryExecutives = 0;
                
                // go through every executive settings
                for (int i = 0; i < m_instance.executives.Length; i++)
                {
                    // if this executive has been recruited we decay their stat
                    if (m_instance.executives[i].currentLevel > 0)
                    {
                        #region decay needs and clamp values
                        // Each tick lowers every need by its own decay amount, and the checks
                        // below clamp the result at 0.
                        m_instance.executives[i].currentHungerStat -= m_instance.executives[i].HungerNeedsDecay;
                        m_instance.executives[i].currentThirstStat -= m_instance.executives[i].ThirstNeedsDecay;
                        m_instance.executives[i].currentHappynessStat -= m_instance.executives[i].HappynessNeedsDecay;

                        if (m_instance.executives[i].currentHungerStat < 0)
                        {
                            m_instance.executives[i].currentHungerStat = 0;
                        }
                        if (m_instance.executives[i].currentThirstStat < 0)
                        {
                            m_instance.executives[i].currentThirstStat = 0;
                        }
                        if (m_instance.executives[i].currentHappynessStat < 0)
                        {
                            m_instance.executives[i].currentHappynessStat = 0;
                        }
                        #endregion

                        // An executive counts as happy only when all three needs are at least 50;
                        // every other recruited executive is counted as angry.
                        if (m_instance.executives[i].currentHungerStat >= StatAlertValue &&
                            m_instance.executives[i].currentThirstStat >= StatAlertValue &&
                            m_instance.executives[i].currentHappynessStat >= StatAlertValue)
                        {
                            _numOfHappyExecutives++;
                        }
                        else if (m_instance.executives[i].currentHungerStat <= 0 ||
                                    m_instance.executives[i].currentThirstStat <= 0 ||
                                    m_instance.executives[i].currentHappynessStat <= 0)
                        {
                            _numOfAngryExecutives++;
                        }
                        else
                        {
                            _numOfAngryExecutives++;
                        }
                    }
                }
                StatisticManager.SetStat(StatisticManager.StatType.STAT_NumOfHappyExecutives, _numOfHappyExecutives); //STAT
                StatisticManager.SetStat(StatisticManager.StatType.STAT_NumOfAngryExecutives, _numOfAngryExecutives); //STAT
                #endregion

                #region Recaculate production boost
                // The boost is recomputed only on decay ticks and collections, so a GiveItem call
                // shows up in the boost at the next tick.
                UpdateProductionBoost();
                #endregion
            }
        }
    }
    #endregion

    /// <summary>
    /// Interpolates each recruited executive's boost by the mean fill of its needs. Needs of 75,
    /// 75, 75 give 225 / 100 / 3 = 0.75, and a range of -0.5 to 1 then gives -0.5 + 0.75 * 1.5 =
    /// 0.625. Unrecruited executives add nothing and keep their old currentProductionBoost.
    /// </summary>
    public static void UpdateProductionBoost()
    {
        // reset total boost
        m_instance.m_totalProductionBoost = 0;

        for (int i = 0; i < m_instance.executives.Length; i++)
        {
            if (m_instance.executives[i].currentLevel > 0)
            {
                m_instance.executives[i].currentProductionBoost =
                    m_instance.executives[i].MaxNegativeProductionBoost + (
                        (m_instance.executives[i].currentHappynessStat
                        + m_instance.executives[i].currentHungerStat
                        + m_instance.executives[i].currentThirstStat)
                        / StatMaxValue / (int)NeedsItemType.Max
                    ) * (
                        m_instance.executives[i].MaxPositiveProductionBoost - m_instance.executives[i].MaxNegativeProductionBoost
                    );

                m_instance.m_totalProductionBoost += m_instance.executives[i].currentProductionBoost;
            }
        }
    }

    /// <summary>
    /// Ignores values outside the executive range. Otherwise it raises that executive's level,
    /// bumps the recruited count, recalculates the total, records the statistic and queues the
    /// tutorial.
    /// </summary>
    public static void CollectedExecutive(BusinessmanManager.EBusinessmanType type)
    {
        // type range check
        if (type > BusinessmanManager.EBusinessmanType._INTERNAL_Executive_LINE &&
            type < BusinessmanManager.EBusinessmanType._INTERNAL_Executive_Max)
        {
            // ExecutiveSettings is a value type, so this is a copy; changes reach the array only
            // through the write-back below.
            ExecutiveSettings executiveSetting = m_instance.executives[ExecutiveTypeToIndex(type)];

            // give level up
            executiveSetting.currentLevel++;
            // update count
            NumOfExecutives++;
            // recaculate boost
            UpdateProductionBoost();
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_NumExecutivesEver, 1); //STAT
            // Sets the entry's own boost to level times the maximum, so level 1 with a maximum of
            // 1 gives 1. The next UpdateProductionBoost replaces it with the needs-based value.
            executiveSetting.currentProductionBoost = executiveSetting.currentLevel * executiveSetting.MaxPositiveProductionBoost;

            // returns the struct with changed values to the array
            m_instance.executives[ExecutiveTypeToIndex(type)] = executiveSetting;
            
            Advisor.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.CollectExecutive));
        }
    }

    /// <summary>
    /// Spends one item on an executive when the player owns one and that need is below 100, then
    /// adds 20 and clamps, so a hunger of 90 becomes 100 rather than 110. Slots 0, 1 and 2 hold
    /// food, drink and entertainment, and executiveIndex is an array index as produced by
    /// ExecutiveTypeToIndex. Returns false without spending when a check fails or itemType is Max.
    /// </summary>
    public static bool GiveItem(int executiveIndex, NeedsItemType itemType)
    {
        switch (itemType)
        {
            case NeedsItemType.Food:
            {
                // we have needs items and the stat is not full
                if (ItemQuantity[0] > 0 && m_instance.executives[executiveIndex].currentHungerStat < StatMaxValue)
                {
                    // use item
                    ItemQuantity[0]--;
                    // give stats to executive
                    m_instance.executives[executiveIndex].currentHungerStat += NeedsItemIncreasedValue;
                    // clamp to max value
                    if (m_instance.executives[executiveIndex].currentHungerStat > StatMaxValue)
                    {
                        m_instance.executives[executiveIndex].currentHungerStat = StatMaxValue;
                    }

                    ManagerHUD.UpdateExecutiveItem();
                    return true;
                }
                break;
            }
            case NeedsItemType.Drink:
            {
                // we have needs items and the stat is not full
                if (ItemQuantity[1] > 0 && m_instance.executives[executiveIndex].currentThirstStat < StatMaxValue)
                {
                    // use item
                    ItemQuantity[1]--;
                    // give stats to executive
                    m_instance.executives[executiveIndex].currentThirstStat += NeedsItemIncreasedValue;
                    // clamp to max value
                    if (m_instance.executives[executiveIndex].currentThirstStat > StatMaxValue)
                    {
                        m_instance.executives[executiveIndex].currentThirstStat = StatMaxValue;
                    }

                    ManagerHUD.UpdateExecutiveItem();
                    return true;
                }
                break;
            }
            case NeedsItemType.Entertainment:
            {
                // we have needs items and the stat is not full
                if (ItemQuantity[2] > 0 && m_instance.executives[executiveIndex].currentHappynessStat < StatMaxValue)
                {
                    // use item
                    ItemQuantity[2]--;
                    // give stats to executive
                    m_instance.executives[executiveIndex].currentHappynessStat += NeedsItemIncreasedValue;
                    // clamp to max value
                    if (m_instance.executives[executiveIndex].currentHappynessStat > StatMaxValue)
                    {
                        m_instance.executives[executiveIndex].currentHappynessStat = StatMaxValue;
                    }

                    ManagerHUD.UpdateExecutiveItem();
                    return true;
                }
                break;
            }
        }
        // failed to give item
        return false;
    }
    
    /// <summary>
    /// Averages each recruited executive's mean need fill, which runs from 0 to 1: needs of 60, 90,
    /// 90 give 240 / 300 = 0.8. The sum is divided by NumOfExecutives, and 0 is returned when that
    /// count is 0.
    /// </summary>
    public static float GetExecutivesAverageHappiness()
    {
        float result = 0;
        for (int i = 0; i < m_instance.executives.Length; i++)
        {
            if (m_instance.executives[i].currentLevel > 0)
            {
                result += (m_instance.executives[i].currentHappynessStat
                    + m_instance.executives[i].currentHungerStat
                    + m_instance.executives[i].currentThirstStat )
                    / (float)( StatMaxValue * (int)NeedsItemType.Max );
            }
        }

        return NumOfExecutives == 0 ? 0 : result / NumOfExecutives;
    }

    /// <summary>
    /// Returns the live array, so callers read current levels. Writes through an array element
    /// affect the stored state, but changing a copied struct element does not.
    /// </summary>
    public static ExecutiveSettings[] GetExecutiveInfomations()
    {
        return m_instance.executives;
    }

    /// <summary>
    /// Executive value 21 maps to 0; this is the same mapping BusinessmanManager applies to its
    /// executive prefab array.
    /// </summary>
    public static int ExecutiveTypeToIndex(BusinessmanManager.EBusinessmanType type)
    {
        return (int)type - (int)BusinessmanManager.EBusinessmanType._INTERNAL_Executive_LINE - 1;
    }
}
