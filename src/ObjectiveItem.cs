/*
 * Drives one objective cell in a scrollable objectives grid: it shows a placeholder, the
 * objective's icon, or the icon with a completion effect, based on the objective's state. When the
 * cell is selected, it springs the enclosing scroll panel so the cell comes into view, within the
 * manager's offset limits, and asks the manager to show the description. UpdateIcon must run
 * before selection, because it stores the manager reference and IDs that OnSelect and the scroll
 * code use.
 */
using UnityEngine;

public class ObjectiveItem : MonoBehaviour {

	[SerializeField]
	private GameObject UnknownIcon;

	[SerializeField]
	private UISprite m_icon;

	[SerializeField]
	private UISprite m_background;

	[SerializeField]
	private Color m_unCompleteIconColor;
	[SerializeField]
	private Color m_unCompleteBackgroundColor;
	[SerializeField]
	private Color m_completeIconColor;
	[SerializeField]
	private Color m_completeBackgroundColor;

	//effect when completed
	[SerializeField]
	private GameObject m_completeEffect;


	//steam achievement
	[Header("Trophy icon")]
	[SerializeField]
	private GameObject m_trophyIconRoot;
	[SerializeField]
	private UISprite m_trophySprite;
	[SerializeField]
	private Color m_platinumColor;
	[SerializeField]
	private Color m_goldColor;
	[SerializeField]
	private Color m_silverColor;
	[SerializeField]
	private Color m_bronzeColor;



	private ObjectiveUIManager m_objectiveUIManager;
	/// <summary>
	/// Starts as Hidden, so a first UpdateIcon call that reports Hidden changes nothing visible and
	/// leaves the prefab's look in place.
	/// </summary>
	private ObjectiveManager.EObjectiveState m_currentState = ObjectiveManager.EObjectiveState.Hidden;

	private UIPanel m_panel;
	private UIScrollView m_scrollView;

	private NB_UIButton m_nbButton;

	//assigned by uiManager
	[HideInInspector]
	public int objectiveID;
	[HideInInspector]
	public int belongedRowID;

	/// <summary>
	/// Called by NGUI when selection changes; only gaining selection triggers any action.
	/// </summary>
	void OnSelect(bool selected)
	{
		//display objective description
		if(selected)
		{
			MoveScrollViewOnSelect();
			m_objectiveUIManager.ShowDescription(objectiveID);
		}
	}

	public void MoveScrollViewOnSelect()
	{
		// The panel and scroll view are found once, then cached.
		if(m_panel == null)
		{
			m_panel = NGUITools.FindInParents<UIPanel>(gameObject);
			m_scrollView = m_panel.GetComponent<UIScrollView>();
		}
		
		// Negating the cell's position in panel space gives the panel offset that brings the cell
		// to the panel origin. Example: a cell at (120, -300) gives a target of (-120, 300),
		// before clamping to the manager's min and max.
		Vector3 targetPos = -m_panel.cachedTransform.InverseTransformPoint(transform.position);
		targetPos.x = Mathf.Clamp(targetPos.x, m_objectiveUIManager.ScrollViewOffsetMin.x, m_objectiveUIManager.ScrollViewOffsetMax.x);
		targetPos.y = Mathf.Clamp(targetPos.y, m_objectiveUIManager.ScrollViewOffsetMin.y, m_objectiveUIManager.ScrollViewOffsetMax.y);
		
		// Axes the scroll view cannot move keep the panel's current offset.
		if (!m_scrollView.canMoveHorizontally)
			targetPos.x = m_panel.cachedTransform.localPosition.x;
		if (!m_scrollView.canMoveVertically)
			targetPos.y = m_panel.cachedTransform.localPosition.y;
		
		// Animates toward the target with a spring of strength 6.
		SpringPanel.Begin(m_panel.cachedGameObject, targetPos, 6f);
	}

	//when init in UI manager
	public void UpdateIcon(int _objectiveID, int _rowID, ObjectiveUIManager uimanager)
	{
		if(m_nbButton == null)
		{
			m_nbButton = GetComponent<NB_UIButton>();
		}

		m_objectiveUIManager = uimanager;

		objectiveID = _objectiveID;
		belongedRowID = _rowID;

		// Reads state and data on every call, but redraws the icon only when the state differs
		// from the last one applied.
		ObjectiveManager.EObjectiveState newObjectiveState = ObjectiveManager.GetObjectiveState(objectiveID);
		ObjectiveData objectiveData = ObjectiveManager.GetObjectiveByID(objectiveID);

		//update icon only if the state is changed
		if(m_currentState != newObjectiveState) {
			m_currentState = newObjectiveState;

			switch(newObjectiveState)
			{
			case ObjectiveManager.EObjectiveState.Unknown:
				if(m_icon.gameObject.activeSelf)
					m_icon.gameObject.SetActive(false);

				if(!UnknownIcon.activeSelf)
					UnknownIcon.SetActive(true);

				if(m_completeEffect != null)
					m_completeEffect.SetActive(false);

				//normal color
				for(int i=0; i<m_nbButton.m_buttonSettings.Length; ++i)
				{
					if(m_nbButton.m_buttonSettings[i].Elements == m_icon)
					{
						m_nbButton.m_buttonSettings[i].NormalColor = m_unCompleteIconColor;
					}
					else if(m_nbButton.m_buttonSettings[i].Elements == m_background)
					{
						m_nbButton.m_buttonSettings[i].NormalColor = m_unCompleteBackgroundColor;
					}
				}

				break;


				
			case ObjectiveManager.EObjectiveState.Revealed:
				if(!m_icon.gameObject.activeSelf)
					m_icon.gameObject.SetActive(true);
				
				m_icon.spriteName = objectiveData.iconName;

				//normal color
				for(int i=0; i<m_nbButton.m_buttonSettings.Length; ++i)
				{
					if(m_nbButton.m_buttonSettings[i].Elements == m_icon)
					{
						m_nbButton.m_buttonSettings[i].NormalColor = m_unCompleteIconColor;
					}
					else if(m_nbButton.m_buttonSettings[i].Elements == m_background)
					{
						m_nbButton.m_buttonSettings[i].NormalColor = m_unCompleteBackgroundColor;
					}
				}
				
				if(m_completeEffect != null)
					m_completeEffect.SetActive(false);
				
				if(UnknownIcon.activeSelf)
					UnknownIcon.SetActive(false);
				
				break;
				


			// Hidden looks like Unknown but leaves the button colours as they were.
			case ObjectiveManager.EObjectiveState.Hidden:
				if(m_icon.gameObject.activeSelf)
					m_icon.gameObject.SetActive(false);
				
				if(!UnknownIcon.activeSelf)
					UnknownIcon.SetActive(true);
				
				if(m_completeEffect != null)
					m_completeEffect.SetActive(false);
				
				break;



			case ObjectiveManager.EObjectiveState.Completed:
				if(m_completeEffect != null)
					m_completeEffect.SetActive(true);
				
				if(!m_icon.gameObject.activeSelf)
					m_icon.gameObject.SetActive(true);
				
				m_icon.spriteName = objectiveData.iconName;

				//complete color
				for(int i=0; i<m_nbButton.m_buttonSettings.Length; ++i)
				{
					if(m_nbButton.m_buttonSettings[i].Elements == m_icon)
					{
						m_nbButton.m_buttonSettings[i].NormalColor = m_completeIconColor;
					}
					else if(m_nbButton.m_buttonSettings[i].Elements == m_background)
					{
						m_nbButton.m_buttonSettings[i].NormalColor = m_completeBackgroundColor;
					}
				}
				
				if(UnknownIcon.activeSelf)
					UnknownIcon.SetActive(false);
				
				break;
			}
		}


		//trophy icon
		if(objectiveData.steamAchivementID != "-1")
		{
			m_trophyIconRoot.SetActive(true);
			m_trophySprite.color = m_goldColor;
		}
	}
}
