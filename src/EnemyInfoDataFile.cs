using UnityEngine;

/// <summary>
/// One enemy's entry in the gallery: names, prefab and damage taken from each weapon kind.
/// </summary>
[System.Serializable]
public class EnemyInfoData
{
    /// <summary>
    /// Localized gallery name.
    /// </summary>
    public string   name;
    /// <summary>
    /// Localized class shown on the gallery button.
    /// </summary>
    public string   className;
    /// <summary>
    /// Name of the enemy prefab under Resources, used for the preview.
    /// </summary>
    public string   prefabName;
    public string   description;
    /// <summary>
    /// Damage multipliers: 1 is normal damage, 0 none.
    /// </summary>
    public float    weaknessToBullet = 1f;
    public float    weaknessToLaser = 1f;
    public float    weaknessToMissile = 1f;
}

/// <summary>
/// The enemy gallery table; an enemy's EnemyID is its index here.
/// </summary>
public class EnemyInfoDataFile : ScriptableObject
{
    #region Static
    private const string filepath = "Assets/Resources/EnemyInfoDataFile.asset";

    private static EnemyInfoDataFile m_instance = null;

    public static EnemyInfoDataFile Data
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = DataFile.Load<EnemyInfoDataFile>(filepath);
            }
            return m_instance;
        }
    }

    public static void Save()
    {
        if (m_instance == null)
        {
            Debug.LogWarning("EnemyInfoDataFile.Save() :: The data file was not loaded - nothing to save.");
            return;
        }

        DataFile.Save(m_instance);
    }
    #endregion

    [SerializeField]
    public EnemyInfoData[] enemyInfos = new EnemyInfoData[0];
}
