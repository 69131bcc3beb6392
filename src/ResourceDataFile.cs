/*
 * Defines the serialized records for planet extractors, their upgrades and transporters, plus a
 * lazily loaded asset that holds them. ResourceDataFile.Data loads the asset through DataFile on
 * first access and keeps it. The static helpers map between an extractor's local upgrade positions
 * and one flat index that counts upgrades across all extractors in array order.
 * PlanetTransporterUpgradeData can also be filled from one row of a CSV-style table.
 */
using System;
using UnityEngine;

[Serializable]
public class PlanetExtractorData
{
    public string stringId;
    public string nameLoc;
    public string descriptionLoc;
	
	public string unlockCriteriaLoc;
	
    public string iconName;
    public string animatedIconName;
	
	
    public float cost;
    public float awardExperience;
    public float basicProduction;

    /// <summary>
    /// Up to three unlock conditions, each met when its stat reaches the value. STAT_NONE disables
    /// a slot, and PlanetResource.CheckUnlockOfExtract evaluates them.
    /// </summary>
    public StatisticManager.StatType statType1;
    public double statValue1;

    public StatisticManager.StatType statType2;
    public double statValue2;

    public StatisticManager.StatType statType3;
    public double statValue3;
	
	
	
    /// <summary>
    /// Empty by default, so upgrade counts and loops work for extractors without upgrades.
    /// </summary>
    public PlanetUpgradeData[] upgrades = new PlanetUpgradeData[0];
}

[Serializable]
public class PlanetUpgradeData
{
	public string upgradeStringId;
	
    public string extractorId;
	
    public string nameLoc;
    public string descriptionLoc;
	
    public float cost;
	
    /// <summary>
    /// ReCalculateProduction adds addEffect to the per-unit rate and then multiplies by
    /// multiEffect, once or per counted unit when useCount is set.
    /// </summary>
    public float addEffect;
    public float multiEffect;
	
    public string iconName;
	

	
	public bool useCount;
	public int countIndex; //if -1, using the total count instead
	
	//action upgrade
	public int requestUpgradeIndex;
	
	
    public float awardExperience;
}

[Serializable]
public class PlanetTransporterData
{
    public int     id;
    public string  nameLoc;
    public string descriptionLoc;

    public float cost;
    public string iconName;
    public float awardExperience;
}

[Serializable]
public class PlanetTransporterUpgradeData
{
    public string name;
    public string description;
    public float cost;
    public float addEffect;
    public float multiEffect;

    public string iconName;
    public string unlock_criteria;

	//action upgrade
	public int requestUpgradeIndex;
	
    public StatisticManager.StatType statType1;
    public float statValue1;

    public StatisticManager.StatType statType2;
    public float statValue2;

    public StatisticManager.StatType statType3;
    public float statValue3;

    public float awardExperience;

    public PlanetTransporterUpgradeData()
    {
    }

    /// <summary>
    /// Reads fifteen consecutive columns of the row in a fixed order. Numeric cells that fail to
    /// parse become 0, while an unknown stat name makes Enum.Parse throw.
    /// </summary>
    public PlanetTransporterUpgradeData(string[,] table, int row)
    {
        int column = 0;
        name = table[column++, row];
        description = table[column++, row];
        float.TryParse(table[column++, row], out cost);
        float.TryParse(table[column++, row], out addEffect);
        float.TryParse(table[column++, row], out multiEffect);
        iconName = table[column++, row];
        unlock_criteria = table[column++, row];
        int.TryParse(table[column++, row], out requestUpgradeIndex);
        statType1 = (StatisticManager.StatType)Enum.Parse(typeof(StatisticManager.StatType), table[column++, row]);
        float.TryParse(table[column++, row], out statValue1);
        statType2 = (StatisticManager.StatType)Enum.Parse(typeof(StatisticManager.StatType), table[column++, row]);
        float.TryParse(table[column++, row], out statValue2);
        statType3 = (StatisticManager.StatType)Enum.Parse(typeof(StatisticManager.StatType), table[column++, row]);
        float.TryParse(table[column++, row], out statValue3);
        float.TryParse(table[column++, row], out awardExperience);
    }

};


public class ResourceDataFile : ScriptableObject
{
    private static ResourceDataFile m_instance = null;
    private const string filepath = "Assets/Resources/ResourceDataFile.asset";

    public static ResourceDataFile Data
    {
        get
        {
            // Loaded on first access and cached, so every later call returns the same object.
            if (m_instance == null)
            {
                m_instance = DataFile.Load<ResourceDataFile>(filepath);
            }

            return m_instance;
        }
    }

    [SerializeField]
    public PlanetExtractorData[] extractors;
    [SerializeField]
    public PlanetTransporterData transport;

    public static void Save()
    {
        DataFile.Save(m_instance);
    }

    /// <summary>
    /// Example: extractors with 3, 2 and 4 upgrades. Index 2 gives [5, 6, 7, 8].
    /// </summary>
    public static int[] GetUpgadeIndeces(int extractor_index)
    {
        int[] upgade_indeces = new int[Data.extractors[extractor_index].upgrades.Length];
        int cumulate_sum = 0;
        for (int i = 0; i < Data.extractors.Length; i++)
        {
            if (i < extractor_index)
            {
                cumulate_sum += Data.extractors[i].upgrades.Length;
                continue;
            }
            else if (i == extractor_index)
            {
                for (int j = 0; j < upgade_indeces.Length; j++)
                {
                    upgade_indeces[j] = cumulate_sum + j;
                }
                return upgade_indeces;
            }
        }

        return null;
    }

    /// <summary>
    /// Inverse of GetUpgadeIndeces: with the same counts, flat index 6 gives [2, 1]. Returns null
    /// for a negative index or one of at least GetUpgradeCount().
    /// </summary>
    public static int[] GetUpgradePosition(int upgrade_index)
    {
        int[] result = new int[2];
        int count = 0;
        for (int i = 0; i < Data.extractors.Length; i++)
        {
            for (int j = 0; j < Data.extractors[i].upgrades.Length; j++)
            {
                if (count == upgrade_index)
                {
                    result[0] = i;
                    result[1] = j;
                    return result;
                }
                count++;
            }
            
        }
        return null;
    }


    /// <summary>
    /// Gives 9 in the example above; valid flat indices run from 0 to this value minus 1.
    /// </summary>
    public static int GetUpgradeCount()
    {
        int count = 0;
        for (int i = 0; i < Data.extractors.Length; i++)
        {
            count += Data.extractors[i].upgrades.Length;
        }
        return count;
    }
    
	/// <summary>
	/// Linear search by stringId. A missing id throws UnityException instead of returning null.
	/// </summary>
	public static PlanetExtractorData GetExtractorData(string stringId)
	{
		for (int iex = 0; iex < Data.extractors.Length; iex++)
		{
			if (Data.extractors[iex].stringId == stringId)
				return Data.extractors[iex];
		}
		
		throw new UnityException("No extractor with the stringId \"" + stringId + "\" could be found");
		
	}
}
