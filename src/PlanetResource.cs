/*
 * Models one planet's mining: owned extractor counts, per-unit rates built from ResourceDataFile
 * data and bought upgrades, and a reserve that is finite unless configured as unlimited. Every
 * count or upgrade change goes through ReCalculateProduction, which reports the planet's rate to
 * CurrencyManager. CurrencyManager then grows resourceExtracted each frame through
 * UpdateExtractedResource and, while the transporter is on, drains it with DecreaseLeftResource;
 * CollectExtracedResource pays stock out directly instead. Emptying a finite reserve unregisters
 * the planet from CurrencyManager. Static state shared by all planets covers extractor unlocking,
 * checked against statistics, and the global transporter count.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Planet with an array of extractors that mine its resource.
/// For each extractor, production starts at its basic value; each bought upgrade adds its value,
/// then multiplies by its multiplier.
/// Planet production = sum over extractors of (count * extractor production)
/// </summary>
public class PlanetResource : MonoBehaviour 
{
    /// <summary>
    /// A value of -1 marks an unlimited reserve. Awake tests for it before scaling the amount by
    /// the planet's x scale.
    /// </summary>
    [SerializeField]
    private float baseResourceAmount = 1000000000000f;

    private bool m_isUnlimitedResource;
    /// <summary>
    /// Remaining finite reserve. It is reduced by transport and manual collection and is not
    /// restored by ResetPlanetResource.
    /// </summary>
    private float m_leftResourceAmount;

    /// <summary>
    /// Per-unit rate of each extractor type after upgrades, rebuilt by ReCalculateProduction.
    /// Indices here, in extractors and in upgrades all match ResourceDataFile.Data.extractors.
    /// </summary>
    private float[] extractorsProduction;
    //The information about the extractor of this planet
    private int[] extractors;
    //The infomration about the upgrades of this planet, index correspond to extractor
    private upgradeBool[] upgrades;

    [SerializeField]
    private Spawner planetShieldSpawner;
	
	public static bool IsRemovePollutedPurchased = false;
	
    private bool m_conquered;
    public bool isConquered
    {
        get
        {
            return m_conquered;
        }
        // Changing this does not toggle the shield spawner by itself; only OnEnable reads it for
        // that.
        set
        {
            if (m_conquered != value)
            {
                m_conquered = value;
            }
        }
    }


    //Global indicator to tell if other planets already has transporters bought
    public static int NumTransporterPurchased = 0;
    private bool m_transporterBought;
    /// <summary>
    /// Just a indicator if this planet transporter is bought, 
	/// NOTE: this does not indicate IsTransporterOn
    /// </summary>
    public bool IsTransporterBought
    {
        // Stores this planet's flag first, then recounts NumTransporterPurchased from zero over
        // every planet of every solar system, so the total is right whichever planet changed. Each
        // assignment walks all planets.
        set
        {
            m_transporterBought = value;
			NumTransporterPurchased = 0;
			for (int j=0; j<SolarSystemManager.GetAllSolarSystems().Count; j++)
			{
				for (int i=0; i<SolarSystemManager.GetSolarSystemByIndex(j).GetAllPlanetResources().Count; i++)
				{
					if (SolarSystemManager.GetSolarSystemByIndex(j).GetAllPlanetResources()[i].IsTransporterBought)
						NumTransporterPurchased++;
				}
			}
        }
        get { return m_transporterBought; }
    }

    private float production = 0;
    /// <summary>
    /// Stock mined but not yet collected. It grows in UpdateExtractedResource and shrinks when
    /// transported or collected.
    /// </summary>
    private float resourceExtracted = 0;
    private bool m_transporterOn;
    /// <summary>
    /// Indicator on updating money or not
    /// </summary>
    public bool IsTransporterOn
    {
        get
        {
            return m_transporterOn;
        }
        // Only a real change reaches CurrencyManager, which adds the planet to or drops it from
        // the per-frame transport list.
        set
        {
            //Make sure its not set to the same value = to save time
            if (m_transporterOn != value)
            {
                m_transporterOn = value;
                CurrencyManager.UpdatePlanetTransport(this, m_transporterOn);
            }
        }

    }

    /// <summary>
    /// Shared by all planets. The first planet's Awake allocates it and CheckUnlockOfExtract fills
    /// it in.
    /// </summary>
    public static bool[] extractorsUnlocked;

    private struct upgradeBool
    {
        public bool[] upgrade;
    }

    /// <summary>
    /// Maps each stat type to the extractor indices whose unlock conditions use it, so a stat
    /// change only rechecks those extractors.
    /// </summary>
    private static Dictionary<StatisticManager.StatType, List<int>> m_ExtractorLookUp_StatType = new Dictionary<StatisticManager.StatType, List<int>>();

    private bool m_planetExplored;
    public bool PlanetExplored
    {
        get
        {
            return m_planetExplored;
        }
        // The explored statistic counts only false-to-true changes made while the game is in the
        // UI state. Resets, and changes in other states, leave it untouched.
        set
        {
            if (m_planetExplored != value)
            {
                m_planetExplored = value;
                if (m_planetExplored && MainGameController.State == MainGameController.EState.UI)
                    StatisticManager.IncrementStat(StatisticManager.StatType.STAT_PlanetExplored, 1d);
            }
        }
    }

    #region Awake
    void Awake()
    {
        // The -1 test must come before the scale multiplication, because afterwards the stored
        // value is no longer -1.
        if (baseResourceAmount == -1f)
        {
            m_isUnlimitedResource = true;
        }
        baseResourceAmount *= transform.localScale.x;
        m_leftResourceAmount = baseResourceAmount;

        if (extractorsUnlocked == null)
        {
            extractorsUnlocked = new bool[ResourceDataFile.Data.extractors.Length];
        }
        // Assigning through the setter also refreshes the global transporter count.
        // IsTransporterOn already starts false, so the next line changes nothing and does not
        // contact CurrencyManager.
        IsTransporterBought = false;
        IsTransporterOn = false;

        extractors = new int[ResourceDataFile.Data.extractors.Length];
        extractorsProduction = new float[ResourceDataFile.Data.extractors.Length];
        // Each type starts at its basic rate, so GetExtractorProduction gives a per-unit value
        // even before any unit is owned.
        for (int i = 0; i < extractorsProduction.Length; i++)
            extractorsProduction[i] = ResourceDataFile.Data.extractors[i].basicProduction;

        upgrades = new upgradeBool[ResourceDataFile.Data.extractors.Length];
        for (int i = 0; i < ResourceDataFile.Data.extractors.Length; i++)
        {
            upgrades[i].upgrade = new bool[ResourceDataFile.Data.extractors[i].upgrades.Length];
        }
    }
    #endregion

    void OnEnable()
    {
	// The shield spawner runs only on unconquered planets, and planets without a spawner are
	// skipped.
	if( planetShieldSpawner != null ){
            if (!isConquered )
		{
			planetShieldSpawner.enabled = true;
		}
            else
                planetShieldSpawner.enabled = false;
    }
	}
	
	
	
	
    public int GetExtractor(int index)
    {
        return extractors[index];
    }
    public float GetExtractorProduction(int index)
    {
        return extractorsProduction[index];
    }

    /// <summary>
    /// Returns the total number of extractors in this planet
    /// </summary>
    public int GetTotalExtractorCount()
    {
        // Adds up units of every type and skips counts that are not positive.
        int count = 0;
        for (int i = 0; i < extractors.Length; i++)
        {
            if (GetExtractor(i) > 0)
            {
                count += GetExtractor(i);
            }
        }

        return count;
    }

    /// <summary>
    /// Returns the total number of upgrades in this planet
    /// </summary>
    public int GetTotalUpgradeCount()
    {
        int count = 0;
        for (int i = 0; i < upgrades.Length; i++)
        {
            for (int j = 0; j < upgrades[i].upgrade.Length; j++)
            {
                if (upgrades[i].upgrade[j])
                {
                    count++;
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Get indivudual upgrade boolean
    /// </summary>
    public bool GetUpgrade(int extractor_index, int upgrade_index)
    {
        return upgrades[extractor_index].upgrade[upgrade_index];
    }

    /// <summary>
    /// Encapsulation for efficeny: Calculates the total production whenever the extractor is changed in anyway
    /// </summary>
    public void UpdateExtractorAmount(int index, int amount)
    {
        // Sets an absolute count, not a delta. Production is recomputed and reported to
        // CurrencyManager immediately.
        extractors[index] = amount;
        ReCalculateProduction();
    }

    /// <summary>
    /// Get how many upgrades of the exctractor at index have been purchased
    /// </summary>
    public int GetExtractorUpgradeLevel(int extractorIndex)
    {
        int count = 0;

        for (int i = 0; i < upgrades[extractorIndex].upgrade.Length; i++)
        {
            if (upgrades[extractorIndex].upgrade[i])
                count++;
        }

        return count;
    }

    /// <summary>
    /// Encapsulation for efficeny:  Calculates the total production whenever the extractor is changed in anyway
    /// </summary>
    public void SetUpgrade(int extractor_index, int upgrade_index, bool bought)
    {
        // Recomputes at once, so buying or removing an upgrade changes the reported rate in the
        // same call.
        upgrades[extractor_index].upgrade[upgrade_index] = bought;

        ReCalculateProduction();

    }

    /// Recalculate the production or money generation algorithm:  
    private void ReCalculateProduction()
    {
        // Example: a basic rate of 2 with one plain upgrade of add 3 and multiplier 2 gives
        // (2+3)*2 = 10 per unit, and 4 units contribute 40. Upgrades apply in index order, each
        // adding and then multiplying, so their order changes the result.
        production = 0;
		
        if (m_leftResourceAmount > 0 || m_isUnlimitedResource == true)
        {
            for (int i = 0; i < extractors.Length; i++)
            {
                // Unowned types are reset to their basic rate and add nothing to the total.
                if (extractors[i] == 0)
                {
                    extractorsProduction[i] = ResourceDataFile.Data.extractors[i].basicProduction;
                    continue;
                }
				
                extractorsProduction[i] = ResourceDataFile.Data.extractors[i].basicProduction;
				
                //this prodution for one extractor in the planet
                for (int j = 0; j < upgrades[i].upgrade.Length; j++)
                {
						if(upgrades[i].upgrade[j]){
						PlanetUpgradeData TheUpgradeData = ResourceDataFile.Data.extractors[i].upgrades[j];
						

						// Counted upgrades scale with owned units. With a count of 5, add 1 and
						// multiplier 1.1, the rate gains 5 and is then multiplied by 1.1^5.
						if (TheUpgradeData.useCount)
						{
							int count = 0;
							if (TheUpgradeData.countIndex == -1)
							{
								for (int ex = 0; ex < extractors.Length; ex++)
									count += extractors[ex];
							}
							else
							{
								count = extractors[TheUpgradeData.countIndex];
							}

							extractorsProduction[i] += TheUpgradeData.addEffect * count;
							extractorsProduction[i] *= Mathf.Pow( TheUpgradeData.multiEffect, count);
						}
						else
						{
							extractorsProduction[i] += TheUpgradeData.addEffect ;
							extractorsProduction[i] *= TheUpgradeData.multiEffect ;
						}
                    }
					}
					
                    production += extractors[i]  * extractorsProduction[i];
            }
            // Reports the new rate even when it is 0. MaxPlanetProduction keeps the highest planet
            // rate seen.
            CurrencyManager.UpdatePlanetProduction(this, production);
            if (production >= StatisticManager.GetStat(StatisticManager.StatType.STAT_MaxPlanetProduction))
                StatisticManager.SetStat(StatisticManager.StatType.STAT_MaxPlanetProduction, production);
        }
        else
        {
            // An exhausted reserve zeros the local rate without calling CurrencyManager here;
            // DecreaseLeftResource handles unregistering when the reserve runs out.
            m_leftResourceAmount = 0;
            production = 0;
        }
    }

    public float GetProduction()
    {
        return production;
    }
	
	/// <summary>
	/// Returns the fraction still left, not the fraction used. For example, 2.5e11 left of 1e12
	/// gives 0.25, and unlimited planets always give 1.
	/// </summary>
	public float GetExhastedPercentage()
	{
		if (m_isUnlimitedResource)
			return 1;
		
		return m_leftResourceAmount/baseResourceAmount;
	}

    /// <summary>
    /// Takes at most the extracted stock and, on finite planets, at most the remaining reserve, and
    /// returns what it took. Example: reserve 100, stock 30 and a request of 50 yield 30 and leave
    /// a reserve of 70.
    /// </summary>
    public float DecreaseLeftResource(float amount)
    {
        if (!m_isUnlimitedResource)
        {
            amount = Mathf.Min(m_leftResourceAmount, Mathf.Min(amount, resourceExtracted));
        }
        else
        {
            amount = Mathf.Min(amount, resourceExtracted);
        }
        resourceExtracted -= amount;

        if (!m_isUnlimitedResource)
        {
            m_leftResourceAmount -= amount;
        }


        if ((m_leftResourceAmount <= 0 && !m_isUnlimitedResource))
        {
            // At zero the planet is queued out of CurrencyManager's production list, dropped from
            // the transport list and stops producing.
            CurrencyManager.RemovePlanetProduction(this);
            CurrencyManager.UpdatePlanetTransport(this, false);
            amount += m_leftResourceAmount;
            m_leftResourceAmount = 0;
            production = 0;
        }

        return amount;
    }

    public void UpdateExtractedResource(float amount)
    {

        // Caps the stock at the remaining reserve. Example: reserve 100, stock 90 and amount 25
        // add only 10.
        if (m_leftResourceAmount - resourceExtracted > amount || (m_isUnlimitedResource))
        {
            resourceExtracted += amount;
        }
        else
        {
            resourceExtracted += (m_leftResourceAmount - resourceExtracted);
        }

    }


    public float GetExtractedResource()
    {
        return resourceExtracted;
    }




    /// <summary>
    /// Uses amount as given, without the clamping DecreaseLeftResource applies. It pays out with a
    /// currency bubble and records the largest single collection.
    /// </summary>
    public void CollectExtracedResource(float amount)
    {
        if (!m_isUnlimitedResource)
        {
            m_leftResourceAmount -= amount;
        }

        CurrencyManager.GiveCurrency(amount, true);

        resourceExtracted -= amount;

        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_CollectedMoolahFromPlanet, amount);
        if (amount >= StatisticManager.GetStat(StatisticManager.StatType.STAT_MaxCollectedMoolahFromPlanetInOneGo))
            StatisticManager.SetStat(StatisticManager.StatType.STAT_MaxCollectedMoolahFromPlanetInOneGo, amount);
    }

    #region Exctractor Purchase


    public double GetPriceOfExtractor(int index, int amount)
    {
        // Each owned unit raises the price by a factor of 1.15, and the geometric series sum gives
        // the cost of the first k units, so p2 - p1 is the cost of amount more. Example: cost 10,
        // none owned, amount 2 gives 0 and 10*(1-1.3225)/(-0.15) = 21.5, which is 10 + 11.5.
        double constant = 1.15;

        double p1 = (double)ResourceDataFile.Data.extractors[index].cost * ((1d - System.Math.Pow(constant, (double)GetExtractor(index))) / (1d - constant));
        double p2 = (double)ResourceDataFile.Data.extractors[index].cost * ((1d - System.Math.Pow(constant, (double)(GetExtractor(index) + amount))) / (1d - constant));
        double amountRequired = (p2 - p1);

        return amountRequired;
    }


    //returns 0 if can't afford
    public int GetMaxAmountAffordable(int index, double budget)
    {
        float cost = ResourceDataFile.Data.extractors[index].cost;
        int currentExtractor = GetExtractor(index);

        // Total already spent on owned units plus the budget. Inverting the series sum gives how
        // many units that total buys from zero. Example: cost 10, none owned, budget 25 gives log
        // base 1.15 of (10+3.75)/10, about 2.28, floored to 2.
        double currentAmount = (double)ResourceDataFile.Data.extractors[index].cost * ((1d - System.Math.Pow(1.15d, (double)GetExtractor(index))) / (1.0d - 1.15d)) + budget;
        double n = 0;


        //solve the geometric series sum for n (where n is the unknown amount affordable)
        n = System.Math.Log((cost - currentAmount * (1.0d - 1.15)) / (cost), 1.15);

        int newTotal = (int)System.Math.Floor(n); //floor to get an integer
        newTotal -= currentExtractor; //Subtract the current amount of the object
        return (newTotal);
    }



    /// <summary>
    /// Gets the amount of exp one would gain by buying this extractor.
    /// </summary>
    /// <param name="index">Index.</param>
    public float GetExperienceOfExtractor(int index)
    {
        //A planet gives its exp based on the index's experience scaled by the amount of exctractor in the planet
        float TotalExpGain = ResourceDataFile.Data.extractors[index].awardExperience * Mathf.Pow(1.01f, GetExtractor(index));
        // Example: awardExperience 100 with 10 units owned gives 100*1.01^10, about 110.5.
        return TotalExpGain;
    }
    #endregion
	
	
	
	/// <summary>
	/// Files every extractor under each of its three stat types without repeating an index.
	/// Extractors with an unused slot are also filed under STAT_NONE.
	/// </summary>
	private static void RegisterExtractorIDLoopUpStatType()
	{
		for (int i=0; i<ResourceDataFile.Data.extractors.Length; i++)
		{
			if (m_ExtractorLookUp_StatType.ContainsKey(ResourceDataFile.Data.extractors[i].statType1))
			{
				if (!m_ExtractorLookUp_StatType[ResourceDataFile.Data.extractors[i].statType1].Contains(i))
					m_ExtractorLookUp_StatType[ResourceDataFile.Data.extractors[i].statType1].Add(i);
			}
			else
			{
				List<int> newKey = new List<int>();
				newKey.Add(i);
				m_ExtractorLookUp_StatType.Add(ResourceDataFile.Data.extractors[i].statType1, newKey);
			}
			
			
			if (m_ExtractorLookUp_StatType.ContainsKey(ResourceDataFile.Data.extractors[i].statType2))
			{
				if (!m_ExtractorLookUp_StatType[ResourceDataFile.Data.extractors[i].statType2].Contains(i))
					m_ExtractorLookUp_StatType[ResourceDataFile.Data.extractors[i].statType2].Add(i);
			}
			else
			{
				List<int> newKey = new List<int>();
				newKey.Add(i);
				m_ExtractorLookUp_StatType.Add(ResourceDataFile.Data.extractors[i].statType2, newKey);
			}
			
			
			
			if (m_ExtractorLookUp_StatType.ContainsKey(ResourceDataFile.Data.extractors[i].statType3))
			{
				if (!m_ExtractorLookUp_StatType[ResourceDataFile.Data.extractors[i].statType3].Contains(i))
					m_ExtractorLookUp_StatType[ResourceDataFile.Data.extractors[i].statType3].Add(i);
			}
			else
			{
				List<int> newKey = new List<int>();
				newKey.Add(i);
				m_ExtractorLookUp_StatType.Add(ResourceDataFile.Data.extractors[i].statType3, newKey);
			}
		}
	}
	
	/// <summary>
	/// extractorsUnlocked must already exist, so at least one planet must have run Awake first. The
	/// lookup is built on the first call only and is not rebuilt afterwards.
	/// </summary>
	public static void CheckUnlockOfExtract(StatisticManager.StatType statType)
	{
		if (m_ExtractorLookUp_StatType.Count == 0)
			RegisterExtractorIDLoopUpStatType();
		
		if (m_ExtractorLookUp_StatType.ContainsKey(statType))
		{
			for (int j=0; j<m_ExtractorLookUp_StatType[statType].Count; j++)
			{
				int i = m_ExtractorLookUp_StatType[statType][j];
				// Only extractors that are still locked are checked, and every condition that is
				// set must be met. An unlocked extractor is skipped on later calls, so its unlock
				// message appears once and it is never locked again here.
				if (!extractorsUnlocked[i])
				{
					bool unlock = true;
					if (ResourceDataFile.Data.extractors[i].statType1 != StatisticManager.StatType.STAT_NONE)
					{
						if (StatisticManager.GetStat(ResourceDataFile.Data.extractors[i].statType1) < ResourceDataFile.Data.extractors[i].statValue1)
							unlock = false;
					}

					if (ResourceDataFile.Data.extractors[i].statType2 != StatisticManager.StatType.STAT_NONE)
					{
						if (StatisticManager.GetStat(ResourceDataFile.Data.extractors[i].statType2) < ResourceDataFile.Data.extractors[i].statValue2)
							unlock = false;
					}

					if (ResourceDataFile.Data.extractors[i].statType3 != StatisticManager.StatType.STAT_NONE)
					{
						if (StatisticManager.GetStat(ResourceDataFile.Data.extractors[i].statType3) < ResourceDataFile.Data.extractors[i].statValue3)
							unlock = false;
					}

					extractorsUnlocked[i] = unlock;

					if (unlock)
					{
						MessagesTipsUIManager.ShowBuildingUnlock(	Localization.Get(ResourceDataFile.Data.extractors[i].nameLoc), 
																	ResourceDataFile.Data.extractors[i].iconName);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the flow state and the transporter flags, which also recounts NumTransporterPurchased
	/// and leaves the transport list. Extractor counts, upgrades, reserve and conquest are kept.
	/// </summary>
	public void ResetPlanetResource()
	{
		production = 0;
		resourceExtracted = 0;
		IsTransporterBought = false;
		PlanetExplored = false;
		IsTransporterOn = false;
	}
}
