/*
 * Drives one upgrade entry in the planet UI. Awake creates one hidden AnimatedIcon per extractor
 * in ResourceDataFile under the upgrade sprite. InitButton then shows only the icon for the given
 * extractor, at level upgradeIndex + 1, and hides the plain sprite, so one button can serve any
 * extractor's upgrade. Hover and select show the upgrade description, and click tries BuyUpgrade,
 * with the sound only on success.
 */
using UnityEngine;

public class ExtractorUpgradeButton : NB_UIButton
{
	[SerializeField] UISprite m_background;
	[SerializeField] UISprite m_upgradeSprite;
	[SerializeField] GameObject m_soldoutIcon;
	[SerializeField] GameObject m_LockIcon;
	[SerializeField] AnimatedIcon[] m_animatedIcons;
	[SerializeField] float m_unavailableAlpha = 0.3f;

	private PlanetUIManager m_planetManager;
	private int m_extractorIndex;
	private int m_upgradeIndex;
	private ResetChildrenTweensOnEnable m_resetTween;
	private ResetNBTweenOnEnable m_NBresetTween;
	private UIKeyNavigation m_navigation; 

	public int ExtractorIndex
	{
		get { return m_extractorIndex; }
	}

	public int UpgradeIndex
	{
		get { return m_upgradeIndex; }
	}

	protected override void Awake()
	{
		base.Awake();
		m_navigation = GetComponent<UIKeyNavigation>();
		m_planetManager = GenericUIManager.GetPlanetUIManager();
		// Replaces any inspector-assigned array with one slot per extractor, indexed the same way
		// as extractorIndex.
		m_animatedIcons = new AnimatedIcon[ResourceDataFile.Data.extractors.Length];
		for (int i=0; i<ResourceDataFile.Data.extractors.Length; ++i)
		{
			m_animatedIcons[i] = GameObject.Instantiate<AnimatedIcon>(AnimatedIcon.LoadFromResources(ResourceDataFile.Data.extractors[i].animatedIconName));
			m_animatedIcons[i].transform.parent = m_upgradeSprite.transform;
			m_animatedIcons[i].SetToReference(m_upgradeSprite);
			m_animatedIcons[i].transform.localPosition = Vector3.zero;
			m_animatedIcons[i].transform.localRotation = Quaternion.identity;
			m_animatedIcons[i].gameObject.SetActive(false);
		}
	}

	int resetCounter;
	public void InitButton(string spriteName, int extractorIndex, int upgradeIndex)
	{
		m_upgradeSprite.spriteName = spriteName;
		m_extractorIndex = extractorIndex;
		m_upgradeIndex = upgradeIndex;
		// Fetched on the first InitButton call and cached; the tween is reset on every init.
		if (m_NBresetTween == null)
		{
			m_NBresetTween = GetComponent<ResetNBTweenOnEnable>();
		}
		m_NBresetTween.ResetTween();
		m_upgradeSprite.enabled = false;
		for (int i=0; i<m_animatedIcons.Length; ++i)
		{
			m_animatedIcons[i].gameObject.SetActive(i == extractorIndex);
			// Levels count from 1, so upgradeIndex 0 shows level 1; every icon gets the level,
			// though only the matching one is active.
			m_animatedIcons[i].Level = upgradeIndex + 1;
		}
	}

	public void UpdateButtonAvailability(bool available)
	{
		m_upgradeSprite.alpha = available ? 1 : m_unavailableAlpha;
		m_background.alpha = available ? 1 : m_unavailableAlpha;
	}

	public void UpdateButtonUnlocked(bool unlocked)
	{
		m_LockIcon.SetActive(!unlocked);
	}

	public void UpdateButtonSoldout(bool soldout)
	{
		m_soldoutIcon.SetActive(soldout);
	}

	protected override void OnHover(bool isOver)
	{
		base.OnHover(isOver);

		if (isOver)
		{
			m_planetManager.ShowUpgradeDescription(m_extractorIndex, m_upgradeIndex);
		}
	}

	public override void OnSelect(bool selected)
	{
		base.OnSelect(selected);
		if (selected)
		{
			m_planetManager.ShowUpgradeDescription(m_extractorIndex, m_upgradeIndex);
		}
		// Up navigation is pointed at this upgrade's extractor button on every select and
		// deselect.
		m_navigation.onUp = m_planetManager.GetExtractorButtons(m_extractorIndex).gameObject;
	}

	public override void OnClick()
	{
		EventDelegate.Execute(onClick);
		if (m_planetManager.BuyUpgrade(m_extractorIndex, m_upgradeIndex))
		{
			SoundManager.PlayAudioSet(onClickSoundEffect, SoundManager.EImportantLevel.High);
		}
	}
}
