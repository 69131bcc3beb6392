/*
 * Serialized records for one piece of ship equipment and its upgrades, stored in
 * ShipUpgradeDataFile.equipments and addressed by index.
 */
using UnityEngine;
using System;

[Serializable]
public class ShipEquipmentData
{
    public string nameLoc;
    public string descriptionLoc;
    public float cost;
    public ShipUpgradeDataFile.ShipEquipmentType type;
    public float value;
    public string iconName;
    public string unlock_criteria;

    /// <summary>
    /// Stat and threshold pairs, laid out like the extractor unlock fields.
    /// </summary>
    public StatisticManager.StatType statType1;
    public float statValue1;

    public StatisticManager.StatType statType2;
    public float statValue2;

    public StatisticManager.StatType statType3;
    public float statValue3;

    public float awardExperience;

    /// <summary>
    /// Empty by default, so the flat upgrade indexing in ShipUpgradeDataFile can read Length on
    /// equipment without upgrades.
    /// </summary>
    public ShipUpgradeData[] upgrades = new ShipUpgradeData[0];
}

[Serializable]
public class ShipUpgradeData
{
    public string name;
    public string description;
    public float cost;
    public ShipUpgradeDataFile.ShipEquipmentType type;
    public float init_value;
    public float multiplier_value;
    public string iconName;
    public string unlock_criteria;
	public int requestUpgradeIndex;

    public StatisticManager.StatType statType1;
    public float statValue1;

    public StatisticManager.StatType statType2;
    public float statValue2;

    public StatisticManager.StatType statType3;
    public float statValue3;

    public float awardExperience;
};
