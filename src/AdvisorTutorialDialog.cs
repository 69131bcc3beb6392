using UnityEngine;

/// <summary>
/// One text for the advisor to say, as a localization key, that belongs to one tutorial type and is
/// shown until the player has seen it.
/// </summary>
[System.Serializable]
public class AdvisorTutorialDialog
{
    [SerializeField] protected string                           m_dialogLocKey;
    [SerializeField] protected AdvisorDataFile.ETutorialType    m_type;

    /// <summary>
    /// Not serialized; SaveDataManager saves and restores it.
    /// </summary>
    private bool                                                m_seen;

    public string DialogLocKey
    {
        get { return this.m_dialogLocKey; }
    }

    public AdvisorDataFile.ETutorialType Type
    {
        get { return this.m_type; }
    }

    public bool Seen
    {
        get { return this.m_seen; }
        set { this.m_seen = value; }
    }
}
