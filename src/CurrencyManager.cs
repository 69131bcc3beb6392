/*
 * Keeps the game's one currency balance in static state on a single scene instance and turns
 * planet extraction into income each frame. Planets register their production rate and transporter
 * state through UpdatePlanetProduction and UpdatePlanetTransport. Update adds each rate to that
 * planet's extracted stock, drains the stock of transporting planets into GiveCurrency, and then
 * applies removals queued by RemovePlanetProduction. Balance changes also feed StatisticManager,
 * and Currency2String formats amounts with localized magnitude names. The formatting and
 * balance-changing methods read m_instance, so Awake must run before they are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CurrencyManager : MonoBehaviour {

	/// <summary>
	/// Magnitude tiers scanned from entry 1 upward. The first entry whose 10^numOfZeros exceeds the
	/// value is chosen, and the value is shown in units of the entry before it, so thresholds need
	/// to ascend.
	/// </summary>
	[SerializeField]
	private NumberNames[] m_numberList;

	[System.Serializable]
	public struct NumberNames
	{
		public string name;
		public int numOfZeros;
		[System.NonSerialized]
		public string cachedLocStrings;
	}

	private static CurrencyManager m_instance;
	
	public static NumberNames[] numberList
	{
		get {return m_instance.m_numberList;}
	}

	private static double currency = 0.0;

	/// <summary>
	/// Each level doubles its share of GetProductionBoostInTotal: level 0 adds 1 and level 3 adds
	/// 8.
	/// </summary>
	public static int microtransactionPower = 0;
	public static int currencyDebugBoost = 1;

	[SerializeField]
	private double UnitsPerSeconds = 1.0;
	private float timer;
	
	private static string m_currentLanguage;
	private static string tooLarge;
	
	private static void CacheLocStrings()
	{
		m_currentLanguage = Localization.language;
		for (int i=0; i<m_instance.m_numberList.Length; i++)
		{
			m_instance.m_numberList[i].cachedLocStrings = Localization.Get(m_instance.m_numberList[i].name);
		}
		tooLarge = Localization.Get("_NUM_TOOLARGE");
	}

	/// <summary>
	/// Builds the text in the shared static m_builder. Values below entry 1's threshold are printed
	/// whole, or to one decimal below 100. Larger values are divided by the previous tier's power
	/// of ten and get its localized name. Negative values always fall in the first tier.
	/// </summary>
	public static string Currency2String(double value, bool showMoolahSymbol=true, bool showDecimalBelow100=true)
	{
		//not the best way to see if there is a language change, but since this method will be called so often...
		if (m_currentLanguage != Localization.language)
			CacheLocStrings();

		m_builder.Length = 0;
		if (showMoolahSymbol)
			m_builder.Append("#");

		////note that the values index starts from 1 but not 0
		for (int i=1; i<m_instance.m_numberList.Length; i++)
		{
			if (value < Math.Pow(10.0, m_instance.m_numberList[i].numOfZeros))
			{
				if (i==1)
				{
					if (value >= 0.0 && value < 100.0)
					{
						// Example: 42.37 becomes Round(423.7)*0.1 = 42.4 and prints "42.4". With
						// showDecimalBelow100 false it prints "42".
						if (showDecimalBelow100)
							m_builder.Append((Math.Round(value*10.0f)*0.1f).ToString("F1"));
						else
							m_builder.Append(((int)value).ToString());
					}
					else if (value < Math.Pow(10.0, m_instance.m_numberList[i].numOfZeros))
					{
						m_builder.Append(Math.Round(value).ToString());
					}
				}
				else
				{
					// Example with tiers of 0, 6 and 9 zeros: 25,000,000 fails 10^6 and passes
					// 10^9 at i=2, so it prints 25000000/10^6 as "25.000" followed by entry 1's
					// name.
					m_builder.Append((value/Math.Pow(10.0f, m_instance.m_numberList[i-1].numOfZeros)).ToString("F3"));
					m_builder.Append (" ");
					m_builder.Append(m_instance.m_numberList[i-1].cachedLocStrings);
				}
				break;
			}
		}

		//THIS SHOULD NEVER HAPPEN...
		if (m_builder.Length == (showMoolahSymbol ? 1 : 0))
		{
			m_builder.Append (tooLarge);
		}

		return m_builder.ToString();
	}
	
	/// <summary>
	/// Scales targetValue into the unit Currency2String would pick for BasedOnValue, so both can
	/// share one suffix. With tiers of 0, 6 and 9 zeros, BasedOnValue 2.5e7 selects 10^6, so
	/// targetValue 5e6 returns 5. Returns 0 when BasedOnValue is past the last tier.
	/// </summary>
	public static double GetRelativeCurrencyValue(double targetValue, double BasedOnValue)
	{
		for (int i=1; i<m_instance.m_numberList.Length; i++)
		{
			if (BasedOnValue < Math.Pow(10.0, m_instance.m_numberList[i].numOfZeros))
			{
				int zerosStep = m_instance.m_numberList[i-1].numOfZeros;
				return targetValue/ (double)Math.Pow(10.0, zerosStep);
			}
		}
			
		return 0d;
	}
	
	/// <summary>
	/// The boosts are added, not multiplied: executive 0.5, businessman 0.25 and
	/// microtransactionPower 2 give 0.5 + 0.25 + 4 = 4.75.
	/// </summary>
	public static float GetProductionBoostInTotal()
	{
		float tmp = ExecutiveManager.TotalProductionBoost;
		tmp += BusinessmanManager.ProductionBoost;
		
		tmp += Mathf.Pow(2f, microtransactionPower);
		
		return tmp;
	}
	
	/// <summary>
	/// The first instance becomes m_instance and later copies destroy their own GameObject.
	/// CacheLocStrings runs in both cases and fills the singleton's tier names.
	/// </summary>
	void Awake() 
	{
		if (m_instance == null)
		{
			m_instance = this;
			if (MainGameController.Exists)
				MainGameController.MakeChildOf(gameObject);
	    }
		else if (m_instance != this) 
		{
			//if this is a duplicate instance...
			Destroy(gameObject);
			Debug.LogError("Duplicate "+ name +" has been deleted!");
		}
		
		CacheLocStrings();
	}

	void Update()
	{
		
		// No income, extraction or transport runs while the game is loading or in the front end.
		if (MainGameController.State ==  MainGameController.EState.Loading || MainGameController.State == MainGameController.EState.FrontEnd)
			return;
		
		//track money over time
		timer += Time.deltaTime;
		// Subtracting 1 keeps the overshoot for the next second. At most one payout happens per
		// frame, however long the frame was.
		if (timer > 1.0f)
		{
			timer -= 1.0f;
			GiveCurrency(UnitsPerSeconds*currencyDebugBoost, false);
		}
		
		foreach (KeyValuePair<PlanetResource, float> p in PlanetProductionList)
		{
			// Adds rate times elapsed time times the total boost to each registered planet's
			// stock. The planet caps the stock at its remaining reserve.
			p.Key.UpdateExtractedResource((p.Value * (Time.deltaTime * currencyDebugBoost)) * GetProductionBoostInTotal());
		}
		
		for (int i=0; i<PlanetTransportionList.Count; i++)
		{
			GiveCurrency(PlanetTransportionList[i].DecreaseLeftResource(PlanetTransportionList[i].GetExtractedResource()), false);
		}
		
		// Removals are queued and applied only here, after the production loop, because changing a
		// Dictionary while a foreach enumerates it throws.
		foreach (PlanetResource p in toDelete)
		{
			if(PlanetProductionList.ContainsKey(p))
				PlanetProductionList.Remove(p);
		}
		
		toDelete.Clear();
		GenericUIManager.UpdateCurrency(Currency);
		
		StatisticManager.SetStat(StatisticManager.StatType.STAT_CurrentProduction, StatisticManager.GetStat(StatisticManager.StatType.STAT_UniverseProduction)* GetProductionBoostInTotal());
	}
	
	public static double Currency
	{
		get
		{
			return currency;
		}
		
		set
		{
			currency = value;
		}
	}
	
	
	
    private static List<PlanetResource> PlanetTransportionList = new List<PlanetResource>();

	/// <summary>
	/// Turning off removes the first matching entry. Turning on adds the planet only if it is
	/// absent, so each planet appears at most once.
	/// </summary>
	public static void UpdatePlanetTransport(PlanetResource pr, bool IsOn)
	{
        if (!IsOn)
        {
            for (int i = 0; i < PlanetTransportionList.Count; i++)
                if (PlanetTransportionList[i] == pr)
                {
                    PlanetTransportionList.RemoveAt(i);
                    return;
                }
        }
        if (IsOn && !PlanetTransportionList.Contains(pr))
        {
            PlanetTransportionList.Add(pr);
        }
	}
	
	
	private static Dictionary<PlanetResource, float> PlanetProductionList = new Dictionary<PlanetResource, float>();

	
	/// The manager will now get the current production of all the planet extractors
	public static void UpdatePlanetProduction(PlanetResource pr, float production)
	{
		
			if(PlanetProductionList.ContainsKey(pr))
				PlanetProductionList[pr] = production;
			else
				PlanetProductionList.Add(pr,production);
		
		float total = 0f;
		foreach(KeyValuePair<PlanetResource, float> resource in PlanetProductionList)
		{
			total += resource.Value;
		}
		// UniverseProduction only rises here: a lower total leaves the recorded value as it is.
		if (total >= StatisticManager.GetStat(StatisticManager.StatType.STAT_UniverseProduction))
			StatisticManager.SetStat(StatisticManager.StatType.STAT_UniverseProduction, total);
	}
	
	
	private static Stack<PlanetResource> toDelete = new Stack<PlanetResource>();
	/// <summary>
	/// Only planets still in the production dictionary are queued, and they stay counted until the
	/// next Update applies the queue.
	/// </summary>
	public static void RemovePlanetProduction(PlanetResource pr)
	{		
		if(PlanetProductionList.ContainsKey(pr))
			toDelete.Push(pr);
	}
	
	private static StringBuilder m_builder = new StringBuilder(128);


    public static void GiveCurrency(double amount, bool doBubble)
    {
        if (amount <= 0)
            return;

        currency += amount;
        m_instance.StopCoroutine("ShowBonusCoroutine");
        if (doBubble)
            GenericUIManager.ShowCurrencyBubble(amount);

        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_CollectedMoolahEver, amount);

        if (currency >= StatisticManager.GetStat(StatisticManager.StatType.STAT_MostMoolahEver))
            StatisticManager.SetStat(StatisticManager.StatType.STAT_MostMoolahEver, currency);
        StatisticManager.SetStat(StatisticManager.StatType.STAT_CurrentMoolah, currency);

        // Uses the device's local weekday. Income on a Sunday accumulates into
        // STAT_Sunday_Trading, and any income on another day resets it to 0.
        if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Sunday_Trading, amount);
        else
            StatisticManager.SetStat(StatisticManager.StatType.STAT_Sunday_Trading, 0d);
    }
	
    /// <summary>
    /// Subtracts unconditionally, so the balance can fall below zero. isSpend decides whether the
    /// amount counts as spent or as lost.
    /// </summary>
    public static void ReduceCurrency(double amount, bool doBubble = true, bool isSpend = true)
    {
        currency -= amount;
        m_instance.StopCoroutine("ShowNegtiveCoroutine");
        if (doBubble)
            GenericUIManager.ShowCurrencyBubble(-amount);

        if (isSpend)
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_MoolahSpentEver, amount);
        else
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_MoolahLostEver, amount);

        StatisticManager.SetStat(StatisticManager.StatType.STAT_CurrentMoolah, currency);
    }

    //Returns the current production by extractors of all planets
	public  static float GetTotalProduction()
	{
		float production = 0f;
		foreach(KeyValuePair<PlanetResource, float> resource in PlanetProductionList)
		{
			production += resource.Value;
		}
		return production;
	}

}
