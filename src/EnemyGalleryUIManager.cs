/*
 * Builds a gallery of every enemy listed in EnemyInfoDataFile, with one button and one preview
 * object per entry in data order. Index i therefore means the same enemy in both arrays, in
 * EnemyInfoManager.EnemyKilledAmount and in the data. An enemy counts as unlocked once its kill
 * count is above zero, and locked ones show a shared locked preview instead of their own. Setting
 * CurrentSelectedEnemy hides the old preview and refills the detail panel. Awake also works out
 * vertical scroll bounds from the grid size and exposes them through the two offset properties.
 */
using UnityEngine;

public class EnemyGalleryUIManager : MonoBehaviour
{
    [Header("Enemy list panel")]
    [SerializeField]
    UIGrid m_rootGrid;
    [SerializeField]
    GameObject m_enemyButtonPrefab;
	[Header("Enemy detail panel")]
	[SerializeField]
	Transform m_previewTransform;
	[SerializeField]
	GameObject m_lockedPreview;
	[SerializeField]
	UILabel m_nameLabel;
	[SerializeField]
	UISprite[] m_weaponSensitivity;
	[SerializeField]
	UILabel m_discriptionLabel;
	EnemyGalleryButton[] m_enemyButtons;
	GameObject[] m_enemyPreview;
	int m_currentSelectedIndex;
	public int CurrentSelectedEnemy
	{
		get { return m_currentSelectedIndex; }
		set
		{
			if(m_currentSelectedIndex != value)
			{
				// The previous preview is hidden before switching, because ShowDescription only
				// turns previews on. This is what keeps at most one preview visible.
				m_enemyPreview[m_currentSelectedIndex].SetActive(false);
				m_currentSelectedIndex = value;
				ShowDescription(m_currentSelectedIndex);
			}
		}
	}
	private Vector2 m_scrollViewOffsetMin;
	public Vector2 ScrollViewOffsetMin
	{
		get { return m_scrollViewOffsetMin; }
	}
	private Vector2 m_scrollViewOffsetMax;
	public Vector2 ScrollViewOffsetMax
	{
		get { return m_scrollViewOffsetMax; }
	}
	private UIPanel m_scrollViewPanel;
	const float EnemyPreviewSize = 4;

	// Use this for initialization
	void Awake()
	{
		m_scrollViewPanel = NGUITools.FindInParents<UIPanel>(m_rootGrid.gameObject);
		m_enemyButtons = new EnemyGalleryButton[EnemyInfoDataFile.Data.enemyInfos.Length];
		m_enemyPreview = new GameObject[EnemyInfoDataFile.Data.enemyInfos.Length];
		for(int i = 0; i < EnemyInfoDataFile.Data.enemyInfos.Length; i++)
		{
			GameObject newButton = NGUITools.AddChild(m_rootGrid.gameObject, m_enemyButtonPrefab);
			newButton.SetActive(true);
			m_enemyButtons[i] = newButton.GetComponent<EnemyGalleryButton>();
			m_enemyButtons[i].InitButton(this, i, EnemyInfoDataFile.Data.enemyInfos[i].prefabName, EnemyInfoDataFile.Data.enemyInfos[i].className);
			// Buttons take the lock state at load time, and OnEnable refreshes it each time the
			// gallery is shown.
			m_enemyButtons[i].SetUnlock(EnemyInfoManager.EnemyKilledAmount[i] > 0);
			m_enemyPreview[i] = CreateEnemyPreview(EnemyInfoDataFile.Data.enemyInfos[i].prefabName, EnemyPreviewSize, m_previewTransform);
			m_enemyPreview[i].SetActive(false);
		}
		// The clones were activated explicitly above, so hiding the template here leaves them
		// visible.
		m_enemyButtonPrefab.SetActive(false);
		
		m_rootGrid.repositionNow = true;
		
		// This is half the height of the filled grid, with rows equal to the entry count divided
		// by the per-line count, rounded up. For example, 10 enemies at 4 per line with cell
		// height 100 give 3 rows and a value of 150.
		float layoutHeight = m_rootGrid.cellHeight * Mathf.CeilToInt((float)EnemyInfoDataFile.Data.enemyInfos.Length / (float)m_rootGrid.maxPerLine) / 2;
		m_scrollViewOffsetMax.x = 0;
		m_scrollViewOffsetMin.x = 0;
		// Each bound is how far the content overhangs half the panel, or zero if it fits. With
		// layoutHeight 150 and panel height 200, max.y is 50 and min.y is -50, and both are then
		// shifted by the panel's local position.
		m_scrollViewOffsetMax.y = Mathf.Max(0, layoutHeight - m_scrollViewPanel.height / 2);
		m_scrollViewOffsetMin.y = Mathf.Min(0, m_scrollViewPanel.height / 2 - layoutHeight);
		// Add local position
		m_scrollViewOffsetMin += (Vector2)m_scrollViewPanel.transform.localPosition;
		m_scrollViewOffsetMax += (Vector2)m_scrollViewPanel.transform.localPosition;
		
		// m_currentSelectedIndex starts at 0, so showing the first enemy matches the default
		// selection.
		ShowDescription(0);

	}
	
	// Update is called once per frame
	void Update()
	{
		if(NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonRight, NBInputManager.EInputPriority.P99_Highest) || 
			NBInputManager.GetButtonDown(NBInputManager.EButton.Start, NBInputManager.EInputPriority.P99_Highest) || 
			NBInputManager.GetButtonDown(NBInputManager.EButton.Select, NBInputManager.EInputPriority.P99_Highest))
		{
			if (MainGameController.Exists)
			{
                MainGameController.ShowPauseMenu(false);
			}
		}
		// While the cancel/confirm prompt is up, the selection is left alone. Otherwise a missing,
		// inactive or GenericUIManager-root selection is moved to the first enemy button in
		// controller mode.
		if (!GenericUIManager.CancelConfirmShown)
		{
			if (UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject) || UICamera.selectedObject == GenericUIManager.TRANSFORM.gameObject)
			{
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = m_enemyButtons[0].gameObject;
			}
		}
	}
	public void ShowDescription(int index)
	{
		m_nameLabel.text = EnemyInfoDataFile.Data.enemyInfos[index].name;
		m_weaponSensitivity[0].alpha = EnemyInfoDataFile.Data.enemyInfos[index].weaknessToBullet;
		m_weaponSensitivity[1].alpha = EnemyInfoDataFile.Data.enemyInfos[index].weaknessToLaser;
		m_weaponSensitivity[2].alpha = EnemyInfoDataFile.Data.enemyInfos[index].weaknessToMissile;
		m_discriptionLabel.text = EnemyInfoDataFile.Data.enemyInfos[index].description;
		// The name, weakness icons and description are shown even for locked enemies, and only the
		// preview depends on the kill count. The three weakness values become icon alphas in
		// bullet, laser, missile order.
		if(EnemyInfoManager.EnemyKilledAmount[index] > 0)
		{
			m_lockedPreview.SetActive(false);
			m_enemyPreview[index].SetActive(true);
		}
		else
		{
			m_lockedPreview.SetActive(true);
		}
	}

	public GameObject CreateEnemyPreview(string prefabName, float previewSize, Transform parentTransform)
	{
		// Prefabs are loaded from the EnemiePreview resource folder by the entry's prefab name,
		// and a missing one logs an error and returns null. The preview is scaled by previewSize
		// on x and y only and placed at a -0.1 z offset from its parent.
		GameObject enemyPrefab = Resources.Load("EnemiePreview/" + prefabName) as GameObject;
		if(enemyPrefab != null)
		{
			GameObject enemy = NGUITools.AddChild(parentTransform.gameObject, enemyPrefab);
			enemy.transform.localPosition = new Vector3(0f, 0f, -0.1f);
			enemy.transform.localRotation = Quaternion.Euler(Vector3.zero);
			enemy.transform.localScale = new Vector3(previewSize, previewSize, 1);
			return enemy;
		}
		Debug.LogError("Loading enemy gallery error: Enemy prefab " + prefabName + " doesn't exist.");
		return null;
	}

	void OnEnable()
	{
		if (Advisor.InstanceExists)
		{
			Advisor.Instance.Hide(true);
		}

		// Music is not triggered while the game is still in the loading state.
		if (MainGameController.State != MainGameController.EState.Loading)
		{
			MusicManager.TriggerMusic(MusicManager.EventType.UI_Generic);
		}
		for (int i = 0; i < m_enemyButtons.Length; i++)
		{
			m_enemyButtons[i].SetUnlock(EnemyInfoManager.EnemyKilledAmount[i] > 0);
		}
	}

	void OnDisable()
	{
		MusicManager.UnTriggerMusic(MusicManager.EventType.UI_Generic);
	}
}
