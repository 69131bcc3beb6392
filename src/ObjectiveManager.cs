using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns statistics into objective states. Each objective needs up to three statistics to reach
/// their values (STAT_NONE slots are skipped); the first progress reveals it and meeting every
/// value completes it once, with its experience, the pop-up and the completed count.
/// </summary>
public static class ObjectiveManager
{
    #region Enums
    /// <summary>
    /// Stored as int in the save file; a new game writes 0, so Unknown must stay first.
    /// </summary>
    public enum EObjectiveState
    {
        Unknown = 0,
        Hidden,
        Revealed,
        Completed,
    }
    #endregion

    #region Attributes
    /// <summary>
    /// States by objective ID; an ID with no entry is Unknown.
    /// </summary>
    private static Dictionary<int, EObjectiveState> m_objectiveStates = new Dictionary<int, EObjectiveState>();
    /// <summary>
    /// Built on first use from ObjectiveDataFile.
    /// </summary>
    private static Dictionary<int, ObjectiveData> m_objectivesByID = null;
    private static Dictionary<StatisticManager.StatType, List<ObjectiveData>> m_objectivesByStat = null;
    #endregion

    #region Normal Methods
    public static ObjectiveData GetObjectiveByID(int id)
    {
        BuildDictionaries();

        ObjectiveData objective;
        m_objectivesByID.TryGetValue(id, out objective);
        return objective;
    }

    public static EObjectiveState GetObjectiveState(int id)
    {
        EObjectiveState state;
        m_objectiveStates.TryGetValue(id, out state);
        return state;
    }

    public static void SetObjectiveState(int id, int state)
    {
        m_objectiveStates[id] = (EObjectiveState)state;
    }

    /// <summary>
    /// Forgets every state (all objectives back to Unknown) and rebuilds the lookups from the data
    /// file on next use. Used for a new game.
    /// </summary>
    public static void ResetObjectiveDictionaries()
    {
        m_objectiveStates.Clear();
        m_objectivesByID = null;
        m_objectivesByStat = null;
    }

    /// <summary>
    /// Called by StatisticManager after a statistic changed by <paramref name="change"/>. Only the
    /// objectives that use this statistic are checked; completed ones stay completed.
    /// </summary>
    public static void UpdateStatistic(StatisticManager.StatType stat, double change)
    {
        BuildDictionaries();

        List<ObjectiveData> objectives;
        if (!m_objectivesByStat.TryGetValue(stat, out objectives))
        {
            return;
        }

        for (int i = 0; i < objectives.Count; ++i)
        {
            ObjectiveData objective = objectives[i];
            EObjectiveState state = GetObjectiveState(objective.id);

            if (state == EObjectiveState.Completed)
            {
                continue;
            }

            if (IsReached(objective.statType1, objective.statValue1) &&
                IsReached(objective.statType2, objective.statValue2) &&
                IsReached(objective.statType3, objective.statValue3))
            {
                // The state is set before the count goes up, as that count is itself a statistic
                // that comes back here.
                m_objectiveStates[objective.id] = EObjectiveState.Completed;

                ExperienceManager.GiveExperience(objective.awardExperience);
                MessagesTipsUIManager.ShowObjectiveComplete(objective.nameLoc, objective.descriptionLoc, objective.iconName);
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalObjectiveCompleted, 1);
            }
            else if (change > 0 && state != EObjectiveState.Revealed)
            {
                m_objectiveStates[objective.id] = EObjectiveState.Revealed;
            }
        }
    }

    private static bool IsReached(StatisticManager.StatType stat, double value)
    {
        return stat == StatisticManager.StatType.STAT_NONE || StatisticManager.GetStat(stat) >= value;
    }

    private static void BuildDictionaries()
    {
        if (m_objectivesByID != null)
        {
            return;
        }

        m_objectivesByID = new Dictionary<int, ObjectiveData>();
        m_objectivesByStat = new Dictionary<StatisticManager.StatType, List<ObjectiveData>>();

        ObjectiveData[] objectives = ObjectiveDataFile.Data.objectives;
        for (int i = 0; i < objectives.Length; ++i)
        {
            m_objectivesByID[objectives[i].id] = objectives[i];
            AddToStat(objectives[i].statType1, objectives[i]);
            AddToStat(objectives[i].statType2, objectives[i]);
            AddToStat(objectives[i].statType3, objectives[i]);
        }
    }

    private static void AddToStat(StatisticManager.StatType stat, ObjectiveData objective)
    {
        if (stat == StatisticManager.StatType.STAT_NONE)
        {
            return;
        }

        List<ObjectiveData> list;
        if (!m_objectivesByStat.TryGetValue(stat, out list))
        {
            list = new List<ObjectiveData>();
            m_objectivesByStat.Add(stat, list);
        }
        // An objective that names the same statistic twice is listed once.
        if (!list.Contains(objective))
        {
            list.Add(objective);
        }
    }
    #endregion
}
