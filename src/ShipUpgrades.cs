/*
 * Runs the ship upgrade system as a scene singleton. Purchase counts live in a static array
 * indexed by EUpgradeFunction. Upgrade raises a count, looks up the configured UpgradeInfo,
 * computes an effect, and applies it to ship settings, player ship movement, radar, salvage or
 * static multipliers, while also updating statistics. GetPriceOfUpgrade derives the next cost from
 * the same count. shipSettings holds tunable ship values; its health, energy and
 * shield-regeneration setters push changes straight into PlayerShip.health. Start snapshots the
 * starting values so ResetAllUpgrades can restore them. The static accessors depend on Awake
 * having set m_instance.
 */
using UnityEngine;
using System.IO;

public class ShipUpgrades : MonoBehaviour {

	#region SINGLETON
	private static ShipUpgrades m_instance;
	#endregion

	/// <summary>
	/// The values index m_upgradeLevel, so Max has to stay last because it sets the array size.
	/// None is -1, so passing it to Upgrade or GetPriceOfUpgrade would index out of range.
	/// </summary>
	public enum EUpgradeFunction {
		None=-1,

		Once_managerOnEnemyDeath,
		Once_droneOnEnemyDeath,
		Once_slowDown,
		Once_explosionOnBoost,
		Once_boostRadius,

		Limited_DecreaseSlowdownCost,
		Limited_DecreaseBoostCost,
		Limited_IncreaseBoostPower,
		Limited_BoostRegenerateSpeed,
		Limited_IncreasePodInvincibilityDuration,

		Unlimited_HPCapacity,
		Unlimited_EnergyCapacity,
		Unlimited_MoolahFromEnemies,
		Unlimited_MoolahFromAsteroids,

		Once_MotherbaseDist,
		Once_DetectionRadius,
		Once_MoolahAttractorRadius,
		Limited_Sun,
		Limited_Planet,
		Limited_Wormhole,
		Limited_Enemy,
		Limited_Meteor,
		Limited_Manager,
		Limited_TargetingAssist,
        Once_Credit,
        Limited_Racing,
        Limited_Boss,

		Max
	}

	public enum EUpgradeType {
		Once,
		LimitedTimes,
		UnlimitedTimes
	}
	
	[System.Serializable]
	public struct UpgradeInfo {
		public EUpgradeFunction upgradeFunction;
		
		public string name;
		public string description;
		
		[Header("Effect")]
		public float basicEffect;
		public float effectAddedPerPurchase;
		public float effectMultipliedPerPurchase;
		
		[Header("Cost")]
		public float basicCost;
		public float costAddedPerPurchase;
		public float costMultipliedPerPurchase;
		
		[Header("Dependency")]
		public EUpgradeFunction requestUpgrade;
		
		[Header("Exp")]
		public float awardedExp;
		
		[Header("Upgrade Rules")]
		public EUpgradeType upgradeType;
		/// <summary>
		/// Purchase cap used by the fully-upgraded check for LimitedTimes upgrades. Awake logs an
		/// error when it is 0 for such an upgrade.
		/// </summary>
		public int limitedLevel;
	}
	[SerializeField]
	private UpgradeInfo[] m_upgradeInfos;
	
	[System.Serializable]
	public class shipSettings {

		[SerializeField]
        private float m_shipHealth;
		public float podHealth;
		public float healthRegenerateSpeed;
		[SerializeField]
		private float m_shipEnergy;
		public float boostEnergyCost;
		public float slowdownEnergyCost;
		[SerializeField]
		private float m_shieldRegeneratePercentage;
		public float outCombatTime;
		public float explosiveBoostRadius;
		public float explosiveCooldown;
		public float escapeInvincibleDuration;
		public float deathSlowDownDuration;
		public float shipDeceleration;
		public float podDeceleration;


        /// <summary>
        /// Setting this also sets the max health and refills health, so any assignment, including a
        /// load or copy, heals the ship fully.
        /// </summary>
        public float shipHealth {
            get {
                return m_shipHealth;
            }
            set {
                m_shipHealth=value;
                PlayerShip.health.MaxHealthPoints=value;
                PlayerShip.health.ResetHealth();
            }
        }

        public float shipEnergy {
            get {
                return m_shipEnergy;
            }
            set {
                m_shipEnergy=value;
                PlayerShip.health.MaxShieldPoints=value;
                PlayerShip.health.ResetShield();
            }
        }

        /// <summary>
        /// The stored value is a fraction of the max shield. For example, 0.05 with a max shield of
        /// 200 gives a regeneration of 10. The max shield has to be set before this, which is why
        /// shipEnergy comes first in ReadFromBuffer and CopyDataFrom.
        /// </summary>
        public float shieldRegeneratePercentage {
            get {
                return m_shieldRegeneratePercentage;
            }
            set {
                m_shieldRegeneratePercentage=value;
                PlayerShip.health.ShieldRegenerate=value*PlayerShip.health.MaxShieldPoints;
            }
        }

		/// <summary>
		/// Writes 14 floats of 4 bytes each, 56 bytes in all. The order must stay the same as in
		/// ReadFromBuffer, or values land in the wrong fields on load.
		/// </summary>
		public void WriteIntoBuffer(ref BinaryWriter writer) {
			writer.Write(shipHealth);
			writer.Write(podHealth);
			writer.Write(healthRegenerateSpeed);
			writer.Write(shipEnergy);
			writer.Write(boostEnergyCost);
			writer.Write(slowdownEnergyCost);
			writer.Write(shieldRegeneratePercentage);
			writer.Write(outCombatTime);
			writer.Write(explosiveBoostRadius);
			writer.Write(explosiveCooldown);
			writer.Write(escapeInvincibleDuration);
			writer.Write(deathSlowDownDuration);
			writer.Write(shipDeceleration);
			writer.Write(podDeceleration);
		}

		/// <summary>
		/// Reads through the property setters, so loading also resets health and shield and
		/// recomputes regeneration.
		/// </summary>
		public void ReadFromBuffer(ref BinaryReader reader) {
			shipHealth=reader.ReadSingle();
			podHealth=reader.ReadSingle();
			healthRegenerateSpeed=reader.ReadSingle();
			shipEnergy=reader.ReadSingle();
			boostEnergyCost=reader.ReadSingle();
			slowdownEnergyCost=reader.ReadSingle();
			shieldRegeneratePercentage=reader.ReadSingle();
			outCombatTime=reader.ReadSingle();
			explosiveBoostRadius=reader.ReadSingle();
			explosiveCooldown=reader.ReadSingle();
			escapeInvincibleDuration=reader.ReadSingle();
			deathSlowDownDuration=reader.ReadSingle();
			shipDeceleration=reader.ReadSingle();
			podDeceleration=reader.ReadSingle();
		}

		/// <summary>
		/// Copies field by field through the setters, so the health and shield side effects fire
		/// here too.
		/// </summary>
		public void CopyDataFrom(shipSettings settings) {
			shipHealth=settings.shipHealth;
			podHealth=settings.podHealth;
			healthRegenerateSpeed=settings.healthRegenerateSpeed;
			shipEnergy=settings.shipEnergy;
			boostEnergyCost=settings.boostEnergyCost;
			slowdownEnergyCost=settings.slowdownEnergyCost;
			shieldRegeneratePercentage=settings.shieldRegeneratePercentage;
			outCombatTime=settings.outCombatTime;
			explosiveBoostRadius=settings.explosiveBoostRadius;
			explosiveCooldown=settings.explosiveCooldown;
			escapeInvincibleDuration=settings.escapeInvincibleDuration;
			deathSlowDownDuration=settings.deathSlowDownDuration;
			shipDeceleration=settings.shipDeceleration;
			podDeceleration=settings.podDeceleration;
		}
	}
	/// <summary>
	/// Live values that upgrades change. m_initSettings keeps the designer baseline that resets
	/// copy back from.
	/// </summary>
	shipSettings m_currentSettings=new shipSettings();
	[SerializeField]
	private shipSettings m_initSettings;
	
	/// <summary>
	/// Static, so the counts are shared by any instance and outlive a destroyed duplicate. Each
	/// slot is the number of purchases of that EUpgradeFunction.
	/// </summary>
	private static int[] m_upgradeLevel=new int[(int)EUpgradeFunction.Max];
	
	#region MODIFIERS
	/// <summary>
	/// Start at 0 and only grow through Upgrade, until ResetAllUpgrades sets them back to 0.
	/// </summary>
	public static float MoolahMultiplierForEnemy=0;
	public static float MoolahMultiplierForAsteroids=0;
	public static float TargettingAssistAngle=0;
	#endregion


	#region GETTERS_AND_SETTERS
	/// <summary>
	/// Reads through m_instance, so it only works once Awake has set the singleton.
	/// </summary>
	public static shipSettings ShipCurrentSettings {
		get {
			return m_instance.m_currentSettings;
		}
	}
	
	public static shipSettings shipInitSettings {
		get {
			return m_instance.m_initSettings;
		}
	}
	
	public static int[] UpgradeLevels { get { return m_upgradeLevel; } }

	/// <summary>
	/// Filled in Start from the player ship and salvage manager so that ResetAllUpgrades can undo
	/// the absolute and additive changes Upgrade makes.
	/// </summary>
	[System.NonSerialized]
	public float m_initial_boostAngleDeg;
	[System.NonSerialized]
	public float m_initial_boostMaxSpeed;
	[System.NonSerialized]
	public float m_initial_salvageAttractRadius;

	[SerializeField]
    private float m_droneSpawnRadius=10;
	#endregion

	#region UNITY_FUNCTIONS

	/// <summary>
	/// Keeps the first instance. Any later one destroys its GameObject and returns before running
	/// the config check.
	/// </summary>
	void Awake() {
		if(m_instance==null)
			m_instance=this;
		else if(m_instance!=this)
		{
			Destroy(gameObject);
			Debug.LogError("Duplicate "+gameObject.name+" has been deleted!");
			return;
		}
	
        // Config check runs only in the editor and debug builds.
        if(Application.isEditor||Debug.isDebugBuild)
        {            
			for(int i=0; i<m_upgradeInfos.Length; ++i) {
				if(m_upgradeInfos[i].upgradeType==EUpgradeType.LimitedTimes 
					&& m_upgradeInfos[i].limitedLevel==0)
				{
					Debug.LogError("Upgrade "+ m_upgradeInfos[i].upgradeFunction
						+" is a limited upgrade and the limitedLevel is set to be 0.");
				}
			}
		}
	}

	void Start() {
        m_initial_boostAngleDeg = PlayerShip.movement.ship.boostAngleDeg;
		m_initial_boostMaxSpeed=PlayerShip.movement.ship.boostMaxSpeed;
		m_initial_salvageAttractRadius=SalvageManager.AttractorRadius;
		// Runs after the snapshots above. The copy goes through the setters, so the ship starts at
		// full baseline health and shield.
		m_currentSettings.CopyDataFrom(m_initSettings);
	}
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// Linear search over the configured array. An unconfigured function yields a default struct
	/// with every number 0.
	/// </summary>
	public static UpgradeInfo GetInfoByFunction(EUpgradeFunction function) {
		for(int i=0; i<m_instance.m_upgradeInfos.Length; ++i) {
			if(m_instance.m_upgradeInfos[i].upgradeFunction==function) {
				return m_instance.m_upgradeInfos[i];
			}
		}
		return new UpgradeInfo();
	}

	public static void Upgrade(EUpgradeFunction function) {

		// The count rises before the effect is computed, so the first purchase sees level 1.
		++m_upgradeLevel[(int)function];
        
		UpgradeInfo info=GetInfoByFunction(function);

		// Effect is basic × multiplier^(level-1) + added × (level-1). For example, basic 10,
		// multiplier 1.5, added 2 at level 3 gives 10 × 2.25 + 2 × 2 = 26.5. At level 1 this is
		// basic × 1 + 0, whatever the multiplier.
		float effect=info.basicEffect*Mathf.Pow(info.effectMultipliedPerPurchase , m_upgradeLevel[(int)function]-1 )+
			info.effectAddedPerPurchase*(m_upgradeLevel[(int)function]-1);
		
		// A computed effect of 0, such as a multiplier of 0 with no added amount after the first
		// purchase, falls back to the basic effect.
		if(effect==0) {
			effect=info.basicEffect;
		}
        
		switch(function)
		{
			case EUpgradeFunction.Once_managerOnEnemyDeath:
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Once_droneOnEnemyDeath:
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Once_slowDown:
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Once_explosionOnBoost:
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Once_boostRadius:
                // Sets an absolute angle rather than adding the effect. ResetAllUpgrades restores
                // it from the snapshot taken in Start.
                PlayerShip.movement.ship.boostAngleDeg=360;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Limited_DecreaseSlowdownCost:
				ShipCurrentSettings.slowdownEnergyCost-=effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Limited_DecreaseBoostCost:
				ShipCurrentSettings.boostEnergyCost-=effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Limited_IncreaseBoostPower:
                PlayerShip.movement.ship.boostMaxSpeed += effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Limited_BoostRegenerateSpeed:
				ShipCurrentSettings.shieldRegeneratePercentage+=effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Limited_IncreasePodInvincibilityDuration:
				ShipCurrentSettings.escapeInvincibleDuration+=effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Unlimited_HPCapacity:
				// Goes through the shipHealth setter, so buying capacity also refills health to
				// the new maximum.
				ShipCurrentSettings.shipHealth+=effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Unlimited_EnergyCapacity:
				ShipCurrentSettings.shipEnergy+=effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Unlimited_MoolahFromEnemies:
				MoolahMultiplierForEnemy+=effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
			case EUpgradeFunction.Unlimited_MoolahFromAsteroids:
				MoolahMultiplierForAsteroids+=effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
				break;
            case EUpgradeFunction.Once_Credit:
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfShipUpgrade, 1);
                break;
			case EUpgradeFunction.Once_MotherbaseDist:
				RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.DistanceToMotherbase,effect);
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
				break;
			case EUpgradeFunction.Once_DetectionRadius:
				RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.RadarRadius,effect);
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
				break;
			case EUpgradeFunction.Once_MoolahAttractorRadius:
				SalvageManager.AttractorRadius+=effect;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
				break;
			case EUpgradeFunction.Limited_Sun:
                // Radar-style limited upgrades unlock one feature at level 1 and a second at level
                // 2. Later levels still count but change nothing here.
                if(m_upgradeLevel[(int)function]==1)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.IndicatorToSun, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
                else if(m_upgradeLevel[(int)function]==2)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.DistanceToSun, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
				break;
			case EUpgradeFunction.Limited_Planet:
                if(m_upgradeLevel[(int)function]==1)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.IndicatorToPlanet, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
                else if(m_upgradeLevel[(int)function]==2)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.DistanceToPlanet, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
				break;
			case EUpgradeFunction.Limited_Wormhole:
                if(m_upgradeLevel[(int)function]==1)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.IndicatorToWormhole, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
                else if(m_upgradeLevel[(int)function]==2)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.DistanceToWormhole, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
				break;
			case EUpgradeFunction.Limited_Enemy:
                if(m_upgradeLevel[(int)function]==1)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.EnemyAlert, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
                else if(m_upgradeLevel[(int)function]==2)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.EnemyAlertSize, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
				break;
			case EUpgradeFunction.Limited_Meteor:
                if(m_upgradeLevel[(int)function]==1)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.MeteorAlert, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
                else if(m_upgradeLevel[(int)function]==2)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.MeteorAlertSize, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
				break;
			case EUpgradeFunction.Limited_Manager:
                if(m_upgradeLevel[(int)function]==1)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.IndicatorToBusinessman, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
                else if(m_upgradeLevel[(int)function]==2)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.DistanceToBusinessman, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
				break;
			case EUpgradeFunction.Limited_TargetingAssist:
				// Adds to the assist angle and switches assist on each time; the flag stays set
				// until something else clears it.
				TargettingAssistAngle+=effect;
				PlayerShip.movement.isTargetAssistOn=true;
                StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
				break;
            case EUpgradeFunction.Limited_Racing:
                if(m_upgradeLevel[(int)function]==1)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.IndicatorToRacingGates, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
                else if(m_upgradeLevel[(int)function]==2)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.DistanceToRacingGates, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
                break;
            case EUpgradeFunction.Limited_Boss:
                if(m_upgradeLevel[(int)function]==1)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.IndicatorToBoss, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);
                }
                else if(m_upgradeLevel[(int)function]==2)
                {
                    RadarManager.UpgradeRadar(RadarManager.RadarUpgradeType.DistanceToBoss, effect);
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfRadarUpgrade, 1);

                }
                break;
		}
		
		// Checks whether every configured upgrade is maxed. It reads UpgradeLevels[j] next to
		// m_upgradeInfos[j], so it relies on the array being ordered like the enum.
		bool boughtAll=true;
		for(int j=0; j<m_instance.m_upgradeInfos.Length; ++j) 
		{
			switch(m_instance.m_upgradeInfos[j].upgradeType)
			{
				case EUpgradeType.Once:
					if(UpgradeLevels[j]<=0) {
						boughtAll=false;
					}
					break;
				case EUpgradeType.LimitedTimes:
					// Limited upgrades count as done only when they reach limitedLevel; Once and
					// Unlimited need just one purchase.
					if(UpgradeLevels[j]<m_instance.m_upgradeInfos[j].limitedLevel) {
						boughtAll=false;
					}
					break;
				case EUpgradeType.UnlimitedTimes:
					if(UpgradeLevels[j]<=0) {
						boughtAll=false;
					}
					break;
			}
			if(!boughtAll) {
				break;
			}
		}
		
		// Only sets the stat when everything is bought; it is never cleared here.
		if(boughtAll)
		{
			StatisticManager.SetStat(StatisticManager.StatType.STAT_Fully_Upgrade_Ship,1);
		}
	}

	/// <summary>
	/// Price of the next purchase, computed from the current count before Upgrade raises it.
	/// </summary>
	public static double GetPriceOfUpgrade(EUpgradeFunction function) {
		UpgradeInfo info=GetInfoByFunction(function);
		
		double price=0;
		
		if(info.costMultipliedPerPurchase!=0) {
			// Compounding cost: basic × (1 + multiplier)^level. For example, basic 100 and
			// multiplier 0.2 at level 2 gives 100 × 1.44 = 144.
			price=info.basicCost*System.Math.Pow(1+info.costMultipliedPerPurchase , UpgradeLevels[(int)function]);
		}
		if(info.costAddedPerPurchase!=0) {
			// Adds a linear term. Continuing the example, an added cost of 10 at level 2 makes 144
			// + 20 = 164.
			price+=info.costAddedPerPurchase* UpgradeLevels[(int)info.upgradeFunction];
		}
		
		// With both growth fields 0, or at level 0 with only an added cost, the sum is 0, so the
		// basic cost is used.
		if(price==0) {
			price=info.basicCost;
		}
		
		return price;
	}

	/// <summary>
	/// Undoes every upgrade: counts go to 0, and settings, multipliers, ship movement, salvage
	/// radius and radar go back to their baselines.
	/// </summary>
	public static void ResetAllUpgrades() {
		for(int i=0; i<m_upgradeLevel.Length; ++i) {
			m_upgradeLevel[i]=0;
		}
		
		// Copying through the setters also resets max health and shield and refills both.
		ShipCurrentSettings.CopyDataFrom(shipInitSettings);

		MoolahMultiplierForEnemy=0;
		MoolahMultiplierForAsteroids=0;
		
		TargettingAssistAngle=0;
		PlayerShip.movement.ship.boostAngleDeg = m_instance.m_initial_boostAngleDeg;
		PlayerShip.movement.ship.boostMaxSpeed=m_instance.m_initial_boostMaxSpeed;
		SalvageManager.AttractorRadius=m_instance.m_initial_salvageAttractRadius;
		
		RadarManager.ResetRadar();
	}
	#endregion PUBLIC_METHODS
}
