using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Radar that places indicators around the player, each scaled by distance over m_radarRadius. Each
/// feature shows only when its slot in Upgrades is above zero.
/// </summary>
public class RadarManager : MonoBehaviour {

	// singleton instance of this script
	private static RadarManager m_instance;

	// radar UI's radius
	[SerializeField]
	private float m_radarUISize = 200.0f;
	// radar display range (in unit)
	[SerializeField]
	private float m_radarRadius;

    /// <summary>
    /// Base radius kept so that a RadarRadius upgrade of 0 can undo added radius.
    /// </summary>
    private float m_originRadarRadius = 0.0f;

    // frequency of updating the Radar's ui, in unit of seconds
    [SerializeField]
	private float m_radarUpdatingFrequency = 0.1f;
	// prefab of Enemy indicator's gameobject
	[SerializeField]
	private GameObject m_enemyPrefab;
	// prefab of environment indicator's gameobject
	[SerializeField]
	private GameObject m_environmentPrefab;
	// prefab of boss indicator's gameobject
	[SerializeField]
	private GameObject m_BossPrefab;
	// prefab of Businessman indicator's gameobject
	[SerializeField]
	private GameObject m_businessmanPrefab;
	// list of enemies
	private List<GameObject> m_enemyList = new List<GameObject>();
	// list of environment
	private List<GameObject> m_environmentList = new List<GameObject>();
	// list of bosses
	private List<GameObject> m_bossList = new List<GameObject>();
	// list of businessman
	private List<GameObject> m_businessmanList = new List<GameObject>();
	private List<UILabel> m_businessmanLabelList = new List<UILabel>();


	// prefab of Start racing gate's gameobject
	[SerializeField]
	private GameObject m_start_racingGate;
	// prefab of normal racing gate's gameobject
	[SerializeField]
	private GameObject m_normal_racingGatePrefab;
	// prefab of end racing gate's gameobject
	[SerializeField]
	private GameObject m_end_racingGate;

	private UILabel m_gateLabel;
	// list of racing gates
	private List<GameObject> m_gatesList = new List<GameObject>();

	// current planet index that is being tracked
	private static int m_currentTrackedPlanet = -1;
	/// <summary>
	/// -1 means no planet is tracked. Any other value indexes GetAllPlanetResources.
	/// </summary>
	public static int TrackedPlanetIndex { get { return m_currentTrackedPlanet; } set { m_currentTrackedPlanet = value; } }

	// solar system's boss transparency
	[SerializeField]
	private float m_bossSemiTransparency = 0.3f;


	// timer to update each frame
	private float m_updateTimer = 0.0f;

	// indicator to sun position
	[SerializeField]
	private GameObject m_indicatorSun;
	// indicator to mother base position
	[SerializeField]
	private GameObject m_indicatorMotherBase;
	// indicator to wormhole position
	[SerializeField]
	private GameObject m_indicatorwormhole;
	// indicator to planet position
	[SerializeField]
	private GameObject m_indicatorPlanet;
	// indicator to boss monster position
	[SerializeField]
	private GameObject m_indicatorBoss;

	// distance text label (to sun)
	[SerializeField]
	private UILabel m_distanceSunLabel;
	// distance text label (to mother base)
	[SerializeField]
	private UILabel m_distanceMotherBaseLabel;
	// distance text label (to wormhole)
	[SerializeField]
	private UILabel m_distanceWormholeLabel;
	// distance text label (to planet)
	[SerializeField]
	private UILabel m_distancePlanetLabel;
	// distance text label (to boss)
	[SerializeField]
	private UILabel m_distanceBossLabel;

	// the boss widget that control the boss ui's alpha
	[SerializeField]
	private UIWidget m_bossWidget;

	//nb script on radar root
	[SerializeField]
	private NBUITweenScale m_NBroot;

    // array of upgrades
    [System.NonSerialized]
	static float[] Upgrades = new float[(int)RadarUpgradeType.Max];
	public static float[] RadarUpgrades { get { return Upgrades; } } // for HUD to use

	public enum RadarUpgradeType{
		Radar = 0,
		IndicatorToMotherbase,					// set to >0 to enable the feature
		DistanceToMotherbase,					// set to >0 to enable the feature
		IndicatorToSun,							// set to >0 to enable the feature
		DistanceToSun,							// set to >0 to enable the feature
		IndicatorToWormhole,					// set to >0 to enable the feature
		DistanceToWormhole,						// set to >0 to enable the feature
		IndicatorToPlanet,						// set to >0 to enable the feature
		DistanceToPlanet,						// set to >0 to enable the feature
		IndicatorToBusinessman,					// set to >0 to enable the feature
		DistanceToBusinessman,					// set to >0 to enable the feature
		EnemyAlert,								// set to >0 to enable the feature
		EnemyAlertSize,							// set to >0 to enable the feature
		RadarRadius,
		MeteorAlert,							// set to >0 to enable the feature
		MeteorAlertSize,						// set to >0 to enable the feature
		IndicatorToRacingGates,					// set to >0 to enable the feature
		DistanceToRacingGates,					// set to >0 to enable the feature
		IndicatorToBoss,						// set to >0 to enable the feature
		DistanceToBoss,							// set to >0 to enable the feature
		
		Max
	};
	
	// Use this for initialization
	void Awake()
	{
		if (m_instance == null) {
			m_instance = this;
		} else if (m_instance != this) {
			Destroy(this.gameObject);
			Debug.LogError("Duplicate " + name + " has been deleted!");
			return;
		}
        // Upgrades are zeroed on every Awake, so each check below is always true and every
        // indicator starts hidden.
        m_originRadarRadius = m_radarRadius;
        for (int i = 0; i < Upgrades.Length; ++i)
		{
			Upgrades[i] = 0;
		}
		if (Upgrades [(int)RadarUpgradeType.Radar] <= 0) {
			// EnableRadar turns this object off, so Update does not run until the radar upgrade is
			// given.
			EnableRadar (false);
		}
		if (Upgrades [(int)RadarUpgradeType.IndicatorToSun] <= 0) {
			m_indicatorSun.SetActive(false);
		}
		if (Upgrades [(int)RadarUpgradeType.IndicatorToMotherbase] <= 0) {
			m_indicatorMotherBase.SetActive(false);
		}
		if (Upgrades [(int)RadarUpgradeType.IndicatorToWormhole] <= 0) {
			m_indicatorwormhole.SetActive(false);
		}
		if (Upgrades [(int)RadarUpgradeType.IndicatorToPlanet] <= 0) {
			m_indicatorPlanet.SetActive(false);
		}
		if (Upgrades [(int)RadarUpgradeType.IndicatorToBoss] <= 0) {
			m_indicatorBoss.SetActive(false);
		}
		m_gateLabel = m_start_racingGate.GetComponentInChildren<UILabel> (true);
	}

	// Update is called once per frame
	void Update ()
	{
		// Every other feature is ignored while the base Radar slot is zero.
		if (Upgrades [(int)RadarUpgradeType.Radar] <= 0) {
			return;
		}
		if(!SolarSystemManager.CurrentSolarSystem.gameObject.activeInHierarchy)
			Debug.LogError ("Current Solar System is switched off.");
		m_updateTimer += Time.deltaTime;
		// update the indicator every "m_radarUpdatingFrequency" seconds
		if (m_updateTimer > m_radarUpdatingFrequency) {

			// generate enemy indicators
			if(Upgrades[(int)RadarUpgradeType.EnemyAlert] > 0 || Upgrades[(int)RadarUpgradeType.MeteorAlert] > 0){
				// Enemies and meteors share this pass; each kind checks its own flag inside.
				UpdateEnemyEnvironment();
			}
			if(Upgrades[(int)RadarUpgradeType.IndicatorToBusinessman] > 0)
			{
				UpdateBusinessman();
			}

			// The timer resets to zero instead of subtracting the period, so ticks drift later by
			// up to one frame each.
			m_updateTimer = 0;
			// Sun, base, wormhole and boss positions update even when their indicator objects are
			// inactive.
			UpdateIndicator();

			if(Upgrades[(int)RadarUpgradeType.IndicatorToRacingGates] > 0)
			{
				UpdateGates();
			}
			else
			{
				m_start_racingGate.SetActive(false);
				m_end_racingGate.SetActive(false);
				for(int i = 0; i < m_gatesList.Count; ++i)
				{
					m_gatesList[i].SetActive(false);
				}
			}
		}
	}

	private void UpdateIndicator()
	{
		// sun indicator
		Vector3 sunPosition = SolarSystemManager.CurrentSolarSystem.GetSun().transform.position;
		Vector3 sunDir = (sunPosition - PlayerShip.GetTransform().position).normalized;
		// z is zeroed after normalizing, so a target with a z offset ends up slightly inside the
		// rim.
		sunDir.z = 0;
		float sunDistance = (sunPosition - PlayerShip.GetTransform().position).magnitude;
		// Targets beyond range are pinned to the rim. Example: size 200, radius 100, distance 50
		// gives an offset of 100 UI units.
		if(sunDistance > m_radarRadius)
		{
			m_indicatorSun.transform.localPosition = sunDir*m_radarUISize;
		}
		else
		{
			m_indicatorSun.transform.localPosition = sunDir*m_radarUISize * (sunDistance / m_radarRadius);
		}
		// update "distance" text label if needed
		if (Upgrades [(int)RadarUpgradeType.DistanceToSun] > 0) {
			m_distanceSunLabel.text = sunDistance.ToString ("0.0");
		} else {
			m_distanceSunLabel.text = string.Empty;
		}


		// mother base indicator
		Vector3 mobPosition = SolarSystemManager.CurrentSolarSystem.GetMotherBase().transform.position;
		Vector3 mobDir = (mobPosition - PlayerShip.GetTransform().position).normalized;
		mobDir.z = 0;
		float mobDistance = (mobPosition - PlayerShip.GetTransform().position).magnitude;
		if(mobDistance > m_radarRadius)
		{
			m_indicatorMotherBase.transform.localPosition = mobDir*m_radarUISize;
		}
		else
		{
			m_indicatorMotherBase.transform.localPosition = mobDir*m_radarUISize * (mobDistance / m_radarRadius);
		}
		// update "distance" text label if needed
		if (Upgrades [(int)RadarUpgradeType.DistanceToMotherbase] > 0) {
			m_distanceMotherBaseLabel.text = mobDistance.ToString ("0.0");
		} else {
			m_distanceMotherBaseLabel.text = string.Empty;
		}

		// wormhole indicator
		Vector3 wormholePosition = SolarSystemManager.CurrentSolarSystem.GetWormhole().transform.position;
		Vector3 wormholeDir = (wormholePosition - PlayerShip.GetTransform().position).normalized;
		wormholeDir.z = 0;
		float wormholeDistance = (wormholePosition - PlayerShip.GetTransform().position).magnitude;
		if(wormholeDistance > m_radarRadius)
		{
			m_indicatorwormhole.transform.localPosition = wormholeDir*m_radarUISize;
		}
		else
		{
			m_indicatorwormhole.transform.localPosition = wormholeDir*m_radarUISize * (wormholeDistance / m_radarRadius);
		}
		// update "distance" text label if needed
		if (Upgrades [(int)RadarUpgradeType.DistanceToWormhole] > 0) {
			m_distanceWormholeLabel.text = wormholeDistance.ToString ("0.0");
		} else {
			m_distanceWormholeLabel.text = string.Empty;
		}

		// boss indicator
		Vector3 bossPosition = SolarSystemManager.CurrentSolarSystem.GetBossSpawner().transform.position;
		Vector3 bossDir = (bossPosition - PlayerShip.GetTransform().position).normalized;
		bossDir.z = 0;
		float bossDistance = (bossPosition - PlayerShip.GetTransform().position).magnitude;
		if(bossDistance > m_radarRadius)
		{
			m_indicatorBoss.transform.localPosition = bossDir*m_radarUISize;
		}
		else
		{
			m_indicatorBoss.transform.localPosition = bossDir*m_radarUISize * (bossDistance / m_radarRadius);
		}

		// The boss icon is dimmed to m_bossSemiTransparency while its spawner cannot spawn.
		m_bossWidget.alpha = SolarSystemManager.CurrentSolarSystem.GetBossSpawner().canSpawn ? 1.0f : m_bossSemiTransparency;

		// update "distance" text label if needed
		if (Upgrades [(int)RadarUpgradeType.DistanceToBoss] > 0) {
			m_distanceBossLabel.text = bossDistance.ToString ("0.0");
		} else {
			m_distanceBossLabel.text = string.Empty;
		}



		// planet indicator (active only if "m_currentTrackedPlanet" index is valid)
		if (m_currentTrackedPlanet == -1 || Upgrades[(int)RadarUpgradeType.IndicatorToPlanet] <= 0) {
			m_indicatorPlanet.SetActive (false);
			// update "distance" text label if needed
			m_distancePlanetLabel.text = string.Empty;
		} else {
			m_indicatorPlanet.SetActive (true);
			Vector3 planetPosition = SolarSystemManager.CurrentSolarSystem.GetAllPlanetResources () [m_currentTrackedPlanet].transform.position;
			Vector3 planetDir = (planetPosition - PlayerShip.GetTransform ().position).normalized;
			planetDir.z = 0;
			float planetDistance = (planetPosition - PlayerShip.GetTransform ().position).magnitude;
			if (planetDistance > m_radarRadius) {
				m_indicatorPlanet.transform.localPosition = planetDir * m_radarUISize;
			} else {
				m_indicatorPlanet.transform.localPosition = planetDir * m_radarUISize * (planetDistance / m_radarRadius);
			}
			// update "distance" text label if needed
			if (Upgrades [(int)RadarUpgradeType.DistanceToPlanet] > 0) {
				m_distancePlanetLabel.text = planetDistance.ToString ("0.0");
			} else {
				m_distancePlanetLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Pooled indicators: the first N pooled objects are reused for the N enemies in range, and any
	/// left over are hidden afterward.
	/// </summary>
	private void UpdateEnemyEnvironment()
	{
        // enemy alert indicator
        List<EnemyAI> enemyList = WeaponManager.getRegisteredEnemies ();
		int enemyListCount = 0;
		int environmentListCount = 0;
		int bossListCount = 0;
		for(int i = 0; i < enemyList.Count; ++i)
		{
			if(enemyList[i] == null){
				Debug.LogError("RadarManager: Enemy has been destroied.");
				continue;
			}
            if (!enemyList[i].gameObject.activeInHierarchy)
				continue;
			// Skips child parts so that a multi-part enemy shows as one blip.
			if(enemyList[i].ParentEnemy != null) // child enemy (e.g. rotor)
				continue;
            
            Vector3 enemyDir = enemyList[i].transform.position - PlayerShip.GetTransform().position;
			enemyDir.z = 0;
			float enemyDistance = enemyDir.sqrMagnitude;
			// Compares squared distances so the square root is taken only for enemies in range;
			// enemies out of range get no blip.
			if(enemyDistance <= m_radarRadius * m_radarRadius)
			{
				enemyDistance = Mathf.Sqrt(enemyDistance);
				// Stays null for types other than Normal or Environment, and for flags that are
				// off, so no blip is placed.
				GameObject itemToBeShown = null;
				switch(enemyList[i].type)
				{
				case EnemyAI.EnemyType.Normal:
					if(Upgrades[(int)RadarUpgradeType.EnemyAlert] > 0){
						// get or create new gameobject
						if(m_enemyList.Count > enemyListCount)
						{
							itemToBeShown = m_enemyList[enemyListCount];
							if(!itemToBeShown.activeSelf)
							{
								itemToBeShown.SetActive(true);
							}
						}
						else
						{
							itemToBeShown = NGUITools.AddChild(m_enemyPrefab.transform.parent.gameObject, m_enemyPrefab);
							itemToBeShown.SetActive(true);
							m_enemyList.Add(itemToBeShown);
						}
						enemyListCount++;
					}
					break;
				case EnemyAI.EnemyType.Environment:
					if(Upgrades[(int)RadarUpgradeType.MeteorAlert] > 0){
						// get or create new gameobject
						if(m_environmentList.Count > environmentListCount)
						{
							itemToBeShown = m_environmentList[environmentListCount];
							if(!itemToBeShown.activeSelf)
							{
								itemToBeShown.SetActive(true);
							}
						}
						else
						{
							itemToBeShown = NGUITools.AddChild(m_environmentPrefab.transform.parent.gameObject, m_environmentPrefab);
							itemToBeShown.SetActive(true);
							m_environmentList.Add(itemToBeShown);
						}
						environmentListCount++;
					}
					break;
				}
				if(itemToBeShown != null)
				{
					Vector3 dir = enemyDir.normalized;
					Vector3 showOffset = m_radarUISize * (enemyDistance/m_radarRadius) * dir;
					float scale = 1.0f;
					if((enemyList[i].type != EnemyAI.EnemyType.Environment && Upgrades[(int)RadarUpgradeType.EnemyAlertSize] > 0)
						|| (enemyList[i].type == EnemyAI.EnemyType.Environment && Upgrades[(int)RadarUpgradeType.MeteorAlertSize] > 0)
					  )
					{
						scale = enemyList[i].EnemySize;
					}
					// Scale starts from the enemy prefab even for meteor blips.
					itemToBeShown.transform.localScale = m_enemyPrefab.transform.localScale * scale;
					itemToBeShown.transform.localPosition = showOffset;
				}
			}
		}
		// hide UI items not being shown
		for(int i = enemyListCount; i < m_enemyList.Count; ++i){
			m_enemyList[i].SetActive(false);
		}
		for(int i = environmentListCount; i < m_environmentList.Count; ++i){
			m_environmentList[i].SetActive(false);
		}
		// bossListCount is never raised, so every pooled boss blip is hidden here.
		for(int i = bossListCount; i < m_bossList.Count; ++i){
			m_bossList[i].SetActive(false);
		}
	}
	/// <summary>
	/// Both lists grow together, so index i in the label list always belongs to the blip at index
	/// i.
	/// </summary>
	private void UpdateBusinessman()
	{
		/// businessman alert indicator
		List<Businessman> businessmanList = BusinessmanManager.CurrentBusinessMen;
		int businessmanListCount = 0;
		for(int i = 0; i < businessmanList.Count; ++i)
		{
			if(!businessmanList[i].gameObject.activeInHierarchy)
				continue;
			GameObject itemToBeShown = null;
			UILabel itemLabelToBeShown = null;
			// get or create new gameobjec
			if(m_businessmanList.Count > businessmanListCount)
			{
				itemToBeShown = m_businessmanList[businessmanListCount];
				itemToBeShown.SetActive(true);
				itemLabelToBeShown = m_businessmanLabelList[businessmanListCount];
			}
			else
			{
				itemToBeShown = NGUITools.AddChild(m_businessmanPrefab.transform.parent.gameObject, m_businessmanPrefab);
				itemToBeShown.SetActive(true);
				m_businessmanList.Add(itemToBeShown);
				itemLabelToBeShown = itemToBeShown.GetComponentInChildren<UILabel>();
				m_businessmanLabelList.Add(itemLabelToBeShown);
			}
			Vector3 businessmanPosition = businessmanList[i].transform.position;
			Vector3 businessmanDir = (businessmanPosition - PlayerShip.GetTransform().position).normalized;
			businessmanDir.z = 0;
			float businessmanDistance = (businessmanPosition - PlayerShip.GetTransform().position).magnitude;
			if(businessmanDistance > m_radarRadius)
			{
				itemToBeShown.transform.localPosition = businessmanDir*m_radarUISize;
			}
			else
			{
				itemToBeShown.transform.localPosition = businessmanDir*m_radarUISize * (businessmanDistance / m_radarRadius);
			}
			

			// update "distance" label if needed
			if(Upgrades[(int)RadarUpgradeType.DistanceToBusinessman] > 0)
			{
				itemLabelToBeShown.gameObject.SetActive(true);
				itemLabelToBeShown.text = businessmanDistance.ToString("0.0");
			}
			else
			{
				itemLabelToBeShown.gameObject.SetActive(false);
			}

			businessmanListCount++;
		}
		// hide UI items not being shown
		for(int i = businessmanListCount; i < m_businessmanList.Count; ++i){
			m_businessmanList[i].SetActive(false);
			m_businessmanLabelList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Before the race only the start gate shows. During the race the gates from NextGateIndex
	/// onward show. Index 0 and the last index use their own objects; the middle gates are pooled.
	/// </summary>
	private void UpdateGates()
	{
		// generate racing gate's indicator
		int gateListCount = 0;
		if(RacingController.IsStarted)
		{
			if(RacingController.NextGateIndex > 0)
			{
				m_start_racingGate.SetActive(false);
			}
			// Each pass through this loop places one gate indicator, and only the pooled middle
			// gates count toward gateListCount.
			for(int i = RacingController.NextGateIndex; i < RacingController.gateList.Count; ++i)
			{
				GameObject itemToBeShown = null;
				if(i == 0){
					itemToBeShown = m_start_racingGate;
					itemToBeShown.SetActive(true);
				}
				else if(i == RacingController.gateList.Count-1){
					itemToBeShown = m_end_racingGate;
					itemToBeShown.SetActive(true);
				}
				else
				{
					// get or create new gameobject
					if(m_gatesList.Count > gateListCount)
					{
						itemToBeShown = m_gatesList[gateListCount];
						itemToBeShown.SetActive(true);
					}
					else
					{
						itemToBeShown = NGUITools.AddChild(m_normal_racingGatePrefab.transform.parent.gameObject, m_normal_racingGatePrefab);
						itemToBeShown.SetActive(true);
						m_gatesList.Add(itemToBeShown);
					}
					gateListCount++;
				}
				
				Vector3 gatePosition = RacingController.gateList[i].transform.position;
				Vector3 dir = (gatePosition - PlayerShip.GetTransform().position).normalized;
				dir.z = 0;
				float distance = (gatePosition - PlayerShip.GetTransform().position).magnitude;
				if(distance > m_radarRadius)
				{
					itemToBeShown.transform.localPosition = dir*m_radarUISize;
				}
				else
				{
					itemToBeShown.transform.localPosition = dir*m_radarUISize * (distance / m_radarRadius);
				}
			}
		}
		else if(RacingController.gateList.Count > 0)
		{
			m_end_racingGate.SetActive(false);
			//only show start gate if still not start the race
			GameObject itemToBeShown = m_start_racingGate;
			itemToBeShown.SetActive(true);
			Vector3 gatePosition = RacingController.gateList[0].transform.position;
			Vector3 dir = (gatePosition - PlayerShip.GetTransform().position).normalized;
			dir.z = 0;
			float distance = (gatePosition - PlayerShip.GetTransform().position).magnitude;
			if(distance > m_radarRadius)
			{
				itemToBeShown.transform.localPosition = dir*m_radarUISize;
			}
			else
			{
				itemToBeShown.transform.localPosition = dir*m_radarUISize * (distance / m_radarRadius);
			}
			// The distance label is set only before the race starts.
			if(Upgrades[(int)RadarUpgradeType.DistanceToRacingGates] > 0f)
			{
				m_gateLabel.gameObject.SetActive(true);
				m_gateLabel.text = distance.ToString("0.0");
			}
			else
			{
				m_gateLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			m_end_racingGate.SetActive(false);
			m_start_racingGate.SetActive(false);
		}
		//make sure there is no extra gate
		for(int i = gateListCount; i < m_gatesList.Count; ++i)
		{
			m_gatesList[i].SetActive(false);
		}
	}

	// called by gameplay system to active a radar's upgrade
	public static void UpgradeRadar (RadarUpgradeType type, float value = 1.0f)
	{
		// Indexes the static array, so this works even before an instance exists, but the switch
		// below needs m_instance.
		Upgrades[(int)type] = value;
		switch(type)
		{
		case RadarUpgradeType.Radar:
			EnableRadar(value > 0 ? true :false);
			break;
		case RadarUpgradeType.IndicatorToMotherbase:
			m_instance.m_indicatorMotherBase.SetActive(value > 0 ? true :false);
			break;
		case RadarUpgradeType.IndicatorToSun:
			m_instance.m_indicatorSun.SetActive(value > 0 ? true :false);
			break;
		case RadarUpgradeType.IndicatorToWormhole:
			m_instance.m_indicatorwormhole.SetActive(value > 0 ? true :false);
			break;
		case RadarUpgradeType.IndicatorToBoss:
			m_instance.m_indicatorBoss.SetActive(value > 0 ? true :false);
			break;
		case RadarUpgradeType.RadarRadius:
                if(value != 0)
				    m_instance.m_radarRadius += value;
                else
                    m_instance.m_radarRadius = m_instance.m_originRadarRadius;
			break;
		}

		bool flag = true;
		// The stat is set once, only when every slot, including RadarRadius, is above zero.
		for(int i = 0; i < RadarUpgrades.Length; ++i)
		{
			if(RadarUpgrades[i] <= 0)
			{
				flag = false;
			}
		}
		
		if(flag)
		{
			if(StatisticManager.GetStat(StatisticManager.StatType.STAT_Fully_Upgrade_Radar) == 0.0)
				StatisticManager.SetStat(StatisticManager.StatType.STAT_Fully_Upgrade_Radar, 1.0);
		}
	}
	// called by Start game to clear all the radar's upgrades
	public static void ResetRadar()
	{
		// Passing 0 for RadarRadius restores the base radius instead of leaving it unchanged.
		for(int i = 0; i < (int)RadarUpgradeType.Max; ++i)
		{
			UpgradeRadar((RadarUpgradeType)i, 0);
		}
		for(int i = 0; i < m_instance.m_enemyList.Count; ++i)
		{
			m_instance.m_enemyList[i].SetActive(false);
		}
		for(int i = 0; i < m_instance.m_environmentList.Count; ++i)
		{
			m_instance.m_environmentList[i].SetActive(false);
		}
		for(int i = 0; i < m_instance.m_bossList.Count; ++i)
		{
			m_instance.m_bossList[i].SetActive(false);
		}
		for(int i = 0; i < m_instance.m_businessmanList.Count; ++i)
		{
			m_instance.m_businessmanList[i].SetActive(false);
			m_instance.m_businessmanLabelList[i].gameObject.SetActive(false);
		}
	}
	// called by upgrade UI to enable radar
	public static void EnableRadar (bool isEnabled)
	{
        // Turning the radar off here also stops its Update.
        if (!isEnabled)
        {
            m_instance.m_NBroot.PlayForward();
            m_instance.m_NBroot.enabled = true;
            m_instance.gameObject.SetActive (false);
        }
        else
        {
            // The radar is moved under a menu root before it is shown, so MenuRoots must hold at
            // least three entries.
            m_instance.transform.parent = GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root.transform;
            m_instance.m_NBroot.PlayReverse();
            m_instance.m_NBroot.enabled = true;
            m_instance.gameObject.SetActive (true);
        }
    }
}
