/*
 * Tracks the player's level and experience in one scene-wide instance, turning experience into
 * level-ups against thresholds read from LevelDataFile, and holds a temporary level reduction that
 * fades out over time. Awake caches the level count and an average cost per level, which
 * LevelDataFile uses for levels past the end of its table. GiveExperience is the path for gaining
 * experience; ReduceDifficulty starts the fading reduction that Update counts down.
 */
using UnityEngine;

public class ExperienceManager : MonoBehaviour
{
    #region variables
    public const float ExtractorExperienceMultiplier = 1.01f;
    public const float TransporterExperienceMultiplier = 1.01f;

    /// <summary>
    /// Every static member reads through this, so an ExperienceManager must have run Awake before
    /// any of them is used.
    /// </summary>
    private static ExperienceManager m_instance;

    public int level;
    public float experience;

    private int maxLevelInFile;
    private float m_averageExpPerLevel;

    private int m_levelReduced;
    private float m_levelReducedTimer;

    [Header("Fail ScreenBattle difficulty adjust")]
    [SerializeField]
    private int m_levelReducedAmount = 5;
    [SerializeField]
    private float m_levelReducedDuration = 600;
    #endregion

    #region accessors
    public static float averageExpPerLevel
    {
        get { return m_instance.m_averageExpPerLevel; }
    }

    public static int MaxLevelInFile
    {
        get { return m_instance.maxLevelInFile; }
    }

    public static int ReducedLevel
    {
        get { return m_instance.m_levelReduced; }
    }

    public static int CurrentLevel
    {
        get { return m_instance.level; }
        set { m_instance.level = value; }
    }

    public static float CurrentExperience
    {
        get { return m_instance.experience; }
        set { m_instance.experience = value; }
    }
    #endregion

    #region methods
    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            m_instance.maxLevelInFile = LevelDataFile.Data.levels.Length;
            // The last level's threshold divided by the level count, done in float: with 50 levels
            // and a last threshold of 5000 the average is 100.
            m_instance.m_averageExpPerLevel = LevelDataFile.Data.levels[m_instance.maxLevelInFile - 1].experienceNeededForNextLevel / m_instance.maxLevelInFile;

            if (MainGameController.Exists)
            {
                MainGameController.MakeChildOf(gameObject);
            }
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }
    }

    private void Update()
    {
        if (m_levelReducedTimer > 0)
        {
            m_levelReducedTimer -= Time.deltaTime;

            // The reduction shrinks with the remaining time and rounds up, so it stays at least 1
            // until the timer ends: amount 5, duration 600 and 300 s left give ceil(2.5) = 3.
            m_levelReduced = Mathf.CeilToInt(m_levelReducedAmount * (m_levelReducedTimer / m_levelReducedDuration));

            if (m_levelReducedTimer <= 0)
            {
                m_levelReduced = 0;
                m_levelReducedTimer = 0;
            }
        }
    }

    public static void GiveExperience(float value)
    {
        m_instance.experience += value;
        // Loops so that one large gain can cross several levels, carrying the surplus each time:
        // at a threshold of 100 with 90 held, gaining 250 moves up one level with 240 left, and
        // then the next threshold is tested.
        while (m_instance.experience >= LevelDataFile.GetTargetLevelData(m_instance.level).experienceNeededForNextLevel)
        {
            m_instance.experience -= LevelDataFile.GetTargetLevelData(m_instance.level).experienceNeededForNextLevel;
            m_instance.level++;
            StatisticManager.SetStat(StatisticManager.StatType.STAT_ReachedLevel, m_instance.level);
            GenericUIManager.ShowLevelup();
        }
    }

    public static void ReduceDifficulty()
    {
        // Calling again restarts the full reduction and the timer rather than adding to them.
        m_instance.m_levelReduced = m_instance.m_levelReducedAmount;
        m_instance.m_levelReducedTimer = m_instance.m_levelReducedDuration;
    }
    #endregion
}
