/*
 * Drives a pause-menu music player that shows one selectable music track at a time as a grid of
 * loop and one-shot items. Each track index is unlocked by game progress, and the left and right
 * buttons step through the unlocked ones with wrap-around. SwitchTab stops whatever is playing,
 * then reuses, creates or hides pooled MusicItem objects to match the chosen track. Every frame,
 * Update advances the items that are not stopped and keeps the static isPlaying flag and the
 * shared lead start time in step. The static track number and lead time are shared by all
 * instances of this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicUIManager : MonoBehaviour {

	[SerializeField]
	public NBInput input;

	//hide button
	[SerializeField]
	private NB_UIButton m_hideButton;

	[Header("Music tracks")]
	[SerializeField]
	private UILabel[] m_trackNameLabel;
	[SerializeField]
	private UISprite[] m_musicTracksIndicator;
	/// <summary>
	/// Indicator colours mark each track as selected, unlocked or locked, and each track index
	/// needs its own sprite in m_musicTracksIndicator.
	/// </summary>
	[SerializeField]
	private Color m_indicatorSelectedColor;
	[SerializeField]
	private Color m_indicatorUnlockedColor;
	[SerializeField]
	private Color m_indicatorLockedColor;

	[Header("Music items")]
	[SerializeField]
	private UIGrid m_musicItemGridRoot;
	[SerializeField]
	private GameObject m_LoopTrackPrefab;
	[SerializeField]
	private GameObject m_OneShotTrackPrefab;

	[Header("Tracks")]
	[SerializeField]
	private MusicTrack[] m_tracks;

	[SerializeField]
	private UnityEngine.Audio.AudioMixerGroup m_pauseMenuGroup;

	[Header("Background settings")]
	[SerializeField]
	private bool m_tweenLightColor;
	[SerializeField]
	private TweenColor m_lightColorTweener;

	[SerializeField]
	private bool m_tweenLabelColor;
	[SerializeField]
	private UILabel[] m_backgroundLabelColorTweener;

	/// <summary>
	/// Pools of spawned items that are reused across tab switches; the counts only grow and extra
	/// items are just deactivated.
	/// </summary>
	private List<MusicItem> m_loopTrackList = new List<MusicItem>();
	private List<MusicItem> m_oneShotTrackList = new List<MusicItem>();

	/// <summary>
	/// Track indices the player has unlocked, in ascending order, and rebuilt by
	/// CheckTrackAvailability.
	/// </summary>
	private List<int> m_availableTracks = new List<int>();

	/// <summary>
	/// DSP time at which the first item of the current session started, or -1 when nothing is
	/// playing.
	/// </summary>
	public static double leadTrackStartTime = -1;
	public static bool isPlaying = false;

	public static int TrackNum
	{
		get { return m_trackNum; }
		set { m_trackNum = value;}
	}
	private static int m_trackNum = -1;

	private CameraClearFlags m_prevClearFlag;

	private UITweener m_hideTweener;

	void Awake()
	{
		m_hideTweener = m_hideButton.GetComponent<UITweener>();
		m_LoopTrackPrefab.SetActive(false);
		m_OneShotTrackPrefab.SetActive(false);
		
		// Resetting to -1 first makes SwitchTab(0) pass its change check and build the item grid.
		m_trackNum = -1;
		SwitchTab(0);

		// Lets the pause menu's reset return this view to track 0.
		GenericUIManager.pauseMenuMultiUI.resetCallback += Reset;
	}

	/// <summary>
	/// Given to each item's Init as a callback, and stamps leadTrackStartTime only when every loop
	/// and one-shot item is stopped at the time of the call, so only the first track started sets
	/// the shared reference time.
	/// </summary>
	private void SetLeadTime()
	{
		bool check = false;
		for(int i=0; i<m_loopTrackList.Count; ++i)
		{
			if(m_loopTrackList[i].currentState != MusicSyncBase.TrackState.STOPPED)
				check = true;
		}
		
		for(int i=0; i<m_oneShotTrackList.Count; ++i)
		{
			if(m_oneShotTrackList[i].currentState != MusicSyncBase.TrackState.STOPPED)
				check = true;
		}
		
		if(!check)
			leadTrackStartTime = AudioSettings.dspTime;
	}
	
	void OnEnable()
	{
		if(Advisor.InstanceExists)
		{
			Advisor.Instance.Hide(true);
		}
		
		MusicManager.TogglePauseMenu(true);
		
		// The previous clear flags are saved so OnDisable can restore them.
		m_prevClearFlag = GenericUIManager.UICamera.clearFlags;
		GenericUIManager.UICamera.clearFlags = CameraClearFlags.Depth;

		// Availability is rebuilt before switching tabs so the indicator colours reflect current
		// progress; SwitchTab then recolours track 0 as selected.
		CheckTrackAvailability();
		m_trackNum = -1;
		SwitchTab(0);
		
	}

	void OnDisable()
	{
		MusicManager.TogglePauseMenu(false);

		// The camera clear flags are restored only when a game controller exists and is outside
		// gameplay.
		if(MainGameController.Exists && MainGameController.State != MainGameController.EState.GamePlay)
		{
			GenericUIManager.UICamera.clearFlags = m_prevClearFlag;
		}

		// Items that are already fading out are left alone so their fade can finish.
		for(int i=0; i<m_loopTrackList.Count; ++i)
		{
			if(m_loopTrackList[i].currentState != MusicSyncBase.TrackState.STOPPED &&
			   m_loopTrackList[i].currentState != MusicSyncBase.TrackState.FADE_OUT)
				m_loopTrackList[i].Stop();
		}
		
		for(int i=0; i<m_oneShotTrackList.Count; ++i)
		{
			if(m_oneShotTrackList[i].currentState != MusicSyncBase.TrackState.STOPPED &&
			   m_oneShotTrackList[i].currentState != MusicSyncBase.TrackState.FADE_OUT)
				m_oneShotTrackList[i].Stop();
		}
	}
	
	void Update()
	{
		//open/close pause menu with button press
		if( input.GetButtonDown(NBInputManager.EButton.FaceButtonRight) ||
		    input.GetButtonDown(NBInputManager.EButton.Start) || 
		    input.GetButtonDown(NBInputManager.EButton.Select))
		{
			if(MainGameController.Exists)
			{
				MainGameController.ShowPauseMenu(false);
			}
			else
			{
				GenericUIManager.ShowPauseMenu(false);
			}
		}

		// Recomputed each frame: true if any loop or one-shot item is in a state other than
		// STOPPED, and only those items get UpdateTrack.
		isPlaying = false;

		for(int i=0; i<m_loopTrackList.Count; ++i)
		{
			if(m_loopTrackList[i].currentState != MusicSyncBase.TrackState.STOPPED)
			{
				isPlaying = true;
				m_loopTrackList[i].UpdateTrack();
			}
		}
		
		for(int i=0; i<m_oneShotTrackList.Count; ++i)
		{
			if(m_oneShotTrackList[i].currentState != MusicSyncBase.TrackState.STOPPED)
			{
				isPlaying = true;
				m_oneShotTrackList[i].UpdateTrack();
			}
		}

		// Once everything has stopped, the lead time is cleared so the next started item sets a
		// new one through SetLeadTime.
		if(!isPlaying)
		{
			leadTrackStartTime = -1;
		}
	}
	


	//check if current track available
	//method called when resume game and toggle pause menu
	private void CheckTrackAvailability()
	{		
		m_availableTracks.Clear();
		
		// Indices 0 to N-1 mirror the solar systems, N is always unlocked, N+1 needs
		// ShipUpgrades.UpgradeLevels[24] above 0, and N+2 needs at least one executive. Example:
		// three systems with the first two unlocked, upgrade level 0 and one executive gives [0,
		// 1, 3, 5].
		for(int i=0; i<SolarSystemManager.GetAllSolarSystems().Count; ++i)
		{
			if(SolarSystemManager.GetAllSolarSystems()[i].Unlocked)
			{
				m_availableTracks.Add(i);	
				m_musicTracksIndicator[i].color = m_indicatorUnlockedColor;
			}
			else
			{
				m_musicTracksIndicator[i].color = m_indicatorLockedColor;
			}
		}

		//index counter
		int index = SolarSystemManager.GetAllSolarSystems().Count;
		m_availableTracks.Add(index);
		m_musicTracksIndicator[index].color = m_indicatorUnlockedColor;



		index++;
		if(ShipUpgrades.UpgradeLevels[24] > 0)
		{
			m_availableTracks.Add(index);
			m_musicTracksIndicator[index].color = m_indicatorUnlockedColor;
		}
		else
		{
			m_musicTracksIndicator[index].color = m_indicatorLockedColor;
		}

		index++;
		if(ExecutiveManager.NumOfExecutives > 0)
		{
			m_availableTracks.Add(index);
			m_musicTracksIndicator[index].color = m_indicatorUnlockedColor;
		}
		else
		{
			m_musicTracksIndicator[index].color = m_indicatorLockedColor;
		}
	}
	
	//switch by index in AvailableTrack[]
	private void SwitchTab(int id)
	{
		if(m_trackNum != id)
		{
			//indicator color handler
			m_musicTracksIndicator[id].color = m_indicatorSelectedColor;
			if(m_trackNum != -1)
			{
				m_musicTracksIndicator[m_trackNum].color = m_indicatorUnlockedColor;
			}

			for(int i=0; i<m_loopTrackList.Count; ++i)
			{
				if(m_loopTrackList[i].currentState != MusicSyncBase.TrackState.STOPPED &&
				   m_loopTrackList[i].currentState != MusicSyncBase.TrackState.FADE_OUT)
					m_loopTrackList[i].Stop();
			}
			
			for(int i=0; i<m_oneShotTrackList.Count; ++i)
			{
				if(m_oneShotTrackList[i].currentState != MusicSyncBase.TrackState.STOPPED &&
				   m_oneShotTrackList[i].currentState != MusicSyncBase.TrackState.FADE_OUT)
					m_oneShotTrackList[i].Stop();
			}

			m_trackNum = id;

			//track name
			for(int i=0; i<m_trackNameLabel.Length; ++i)
			{
				m_trackNameLabel[i].text = Localization.Get(m_tracks[m_trackNum].trackName);
			}

			//track item (loop theme)
			if(m_tracks.Length > m_trackNum && m_trackNum >= 0)
			{
				for(int i=0; i<m_tracks[m_trackNum].m_loopTracks.Length; ++i)
				{
					if(m_loopTrackList.Count > i)
					{
						m_loopTrackList[i].gameObject.SetActive(true);
						
						MusicManager.AudioClipInfo[] info = new MusicManager.AudioClipInfo[] {
							new MusicManager.AudioClipInfo {
								clip = m_tracks[m_trackNum].m_loopTracks[i].clip,
								isloop = true,
								maxVolume = 1.0f}
						};
						
						// Each item gets a single clip at full volume, routed to the pause-menu
						// mixer group.
						m_loopTrackList[i].Init(info, m_pauseMenuGroup, SetLeadTime);
						m_loopTrackList[i].UpdateIcon(m_tracks[m_trackNum].m_loopTracks[i].iconName);
					}
					else
					{
						GameObject obj = NGUITools.AddChild(m_musicItemGridRoot.gameObject, m_LoopTrackPrefab);
						obj.SetActive(true);
						MusicItem item = obj.GetComponent<MusicItem>();
						
						MusicManager.AudioClipInfo[] info = new MusicManager.AudioClipInfo[] {
							new MusicManager.AudioClipInfo {
								clip = m_tracks[m_trackNum].m_loopTracks[i].clip,
								isloop = true,
								maxVolume = 1.0f}
						};
						
						item.Init(info, m_pauseMenuGroup, SetLeadTime);
						item.UpdateIcon(m_tracks[m_trackNum].m_loopTracks[i].iconName);
						m_loopTrackList.Add(item);
					}
				}
				
				//for more tracks, do deactivation
				for(int i=m_tracks[m_trackNum].m_loopTracks.Length; i<m_loopTrackList.Count; ++i)
				{
					//dont destroy to save time
					m_loopTrackList[i].gameObject.SetActive(false);
				}
				
				//OneShotTracks
				for(int i=0; i<m_tracks[m_trackNum].m_oneShotTracks.Length; ++i)
				{
					if(m_oneShotTrackList.Count > i)
					{
						//active
						m_oneShotTrackList[i].gameObject.SetActive(true);
						
						MusicManager.AudioClipInfo[] info = new MusicManager.AudioClipInfo[] {
							new MusicManager.AudioClipInfo {
								clip = m_tracks[m_trackNum].m_oneShotTracks[i].clip,
								isloop = false,
								maxVolume = 1.0f}
						};
						
						m_oneShotTrackList[i].Init(info, m_pauseMenuGroup, SetLeadTime);
						m_oneShotTrackList[i].UpdateIcon(m_tracks[m_trackNum].m_oneShotTracks[i].iconName);
					}
					else
					{
						GameObject obj = NGUITools.AddChild(m_musicItemGridRoot.gameObject, m_OneShotTrackPrefab);
						obj.SetActive(true);
						MusicItem item = obj.GetComponent<MusicItem>();
						
						MusicManager.AudioClipInfo[] info = new MusicManager.AudioClipInfo[] {
							new MusicManager.AudioClipInfo {
								clip = m_tracks[m_trackNum].m_oneShotTracks[i].clip,
								isloop = false,
								maxVolume = 1.0f}
						};
						
						item.Init(info, m_pauseMenuGroup, SetLeadTime);
						item.UpdateIcon(m_tracks[m_trackNum].m_oneShotTracks[i].iconName);
						m_oneShotTrackList.Add(item);
					}
				}

				for(int i=m_tracks[m_trackNum].m_oneShotTracks.Length; i<m_oneShotTrackList.Count; ++i)
				{
					//dont destroy to save time
					m_oneShotTrackList[i].gameObject.SetActive(false);
				}
			}

			// Asks the grid to lay out its children again, since items were activated, added or
			// hidden.
			m_musicItemGridRoot.repositionNow = true;
		}
	}

	#region Left/Right-Arrow Press

	//Previous Track Button Press
	public void SwitchToPrevTrack()
	{
		// Wraps around. With [0, 1, 3, 5] and current track 0, index -1 becomes 3 and selects
		// track 5.
		int availIndex = m_availableTracks.IndexOf(m_trackNum);
		availIndex--;
		if(availIndex < 0)
			availIndex = m_availableTracks.Count-1;

		SwitchTab(m_availableTracks[availIndex]);
	}

	//Next Track Button Press
	public void SwitchToNextTrack()
	{
		// With [0, 1, 3, 5] and current track 5, index 4 wraps to 0 and selects track 0.
		int availIndex = m_availableTracks.IndexOf(m_trackNum);
		availIndex++;
		if(availIndex >= m_availableTracks.Count)
			availIndex = 0;

		SwitchTab(m_availableTracks[availIndex]);
	}

	#endregion

	#region Background Effect

	/// <summary>
	/// Starts from random RGB, then sets one channel to 1 and one of the other two to 0. Example:
	/// hue 1 and corner 0 give g = 1, r = 0 and a random b, so one channel is always full and one
	/// is always empty.
	/// </summary>
	private Color GenerateRandomSaturatedColor()
	{
		Color tmpColor = new Color(Random.value, Random.value, Random.value, 1.0f);

		//Hue value
		int hueValue = Random.Range(0, 3);
		switch(hueValue)
		{
		case 0:
			tmpColor.r = 1.0f;
			int satCorner = Random.Range(0, 2);
			if(satCorner == 0)
				tmpColor.g = 0.0f;
			else
				tmpColor.b = 0.0f;
			break;
		case 1:
			tmpColor.g = 1.0f;
			satCorner = Random.Range(0, 2);
			if(satCorner == 0)
				tmpColor.r = 0.0f;
			else
				tmpColor.b = 0.0f;
			break;
		case 2:
			tmpColor.b = 1.0f;
			satCorner = Random.Range(0, 2);
			if(satCorner == 0)
				tmpColor.r = 0.0f;
			else
				tmpColor.g = 0.0f;
			break;
		}

		return tmpColor;
	}
	
	public void ChangeBackgroundEffect()
	{
		//get highly saturated color
		Color randomColor = GenerateRandomSaturatedColor();

		//Light Color

		if(m_tweenLightColor)
		{
			m_lightColorTweener.to = randomColor;
			(m_lightColorTweener).enabled = true;
			m_lightColorTweener.PlayForward();
		}

		//Label Effect Color
		if(m_tweenLabelColor)
		{
			// Labels get a second, independent colour rather than the light's.
			randomColor = GenerateRandomSaturatedColor();

			for(int i=0; i<m_backgroundLabelColorTweener.Length; ++i)
				m_backgroundLabelColorTweener[i].effectColor = randomColor;

		}	

	}

	#endregion

	#region Reset Function

	/// <summary>
	/// Looks up track 0 among the unlocked tracks and switches to it.
	/// </summary>
	public void Reset()
	{
		int availIndex = m_availableTracks.IndexOf(0);
		SwitchTab(m_availableTracks[availIndex]);

		//close hidepanel
		if(m_hideTweener.direction == AnimationOrTween.Direction.Reverse)
		{
			m_hideButton.OnClick();
		}
	}

	#endregion

	/// <summary>
	/// Per-track content, where trackName is a localization key resolved with Localization.Get.
	/// </summary>
	[System.Serializable]
	public struct MusicTrack
	{
		public string trackName;
		public track[] m_loopTracks;
		public track[] m_oneShotTracks;
	}

	[System.Serializable]
	public struct track
	{
		public AudioClip clip;
		public string iconName;
	}
}
