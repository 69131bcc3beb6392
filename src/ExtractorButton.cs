/*
 * Drives one extractor entry in the planet UI. InitButton sets its sprite and index and can
 * replace the plain sprite with an AnimatedIcon. The Update methods show the upgrade level as
 * stars and as the icon's level, availability as alpha, and the lock state. Selecting the button
 * scrolls its panel toward it and shows the description, and clicking also tries BuyExtractor.
 */
using UnityEngine;

public class ExtractorButton : NB_UIButton
{
	[SerializeField] UISprite m_background;
	[SerializeField] UISprite m_extractorSprite;
	[SerializeField] GameObject m_LockIcon;
	[SerializeField] GameObject[] m_fiveStars;
	[SerializeField] AnimatedIcon m_animatedIcon;

	[SerializeField] float m_unavailableAlpha = 0.3f;

	private PlanetUIManager m_planetManager;
	private int m_index;

	private UIPanel m_panel;
	private UIScrollView m_scrollView;

	public int Index
	{
		get { return m_index; }
	}
	protected override void Awake()
	{
		base.Awake();
		m_planetManager = GenericUIManager.GetPlanetUIManager();
	}

	public void InitButton(string spriteName, int index, AnimatedIcon animatedIconPrefab = null)
	{
		m_extractorSprite.spriteName = spriteName;
		m_index = index;
		if (animatedIconPrefab != null)
		{
			// The instance is parented under the extractor sprite and sized to it, then the sprite
			// is hidden so only the animated icon shows.
			m_animatedIcon = GameObject.Instantiate<AnimatedIcon>(animatedIconPrefab);
			m_animatedIcon.transform.parent = m_extractorSprite.transform;
			m_animatedIcon.transform.localPosition = Vector3.zero;
			m_animatedIcon.SetToReference(m_extractorSprite);
			m_extractorSprite.enabled = false;
		}
	}

	public void UpdateButtonUpgradeLevel(int upgradeLevel)
	{
		if (m_animatedIcon != null)
		{
			m_animatedIcon.Level = upgradeLevel;
		}

		// Stars fill from the left: upgradeLevel 2 activates stars 0 and 1 and hides the rest, and
		// 0 hides them all.
		for (int i=0; i<m_fiveStars.Length; ++i)
		{
			if (upgradeLevel > i)
			{
				m_fiveStars[i].SetActive(true);
			}
			else
			{
				m_fiveStars[i].SetActive(false);
			}
		}
	}

	public void UpdateButtonAvailability(bool available)
	{
		m_extractorSprite.alpha = available ? 1 : m_unavailableAlpha;
		m_background.alpha = available ? 1 : m_unavailableAlpha;
	}

	public void UpdateButtonUnlocked(bool unlocked)
	{
		m_LockIcon.SetActive(!unlocked);
	}

	public override void OnSelect(bool selected)
	{
		base.OnSelect(selected);
		if (selected)
		{
			MoveScrollViewOnSelect();
			m_planetManager.ShowExtractorDescription(m_index);
		}
	}

	public override void OnClick()
	{
		// Runs the onClick delegates here and then OnSelect(true), so a click also scrolls and
		// shows the description; the sound plays only when the purchase succeeds.
		EventDelegate.Execute(onClick);
		OnSelect(true);
		if (m_planetManager.BuyExtractor(m_index))
		{
			SoundManager.PlayAudioSet(onClickSoundEffect, SoundManager.EImportantLevel.High);
		}
	}

	void MoveScrollViewOnSelect()
	{
		// The panel and its scroll view are found on first use and cached.
		if (m_panel == null)
		{
			m_panel = NGUITools.FindInParents<UIPanel>(gameObject);
			m_scrollView = m_panel.GetComponent<UIScrollView>();
		}

		Vector3[] corners = m_scrollView.panel.worldCorners;
		Vector3 center = (corners[2] + corners[0]) * 0.5f;
		Vector3 currentCenterOffset = m_panel.cachedTransform.InverseTransformPoint(transform.position);
		Vector3 newCenterOffset = m_panel.cachedTransform.InverseTransformPoint(center);

		// Moves the panel by the button's offset from the panel center so the button lands in the
		// middle, clamps the result to the planet manager's limits, and keeps any axis the scroll
		// view cannot move.
		Vector3 constrainedPos = m_panel.cachedTransform.localPosition - (currentCenterOffset - newCenterOffset);
		constrainedPos.x = Mathf.Clamp(constrainedPos.x, m_planetManager.ScrollViewOffsetMin.x, m_planetManager.ScrollViewOffsetMax.x);
		constrainedPos.y = Mathf.Clamp(constrainedPos.y, m_planetManager.ScrollViewOffsetMin.y, m_planetManager.ScrollViewOffsetMax.y);
		if (!m_scrollView.canMoveHorizontally)
		{
			constrainedPos.x = m_panel.cachedTransform.localPosition.x;
		}
		if (!m_scrollView.canMoveVertically)
		{
			constrainedPos.y = m_panel.cachedTransform.localPosition.y;
		}
		SpringPanel.Begin(m_panel.cachedGameObject, constrainedPos, 12f);
	}
}
