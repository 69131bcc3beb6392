/*
 * Screen for comparing this game's save stats with cloud save stats, shown in either save or load
 * mode. Show turns on the save or load root and starts showCoroutine, which fills the
 * current-stats grid, shows the syncing overlay for one frame, then clears the cloud grid and
 * shows the no-data panel. Both grids draw rows from pools of CloudSyncStat instances made from
 * one hidden prefab. Awake fills each pool with eight rows, and the update methods add rows as
 * needed. Every frame, Update handles the back button and keeps controller focus on a button of
 * whichever root is active. Close hides the overlays and invokes onCloseUICallback.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic; 

public class CloudSyncUIManager : MonoBehaviour 
{ 
	/// <summary>
	/// Template for every stat row; Awake deactivates it, so rows cloned later must be activated
	/// explicitly.
	/// </summary>
	[SerializeField] private GameObject m_statPrefab; 
	
	// Current Data 
	[SerializeField] private UIGrid m_currentGrid; 
	
	// Cloud Data 
	[SerializeField] private UIGrid m_cloudDataGrid; 
	
	// Cloud Save 
	[Header("Cloud Save")]
	[SerializeField] private GameObject m_saveRoot; 
	[SerializeField] private GameObject[] m_saveButtons;
	
	// Cloud Load 
	[Header("Cloud Load")]
	[SerializeField] private GameObject m_loadRoot; 
	[SerializeField] private GameObject[] m_loadButtons;
	[SerializeField] private GameObject m_noDataRoot; 
	
	// Message displayer 
	[Header("Messages")]
	[SerializeField] private GameObject m_SyncingMessageRoot; 
	[SerializeField] private GameObject m_SyncingSuccessRoot; 
	[SerializeField] private GameObject m_SyncingFailedRoot;
	
	/// <summary>
	/// Row pools indexed in the same order as the stat arrays passed in; rows are reused and
	/// hidden, never destroyed.
	/// </summary>
	private List<CloudSyncStat> m_currentStatItems   = new List<CloudSyncStat>(); 
	private List<CloudSyncStat> m_cloudDataStatItems = new List<CloudSyncStat>();
	
	/// <summary>
	/// Invoked by Close without a null check, so it must be assigned before Close can run.
	/// </summary>
	public CloseCallback onCloseUICallback;
	
	private bool m_isBusy = false;
	
	void Awake() 
	{ 
		// All overlays start hidden, so nothing shows until Show or a sync step turns it on.
		m_SyncingMessageRoot.SetActive(false); 
		m_SyncingSuccessRoot.SetActive(false); 
		m_SyncingFailedRoot .SetActive(false); 
		m_statPrefab        .SetActive(false); 
		m_noDataRoot        .SetActive(false); 
		
		m_isBusy = false;
		
		// Pre-creates eight hidden rows per grid so the usual stat counts need no instantiation
		// when the screen opens.
		for(int i = 0; i < 8; ++i) 
		{ 
			GameObject newStat = NGUITools.AddChild(m_currentGrid.gameObject, m_statPrefab); 
			newStat.transform.localScale = m_statPrefab.transform.localScale;
			newStat.SetActive(false); 
			m_currentGrid.repositionNow = true; 
			
			CloudSyncStat stat = newStat.transform.GetComponent<CloudSyncStat>(); 
			m_currentStatItems.Add(stat); 
		} 
		
		for(int i = 0; i < 8; ++i) 
		{ 
			GameObject newStat = NGUITools.AddChild(m_cloudDataGrid.gameObject, m_statPrefab); 
			newStat.transform.localScale = m_statPrefab.transform.localScale;
			newStat.SetActive(false); 
			m_cloudDataGrid.repositionNow = true; 
			
			CloudSyncStat stat = newStat.transform.GetComponent<CloudSyncStat>(); 
			m_cloudDataStatItems.Add(stat); 
		} 
	}
	
	void Update() 
	{
		// The right face button closes the screen at the highest input priority, but only while
		// the syncing overlay is off.
		if (NBInputManager.GetButtonDown (NBInputManager.EButton.FaceButtonRight, NBInputManager.EInputPriority.P99_Highest))
		{
			// Making sure we're not blocking user input while we're syncing
			if(!m_SyncingMessageRoot.activeSelf)
			{
				// The coroutine was started by its string name, which is what lets this
				// string-based stop find it.
				StopCoroutine("showCoroutine");
				Close();
			}	
		}
		
		// While the cancel confirmation is up, focus is left alone so that dialog keeps its own
		// selection.
		if (GenericUIManager.CancelConfirmShown)
			return;
		
		bool selected  = false;

		// If the selected object is not one of this root's buttons, focus is forced to the first
		// button under the controller scheme. This keeps a gamepad user from ending up with
		// nothing selected.
		if (m_saveRoot.activeInHierarchy)
		{
			for (int i = 0; i < m_saveButtons.Length; i++)
			{
				if (UICamera.selectedObject == m_saveButtons [i])
				{
					selected = true;
					break;
				}
			}

			if (!selected)
			{
				UICamera.selectedObject = null;
				// Clearing the selection first and switching to the controller scheme makes the
				// new selection register as controller focus.
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = m_saveButtons [0].gameObject;
			}
		}

		if (m_loadRoot.activeInHierarchy)
		{
			for (int i = 0; i < m_loadButtons.Length; i++)
			{
				if (UICamera.selectedObject == m_loadButtons [i])
				{
					selected = true;
					break;
				}
			}

			if (!selected)
			{
				UICamera.selectedObject = null;
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = m_loadButtons [0].gameObject;
			}
		}

	} 
	
	
	
	/// <summary>
	/// Fills rows in order from the stats array, adding pooled rows when the array is longer and
	/// hiding the rest. For example, 10 stats reuse 8 rows and add 2; a later call with 3 stats
	/// shows 3 rows and hides 7.
	/// </summary>
	private void UpdateCurrentStats(SaveDataManager.CloudSaveStat[] stats) 
	{ 
		for(int i = 0; i < stats.Length; ++i) 
		{ 
			if(m_currentStatItems.Count > i) 
			{ 
				m_currentStatItems[i].gameObject.SetActive(true); 
				m_currentStatItems[i].SetStat(stats[i].name, stats[i].displayValue); 
			} 
			else 
			{ 
				GameObject newStat = NGUITools.AddChild(m_currentGrid.gameObject, m_statPrefab); 
				newStat.transform.localScale = m_statPrefab.transform.localScale; 
				newStat.SetActive(true); 
				m_currentGrid.repositionNow = true; 
				
				CloudSyncStat stat = newStat.transform.GetComponent<CloudSyncStat>(); 
				m_currentStatItems.Add(stat); 
				
				// The new row was just appended at index i, since every earlier index already
				// exists.
				m_currentStatItems[i].SetStat(stats[i].name, stats[i].displayValue); 
			} 
		} 
		
		for(int i = stats.Length; i < m_currentStatItems.Count; ++i) 
		{ 
			m_currentStatItems[i].gameObject.SetActive(false); 
		} 
	} 
	

	/// <summary>
	/// Blocks generic UI input while the overlay is up, so no button can be pressed during a sync.
	/// </summary>
	private void ShowHideSyncingMessage(bool IsEnabled)
	{
		m_SyncingMessageRoot.SetActive(IsEnabled);
		GenericUIManager.EnableUIInput = !IsEnabled;
	}
	
	/// <summary>
	/// Same pooling as UpdateCurrentStats, applied to the cloud grid and its own row list.
	/// </summary>
	private void UpdateCloudDataStats(SaveDataManager.CloudSaveStat[] stats) 
	{ 
		for(int i = 0; i < stats.Length; ++i) 
		{ 
			if(m_cloudDataStatItems.Count > i) 
			{ 
				m_cloudDataStatItems[i].gameObject.SetActive(true); 
				m_cloudDataStatItems[i].SetStat(stats[i].name, stats[i].displayValue); 
			} 
			else 
			{ 
				GameObject newStat = NGUITools.AddChild(m_cloudDataGrid.gameObject, m_statPrefab); 
				newStat.transform.localScale = m_statPrefab.transform.localScale; 
				newStat.SetActive(true); 
				m_cloudDataGrid.repositionNow = true; 
				
				CloudSyncStat stat = newStat.transform.GetComponent<CloudSyncStat>(); 
				m_cloudDataStatItems.Add(stat); 
				
				m_cloudDataStatItems[i].SetStat(stats[i].name, stats[i].displayValue); 
			} 
		} 
		
		for(int i = stats.Length; i < m_cloudDataStatItems.Count; ++i) 
		{ 
			m_cloudDataStatItems[i].gameObject.SetActive(false); 
		} 
	} 
	
	/// <summary>
	/// Lists this game's stats, then the cloud's while the syncing message shows. No platform user
	/// is signed in on this build, so the cloud has no data.
	/// </summary>
	private IEnumerator showCoroutine()
	{
		m_isBusy = true;
		UpdateCurrentStats(SaveDataManager.GetCurrentStats());
		ShowHideSyncingMessage(true);
		yield return null;
		// An empty array hides every cloud row, leaving only the no-data panel visible.
		UpdateCloudDataStats(new SaveDataManager.CloudSaveStat[0]);
		m_noDataRoot.SetActive(true);
		ShowHideSyncingMessage(false);
		m_isBusy = false;
	}

	public void Show(bool isSave) 
	{ 
		// Exactly one of the save and load roots is active, and Update uses that to decide which
		// buttons get focus.
		m_saveRoot.SetActive(isSave);
		m_loadRoot.SetActive(!isSave); 
		StartCoroutine("showCoroutine"); 
	} 
	
	public void Close() 
	{ 
		// Clearing the overlay also turns generic UI input back on, even when Close interrupts a
		// sync.
		m_isBusy = false; 
		ShowHideSyncingMessage (false);
		m_SyncingSuccessRoot.SetActive (false); 
		m_SyncingFailedRoot.SetActive (false); 
		onCloseUICallback();
	} 
	/// <summary>
	/// Signature for the parameterless handler run when the screen closes.
	/// </summary>
	public delegate void CloseCallback();
} 
