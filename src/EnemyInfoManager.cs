/// <summary>
/// Kills of each enemy kind this session, indexed by EnemyID; the gallery unlocks an entry at its
/// first kill.
/// </summary>
public static class EnemyInfoManager
{
    private static int[] m_enemyKilledAmount;

    /// <summary>
    /// One counter per entry of EnemyInfoDataFile, made on first use.
    /// </summary>
    public static int[] EnemyKilledAmount
    {
        get
        {
            if (m_enemyKilledAmount == null)
            {
                m_enemyKilledAmount = new int[EnemyInfoDataFile.Data.enemyInfos.Length];
            }
            return m_enemyKilledAmount;
        }
    }
}
