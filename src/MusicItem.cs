/*
 * Drives one music-track button: toggling or clicking starts or stops its track through the base
 * class, button colours follow selection, and the right-stick position drives the track's
 * high-pass settings each update. It also records a statistic when the third track (TrackNum == 2)
 * is turned on.
 */
using UnityEngine;
using System;
using UnityEngine.Audio;

public class MusicItem : MusicSyncBase
{
	[SerializeField] UISprite 				m_icon;
	UIToggle 								m_toggle;
	MusicUIManager							m_musicUIManager;

	[System.Serializable]
	public struct ButtonTweenColor
	{
		public UIWidget Elements;
		public Color NormalColor;
		public Color SelectedColor;
	}

	[Header("Button Settings")]
	[SerializeField] ButtonTweenColor[] m_buttonSettings;
	
	void Awake()
	{
		m_toggle = GetComponent<UIToggle> ();
		// Found once in Awake; OnClick calls it on every click, so the item must sit under a
		// MusicUIManager.
		m_musicUIManager = GetComponentInParent<MusicUIManager> ();
	}

	void OnDisable()
	{
		// Disabling the item puts every element back to its normal colour, so it never stays drawn
		// as selected.
		OnSelect(false);
	}

	/// <summary>
	/// Path for items with a UIToggle; the value has already changed when this runs, so true means
	/// the user just switched it on.
	/// </summary>
	public void Toggled ()
	{
		UIButton btn = GetComponent<UIButton>();

		// If toggled on
		if (m_toggle.value == true)
		{
			ToggleOn(MusicUIManager.leadTrackStartTime);

			if (currentState == TrackState.ON && MusicUIManager.TrackNum == 2) {
				StatisticManager.SetStat(StatisticManager.StatType.STAT_Remix_The_Third_Song, 1);
				
			}
		}
		// if toggled off 
		else
			ToggleOff(false);
	}

	void OnClick ()
	{
		// Items without a UIToggle can only be turned on by clicking, and here the stat is written
		// only while it is still 0.
		if (m_toggle == null) 
		{
			ToggleOn (MusicUIManager.leadTrackStartTime);
			if (currentState == TrackState.ON && MusicUIManager.TrackNum == 2
			    && StatisticManager.GetStat (StatisticManager.StatType.STAT_Remix_The_Third_Song) == 0) {
				StatisticManager.SetStat (StatisticManager.StatType.STAT_Remix_The_Third_Song, 1);
			}
		}

		m_musicUIManager.ChangeBackgroundEffect ();
	}

	void OnSelect(bool selected)
	{
		for (int i = 0; i < m_buttonSettings.Length; ++i)
		{
			m_buttonSettings[i].Elements.color = selected ? m_buttonSettings[i].SelectedColor : m_buttonSettings[i].NormalColor;
		}
	}

	public override void UpdateTrack()
	{
		base.UpdateTrack ();

		// Absolute values treat both stick directions the same, so each axis gives 0 to 1.
		float vert = Mathf.Abs(NBInputManager.GetAxis (NBInputManager.EAxis.rightStickVertical, NBInputManager.EInputPriority.P99_Highest));
		float horz = Mathf.Abs(NBInputManager.GetAxis (NBInputManager.EAxis.rightStickHorizontal, NBInputManager.EInputPriority.P99_Highest));

		// Linear blends: vertical 0 gives 10 and 1 gives 1500 (0.5 gives 755), horizontal 0 gives
		// 1 and 1 gives 10.
		UpdateHighPasses(((1-vert)*10+vert*1500), ((1-horz)*1+horz*10));
	}

	public override void Init (MusicManager.AudioClipInfo[] c, AudioMixerGroup g, Action setleadTime)
	{
		base.Init (c, g, setleadTime);
		
		// Each track starts with its toggle off after Init.
		if (m_toggle != null) 
			m_toggle.value = false;
	}

	public void UpdateIcon(string spriteName)
	{
		m_icon.spriteName = spriteName;
	}
}
