/*
 * A singleton that turns gameplay event types into layered music. At Awake it instantiates one
 * MusicSyncBase from the prefab for every global event and for every event of every track. It
 * records each item's position in musicSyncItems in that event's musicItemIndex. TriggerMusic and
 * UnTriggerMusic look up an event first among the global events, then among the current track's
 * events, and toggle the matching item. Update advances every item and switches ENEMY_KILLED off
 * after a timeout. The static members all read m_instance, so they need Awake to have run first.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {

	// TYPEDEFS /////////////////////////////////////////////////////////////////////////
    [System.Serializable]
    public struct AudioClipInfo
    {
        public AudioClip            clip;
        public bool                 isloop;
        public float                maxVolume;
    };

    public enum EventType
    {
        TITLE,
        IDLE,
        FLYING,

        BOOST,

        UI_Generic,
        UI_Planet,

        BATTLE,
        POD_STATE,

        PAUSE_EXECUTIVES,
        ENEMY_KILLED,
        PLAYER_SURROUNDING_ENEMY,
        PAUSE_CREDIT_MINIGAME,
    };

    [System.Serializable]
    public struct MusicEvent
    {
        public EventType        type;
        public AudioClipInfo[]  clips;
        public float            FadeInTime;
        public float            FadeOutTime;

        /// <summary>
        /// Not serialized; Awake fills it with an index into musicSyncItems. Because MusicEvent is
        /// a struct, the write goes through the array element so that it persists.
        /// </summary>
        [System.NonSerializedAttribute]
        public int              musicItemIndex;
    };

    [System.Serializable]
    public struct MusicTrack
    {
        public string           trackName;
        public MusicEvent[]     musicEventsTrack;
        /// <summary>
        /// Seconds that ENEMY_KILLED stays on after the most recent kill on this track;
        /// TriggerMusic copies it into enemyKilledTimer.
        /// </summary>
        public float            enemyKillUntriggerTime;
    }


	// PUBLIC ///////////////////////////////////////////////////////////////////////////
    #region <Singleton>

    static MusicManager m_instance;

    public static bool Exists
    {
        get { return (m_instance != null); }
    }

    #endregion

    public static float MusicMaxVolume{
        get { return MusicManager.maxVol; }
        set { MusicManager.maxVol = value; }
    }

    public static int TrackTotalNum
    {
        // Reads through m_instance, so it needs a live MusicManager.
        get { return m_instance.musicTracks.Length; }
    }

    /// <summary>
    /// -1 means no track is loaded yet; TriggerMusic and UnTriggerMusic do nothing until
    /// SwitchTrack sets a track.
    /// </summary>
    public static int TrackNum = -1;

	// MONOBEHAVIOUR METHODS ////////////////////////////////////////////////////////////
    void Awake(){
        if (m_instance == null)  {
			m_instance = this;
            if (MainGameController.Exists)
            {
                MainGameController.MakeChildOf(this.gameObject);
            }
        } 
        else if (m_instance != this)
        { 
			Destroy(gameObject);
			Debug.LogError("Duplicate "+this.name+" has been deleted!");
		}

        #region Initial

        // Indices follow creation order. For example, with 2 global events and a first track of 3
        // events, the global events get 0 and 1, the track events get 2, 3 and 4, and the next
        // track continues from 5.
        for (int i = 0; i < musicEventAcrossAllSolarSystem.Length; i++)
        {
            GameObject musicEventInstance = (GameObject)Instantiate(this.musicSyncPrefab);
            musicEventInstance.transform.parent = this.transform;
            MusicSyncBase musicSync = musicEventInstance.GetComponent<MusicSyncBase>();
            // Every item gets SetLeadTime as its callback, so any item can refresh the shared lead
            // time.
            musicSync.Init(musicEventAcrossAllSolarSystem[i].clips, this.mainGameGroup, SetLeadTime);
            musicSync.FadeInTime = musicEventAcrossAllSolarSystem[i].FadeInTime;
            musicSync.FadeOutTime = musicEventAcrossAllSolarSystem[i].FadeOutTime;
            musicEventInstance.name = musicEventAcrossAllSolarSystem[i].type.ToString();

            musicSyncItems.Add(musicSync);
            musicEventAcrossAllSolarSystem[i].musicItemIndex = musicSyncItems.Count - 1;
        }

        for (int i = 0; i < musicTracks.Length; i++)
        {
            for (int j = 0; j < musicTracks[i].musicEventsTrack.Length; j++)
            {
                GameObject musicEventInstance = (GameObject)Instantiate(this.musicSyncPrefab);
                musicEventInstance.transform.parent = this.transform;
                MusicSyncBase musicSync = musicEventInstance.GetComponent<MusicSyncBase>();
                musicSync.Init(musicTracks[i].musicEventsTrack[j].clips, this.mainGameGroup, SetLeadTime);
                musicSync.FadeInTime = musicTracks[i].musicEventsTrack[j].FadeInTime;
                musicSync.FadeOutTime = musicTracks[i].musicEventsTrack[j].FadeOutTime;
                musicEventInstance.name = musicTracks[i].musicEventsTrack[j].type.ToString();

                musicSyncItems.Add(musicSync);
                musicTracks[i].musicEventsTrack[j].musicItemIndex = musicSyncItems.Count - 1;
            }
        }

        // Loads track 0, so at least one track must be configured or the index throws.
        SwitchTrack(0);

        #endregion
    }

    /// <summary>
    /// Returns at once for the current track. Otherwise it unloads the old track's clip data, if
    /// there was a track, and loads the new track's clips. Global event clips are not touched.
    /// trackNum is not range-checked, so an invalid value throws.
    /// </summary>
    public static void SwitchTrack(int trackNum)
    {
        if (TrackNum == trackNum)
        {
            return;
        }

        if (TrackNum >= 0) {
        for (int i = 0; i < m_instance.musicTracks[TrackNum].musicEventsTrack.Length; i++)
        {
            for (int j = 0; j < m_instance.musicTracks[TrackNum].musicEventsTrack[i].clips.Length; j++)
            {
				m_instance.musicTracks[TrackNum].musicEventsTrack[i].clips[j].clip.UnloadAudioData();
            }
        }
        }
        // TrackNum must hold the new value before the load loop, because that loop indexes with
        // it.
        TrackNum = trackNum;

        for (int i = 0; i < m_instance.musicTracks[TrackNum].musicEventsTrack.Length; i++)
        {
            for (int j = 0; j < m_instance.musicTracks[TrackNum].musicEventsTrack[i].clips.Length; j++)
            {
                m_instance.musicTracks[TrackNum].musicEventsTrack[i].clips[j].clip.LoadAudioData();
            }
        }
        TrackNum = trackNum;
        // A zero timer makes the next Update untrigger ENEMY_KILLED, so a kill state does not
        // carry over into the new track.
        m_instance.enemyKilledTimer = 0;
    }

	// METHODS ////////////////////////////////////////////////////////////////////////
    void Update()
    {
        // Items of all tracks, not only the current one, are advanced every frame.
        for (int i = 0; i < musicSyncItems.Count; ++i) {
            musicSyncItems[i].UpdateTrack();
        }


        // The timer keeps going negative after it expires. UnTriggerMusic(ENEMY_KILLED) is then
        // called on every frame until a kill resets the timer.
        enemyKilledTimer -= Time.deltaTime;
        if (enemyKilledTimer <= 0)
        {
            MusicManager.UnTriggerMusic(EventType.ENEMY_KILLED);
        }
    }

	// METHODS ////////////////////////////////////////////////////////////////////////
    private void SetLeadTime()
    {
        bool allInactive = true;
        for (int i = 0; i < musicSyncItems.Count; i++)
        {
            if (musicSyncItems[i].currentState != MusicSyncBase.TrackState.STOPPED)
            {
                allInactive = false;
            }
        }
        if (allInactive)
        {
            leadTime = AudioSettings.dspTime;
        }
    }

	// INTERFACE METHODS //////////////////////////////////////////////////////////////
    public static void TriggerMusic(EventType t)
    {
        if (TrackNum == -1)
        {
            return;
        }
        //If kill trigger enemy
        if (t == EventType.ENEMY_KILLED)
        {
            // Each kill restarts the countdown. With enemyKillUntriggerTime 4, the event goes off
            // about 4 seconds after the last kill.
            m_instance.enemyKilledTimer = m_instance.musicTracks[TrackNum].enemyKillUntriggerTime;
        }

		// Global events win over a track event of the same type, and only the first match is
		// toggled.
		for (int i = 0; i < m_instance.musicEventAcrossAllSolarSystem.Length; i++)
        {
			if (m_instance.musicEventAcrossAllSolarSystem[i].type == t)
            {
				// Global events start from the current DSP time, not from the shared lead time.
				m_instance.musicSyncItems[m_instance.musicEventAcrossAllSolarSystem[i].musicItemIndex].ToggleOn(AudioSettings.dspTime);
                return;
            }
        }

        for (int i = 0; i < m_instance.musicTracks[TrackNum].musicEventsTrack.Length; i++)
        {
            if (m_instance.musicTracks[TrackNum].musicEventsTrack[i].type == t)
            {
                // Track events start from leadTime so layers of the same track stay aligned.
                // leadTime stays -1 until some item invokes SetLeadTime.
                m_instance.musicSyncItems[m_instance.musicTracks[TrackNum].musicEventsTrack[i].musicItemIndex].ToggleOn(m_instance.leadTime);
                return;
            }
        }
    }

    public static void UnTriggerMusic(EventType t)
    {
        if (TrackNum == -1)
        {
            return;
        }

        for (int i = 0; i < m_instance.musicEventAcrossAllSolarSystem.Length; i++)
        {
            if (m_instance.musicEventAcrossAllSolarSystem[i].type == t)
            {
				m_instance.musicSyncItems[m_instance.musicEventAcrossAllSolarSystem[i].musicItemIndex].ToggleOff(true);
                return;
            }
        }

        for (int i = 0; i < m_instance.musicTracks[TrackNum].musicEventsTrack.Length; i++)
        {
            if (m_instance.musicTracks[TrackNum].musicEventsTrack[i].type == t)
            {
                m_instance.musicSyncItems[m_instance.musicTracks[TrackNum].musicEventsTrack[i].musicItemIndex].ToggleOff(false);
                return;
            }
        }
    }

    /// <summary>
    /// Sets exposed mixer parameters named exactly after the two groups. 0 dB is full level and -80
    /// dB is the mixer's floor, so one group is audible while the other is silenced.
    /// </summary>
    public static void TogglePauseMenu(bool b)
    {
        if (b)
        {
            m_instance.mixer.SetFloat(m_instance.pauseMenuGroup.name, 0f);
            m_instance.mixer.SetFloat(m_instance.mainGameGroup.name, -80f);
        }
        else
        {
            m_instance.mixer.SetFloat(m_instance.pauseMenuGroup.name, -80f);
            m_instance.mixer.SetFloat(m_instance.mainGameGroup.name, 0f);
        }
    }

    /// <summary>
    /// Default 0.75; in this class it is read and written only through MusicMaxVolume.
    /// </summary>
    private static float maxVol = 0.75f;

    [SerializeField] private MusicEvent[] musicEventAcrossAllSolarSystem;
    [SerializeField] private MusicTrack[] musicTracks;
    [SerializeField] private GameObject musicSyncPrefab;

    [SerializeField] private AudioMixer mixer;
    [SerializeField] private AudioMixerGroup pauseMenuGroup;
    [SerializeField] private AudioMixerGroup mainGameGroup;
    private float enemyKilledTimer = 0;
    /// <summary>
    /// Holds the global event items first, then each track's items in order; musicItemIndex values
    /// point into this list.
    /// </summary>
    private List<MusicSyncBase> musicSyncItems = new List<MusicSyncBase>();
    /// <summary>
    /// Stays -1 until SetLeadTime first finds every item stopped.
    /// </summary>
    private double leadTime = -1;
}
