using System;
using UnityEngine;

[System.Serializable]
public class ObjectiveData
{
    public int id;                                              // [unique id of the objective]
    public string nameLoc;                                      // [the localized name]
    public string descriptionLoc;                               // [the localized description]
    public string iconName;                                     // [the name of the icon]
    public int persistent;                                      // [is the objective unique (can't be reset and repeatable?]
    public StatisticManager.StatType statType1;                 // [any stat comparison happens in the order listed here]
    public double statValue1;                                   // [the required value for the first stat]
    public StatisticManager.StatType statType2;                 // [second stat]
    public double statValue2;                                   // [required value for second stat]
    public StatisticManager.StatType statType3;                 // [third stat]
    public double statValue3;                                   // [required value for third stat]
    public float awardExperience;                               // [experience awarded upon entering the complete state]
    public int trophyID;                                        // [ID for PSN trophies]

    public int xboxAchivementStatsIndex;                        // [offset into the game's stats which represents the smallest possible value XBox
                                                                // [accepts as progress - set this to the stat objective value you would like the user
                                                                // [to achieve for xbox]

    public string steamAchivementID;     // [ID for Steamworks trophies]

    public string googlePlayAchivementID;
    

    public ObjectiveData() { }

    /// <summary>
    /// Columns are read in fixed order by index, with each row of the table as one objective;
    /// reordering the table columns breaks every field after the change.
    /// </summary>
    public ObjectiveData(string[,] table, int row)
    {
        int n = 0;
        // A failed TryParse leaves the field at zero rather than throwing.
        int.TryParse(table[n++, row], out id);
        nameLoc = table[n++, row];
        descriptionLoc = table[n++, row];
        iconName = table[n++, row];
        int.TryParse(table[n++, row], out persistent);
        // Enum.Parse throws on an unknown or empty name, so each stat column must hold a valid
        // StatType name.
        statType1 = (StatisticManager.StatType)Enum.Parse(
                                typeof(StatisticManager.StatType), table[n++, row]);
        double.TryParse(table[n++, row], out statValue1);
        statType2 = (StatisticManager.StatType)Enum.Parse(
                                typeof(StatisticManager.StatType), table[n++, row]);
        double.TryParse(table[n++, row], out statValue2);
        statType3 = (StatisticManager.StatType)Enum.Parse(
                                typeof(StatisticManager.StatType), table[n++, row]);
        double.TryParse(table[n++, row], out statValue3);

        float.TryParse(table[n++, row], out awardExperience);
        int.TryParse(table[n++, row], out trophyID);
        int.TryParse(table[n++, row], out xboxAchivementStatsIndex);
        steamAchivementID = table[n++, row];

        // The table needs at least sixteen columns or this read is out of range.
        googlePlayAchivementID = table[n++, row];
    }
}
