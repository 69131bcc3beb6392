/*
 * Builds and runs the objectives screen: a root grid of row grids, one row per objective layout in
 * ObjectiveDataFile, each holding ObjectiveItem instances. Awake builds all of this once, works
 * out the scroll limits from content and panel size, and hooks Reset into the pause menu's reset
 * callback; OnEnable calls Awake if that hasn't happened. Each frame Update refreshes icons only
 * for the m_rowNum rows starting at m_currentStartRow, restores a lost controller selection,
 * refreshes the completed count when that stat changes, and culls offscreen rows while the
 * SpringPanel is moving. OnDisable saves the selected item so it is picked again later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using ObjectiveState = ObjectiveManager.EObjectiveState;

public class ObjectiveUIManager : MonoBehaviour
{
	/// <summary>
	/// Indexed [row][column], parallel to objectiveLayouts and m_rowGrids.
	/// </summary>
	private List<List<ObjectiveItem>> m_objectiveItems = new List<List<ObjectiveItem>>();
	/// <summary>
	/// Holds the last selected item as floats: x is the row and y is the item's index within that
	/// row.
	/// </summary>
	private Vector2 prevSelectedItem = Vector2.zero;

	[System.Serializable]
	public struct StatTracker
	{
		public GameObject root;
		public UILabel statLabel;
		public UISprite statFill;
	}

	[SerializeField] public NBInput input;

	[SerializeField] private UIGrid m_rootGrid;
	[SerializeField] private UIGrid m_rowGridPrefab;
	[SerializeField] private ObjectiveItem m_objectiveItemPrefab;

	[SerializeField] private UILabel m_nameLabel;
	[SerializeField] private UILabel m_descriptionLabel;
	[SerializeField] UILabel m_progressLabel;

	[Header("Stat trackers")]
	[SerializeField] StatTracker[] m_statTrackers;

	private UIGrid[] m_rowGrids;
	private Vector2 m_scrollViewOffsetMin;
	private Vector2 m_scrollViewOffsetMax;
	private UIPanel m_scrollViewPanel;
	SpringPanel m_springPanel;

	/// <summary>
	/// Rows refreshed per frame: panel height over cell height, rounded up, plus 2; for example 400
	/// / 100 gives 4, so 6.
	/// </summary>
	int m_rowNum = 0;
	/// <summary>
	/// First row of the per-frame refresh window, moved by DisableOffscreenRows.
	/// </summary>
	int m_currentStartRow;

	StringBuilder m_stringBuilder = new StringBuilder(10);
	/// <summary>
	/// Last completed count shown; Update compares the stat against it so the label is rebuilt only
	/// on change.
	/// </summary>
	double m_cachedObjectiveCompletedCount;

	/// <summary>
	/// Lets Awake and OnEnable share the one-time build without running it twice.
	/// </summary>
	bool m_intialized = false;

	public Vector2 ScrollViewOffsetMin
	{
		get{ return m_scrollViewOffsetMin; }
	}
	public Vector2 ScrollViewOffsetMax
	{
		get{ return m_scrollViewOffsetMax; }
	}

	//=============================
	/*!
	 * \brief
	 * Awake
	*/
	//=============================
	void Awake()
	{      
		if (!m_intialized)
		{
			m_intialized = true;

			m_scrollViewPanel = NGUITools.FindInParents<UIPanel>(m_rootGrid.gameObject);
			m_rowNum = Mathf.CeilToInt(m_scrollViewPanel.height / m_rootGrid.cellHeight) + 2;  //+2 because there are always more than two rows showing in the panel
			m_currentStartRow = 0;

			m_rowGrids = new UIGrid[ObjectiveDataFile.Data.objectiveLayouts.Length];
			for (int i=0; i<ObjectiveDataFile.Data.objectiveLayouts.Length; ++i)
			{
				// Each layout gets its own row grid child; each item is named by its objective ID
				// and given its row index i.
				GameObject rowGridObj = NGUITools.AddChild(m_rootGrid.gameObject, m_rowGridPrefab.gameObject);
				rowGridObj.SetActive(true);
				m_rowGrids[i] = rowGridObj.GetComponent<UIGrid>();

				List<ObjectiveItem> objectiveItems = new List<ObjectiveItem>();
				for (int j=0; j<ObjectiveDataFile.Data.objectiveLayouts[i].objectiveIDs.Length; ++j)
				{
					int objectiveId = ObjectiveDataFile.Data.objectiveLayouts[i].objectiveIDs[j];
					GameObject objectiveItem = NGUITools.AddChild(m_rowGrids[i].gameObject, m_objectiveItemPrefab.gameObject);
					objectiveItem.SetActive(true);
					objectiveItem.name = objectiveId.ToString();
					objectiveItems.Add(objectiveItem.GetComponent<ObjectiveItem>());
					objectiveItems[j].UpdateIcon(objectiveId, i, this);
				}
				m_rowGrids[i].Reposition();
				m_objectiveItems.Add(objectiveItems);
			}
			m_rootGrid.Reposition();

			// Switches to controller mode and selects the saved item, which is (0,0) on the first
			// build.
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
			UICamera.selectedObject = m_objectiveItems[(int)prevSelectedItem.x][(int)prevSelectedItem.y].gameObject;

			// The limits come from half of the content size, taking the first layout's column
			// count for width; with 100-wide cells, 8 columns and a 600-wide panel, half width is
			// 400, so max x = 100 and min x = -100.
			float scrollViewWidth = m_rootGrid.cellWidth * ObjectiveDataFile.Data.objectiveLayouts[0].objectiveIDs.Length / 2.0f;
			float scrollViewHeight = m_rootGrid.cellHeight * ObjectiveDataFile.Data.objectiveLayouts.Length / 2.0f;
			m_scrollViewOffsetMax.x = Mathf.Max(0, scrollViewWidth - m_scrollViewPanel.width/2.0f);
			m_scrollViewOffsetMin.x = Mathf.Min(0, m_scrollViewPanel.width/2.0f - scrollViewWidth);
			m_scrollViewOffsetMax.y = Mathf.Max(0, scrollViewHeight - m_scrollViewPanel.height/2.0f);
			m_scrollViewOffsetMin.y = Mathf.Min(0, m_scrollViewPanel.height/2.0f - scrollViewHeight);
			// Shifted by the panel's local position, so the limits are absolute local positions
			// rather than offsets from the start.
			m_scrollViewOffsetMin += (Vector2)m_scrollViewPanel.transform.localPosition;
			m_scrollViewOffsetMax += (Vector2)m_scrollViewPanel.transform.localPosition;

			GenericUIManager.pauseMenuMultiUI.resetCallback += this.Reset;
		}
	}

	//=============================
	/*!
	 * \brief
	 * Update
	*/
	//=============================
	void Update()
	{
		if (input.GetButtonDown(NBInputManager.EButton.FaceButtonRight) || input.GetButtonDown(NBInputManager.EButton.Start) || input.GetButtonDown(NBInputManager.EButton.Select))
		{
			if (MainGameController.Exists)
			{
				MainGameController.ShowPauseMenu(false);
			}
		}

		// Only the window of m_rowNum rows from m_currentStartRow is refreshed, not every row.
		for (int row=0; row<m_rowNum; ++row)
		{
			for (int col=0; col<ObjectiveDataFile.Data.objectiveLayouts[m_currentStartRow+row].objectiveIDs.Length; ++col)
			{
				int objectiveId = ObjectiveDataFile.Data.objectiveLayouts[m_currentStartRow+row].objectiveIDs[col];
				m_objectiveItems[m_currentStartRow+row][col].UpdateIcon(objectiveId, m_objectiveItems[m_currentStartRow+row][col].belongedRowID, this);
			}
		}

		//make sure we don't loose track of our selected object so the scrollView panel doesn't reset to its default position
		if (!GenericUIManager.CancelConfirmShown)
		{
			// Reselects the saved item when there is no selection, it is inactive, or it fell to
			// the GenericUIManager object, but not while the cancel confirm is shown.
			if (UICamera.selectedObject == null ||
				!NGUITools.GetActive(UICamera.selectedObject) ||
				UICamera.selectedObject == GenericUIManager.TRANSFORM.gameObject)
			{
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = m_objectiveItems[(int)prevSelectedItem.x][(int)prevSelectedItem.y].gameObject;
			}
		}

		if (StatisticManager.GetStat(StatisticManager.StatType.STAT_TotalObjectiveCompleted) != m_cachedObjectiveCompletedCount)
		{
			UpdateProgress();
		}

		// Looked up each frame until found; rows are culled only while the spring is animating.
		if (m_springPanel == null)
		{
			m_springPanel = m_scrollViewPanel.GetComponent<SpringPanel>();
		}
		if (m_springPanel != null && m_springPanel.enabled)
		{
			DisableOffscreenRows();
		}
	}

	//=============================
	/*!
	 * \brief
	 * ShowDescription
	*/
	//=============================
	public void ShowDescription(int _id)
	{
		ObjectiveData objectiveData = ObjectiveManager.GetObjectiveByID(_id);
		// Unknown objectives get placeholder text and hide all stat trackers.
		if (ObjectiveManager.GetObjectiveState(_id) == ObjectiveState.Unknown)
		{
			m_nameLabel.text = Localization.Get("_OBJECTIVE_UNKNOWN");
			m_descriptionLabel.text = Localization.Get("_OBJECTIVE_UNKNOWN_DESC");
			for (int i=0; i<m_statTrackers.Length; ++i)
			{
				m_statTrackers[i].root.SetActive(false);
			}
		}
		else if (ObjectiveManager.GetObjectiveState(_id) == ObjectiveState.Completed)
		{
			// The ID is zero-padded to three digits, so 7 gives "007 " followed by the localized
			// name.
			m_nameLabel.text = string.Format("{0:000}", _id) + " " + Localization.Get(objectiveData.nameLoc);
			m_descriptionLabel.text = Localization.Get(objectiveData.descriptionLoc);

			// The three stat fields map to tracker slots 0 to 2; STAT_NONE hides that slot, and
			// completed objectives show the goal over itself with a full fill.
			for (int i=0; i<3; ++i)
			{
				StatisticManager.StatType statType;
				double statValue;
				if (i == 0)
				{
					statType = objectiveData.statType1;
					statValue = objectiveData.statValue1;
				}
				else if (i == 1)
				{
					statType = objectiveData.statType2;
					statValue = objectiveData.statValue2;
				}
				else
				{
					statType = objectiveData.statType3;
					statValue = objectiveData.statValue3;
				}

				if (statType == StatisticManager.StatType.STAT_NONE)
				{
					m_statTrackers[i].root.SetActive(false);
				}
				else
				{
					m_statTrackers[i].root.SetActive(true);

					m_stringBuilder.Length = 0;
					m_stringBuilder.Append(CurrencyManager.GetRelativeCurrencyValue(statValue, statValue).ToString("0.###"));
					m_stringBuilder.Append("/");
					m_stringBuilder.Append(CurrencyManager.Currency2String(statValue, false, false));
					m_statTrackers[i].statLabel.text = m_stringBuilder.ToString();
					m_statTrackers[i].statFill.fillAmount = 1;
				}
			}
		}
		else if (ObjectiveManager.GetObjectiveState(_id) == ObjectiveState.Revealed)
		{
			m_nameLabel.text = string.Format("{0:000}", _id) + " " + Localization.Get(objectiveData.nameLoc);
			m_descriptionLabel.text = Localization.Get(objectiveData.descriptionLoc);

			for (int i=0; i<3; ++i)
			{
				StatisticManager.StatType statType;
				double statValue;
				if (i == 0)
				{
					statType = objectiveData.statType1;
					statValue = objectiveData.statValue1;
				}
				else if (i == 1)
				{
					statType = objectiveData.statType2;
					statValue = objectiveData.statValue2;
				}
				else
				{
					statType = objectiveData.statType3;
					statValue = objectiveData.statValue3;
				}

				if (statType == StatisticManager.StatType.STAT_NONE)
				{
					m_statTrackers[i].root.SetActive(false);
				}
				else
				{
					m_statTrackers[i].root.SetActive(true);

					m_stringBuilder.Length = 0;
					// The shown current value is capped at the goal, but the fill uses the raw
					// ratio; a stat of 50 with a goal of 200 gives a fill of 0.25.
					m_stringBuilder.Append(CurrencyManager.GetRelativeCurrencyValue(System.Math.Min(StatisticManager.GetStat(statType), statValue), statValue).ToString("0.###"));
					m_stringBuilder.Append("/");
					m_stringBuilder.Append(CurrencyManager.Currency2String(statValue, false, false));
					m_statTrackers[i].statLabel.text = m_stringBuilder.ToString();
					m_statTrackers[i].statFill.fillAmount = (float)(StatisticManager.GetStat(statType) / statValue);
				}
			}
		}
		else
		{
			//this shouldn't happen since hovering is disabled for hidden objectives
		}
	}

	//=============================
	/*!
	 * \brief
	 * UpdateProgress
	*/
	//=============================
	void UpdateProgress()
	{
		m_stringBuilder.Length = 0;
		// Shows completed over total objectives, such as "12/80", then caches the count so Update
		// skips rebuilding until it changes.
		m_stringBuilder.Append(StatisticManager.GetStat(StatisticManager.StatType.STAT_TotalObjectiveCompleted).ToString());
		m_stringBuilder.Append("/");
		m_stringBuilder.Append(ObjectiveDataFile.Data.objectives.Length.ToString());
		m_progressLabel.text = m_stringBuilder.ToString();
		m_cachedObjectiveCompletedCount = StatisticManager.GetStat(StatisticManager.StatType.STAT_TotalObjectiveCompleted);
	}

	//=============================
	/*!
	 * \brief
	 * OnEnable
	*/
	//=============================
	void OnEnable()
	{
		if (!m_intialized)
		{
			Awake();
		}

		if (Utility.Singleton<Advisor>.InstanceExists)
		{
			Utility.Singleton<Advisor>.Instance.Hide(true);
		}

		// Music isn't triggered while the game is loading, yet OnDisable untriggers it in every
		// case.
		if (MainGameController.State != MainGameController.EState.Loading)
		{
			MusicManager.TriggerMusic(MusicManager.EventType.UI_Generic);
		}

		UpdateProgress();
	}

	void OnDisable()
	{
		MusicManager.UnTriggerMusic(MusicManager.EventType.UI_Generic);

		// Saves the selected item's row and its index in that row, so Update can reselect it after
		// the screen is shown again.
		if (UICamera.selectedObject != null)
		{
			ObjectiveItem objectiveItem = UICamera.selectedObject.GetComponent<ObjectiveItem>();
			if (objectiveItem != null)
			{
				prevSelectedItem.x = objectiveItem.belongedRowID;
				prevSelectedItem.y = m_objectiveItems[objectiveItem.belongedRowID].IndexOf(objectiveItem);
			}
		}
	}

	//disable all rows that are not shown on the screen
	public void DisableOffscreenRows()
	{
		// -1 means no visible row found yet; the first row inside the bounds sets the start.
		m_currentStartRow = -1;
		for (int i=0; i<m_rowGrids.Length; ++i)
		{
			float rowY = m_rowGrids[i].transform.position.y;
			// The bounds reach one cell height, scaled to world units, beyond the panel's bottom
			// and top corners, so rows just outside stay active.
			float maxY = m_scrollViewPanel.worldCorners[1].y + m_rootGrid.cellHeight*m_scrollViewPanel.transform.lossyScale.y;
			float minY = m_scrollViewPanel.worldCorners[0].y - m_rootGrid.cellHeight*m_scrollViewPanel.transform.lossyScale.y;

			if (rowY > maxY || rowY < minY)
			{
				if (m_rowGrids[i].gameObject.activeSelf)
				{
					m_rowGrids[i].gameObject.SetActive(false);
				}
			}
			else
			{
				if (m_currentStartRow == -1)
				{
					// Clamped so the refresh window in Update stays inside the rows; with 20 rows
					// and an m_rowNum of 6 the start is at most 14.
					m_currentStartRow = (int)Mathf.Clamp(i, 0, m_rowGrids.Length - m_rowNum);
				}

				if (!m_rowGrids[i].gameObject.activeSelf)
				{
					m_rowGrids[i].gameObject.SetActive(true);
				}
			}
		}
	}

	public void Reset()
	{
		// Clears the saved selection to (0,0) and scrolls the view back to the first item.
		prevSelectedItem = Vector2.zero;
		m_objectiveItems[0][0].MoveScrollViewOnSelect();
	}
}
