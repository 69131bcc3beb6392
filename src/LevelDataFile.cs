/*
 * ScriptableObject holding the table of LevelData rows, loaded lazily from a fixed asset path
 * through DataFile and cached in a static instance. Data loads the table on first access, Reload
 * forces a fresh load, and Save writes back only what is already loaded. GetTargetLevelData
 * returns a table row, or for levels past the table builds one from ExperienceManager's average
 * and the last row.
 */
using UnityEngine;

public class LevelDataFile : ScriptableObject
{
    #region consts
    private const string filepath = "Assets/Resources/LevelDataFile.asset";
    #endregion

    #region variables
    [SerializeField]
    public LevelData[] levels = new LevelData[0];

    private static LevelDataFile m_instance = null;
    #endregion

    #region accessors
    public static LevelDataFile Data
    {
        get
        {
            if (m_instance == null)
            {
                // Loaded only once; later reads return the cached object until Reload is called.
                m_instance = DataFile.Load<LevelDataFile>(filepath);
            }
            return m_instance;
        }
    }
    #endregion

    #region methods
    /// <summary>
    /// Reloads the data file.
    /// </summary>
    public static void Reload()
    {
        m_instance = null;
        m_instance = DataFile.Load<LevelDataFile>(filepath);
    }

    /// <summary>
    /// Saves the data file.
    /// </summary>
    public static void Save()
	{
		if (m_instance == null)
		{
			UnityEngine.Debug.LogWarning("LevelDataFile.Save() :: The data file was not loaded - nothing to save.");
			return;
		}

		DataFile.Save(m_instance);
	}

    public static LevelData GetTargetLevelData(int targetLevel)
    {
        // Levels past the file are built on the fly; the condition loads the file through Data
        // first, since the branch reads m_instance directly.
        if (targetLevel < Data.levels.Length)
        {
            return Data.levels[targetLevel];
        }
        else
        {
            LevelData extendLevelData = new LevelData();
            // Past the table the threshold grows linearly: with an average of 100, level 60 needs
            // 100 × 61 = 6100. This reads ExperienceManager, so its Awake must have run.
            extendLevelData.experienceNeededForNextLevel = ExperienceManager.averageExpPerLevel * (targetLevel + 1);
            // Every extended level keeps the last row's enemy multipliers.
            extendLevelData.enemyAwardAddedMultiplier = m_instance.levels[m_instance.levels.Length - 1].enemyAwardAddedMultiplier;
            extendLevelData.enemyDamageAddedMultiplier = m_instance.levels[m_instance.levels.Length - 1].enemyDamageAddedMultiplier;
            extendLevelData.enemyHealthAddedMultiplier = m_instance.levels[m_instance.levels.Length - 1].enemyHealthAddedMultiplier;
            extendLevelData.enemyShieldAddedMultiplier = m_instance.levels[m_instance.levels.Length - 1].enemyShieldAddedMultiplier;

            return extendLevelData;
        }
    }
    #endregion
}
