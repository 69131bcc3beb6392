/*
 * Serializable data for one story dialog: its sentences, solar system index, boss flag, start
 * delay and stat criteria. Story reads Dialogs sentence by sentence, uses StoryValid to decide
 * whether to queue the dialog, and sets Seen when it finishes.
 */
using UnityEngine;


[System.Serializable]
public class StoryDialog {

    public enum EStoryCharacter
    {
        Advisor,
        Enemy
    }

    [System.Serializable]
    public struct StoryCriteria
    {
        /// <summary>
        /// A criterion passes when the statistic is at least value.
        /// </summary>
        public StatisticManager.StatType    stat;
        public float                        value;
    }

    [System.Serializable]
    public struct StorySentences
    {
        public EStoryCharacter  character;
        [TextArea(3, 10)]
        public string           dialogLoc;
        public bool             pressXToContinue;
        public float            waitTime;
        public bool             isAdvisorDisappear;
        public bool             isEnemyDisappear;
    }

    [SerializeField] protected string                       m_name;
    [SerializeField] protected int                          m_solarSystemIndex;
    [SerializeField] protected bool                         m_isBossStory;
    [SerializeField] protected StorySentences[]             m_dialogs;
    [SerializeField] public StoryCriteria[]                 m_criterias;

    /// <summary>
    /// Private and without SerializeField, so Unity does not serialize it; only code sets Seen.
    /// </summary>
    private bool                                            m_seen;
    /// <summary>
    /// Seconds Story spends in StartDelay before the first sentence.
    /// </summary>
    [SerializeField] protected float			            m_startDelay = 1.5f;

    /// <summary>
    /// Every criterion is checked. A real stat must reach its value, STAT_NONE fails the dialog,
    /// and STAT_MAX is ignored. The current solar system must also match. For example, a criterion
    /// needing 10 with the stat at 9 gives false, and empty criteria give true in the matching
    /// system.
    /// </summary>
    public bool StoryValid
    {
        get
        {
            bool valid = true;
            for (int i = 0; i < this.m_criterias.Length; i++)
            {
                if (this.m_criterias[i].stat != StatisticManager.StatType.STAT_NONE &&
                    this.m_criterias[i].stat != StatisticManager.StatType.STAT_MAX)
                {
                    double stat = StatisticManager.GetStat(this.m_criterias[i].stat);
                    if (stat < this.m_criterias[i].value)
                    {
                        valid = false;
                    }
                }
                else if (this.m_criterias[i].stat == StatisticManager.StatType.STAT_NONE)
                {
                    valid = false;
                }
            }
            bool valid2 = false;

            if (SolarSystemManager.CurrentSolarSystemIndex == this.m_solarSystemIndex)
            {
                valid2 = true;
            }

            return (valid && valid2);
        }
    }

    public string Name
    {
        get{ return this.m_name; }
        set{ this.m_name = value; }
    }

    public virtual StorySentences[] Dialogs
    {
        get { return this.m_dialogs; }
        set { this.m_dialogs = value; }
    }

    public bool Seen
    {
        get { return this.m_seen; }
        set { this.m_seen = value; }
    }

    public float StartDelay
    {
        get { return this.m_startDelay; }
    }

    public int SolarSystemIndex
    {
        get { return this.m_solarSystemIndex; }
    }

    public bool isBossStory
    {
        get { return this.m_isBossStory; }
    }
}
