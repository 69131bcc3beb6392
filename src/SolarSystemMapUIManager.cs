/*
 * Shows one solar system at a time as a horizontal row of planet items, slides that row so the
 * selected planet sits in view, and fills a detail pad for that planet or, when the planet index
 * is -1, a summary pad for the whole system. Planet items report selection by setting
 * CurrentPlanetIndex, which moves the scroll target. Update polls the controller after a short
 * delay. Up and down step to the nearest unlocked system through the ChangeSolarSystem coroutine,
 * which swaps the list halfway through a screen wipe, and a face button toggles radar tracking.
 * OnEnable rebuilds the list for SolarSystemManager's current system; OnDisable puts back the wipe
 * and background colour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SolarSystemMapUIManager : MonoBehaviour {

	[SerializeField] public NBInput input;
	[SerializeField] private GameObject m_planetListPrefab;
    [SerializeField] private GameObject m_planetListRoot;
    [SerializeField] private GameObject m_sun;
    /// <summary>
    /// One sun object per solar system index; UpdatePlanetList activates only the entry whose index
    /// matches the shown system.
    /// </summary>
    [SerializeField] private GameObject[] m_sunForSolarSystems;

    [Header("Planet and space")]
    [SerializeField]
    private float m_planetSpace = 250f;
    [Header("Moving View")]
    [SerializeField] private GameObject m_movingRoot;
    [SerializeField]
    private float m_movingBackgroundRange = 170f;
    [SerializeField] private GameObject m_movingBackground;
    [SerializeField]
    private float m_movingSpeed = 1f;
    [SerializeField] private GameObject m_wipeScreen;

    [SerializeField] private SoundManager.SFXInfo[] m_selectPlanetSound;
    [SerializeField] private SoundManager.SFXInfo[] m_trackingPlanetSound;

    /// <summary>
    /// Items are reused across systems. The list only grows, and items past the shown system's
    /// planet count are deactivated rather than removed.
    /// </summary>
    private List<SolarSystemMap_PlanetItem> m_planetItemList = new List<SolarSystemMap_PlanetItem>();

    [Header("Name panel")]
    [SerializeField] private UILabel m_NameLabel;

    [SerializeField] private GameObject m_nameRoot;

    [Header("Planet Detail pad")]
    [SerializeField]
    private GameObject m_planetDetailsRoot;
    [SerializeField] private UILabel m_planetProductionLabel;
   
    [SerializeField] private UILabel m_planetToBeCollectLabel;
    [SerializeField] private UILabel m_planetExtractorsAmountLabel;
	[SerializeField] private UILabel m_planetUpgradesAmountLabel;
    [SerializeField] private GameObject m_bonusRoot;

    [SerializeField] private UILabel m_bonusLabel;
    [SerializeField] private UILabel m_happinessLabel;
    [SerializeField] private GameObject m_planetTrackRoot;
    [SerializeField] private GameObject m_tobeTrackedLabel;
    [SerializeField] private GameObject m_untrackLabel;

    [Header("Solar system Detail pad")]
	[SerializeField]
	private GameObject m_solarsystemDetailsRoot;
    [SerializeField] private UILabel m_solarSystemProductionLabel;
    
    [SerializeField] private UILabel m_universalProductionLabel;
    [SerializeField] private UILabel m_solarSystemExtractorsAmountLabel;
    [SerializeField] private UILabel m_systemBonusLabel;
    [SerializeField] private UILabel m_universalExtractorsAmountLabel;

    /// <summary>
    /// Cached by UpdatePlanetList and read by the summary branch of UpdateDetails; the production
    /// values are multiplied by the total boost when shown.
    /// </summary>
    private float m_solarsystemProduction;
    
    private float m_universalProduction;
    
    private float m_solarsystemExtractorAmount;

    private UIGrid m_planetListGrid;
    /// <summary>
    /// Where the moving root is eased toward; set only by the CurrentPlanetIndex setter.
    /// </summary>
    private Vector3 m_targetPosition = Vector3.zero;
    /// <summary>
    /// Reset to 0 in OnEnable; Update ignores all input until 0.2 seconds have passed.
    /// </summary>
    private float m_delayTimer = 0f;

    /// <summary>
    /// System being viewed, which can differ from SolarSystemManager.CurrentSolarSystemIndex while
    /// browsing.
    /// </summary>
    private int m_currentSolarsystemIndex = 0;
    /// <summary>
    /// -1 selects the system summary instead of a planet. The setter does nothing when the value is
    /// unchanged, so repeated selects of the same item do not restart anything.
    /// </summary>
    public int CurrentPlanetIndex
    {
        get { return m_currentPlanetIndex; }
        set { 
            if(m_currentPlanetIndex != value)
            {
                m_currentPlanetIndex = value;
                

                // Index 2 with 250 spacing gives x = -500, which brings the third item to the
                // root's origin; index -1 gives x = +250.
                m_targetPosition = new Vector3(-CurrentPlanetIndex * m_planetSpace, 0f, 0f);

                // Deactivating then reactivating the name root makes Unity send OnDisable and
                // OnEnable to its components on every planet change; the pads get the same
                // treatment only when already visible.
                m_nameRoot.SetActive(false);
                m_nameRoot.SetActive(true);
                if (m_planetDetailsRoot.activeSelf)
                {
                    m_planetDetailsRoot.SetActive(false);
                    m_planetDetailsRoot.SetActive(true);
                }
                if (m_solarsystemDetailsRoot.activeSelf)
                {
                    m_solarsystemDetailsRoot.SetActive(false);
                    m_solarsystemDetailsRoot.SetActive(true);
                }
            }
        }

    }
    /// <summary>
    /// Starts at 0, so the first planet is selected until another value is set.
    /// </summary>
    private int m_currentPlanetIndex;

    /// <summary>
    /// Captured in Awake; the wipe starts from here and is put back here after each wipe and in
    /// OnDisable.
    /// </summary>
    private Vector3 screenWipeOriginPos;
    /// <summary>
    /// True while ChangeSolarSystem runs; it blocks further system changes and the per-frame detail
    /// refresh.
    /// </summary>
    private bool m_isWipeWorking = false;

    /// <summary>
    /// Item whose tracked icon has to be cleared when tracking moves to another planet; -1 means
    /// none. OnEnable seeds it from RadarManager.
    /// </summary>
    private int m_prevTrackedPlanetIndex = -1;

    /// <summary>
    /// The grid cell width is copied from m_planetSpace so the grid layout matches the scroll and
    /// orbit math. Reset is hooked to the pause menu's reset callback here.
    /// </summary>
    void Awake()
    {
        m_planetListGrid = m_planetListRoot.GetComponent<UIGrid>();
        m_planetListGrid.cellWidth = m_planetSpace;

        screenWipeOriginPos = m_wipeScreen.transform.localPosition;

        GenericUIManager.pauseMenuMultiUI.resetCallback += Reset;
    }

    void Update()
    {
		m_delayTimer += Time.deltaTime;

		// Input, selection, scrolling and tracking are all skipped until the delay has elapsed.
		if(m_delayTimer<0.2f)
            return;

        // Any of these three buttons closes the menu through MainGameController when it exists.
        if (input.GetButtonDown(NBInputManager.EButton.FaceButtonRight) || input.GetButtonDown(NBInputManager.EButton.Start) || input.GetButtonDown(NBInputManager.EButton.Select) )
        { 
             
            if (MainGameController.Exists)
            {
                MainGameController.ShowPauseMenu(false);
            }
            
        }
		else if ( input.GetAxis(NBInputManager.EAxis.leftStickVertical) > 0f || input.GetAxis(NBInputManager.EAxis.dPadVertical) > 0f)
        {
            // Up goes to lower system indexes. The loop walks backward past locked systems; if it
            // runs below 0 it falls back to the current index and nothing changes. Example: at 3
            // with 2 locked and 1 unlocked, temp ends at 1. Holding the stick fires every frame,
            // but m_isWipeWorking lets only one step through per wipe.
            if (!m_isWipeWorking && m_currentSolarsystemIndex > 0)
            {
                
                int temp = m_currentSolarsystemIndex - 1;

                while (!SolarSystemManager.GetSolarSystemByIndex(temp).Unlocked)
                {
                    temp--;
                    if (temp < 0)
                    {
                        temp = m_currentSolarsystemIndex;
                        break;
                    }
                }

                if(temp != m_currentSolarsystemIndex)
                {
                    m_currentSolarsystemIndex = temp;
                    StartCoroutine(ChangeSolarSystem());
                }
                
            }
        }
		else if (input.GetAxis(NBInputManager.EAxis.leftStickVertical) < 0f || input.GetAxis(NBInputManager.EAxis.dPadVertical) < 0f) 
        {
            // Down goes to higher indexes. The bound uses Count - 1 so temp starts in range; the
            // loop falls back to the current index if it passes the last system.
            if (!m_isWipeWorking && m_currentSolarsystemIndex < SolarSystemManager.GetAllSolarSystems().Count - 1)
            {
                int temp = m_currentSolarsystemIndex + 1;

                while (!SolarSystemManager.GetSolarSystemByIndex(temp).Unlocked)
                {
                    temp++;
                    if (temp >= SolarSystemManager.GetAllSolarSystems().Count)
                    {
                        temp = m_currentSolarsystemIndex;
                        break;
                    }
                }

                if(temp != m_currentSolarsystemIndex)
                {
                    m_currentSolarsystemIndex = temp;
                    StartCoroutine(ChangeSolarSystem());
                }
                
            }
        }

		// While no cancel confirmation is shown, the selection is restored whenever nothing is
		// selected or the selected object is inactive.
		if(!GenericUIManager.CancelConfirmShown)
        {

		if(UICamera.selectedObject==null||!NGUITools.GetActive(UICamera.selectedObject))
		{
			UICamera.currentScheme = UICamera.ControlScheme.Controller;

			// -1 has no item in the list, so the first item is selected instead. Its OnSelect then
			// sets CurrentPlanetIndex to its own index.
			if(CurrentPlanetIndex!=-1)
			{
				UICamera.selectedObject = null;
                UICamera.selectedObject = m_planetItemList[CurrentPlanetIndex].gameObject;
			}
			else
                UICamera.selectedObject = m_planetItemList[0].gameObject;
            }
        }

        // With t = m_movingSpeed * deltaTime each frame covers a fixed share of the remaining gap,
        // so the row slows as it approaches the target.
        m_movingRoot.transform.localPosition = Vector3.Lerp(m_movingRoot.transform.localPosition, m_targetPosition, m_movingSpeed * Time.deltaTime);
        // The background offset is the root offset scaled by range over row width and flipped in
        // sign, pushed back by 1 on z.
        Vector3 backgroundTargetPosition = (-m_movingRoot.transform.localPosition * (m_movingBackgroundRange / (m_planetItemList.Count*m_planetSpace))) + new Vector3(0f, 0f, 1f);
        m_movingBackground.transform.localPosition = backgroundTargetPosition;

        // During a wipe, details are refreshed only once, by ChangeSolarSystem at the wipe's
        // midpoint.
        if (!m_isWipeWorking)
        {
            UpdateDetails();
        }

        // Chooses which of the track and untrack hints to show by comparing the radar's tracked
        // index with the selected planet.
        if (RadarManager.TrackedPlanetIndex == m_currentPlanetIndex)
        {
            m_tobeTrackedLabel.SetActive(false);
            m_untrackLabel.SetActive(true);
        }
        else
        {
            m_tobeTrackedLabel.SetActive(true);
            m_untrackLabel.SetActive(false);
        }

        // Tracking is only allowed with the IndicatorToPlanet radar upgrade, on a planet rather than the
        // summary, and only in the system the ship is in. The radar indexes planets of the current
        // system only.
        if (RadarManager.RadarUpgrades[(int)RadarManager.RadarUpgradeType.IndicatorToPlanet] > 0f && m_currentPlanetIndex != -1 && m_currentSolarsystemIndex == SolarSystemManager.CurrentSolarSystemIndex && input.GetButtonDown(NBInputManager.EButton.FaceButtonDown))
        {
            // Pressing on the tracked planet clears tracking. Otherwise the previous item's icon
            // is cleared first, then this one is marked, so only one item shows the icon.
            if (RadarManager.TrackedPlanetIndex == m_currentPlanetIndex)
            {
                m_planetItemList[m_currentPlanetIndex].Tracked(false);
                m_prevTrackedPlanetIndex = -1;

                RadarManager.TrackedPlanetIndex = -1;
                m_tobeTrackedLabel.SetActive(true);
                m_untrackLabel.SetActive(false);
            }
            else
            {
                if (m_prevTrackedPlanetIndex != -1)
                {
                    m_planetItemList[m_prevTrackedPlanetIndex].Tracked(false);
                }
                m_planetItemList[m_currentPlanetIndex].Tracked(true);
                RadarManager.TrackedPlanetIndex = m_currentPlanetIndex;
                m_tobeTrackedLabel.SetActive(false);
                m_untrackLabel.SetActive(true);

                m_prevTrackedPlanetIndex = m_currentPlanetIndex;
            }
        }
        
    }
	

	/// <summary>
	/// Planet branch when the index is 0 or more, summary branch when it is -1. Pads are switched
	/// only when they are not already in the wanted state.
	/// </summary>
	void UpdateDetails()
	{
		if(CurrentPlanetIndex>=0)
		{         
			// Unexplored planets show the unknown name and hide both pads.
			if (SolarSystemManager.GetSolarSystemByIndex(m_currentSolarsystemIndex).GetAllPlanetResources()[CurrentPlanetIndex].PlanetExplored)
			{
				if (!m_planetDetailsRoot.activeSelf || m_solarsystemDetailsRoot.activeSelf)
				{ 
					  m_planetDetailsRoot.SetActive(true);
					  m_solarsystemDetailsRoot.SetActive(false);
				}

                m_NameLabel.text = SolarSystemManager.GetSolarSystemByIndex(m_currentSolarsystemIndex).GetAllPlanetResources()[CurrentPlanetIndex].name;
                // Shown production is the planet's production times (executive boost + businessman
                // boost + 2^microtransactionPower). With boosts 0.5 and 0.2 and power 1 the factor
                // is 2.7.
                m_planetProductionLabel.text = CurrencyManager.Currency2String(SolarSystemManager.GetSolarSystemByIndex(m_currentSolarsystemIndex).GetAllPlanetResources()[CurrentPlanetIndex].GetProduction() * (ExecutiveManager.TotalProductionBoost + BusinessmanManager.ProductionBoost + Mathf.Pow(2f, CurrencyManager.microtransactionPower)), true, true);
                m_planetToBeCollectLabel.text = CurrencyManager.Currency2String(SolarSystemManager.GetSolarSystemByIndex(m_currentSolarsystemIndex).GetAllPlanetResources()[CurrentPlanetIndex].GetExtractedResource(), true, true);
                m_planetExtractorsAmountLabel.text = SolarSystemManager.GetSolarSystemByIndex(m_currentSolarsystemIndex).GetAllPlanetResources()[CurrentPlanetIndex].GetTotalExtractorCount().ToString();
				m_planetUpgradesAmountLabel.text = SolarSystemManager.GetSolarSystemByIndex(m_currentSolarsystemIndex).GetAllPlanetResources()[CurrentPlanetIndex].GetTotalUpgradeCount().ToString();
                // The bonus row appears only when the total boost is above 1.
                if (CurrencyManager.GetProductionBoostInTotal() > 1f)
                {
                    if (!m_bonusRoot.activeSelf) { m_bonusRoot.SetActive(true); }
                    // A total boost of 1.35 is shown as "35%".
                    m_bonusLabel.text = Mathf.RoundToInt(CurrencyManager.GetProductionBoostInTotal() * 100f - 100f) + "%";
                    // With no executives happiness reads "N/A"; an average of 0.8 is shown as
                    // "80%".
                    if (ExecutiveManager.NumOfExecutives == 0)
                        m_happinessLabel.text = "N/A";
                    else
                        m_happinessLabel.text = Mathf.RoundToInt(ExecutiveManager.GetExecutivesAverageHappiness() * 100f) + "%";
                }
                else
                {
                    if (m_bonusRoot.activeSelf) { m_bonusRoot.SetActive(false); }
                }
            }
			else
			{
                m_NameLabel.text = Localization.Get("_UI_UNKNOWN");
				m_planetDetailsRoot.SetActive(false);
				m_solarsystemDetailsRoot.SetActive(false);
			}
		}
		else
		{			
			// Name and extractor counts are written only when switching into the summary state,
			// since this branch rebuilds them; production and bonus lines are rewritten on every
			// call.
			if (m_planetDetailsRoot.activeSelf || !m_solarsystemDetailsRoot.activeSelf)
			{
				m_planetDetailsRoot.SetActive(false);
				m_solarsystemDetailsRoot.SetActive(true);
                m_NameLabel.text = SolarSystemManager.GetSolarSystemByIndex(m_currentSolarsystemIndex).name;
				m_solarSystemExtractorsAmountLabel.text = m_solarsystemExtractorAmount.ToString();
                m_universalExtractorsAmountLabel.text = StatisticManager.GetStat(StatisticManager.StatType.STAT_TotalNumberOfExtractorBuilt).ToString();
            }
            m_solarSystemProductionLabel.text = CurrencyManager.Currency2String(m_solarsystemProduction * CurrencyManager.GetProductionBoostInTotal(), true, true);
            m_universalProductionLabel.text = CurrencyManager.Currency2String(m_universalProduction * CurrencyManager.GetProductionBoostInTotal(), true, true);
            m_systemBonusLabel.text = Mathf.RoundToInt(CurrencyManager.GetProductionBoostInTotal() * 100f - 100f) + "%";
        }
	}

	/// <summary>
	/// Realtime timestamps drive a 0.5 second wipe from the origin to the origin mirrored in y. The
	/// first loop runs to 0.25 s, when the lerp is at 0.5 and the wipe sits at y = 0. The system is
	/// then swapped, and the second loop finishes the move.
	/// </summary>
	private IEnumerator ChangeSolarSystem()
	{
        m_isWipeWorking = true;

        float startTime = Time.realtimeSinceStartup;
        
        Vector3 targetPos = new Vector3(screenWipeOriginPos.x, -screenWipeOriginPos.y, screenWipeOriginPos.z);

        while (Time.realtimeSinceStartup - startTime < 0.5f / 2f)
        {
            m_wipeScreen.transform.localPosition = Vector3.Lerp(screenWipeOriginPos, targetPos, (Time.realtimeSinceStartup - startTime) / 0.5f);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        // Content is swapped at the midpoint: background colour, planet list, then details, in
        // that order, because UpdateDetails reads the list state UpdatePlanetList leaves behind.
        UICamera.currentCamera.backgroundColor = SolarSystemManager.GetSolarSystemByIndex(m_currentSolarsystemIndex).GetSolarSystemColor();
        UpdatePlanetList(m_currentSolarsystemIndex);
        UpdateDetails();

        while (Time.realtimeSinceStartup - startTime < 0.5f)
        {
            m_wipeScreen.transform.localPosition = Vector3.Lerp(screenWipeOriginPos, targetPos, (Time.realtimeSinceStartup - startTime) / 0.5f);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        // Snaps back to the origin, because the loop ends at a lerp value just short of 1.
        m_wipeScreen.transform.localPosition = screenWipeOriginPos;

        // Waits one more frame before allowing input and per-frame detail refresh again.
        yield return null;

        m_isWipeWorking = false;
    }

    
	/// <summary>
	/// Caches the system and universal totals, clamps and reselects the current planet, shows the
	/// matching sun, fills or creates one item per planet, and hides extra items.
	/// </summary>
	void UpdatePlanetList (int solarsystemIndex)
	{
        m_solarsystemProduction = SolarSystemManager.GetSolarSystemByIndex(solarsystemIndex).GetSolarSystemProduction();
        m_universalProduction = SolarSystemManager.GetUniversalProduction();

        m_solarsystemExtractorAmount = SolarSystemManager.GetSolarSystemByIndex(solarsystemIndex).GetSolarSystemExtractorAmount();
        


        // Skipped on the first build, when no items exist yet.
        if (m_planetItemList.Count>0)
		{
            // Clamps the index to the new system's planet count: 6 in a 4-planet system becomes 3.
            // -1 stays -1, and a system with no planets gives -1.
            CurrentPlanetIndex = Mathf.Min(SolarSystemManager.GetSolarSystemByIndex(solarsystemIndex).GetAllPlanetResources().Count-1, CurrentPlanetIndex);

            if (CurrentPlanetIndex>=0)
			{
				UICamera.selectedObject = null;
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = m_planetItemList[CurrentPlanetIndex].gameObject;
			}
			else
				m_solarsystemDetailsRoot.SetActive(false);
		}

        for (int i=0;i< m_sunForSolarSystems.Length;i++)
        {
            if (i == solarsystemIndex)
                m_sunForSolarSystems[i].SetActive(true);
            else
                m_sunForSolarSystems[i].SetActive(false);
        }

        List<PlanetResource> planetList = SolarSystemManager.GetSolarSystemByIndex(solarsystemIndex).GetAllPlanetResources();

        for (int i = 0; i < planetList.Count; i++)
        {
            if (i < m_planetItemList.Count)
            {
                // Reused items are refilled in place; every caller passes
                // m_currentSolarsystemIndex, so it matches solarsystemIndex.
                m_planetItemList[i].UpdatePlanetInfo(m_currentSolarsystemIndex, i);
                m_planetItemList[i].gameObject.SetActive(true);
            }
            else
            {
                GameObject newPlanetItem = NGUITools.AddChild(m_planetListRoot, m_planetListPrefab);
                newPlanetItem.SetActive(true);
                SolarSystemMap_PlanetItem si = newPlanetItem.GetComponent<SolarSystemMap_PlanetItem>();
                si.UpdatePlanetInfo(m_currentSolarsystemIndex, i);

                // The planet's position comes from its index, not from the grid, because the grid
                // repositions only later. The orbit radius is the x gap to the sun. Orbits are
                // drawn only when an item is created.
                Vector3 planetPos = m_planetListRoot.transform.localPosition + (new Vector3(i * m_planetSpace, 0f, 0f));
                si.DrawOrbits(m_sun.transform.localPosition - planetPos, (m_sun.transform.localPosition - planetPos).x);

                // Asks the grid to lay out its children again after the new child is added.
                m_planetListGrid.repositionNow = true;
                m_planetItemList.Add(si);
            }

        }
        if (m_planetItemList.Count > planetList.Count)
        {
            for (int i = planetList.Count; i < m_planetItemList.Count; i++)
            {
                m_planetItemList[i].gameObject.SetActive(false);
            }
        }

        // The track panel is shown only with the IndicatorToPlanet upgrade and only while viewing
        // the current system.
        m_planetTrackRoot.SetActive(RadarManager.RadarUpgrades[(int)RadarManager.RadarUpgradeType.IndicatorToPlanet] > 0f && m_currentSolarsystemIndex == SolarSystemManager.CurrentSolarSystemIndex);
    }

	/// <summary>
	/// Opens on the current system. The summary pad is hidden so its labels get refilled, and the
	/// selection is cleared so Update's fallback selects the current planet item. Tracking state is
	/// taken from RadarManager, and the input delay restarts.
	/// </summary>
	void OnEnable()
	{
        if (Advisor.InstanceExists)
        {
            Advisor.Instance.Hide(true);
        }

        m_currentSolarsystemIndex = SolarSystemManager.CurrentSolarSystemIndex;
        m_solarsystemDetailsRoot.SetActive(false);
        UpdatePlanetList(m_currentSolarsystemIndex);
        UpdateDetails();

        UICamera.selectedObject = null;

		m_delayTimer = 0f;

        m_prevTrackedPlanetIndex = RadarManager.TrackedPlanetIndex;

        if (MainGameController.State != MainGameController.EState.Loading)
        {
            MusicManager.TriggerMusic(MusicManager.EventType.UI_Generic);
        }
    }

    /// <summary>
    /// Puts the camera colour back to the current system's colour if another system was being
    /// browsed.
    /// </summary>
    void OnDisable()
    {
        MusicManager.UnTriggerMusic(MusicManager.EventType.UI_Generic);

        if(m_currentSolarsystemIndex != SolarSystemManager.CurrentSolarSystemIndex && UICamera.currentCamera != null)
            UICamera.currentCamera.backgroundColor = SolarSystemManager.CurrentSolarSystem.GetSolarSystemColor();

        // A coroutine stops when its GameObject is deactivated, so a wipe cut short here would
        // leave the screen moved and the flag set without this reset.
        m_wipeScreen.transform.localPosition = screenWipeOriginPos;
        m_isWipeWorking = false;
    }

    /// <summary>
    /// Called through the pause menu's reset callback. It clears the tracked icon on the selected
    /// item and clears radar tracking, then selects planet 0.
    /// </summary>
    public void Reset()
    {
        if(m_currentPlanetIndex != -1)
        {
            m_planetItemList[m_currentPlanetIndex].Tracked(false);
            m_prevTrackedPlanetIndex = -1;

            RadarManager.TrackedPlanetIndex = -1;
            m_tobeTrackedLabel.SetActive(true);
            m_untrackLabel.SetActive(false);
        }

        CurrentPlanetIndex = 0;
    }







}
