/*
 * Keeps each game statistic as a double in one array indexed by its StatType value, owned by a
 * single scene instance and reached through static methods. Writes go through SetStat, which on a
 * real change runs the planet-resource unlock check and, outside Loading, forwards the difference
 * to ObjectiveManager; IncrementStat builds on SetStat. A second array holds a snapshot taken by
 * CacheCurrentStat, and GetStatChange reports the difference from it. The static methods need
 * Awake to have registered an instance first.
 */
using UnityEngine;

public class StatisticManager : MonoBehaviour {
	#region Singleton
	private static StatisticManager m_instance;
	/// <summary>
	/// Lets callers test for a registered instance before using the static methods, which otherwise
	/// dereference a null instance.
	/// </summary>
	public static bool Exists{
		get {return m_instance != null;}
	}
	#endregion

	/// <summary>
	/// Each value doubles as an index into the stat arrays. STAT_NONE is -1, so STAT_CurrentMoolah
	/// is 0 and each following name adds one.
	/// </summary>
	public enum StatType
	{
		/// <summary>
		/// Sentinel for an unset stat; every accessor checks for it before indexing, since -1 is
		/// not a valid array index.
		/// </summary>
		STAT_NONE = -1,

		STAT_CurrentMoolah,
		STAT_CollectedMoolahEver,
		STAT_CollectedMoolahFromPlanet,
		STAT_MaxCollectedMoolahFromPlanetInOneGo,
		STAT_CollectedMoolahFromEnemies,

		STAT_MostMoolahEver,
		STAT_MoolahLostEver,
		STAT_MoolahSpentEver,
		STAT_MoolahSpentOnWeaponEver,
		STAT_Sunday_Trading,
		STAT_Monday_moolahLose,

		STAT_CurrentProduction,
		STAT_UniverseProduction,
		STAT_MaxPlanetProduction,

		STAT_PlayerDiedTimes,
		STAT_PlayerDamageTaken,
		STAT_PlayerDamageToEnemy,
		STAT_PlayerKilledByOuterSpaceTimes,
		STAT_PlayerKilledByEnvironmentalTimes,
		STAT_PlayerKilledByKamikazeTimes,
		STAT_MinTimeKilledAfterRestore,
		STAT_RestoreShipTimes,
		STAT_TimeSurvivedAsPod,
		STAT_TimeSurvivedWithoutWeapon,

		STAT_TimeBoostEver,
		STAT_MaxCombo,

		STAT_PlanetExplored,
		STAT_TotalNumberOfExtractorBuilt,
		STAT_NumberOfFullyPollutedPlanets,
		STAT_NumberOfExtractor0Built,
		STAT_NumberOfExtractor1Built,
		STAT_NumberOfExtractor2Built,
		STAT_NumberOfExtractor3Built,
		STAT_NumberOfExtractor4Built,
		STAT_NumberOfExtractor5Built,
		STAT_NumberOfExtractor6Built,
		STAT_NumberOfExtractor7Built,
		STAT_NumberOfExtractor8Built,
		STAT_NumberOfExtractor9Built,

		STAT_NumberOfExtractor10Built,
		STAT_NumberOfExtractor11Built,
		STAT_NumberOfExtractor12Built,
		STAT_NumberOfExtractor13Built,
		STAT_NumberOfExtractor14Built,
		STAT_NumberOfExtractor15Built,
		STAT_NumberOfExtractor16Built,
		STAT_NumberOfExtractor17Built,
		STAT_NumberOfExtractor18Built,
		STAT_NumberOfExtractor19Built,

		STAT_NumberOfExtractor20Built,
		STAT_NumberOfExtractor21Built,
		STAT_NumberOfExtractor22Built,
		STAT_NumberOfExtractor23Built,
		STAT_NumberOfExtractor24Built,
		STAT_NumberOfExtractor25Built,
		STAT_NumberOfExtractor26Built,
		STAT_NumberOfExtractor27Built,
		STAT_NumberOfExtractor28Built,
		STAT_NumberOfExtractor29Built,

		STAT_NumberOfPlanetWithAnyExtractor,
		STAT_NumberOfPlanetWithExtractor0,
		STAT_NumberOfPlanetWithExtractor1,
		STAT_NumberOfPlanetWithExtractor2,
		STAT_NumberOfPlanetWithExtractor3,
		STAT_NumberOfPlanetWithExtractor4,
		STAT_NumberOfPlanetWithExtractor5,
		STAT_NumberOfPlanetWithExtractor6,
		STAT_NumberOfPlanetWithExtractor7,
		STAT_NumberOfPlanetWithExtractor8,
		STAT_NumberOfPlanetWithExtractor9,

		STAT_NumberOfPlanetWithExtractor10,
		STAT_NumberOfPlanetWithExtractor11,
		STAT_NumberOfPlanetWithExtractor12,
		STAT_NumberOfPlanetWithExtractor13,
		STAT_NumberOfPlanetWithExtractor14,
		STAT_NumberOfPlanetWithExtractor15,
		STAT_NumberOfPlanetWithExtractor16,
		STAT_NumberOfPlanetWithExtractor17,
		STAT_NumberOfPlanetWithExtractor18,
		STAT_NumberOfPlanetWithExtractor19,

		STAT_NumberOfPlanetWithExtractor20,
		STAT_NumberOfPlanetWithExtractor21,
		STAT_NumberOfPlanetWithExtractor22,
		STAT_NumberOfPlanetWithExtractor23,
		STAT_NumberOfPlanetWithExtractor24,		
		STAT_NumberOfPlanetWithExtractor25,
		STAT_NumberOfPlanetWithExtractor26,
		STAT_NumberOfPlanetWithExtractor27,
		STAT_NumberOfPlanetWithExtractor28,
		STAT_NumberOfPlanetWithExtractor29,


		STAT_SolarSystemUnlocked,
		STAT_EnemiesKilled,
		STAT_EnemiesKilledByRamming,
		STAT_EnemiesKilledInSol1,
		STAT_EnemiesKilledInSol2,
		STAT_EnemiesKilledInSol3,
		STAT_EnemiesKilledInSol4,
		STAT_EnemiesKilledInSol5,
		STAT_EnemiesKilledInSol6,
		STAT_EnemiesKilledByWeapon1,
		STAT_EnemiesKilledByWeapon2,
		STAT_EnemiesKilledByWeapon3,
		STAT_EnemiesKilledByWeapon4,
		STAT_EnemiesKilledByWeapon5,
		STAT_EnemiesKilledByWeapon6,
		STAT_EnemiesKilledByWeapon7,
		STAT_EnemiesKilledByWeapon8,
		STAT_EnemiesKilledByWeapon9,

		STAT_EnemiesKilledByWeapon10,
		STAT_EnemiesKilledByWeapon11,
		STAT_EnemiesKilledByWeapon12,
		STAT_EnemiesKilledByWeapon13,
		STAT_EnemiesKilledByWeapon14,
		STAT_EnemiesKilledByWeapon15,
		STAT_EnemiesKilledByWeapon16,
		STAT_EnemiesKilledByWeapon17,
		STAT_EnemiesKilledByWeapon18,
		STAT_EnemiesKilledByWeapon19,

		STAT_EnvironmentDestroyed,
		STAT_EnvironmentKilledByRamming,
		STAT_EnvironmentDestroyedByWeapon1,
		STAT_EnvironmentDestroyedByWeapon2,
		STAT_EnvironmentDestroyedByWeapon3,
		STAT_EnvironmentDestroyedByWeapon4,
		STAT_EnvironmentDestroyedByWeapon5,
		STAT_EnvironmentDestroyedByWeapon6,
		STAT_EnvironmentDestroyedByWeapon7,
		STAT_EnvironmentDestroyedByWeapon8,
		STAT_EnvironmentDestroyedByWeapon9,

		STAT_EnvironmentDestroyedByWeapon10,
		STAT_EnvironmentDestroyedByWeapon11,
		STAT_EnvironmentDestroyedByWeapon12,
		STAT_EnvironmentDestroyedByWeapon13,
		STAT_EnvironmentDestroyedByWeapon14,
		STAT_EnvironmentDestroyedByWeapon15,
		STAT_EnvironmentDestroyedByWeapon16,
		STAT_EnvironmentDestroyedByWeapon17,
		STAT_EnvironmentDestroyedByWeapon18,
		STAT_EnvironmentDestroyedByWeapon19,

		STAT_BossDefeated,
		STAT_Boss1Defeated,
		STAT_Boss2Defeated,
		STAT_Boss3Defeated,
		STAT_Boss4Defeated,
		STAT_Boss5Defeated,
		STAT_Boss6Defeated,
		STAT_BossKilledByRamming,
		STAT_BossDefeatedByWeapon1,
		STAT_BossDefeatedByWeapon2,
		STAT_BossDefeatedByWeapon3,
		STAT_BossDefeatedByWeapon4,
		STAT_BossDefeatedByWeapon5,
		STAT_BossDefeatedByWeapon6,
		STAT_BossDefeatedByWeapon7,
		STAT_BossDefeatedByWeapon8,
		STAT_BossDefeatedByWeapon9,
		
		STAT_BossDefeatedByWeapon10,
		STAT_BossDefeatedByWeapon11,
		STAT_BossDefeatedByWeapon12,
		STAT_BossDefeatedByWeapon13,
		STAT_BossDefeatedByWeapon14,
		STAT_BossDefeatedByWeapon15,
		STAT_BossDefeatedByWeapon16,
		STAT_BossDefeatedByWeapon17,
		STAT_BossDefeatedByWeapon18,
		STAT_BossDefeatedByWeapon19,

		STAT_NumOfPlanetShieldKilled,
		STAT_LootCratesCollectedEver,
		STAT_TotalEnemyKilledWithoutReleasingFireButton,
		STAT_TotalNumberOfPlanetUpgradeBuilt,
		STAT_TotalNumberOfWeaponUpgrade,
		STAT_TotalNumberOfRadarUpgrade,
		STAT_TotalNumberOfShipUpgrade,
		STAT_TotalObjectiveCompleted,
		STAT_WeaponCombinationUsed,

		STAT_NumCurrentMiddleManager,
		STAT_MaxCurrentMiddleManager,
		STAT_NumMiddleManagersEver,
		STAT_NumConsultantsEver,
		STAT_NumInvestorsEver,
		STAT_NumExecutivesEver,
		STAT_NumMiddleManagerFlushedOut,
		STAT_MaxMiddleManagerFlushedOutInOneGo,
		STAT_NumExecutiveItemsCollectedEver,
		STAT_NumOfHappyExecutives,
		STAT_NumOfAngryExecutives,
		
		STAT_ReachedLevel,
		STAT_RaceCompleted,
		STAT_FullyExploredSol,
		STAT_FullyExploredGalene,
		STAT_FullyExploredCasin,
		STAT_FullyExploredVent,
		STAT_FullyExploredVoltimus,


		// Special
		___STAT_INTERNAL_MARKER_SPECIAL_STAT___ = 512,
		/// <summary>
		/// After the marker at 512 this block starts at 513 and runs to STAT_ALL_TROPHY_COMPLETED
		/// at 533; the regular block above must stay below 512 or its values would coincide with
		/// these.
		/// </summary>
		STAT_Have4Drones,
		STAT_TriedEveryShip,
		STAT_FlyThroughSun,
		STAT_CompleteTheCreditGame,
		STAT_Fully_Upgrade_Radar,
		STAT_Fully_Upgrade_A_Building,
		STAT_Fully_Upgrade_Ship,
		STAT_Remix_The_Third_Song,
		STAT_Turbo_Builder,
		STAT_TimeSurvivalBelowHealth,
		STAT_ManagerSaver,
		STAT_Have_All_Buildings_On_A_Planet,
		STAT_Purchased_All_Weapon_Type,
		STAT_TimeKeepingEnoughMiddleManagers,

		STAT_MinTimeFromNearestPlanetToFurthestPlanet_Sol1,
		STAT_MinTimeFromNearestPlanetToFurthestPlanet_Sol2,
		STAT_MinTimeFromNearestPlanetToFurthestPlanet_Sol3,
		STAT_MinTimeFromNearestPlanetToFurthestPlanet_Sol4,
		STAT_MinTimeFromNearestPlanetToFurthestPlanet_Sol5,
		STAT_MinTimeFromNearestPlanetToFurthestPlanet_Sol6,

		STAT_ALL_TROPHY_COMPLETED,

		// Minigame
		___STAT_INTERNAL_MARKER_MINIGAME___ = 768,
		/// <summary>
		/// After the marker at 768 these count from 769, so STAT_Minigame_NumOfMinigamePlayed is
		/// 784 and STAT_MAX is 785.
		/// </summary>
		STAT_Minigame_HighScore_HigherLower,
		STAT_Minigame_HighScore_FlyGuy,
		STAT_Minigame_HighScore_WellFall,
		STAT_Minigame_HighScore_CaveChopper,
		STAT_Minigame_HighScore_VostokMicro,
		STAT_Minigame_HighScore_KartRace,
		STAT_Minigame_HighScore_TapeWorm,
		STAT_Minigame_HighScore_BalloonShot,
		STAT_Minigame_HighScore_NightDrive,
		STAT_Minigame_HighScore_AquaticAttack,
		STAT_Minigame_HighScore_ZombieAttack,
		STAT_Minigame_HighScore_Jetset,
		STAT_Minigame_HighScore_Woodguy,
		STAT_Minigame_HighScore_SpaceLaser,
		STAT_Minigame_HighScore_Credits,
		STAT_Minigame_NumOfMinigamePlayed,

		/// <summary>
		/// Serves only as the array length; it is not a stat and indexing with it is out of range.
		/// </summary>
		STAT_MAX
	}

	/// <summary>
	/// One slot per value from 0 to STAT_MAX - 1, that is 785 doubles; the slots between the
	/// regular block and 513, and between 533 and 769, have no named stat.
	/// </summary>
	private double[] m_statCount = new double[(int)StatType.STAT_MAX];
	/// <summary>
	/// Snapshot used by GetStatChange; CacheCurrentStat replaces it whole rather than it being
	/// updated on each write.
	/// </summary>
	private double[] m_statCountCached = new double[(int)StatType.STAT_MAX];

	void Awake()
	{
		if(m_instance == null)
		{
			m_instance = this;
		}
		else if(m_instance != this)
		{
			Destroy(this.gameObject);
			Debug.LogError("Duplicate " + name + " has been deleted!");
		}
		// Runs for a duplicate as well, but it acts only on the registered instance, so the first
		// instance's values are snapshotted again.
		CacheCurrentStat();
	}

	/// <summary>
	/// Fixed numbers grouped under names matching entries of the special block; as consts they hold
	/// no instance state.
	/// </summary>
	public struct SpecialStatValue{
		public const int STAT_Fully_Upgrade_a_Building = 5;
		public const int STAT_Remix_The_Third_Song = 2;
		public const int STAT_Turbo_Builder_times = 40;
		public const int STAT_Turbo_Builder_seconds = 5;
		public const int STAT_TimeSurvivalBelowHealth = 10;
		public const int STAT_ManagerSaver_number = 5;
		public const int STAT_ManagerSaver_seconds = 120;
		public const int STAT_TimeKeepingEnoughMiddleManagers_number = 36;
	}

	/// <summary>
	/// Reads the live value straight from the array; STAT_NONE logs and returns 0 instead of
	/// indexing at -1.
	/// </summary>
	public static double GetStat(StatType _stat)
	{
		if(_stat == StatType.STAT_NONE)
		{
			Debug.Log("Unset GetStat type");
			return 0;
		}
		return m_instance.m_statCount[(int)_stat];
	}

	public static void SetStat(StatType _stat, double _newValue)
	{
		if(_stat == StatType.STAT_NONE)
		{
			Debug.Log("Unset SetStat type");
			return;
		}
		// An equal value does nothing: no store, no unlock check, no objective update. Setting 15
		// over 15 is silent, while 15 over 10 stores 15 and reports a change of 5.
		if (m_instance.m_statCount [(int)_stat] != _newValue) {
			// Computed before the store overwrites the old value; it is negative when a stat goes
			// down.
			double change = _newValue - m_instance.m_statCount[(int)_stat];
			m_instance.m_statCount[(int)_stat] = _newValue;
			// The unlock check runs even during Loading, while objective updates are held back until
			// a later state.
			PlanetResource.CheckUnlockOfExtract(_stat);
			// disable during the early setup period
			if(MainGameController.State != MainGameController.EState.Loading)
			{
				// Only the difference is passed, so a change skipped during Loading is not resent
				// by this method later.
				ObjectiveManager.UpdateStatistic(_stat, change);
			}
		}
	}

	public static void IncrementStat(StatType _stat, double _change)
	{
		if(_stat == StatType.STAT_NONE)
		{
			Debug.Log("Unset SetStat type");
			return;
		}
		// Going through SetStat gives increments the same change detection and notifications; a
		// zero change does nothing and a negative change lowers the stat.
		SetStat(_stat, GetStat(_stat) + _change);
	}

	public static double GetStatChange(StatType _stat)
	{
		if(_stat == StatType.STAT_NONE) {
			Debug.Log("Unset SetStat type");
			return 0;
		}
		// Live value minus the last snapshot: cached 100 and current 130 gives 30, and a stat that
		// fell gives a negative result.
		return m_instance.m_statCount[(int)_stat] - m_instance.m_statCountCached[(int)_stat];
	}
	
	public static void CacheCurrentStat()
	{
		// Clone copies the doubles into a new array, so later SetStat calls leave the snapshot
		// unchanged until the next call here.
		m_instance.m_statCountCached = (double[])m_instance.m_statCount.Clone();
	}

};
