/*
 * Runs the galaxy map screen: a list of solar system buttons, an info pad and a camera tween
 * toward the selected system. The pad shows whether the selected system can be teleported to,
 * unlocked by building a wormhole, or is still locked. Selection arrives from
 * GalaxySolarItem.OnSelect through SelectedSolarSystem, and the confirm button then teleports or
 * unlocks based on that index. Teleport starts a coroutine that loads the target system's enemies
 * and particles behind a loading screen, then closes this screen and moves there. Show(true)
 * refreshes the list and restarts the input delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GalaxyUIManager : MonoBehaviour
{
    [SerializeField]
    public NBInput input;

    [Header("Solar system list")]
	[SerializeField]GameObject m_solarListPrefab;
	[SerializeField]GameObject m_solarListRoot;
	
	[Header("Info pad")]
	[SerializeField]string[] m_defeatBossLocArray;
	[SerializeField]GameObject m_buildWormholePad;
	[SerializeField]GameObject m_teleportPad;
	[SerializeField]GameObject m_solarSytemLockedPad;

	[SerializeField]UILabel m_buildWormholeDescription;
	[SerializeField]UILabel m_defeatBossDescription;
	
	[Header("Galaxy preview")]
	[SerializeField]TweenTransform m_cameraTween;
	[SerializeField]Transform[] m_cameraPositions;

    [Header("Loading Solar System")]
    [SerializeField]
    GameObject m_loadingRoot;

    UIGrid m_solarListGrid;
    List<GalaxySolarItem> m_solarItemList = new List<GalaxySolarItem>();
    /// <summary>
    /// -1 means nothing is selected yet, and confirm input is ignored until a button reports a
    /// selection.
    /// </summary>
    int m_currentSelectedSolarSystemIndex = -1;
    float m_delayTimer = 0;

	// Use this for initialization
	void Awake()
	{
        m_solarListGrid = m_solarListRoot.GetComponent<UIGrid>();
        GalaxySolarItem[] allSolarSystemButton = m_solarListGrid.GetComponentsInChildren<GalaxySolarItem>();
        for (int i = 0; i < allSolarSystemButton.Length; i++)
        {
            m_solarItemList.Add(allSolarSystemButton[i]);
        }
        UpdateSolarList();
        m_loadingRoot.SetActive(false);
	}
	
	// Update is called once per frame
	void Update()
	{
        if (m_loadingRoot.activeSelf)
        {
            return; 
        }

        m_delayTimer += Time.deltaTime;
        // Input is ignored for 0.2 seconds after Show(true) resets the timer, and entirely while
        // the loading screen is up.
        if (m_delayTimer < 0.2f)
        {
            return;
        }

		if(input.GetButtonDown(NBInputManager.EButton.FaceButtonRight))
		{
            MainGameController.ShowGalaxyUI(false, true);
		}
		else if(input.GetButtonDown(NBInputManager.EButton.FaceButtonDown) && m_currentSelectedSolarSystemIndex != -1)
		{
			if(SolarSystemManager.GetAllSolarSystems()[m_currentSelectedSolarSystemIndex].Unlocked)
			{
				Teleport();
			}
			else if(SolarSystemManager.IsBossDefeatedInCurrentSolarsystem(m_currentSelectedSolarSystemIndex - 1))
			{
				UnlockSolarSystem();
			}
			else
			{
				MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.Locked, 0, Vector3.zero);
			}
		}
        bool isSelected = false;
        foreach (GalaxySolarItem solarItem in m_solarItemList)
        {
            if (UICamera.selectedObject == solarItem.gameObject)
            {
                isSelected = true;
            }
        }
        // If no solar button is selected and no prompt is open, the first list item is selected,
        // which keeps controller focus on the list. This requires the list to be non-empty.
        if (!isSelected && !GenericUIManager.CancelConfirmShown)
		{
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.selectedObject = m_solarItemList[0].gameObject;
        }
	}
	void UpdateSolarList()
	{
        // Existing buttons are reused for the first systems, and new ones are cloned from the
        // prefab for the rest. Buttons beyond the system count are left as they are.
        for (int i = 0; i < SolarSystemManager.GetAllSolarSystems().Count; i++)
		{
            if (i < m_solarItemList.Count)
            {
                m_solarItemList[i].UpdateSolarSystemInfo(i);
            }
            else
            {
                GameObject newButton = NGUITools.AddChild(m_solarListRoot, m_solarListPrefab);
                newButton.SetActive(true);
                GalaxySolarItem solarItem = newButton.GetComponent<GalaxySolarItem>();
                solarItem.UpdateSolarSystemInfo(i);
                m_solarListGrid.repositionNow = true;
                m_solarItemList.Add(solarItem);
            }
		}
	}
	
	
	void UpdateBuildWormholeDetails(int index)
	{
		// System 0 and unlocked systems always offer teleport. Otherwise, if the previous system's
		// boss is beaten, the build pad shows the cost of the previous system's wormhole, priced
		// for the current system index.
		if(index == 0 || SolarSystemManager.GetAllSolarSystems()[index].Unlocked)
		{
			m_solarSytemLockedPad.SetActive(false);
			m_buildWormholePad.SetActive(false);
			m_teleportPad.SetActive(true);
		}
		else if(SolarSystemManager.IsBossDefeatedInCurrentSolarsystem(index - 1))
		{
			m_solarSytemLockedPad.SetActive(false);
			m_buildWormholePad.SetActive(true);
			m_teleportPad.SetActive(false);
            m_buildWormholeDescription.text = CurrencyManager.Currency2String(SolarSystemManager.GetAllSolarSystems()[index - 1].GetWormhole().GetCost(SolarSystemManager.CurrentSolarSystemIndex), true, true);
		}
		else 
		{
			m_solarSytemLockedPad.SetActive(true);
			m_buildWormholePad.SetActive(false);
			m_teleportPad.SetActive(false);
		}
		// m_defeatBossLocArray needs a key for every selectable index, as it is read whenever that
		// system's boss is not yet beaten.
		m_defeatBossDescription.text = Localization.Get(SolarSystemManager.IsBossDefeatedInCurrentSolarsystem(index) ? "_WORMHOLEUI_BOSS_BEATEN" : m_defeatBossLocArray[index]);
		
	}
	public void SelectedSolarSystem(int index)
	{
        
		// The tween restarts only when the index changes, running from the tweened object's own
		// transform to m_cameraPositions[index]. That array needs one entry per system.
		if(index != m_currentSelectedSolarSystemIndex)
		{
			m_cameraTween.from = m_cameraTween.transform;
			m_cameraTween.to = m_cameraPositions[index];
			m_cameraTween.enabled = true;
			m_cameraTween.ResetToBeginning();
			m_cameraTween.Play();
		}
        
		m_currentSelectedSolarSystemIndex = index;
		// Update thus button
		UpdateBuildWormholeDetails(index);
	}
	public void UnlockSolarSystem()
	{
		// Unlocking builds the wormhole on the previous system, so index 0 is never handled here.
		// The pad and list are refreshed afterwards to show the new state.
		if(m_currentSelectedSolarSystemIndex > 0 &&
           SolarSystemManager.GetSolarSystemByIndex(m_currentSelectedSolarSystemIndex).Unlocked == false)
		{
			SolarSystemManager.GetAllSolarSystems()[m_currentSelectedSolarSystemIndex - 1].
				GetWormhole().BuildWormHole(m_currentSelectedSolarSystemIndex - 1);
			UpdateBuildWormholeDetails(m_currentSelectedSolarSystemIndex);
			UpdateSolarList();
		}
	}

	public void Teleport()
	{
        if (m_loadingRoot.activeSelf)
        {
            return;
        }
		if(m_currentSelectedSolarSystemIndex >= 0 && SolarSystemManager.GetSolarSystemByIndex(m_currentSelectedSolarSystemIndex).Unlocked)
		{
            // StartCoroutine runs the coroutine up to its first yield before returning, and every
            // path yields before hiding the loading root. Activating the root after this call
            // therefore still happens before the coroutine turns it off.
            StartCoroutine(TeleportCoroutine());

            m_loadingRoot.SetActive(true);
		}
	}
    IEnumerator TeleportCoroutine()
    {
        // Loading is skipped when the target is already the current system, but one frame is still
        // yielded before the screen closes.
        if (SolarSystemManager.CurrentSolarSystemIndex != m_currentSelectedSolarSystemIndex)
        {
            // UI input and pausing are blocked while the target's assets load. Each load passes
            // CurrentSolarSystemIndex as the system being left, read before
            // MoveToSolarSystemWithCutScene runs at the end.
            GenericUIManager.EnableUIInput = false;
            MainGameController.allowPause = false;

            //**** Load Enemies ****//
            ScoutSpawnerController.SwapSolarSystem(SolarSystemManager.CurrentSolarSystemIndex, m_currentSelectedSolarSystemIndex);
            yield return StartCoroutine(ObjectPoolManager.LoadSolarSystemEnemy(SolarSystemManager.CurrentSolarSystemIndex, m_currentSelectedSolarSystemIndex));

            //***** Clear Spawners if change to a new system *******//
            SolarSystemManager.ClearSystemSpawners(SolarSystemManager.CurrentSolarSystemIndex);
            
            //**** Particles ****//
            yield return StartCoroutine(ParticleManager.LoadSolarSystemParticle(SolarSystemManager.CurrentSolarSystemIndex, m_currentSelectedSolarSystemIndex));

            UbhObjectPool.Instance.DestroyAllBulletsInSolarSystem(SolarSystemManager.CurrentSolarSystemIndex, m_currentSelectedSolarSystemIndex);

            MainGameController.allowPause = true;
            GenericUIManager.EnableUIInput = true;
        }
        else
        {
            yield return null;
        }
        m_loadingRoot.SetActive(false);

        //**** Show UI ****//
        MainGameController.ShowGalaxyUI(false, false);

        //**** Move ****//
        SolarSystemManager.MoveToSolarSystemWithCutScene(m_currentSelectedSolarSystemIndex);
    }
	public void Show(bool isShown)
	{
		gameObject.SetActive(isShown);
		if(isShown)
		{
			if (MainGameController.State != MainGameController.EState.Loading)
			{
				MusicManager.TriggerMusic(MusicManager.EventType.UI_Generic);
			}
            UpdateSolarList();
			// Clearing the selection lets Update select the first button again.
			UICamera.selectedObject = null;
            m_delayTimer = 0;
		}
		else
		{
			MusicManager.UnTriggerMusic(MusicManager.EventType.UI_Generic);
		}
	}
}
