using UnityEngine;

/// <summary>
/// The advisor's tutorial dialogs, one entry a tutorial type. Seen flags are not part of the data;
/// SaveDataManager stores them in the order of ETutorialType.
/// </summary>
public class AdvisorDataFile : ScriptableObject
{
    #region Enums
    /// <summary>
    /// What the advisor waits for once a dialog is typed out.
    /// </summary>
    public enum EDialogWaitType
    {
        FaceButtonBottom
    }

    /// <summary>
    /// The save file holds one seen flag per value before Max, in this order, so new values go
    /// just before Max.
    /// </summary>
    public enum ETutorialType
    {
        PlayerWelcome,
        PlayerMoving,
        PlayerShooting,
        PlayerHealth,
        PlayerShield,
        PlayerBoost,
        PlayerBasics,
        PlayerSalvage,
        PlayerSolarSystemEdge,
        PlayerEscapePod,
        PlayerRespawn,
        EnterPlanet,
        ExitPlanet,
        ExtractorUI,
        ExtractorUpgradeUI,
        ExtractorTransportUI,
        EnterMotherBase,
        EnterWormhole,
        NoWeaponEquipped,
        LootCrateTutorial,
        ScreenLockBattle,
        SpawnBusinessman,
        CollectManager,
        CollectConsultant,
        CollectInvestor,
        CollectExecutive,
        CollectExecutiveItem,
        RacingTutorial,

        Max
    }
    #endregion

    #region Static
    private const string filepath = "Assets/Resources/AdvisorDataFile.asset";

    private static AdvisorDataFile m_instance = null;

    public static AdvisorDataFile Data
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = DataFile.Load<AdvisorDataFile>(filepath);
            }
            return m_instance;
        }
    }
    #endregion

    [SerializeField]
    public AdvisorTutorialDialog[] tutorials = new AdvisorTutorialDialog[0];

    /// <summary>
    /// The first entry of that type, or null when the data has none.
    /// </summary>
    public AdvisorTutorialDialog GetTutorial(ETutorialType type)
    {
        for (int i = 0; i < this.tutorials.Length; i++)
        {
            if (this.tutorials[i].Type == type)
            {
                return this.tutorials[i];
            }
        }
        return null;
    }
}
