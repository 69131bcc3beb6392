/*
 * Runs the game's top-level flow as one scene object that other code reaches through static
 * members. A static EState value has a setter that passes each change on to the UI manager, the
 * music and UbhTimer. Start runs the boot sequence once: intro video, asset and save loading, and
 * opening every menu once behind the loading bar. It ends in FrontEnd, after which Update reads
 * input for the current state, counts play time and autosaves. The Show* methods move the ship in
 * and out of the planet, mothership, galaxy and pause screens, mostly switching State inside a
 * transition callback, and a per-solar-system timer array tracks a planet-to-planet speed
 * challenge.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Utility;

public class MainGameController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Static members that reach instance fields, inspector sounds or
    /// coroutines go through it, so those calls need the controller to have woken up first.
    /// </summary>
    private static MainGameController m_instance;

    /// <summary>
    /// Lets other code check for the controller before calling members that dereference the
    /// instance.
    /// </summary>
    public static bool Exists
    {
        get
        {
            return m_instance != null;
        }
    }

    // Game State
    public enum EState
    {
        /// <summary>
        /// The numeric values double as indices into GenericUIManager.MenuRoots, and Start uses
        /// Pause, FrontEnd and UI that way. Reordering the members changes which menu root gets
        /// toggled.
        /// </summary>
        Loading,
        FrontEnd,
        GamePlay,
        Pause,
        UI,
        CutScene,
        Tutorial,

        /// <summary>
        /// Max is the starting value of m_state, not a playable state. The first assignment of any
        /// real state therefore always differs from it and runs the setter's side effects.
        /// </summary>
        Max
    }
    private static EState m_state = EState.Max;
    public static EState State
    {
        get
        {
            return m_state;
        }
        set
        {
            // Assigning the current state again does nothing: no UI, music or timer calls are
            // made.
            if (m_state != value)
            {
                // Only the state being left matters here, and only Pause has exit handling.
                // Leaving Pause for Loading closes whichever of the galaxy, planet and mothership
                // screens are active and clears pauseFromGamePlay.
                switch (m_state)
                {
                    //leave pause state
                    case EState.Pause:
                        if (value == EState.Loading) //if going back to loading, close all the UI
                        {
                            if (GenericUIManager.GetGalaxyUIManager().gameObject.activeSelf)
                            {
                                GenericUIManager.ShowGalaxyUI(false);
                            }
                            if (GenericUIManager.GetPlanetUIManager().gameObject.activeSelf)
                            {
                                GenericUIManager.ShowPlanetUI(false);
                            }
                            if (GenericUIManager.GetMotherBaseUIManager().gameObject.activeSelf)
                            {
                                GenericUIManager.ShowMothershipUI(false);
                            }
                            pauseFromGamePlay = false;
                        }
                        break;
                }

                // The UI manager hears about the new state before m_state changes. Tutorial is the
                // one state not forwarded: it only turns UI input off, and any other state turns
                // UI input back on.
                if (GenericUIManager.Exists)
                {
                    if (value == EState.Tutorial)
                    {
                        GenericUIManager.EnableUIInput = false;
                    }
                    else
                    {
                        GenericUIManager.EnableUIInput = true;
                        GenericUIManager.State = value;
                    }
                }

                m_state = value;

                // Reacts to the state just entered. GamePlay is the only state that resumes
                // UbhTimer. Loading leaves the timer as it is and only switches to title music,
                // and every other state pauses the timer.
                switch (m_state)
                {
                    case EState.Loading:
                        MusicManager.TriggerMusic(MusicManager.EventType.TITLE);
                        break;
                    case EState.GamePlay:
                        MusicManager.TriggerMusic(MusicManager.EventType.IDLE);
                        UbhTimer.Instance.Resume();
                        break;
                    case EState.UI:
                        MusicManager.UnTriggerMusic(MusicManager.EventType.IDLE);
                        UbhTimer.Instance.Pause();
                        break;
                    case EState.Pause:
                        MusicManager.UnTriggerMusic(MusicManager.EventType.IDLE);
                        UbhTimer.Instance.Pause();
                        break;
                    case EState.FrontEnd:
                        UbhTimer.Instance.Pause();
                        break;
                    default:
                        UbhTimer.Instance.Pause();
                        break;
                }
            }
        }
    }

    //screen locked with ufo state
    public static bool m_isScreenLocked = false;
    /// <summary>
    /// Toggling the lock switches between screen-space battle and normal flight. The battle UI and
    /// the camera's screen-space collider follow the new value, and the radar gets the opposite.
    /// The battle UI is labelled with the current scout spawner's name, or an empty string when
    /// there is none.
    /// </summary>
    public static bool IsScreenLocked
    {
        get
        {
            return m_isScreenLocked;
        }
        set
        {
            if (m_isScreenLocked != value)
            {
                m_isScreenLocked = value;
                GenericUIManager.ShowScreenSpaceBattleUI(value, ScoutSpawnerController.currentSpawner != null ? ScoutSpawnerController.currentSpawner.name : string.Empty);
                PlayerCamera.EnableScreenSpaceCollider(value);
                RadarManager.EnableRadar(!value);
                // Locking hides the advisor and remembers the HUD state, hiding the HUD only if it
                // was Shown or Showing. Unlocking brings it back only in those same two cases, so
                // a HUD that was Hidden when the lock began stays hidden after it ends.
                if (value)
                {
                    Advisor.Instance.HideImmediate(true);
                    managerHUDPrevState = ManagerHUD.State;
                    if (managerHUDPrevState == ManagerHUD.EState.Shown ||
                         managerHUDPrevState == ManagerHUD.EState.Showing)
                    {
                        ManagerHUD.State = ManagerHUD.EState.Hiding;
                    }
                    
                }
                else if (managerHUDPrevState == ManagerHUD.EState.Shown ||
                         managerHUDPrevState == ManagerHUD.EState.Showing)
                {
                    ManagerHUD.State = ManagerHUD.EState.Showing;
                }

                // [NAB-57] TUTORIAL -- this tutorial dialogs if player goes into screenbar
                if (State != EState.Loading)
                {
                    //launch tutorial
                    var tut = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.ScreenLockBattle);
                    // While State is not Loading, the dialog is queued on every lock or unlock
                    // until the tutorial is marked seen.
                    if (!tut.Seen)
                    {
                        Advisor.Instance.QueueDialog(tut);
                    }
                }

                // The lock sound plays on locking but not on unlocking, and it reads the inspector
                // array through m_instance.
                if (m_isScreenLocked)
                {
                    SoundManager.PlayAudioSet(m_instance.m_screenLockSoundEffect, SoundManager.EImportantLevel.High);
                }
            }
        }
    }
    /// <summary>
    /// Written only when locking and read on unlock to decide whether to show the HUD again. It is
    /// static, so it is shared across the class.
    /// </summary>
    public static ManagerHUD.EState managerHUDPrevState;

    //player time played
    private float m_timePlayed = 0;
    /// <summary>
    /// Static wrapper over the instance field. The field grows every frame in Update whatever the
    /// state, and outside code can overwrite it.
    /// </summary>
    public static float timePlayed
    {
        get
        {
            return m_instance.m_timePlayed;
        }
        set
        {
            m_instance.m_timePlayed = value;
        }
    }

    /// <summary>
    /// Audio sets assigned in the inspector. The screen-lock setter and the transition methods play
    /// them through SoundManager at high importance.
    /// </summary>
    [Header("Sound Effect")]
    [SerializeField] private SoundManager.SFXInfo[] m_screenLockSoundEffect;
    [SerializeField] private SoundManager.SFXInfo[] m_planetLandingSoundEffect;
    [SerializeField] private SoundManager.SFXInfo[] m_planetTakeOffSoundEffect;
    [SerializeField] private SoundManager.SFXInfo[] m_menuCloseSoundEffect;

    /// <summary>
    /// Chooses where closing the pause menu returns: GamePlay when true, UI when false. Update sets
    /// it just before opening the pause menu from either of those states.
    /// </summary>
    public static bool pauseFromGamePlay = true;
    /// <summary>
    /// Debug framerate display: the seconds since the last display update and the frame count
    /// recorded at that update.
    /// </summary>
    private float m_framerateUpdateTimer = 0;
    private int m_framerateCount = 0;

    public static bool EnableControllerRumble = true;
    /// <summary>
    /// Autosave countdown in seconds. Awake starts it at 120, and it goes back to 120 after each
    /// autosave.
    /// </summary>
    private float m_saveTimer = 0;

    /// <summary>
    /// When false, Start and Select no longer open the pause menu from GamePlay or UI.
    /// </summary>
    public static bool allowPause = true;
    /// <summary>
    /// Radius around the player ship that is cleared of enemies before entering a planet, the
    /// mothership or the galaxy view.
    /// </summary>
    const float OnPlanetClearEnemyRadius = 50;
    //time travel from nearest planet to furthest planet (speed challenge)
    float[] m_minTimeFromNearestPlanetToFurthestPlanet = null;

    /// <summary>
    /// Enables the gyroscope, hides the cursor and claims the singleton slot. A later copy destroys
    /// its own GameObject, so the first controller is the one that stays.
    /// </summary>
    void Awake()
    {
        Input.gyro.enabled = true;

        Cursor.visible = false;

        if (m_instance == null)
        {
            m_instance = this;
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }

        m_saveTimer = 120f; //start save timer
    }

    /// <summary>
    /// Boot sequence, run once as a coroutine. Each wait loop yields until the system it depends on
    /// reports ready, so the order below is the order in which the game comes up.
    /// </summary>
    IEnumerator Start()
    {
        //wait until video streaming and audio streaming is ready
        while (!VideoController.IsReady)
        {
            yield return null;
        }

        while (!SoundManager.IsReady)
        {
            yield return null;
        }

        // Plays the intro video and polls every frame. Pressing the face-down button at highest
        // input priority stops it early.
        VideoController.PlayVideo();
        while (!VideoController.IsStopped)
        {
            //skip cinematic on pressing "A" button
            if (NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonDown, NBInputManager.EInputPriority.P99_Highest))
            {
                VideoController.StopVideo();
                break;
            }
            yield return null;
        }

        // From here until FrontEnd the game stays in Loading, which also keeps the autosave
        // countdown in Update from running.
        State = EState.Loading;

        //Loads All Sprites in the Game from LoaderController
        GameLoaderManager.StartLoading();
        while (GameLoaderManager.LoadingPercentage < 1.0f)
        {
            yield return null;
        }

        //Pooling for Bullets
        yield return StartCoroutine(NB_UbhBulletController.InitializeGamePlayBullets());

        //wait for savemanager to not busy
        while (SaveDataManager.State != SaveDataManager.ESaveLoadState.None)
        {
            // The save manager is polled on fixed-update ticks. Loading starts only once it is
            // idle, and the second loop waits for the load to finish before any UI is opened.
            yield return new WaitForFixedUpdate();
        }

        //Load Back User's Profile
        Debug.LogError("Maingamecontroller start loading...");
        SaveDataManager.Load();

        while (SaveDataManager.State != SaveDataManager.ESaveLoadState.None)
        {
            yield return new WaitForFixedUpdate();
        }

        Debug.LogError("Maingamecontroller finished loading.");

        //start Music
        MusicManager.TriggerMusic(MusicManager.EventType.TITLE);

        // Share of the loading bar spent on opening menus, with each opened menu adding 0.3 /
        // totalNumberOfUI. With 4 pause pages and 3 mothership pages that is 9 steps of about
        // 0.033, adding 0.3 in total.
        float leftLoadingBar = 0.3f;

        // The +2 counts the planet and galaxy screens, each opened once. The cloud sync panel is
        // not counted.
        float totalNumberOfUI = GenericUIManager.pauseMenuMultiUI.MenuCount +
            GenericUIManager.motherShipMultiUI.MenuCount + 2;

        // The three menu roots are turned on so their screens can be opened while the loading
        // screen still covers them.
        GenericUIManager.MenuRoots[(int)EState.Pause].root.SetActive(true);
        GenericUIManager.MenuRoots[(int)EState.FrontEnd].root.SetActive(true);
        GenericUIManager.MenuRoots[(int)EState.UI].root.SetActive(true);

        // Show pause menu first to cache data
        GenericUIManager.ShowPauseMenu(true);
        // Steps through every pause menu page, one frame apart, so each page is shown once.
        // cutTo(0) then returns to the first page.
        for (int i = 0; i < GenericUIManager.pauseMenuMultiUI.MenuCount; i++)
        {
            GenericUIManager.pauseMenuMultiUI.cutLeft();

            GenericUIManager.GetLoadingScreen().ChangeProgressBar(GenericUIManager.GetLoadingScreen().GetProgressBarValue() +
                                                                  leftLoadingBar / (float)totalNumberOfUI);
            yield return new WaitForEndOfFrame();
        }

        GenericUIManager.pauseMenuMultiUI.cutTo(0);

        // Show planet ui to cache data and objects
        GenericUIManager.ShowPlanetUI(true);
        GenericUIManager.GetLoadingScreen().ChangeProgressBar(GenericUIManager.GetLoadingScreen().GetProgressBarValue() + leftLoadingBar / (float)totalNumberOfUI);


        GenericUIManager.ShowMothershipUI(true);
        // Same one-page-per-frame pass over the mothership menu, which also ends back on page 0.
        for (int i = 0; i < GenericUIManager.motherShipMultiUI.MenuCount; i++)
        {
            GenericUIManager.motherShipMultiUI.cutLeft();

            GenericUIManager.GetLoadingScreen().ChangeProgressBar(GenericUIManager.GetLoadingScreen().GetProgressBarValue() + leftLoadingBar /
                (float)totalNumberOfUI);
            yield return new WaitForEndOfFrame();
        }
        GenericUIManager.motherShipMultiUI.cutTo(0);

        GenericUIManager.ShowGalaxyUI(true);
        GenericUIManager.GetLoadingScreen().ChangeProgressBar(GenericUIManager.GetLoadingScreen().GetProgressBarValue() + leftLoadingBar / (float)totalNumberOfUI);
        yield return new WaitForEndOfFrame();

        // To cache data for Cloud Sync
        CloudSyncUIManager cloudUI = GenericUIManager.MenuRoots[(int)EState.FrontEnd].root.GetComponentInChildren<CloudSyncUIManager>(true);
        // Passing true to GetComponentInChildren also finds the panel while it is inactive. When
        // there is no such panel, this step and its later deactivation are skipped.
        if (cloudUI != null)
        {
            cloudUI.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
        }

        //Wait for Animation to Appear and Disappear
        yield return new WaitForSeconds(Time.deltaTime);

        // Everything opened above is closed again and the roots turned off, so the UI starts
        // hidden once loading ends.
        GenericUIManager.ShowPlanetUI(false);
        GenericUIManager.ShowMothershipUI(false);
        GenericUIManager.ShowGalaxyUI(false);
        GenericUIManager.ShowPauseMenu(false);
        GenericUIManager.MenuRoots[(int)EState.Pause].root.SetActive(false);
        GenericUIManager.MenuRoots[(int)EState.FrontEnd].root.SetActive(false);
        GenericUIManager.MenuRoots[(int)EState.UI].root.SetActive(false);

        if (cloudUI != null)
        {
            cloudUI.gameObject.SetActive(false);
        }

        // Locking and then unlocking runs both branches of the IsScreenLocked setter once. State
        // is still Loading, so the ScreenLockBattle tutorial is not queued, but the lock sound
        // does play on the first assignment.
        IsScreenLocked = true;
        IsScreenLocked = false;

        // The boot ends in FrontEnd, where Update waits for input to leave the title screen.
        State = EState.FrontEnd;


        //teleport player to mother base
        PlayerShip.ToMotherbasePosition();

        yield return null;
    }



    /// <summary>
    /// Per-frame work in a fixed order: play time, input for the current state, the debug framerate
    /// and level info, then the autosave countdown.
    /// </summary>
    void Update()
    {
		m_timePlayed += Time.deltaTime;

        switch (State)
        {
            case EState.Loading:
                {
                }
                break;
            case EState.FrontEnd:
                {
                    //Camera movement
                    if (NBInputManager.GetButtonDown(NBInputManager.EButton.Start, NBInputManager.EInputPriority.P99_Highest) ||
                        NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonDown, NBInputManager.EInputPriority.P99_Highest) ||
                        Input.GetMouseButtonDown(0))
                    {
                        // Start, the face-down button or a left mouse click each leave the title
                        // screen. State stays FrontEnd until the hyperspace callback in
                        // StartGameOnFE switches it.
                        StartGameOnFE();
                    }
                }
                break;
            case EState.GamePlay:
                {
                    if (allowPause && (NBInputManager.GetButtonDown(NBInputManager.EButton.Start, NBInputManager.EInputPriority.P99_Highest) ||
                                       NBInputManager.GetButtonDown(NBInputManager.EButton.Select, NBInputManager.EInputPriority.P99_Highest)))
					{
                        pauseFromGamePlay = true;
                        ShowPauseMenu(true);
                    }

                    //visor tracking
                    if (NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonUp, NBInputManager.EInputPriority.P99_Highest) && 
                        !IsScreenLocked && RadarManager.RadarUpgrades[(int)RadarManager.RadarUpgradeType.IndicatorToBusinessman] > 0)
                    {
                        // The HUD toggle needs the face-up button, no screen lock, and at least
                        // one level of the radar upgrade at IndicatorToBusinessman.
                        GenericUIManager.ToggleManagerHUD();
                    }

                    // Speed challenge timer for the current solar system. -1 means no attempt is
                    // running, and any value of 0 or more grows by the frame time while in
                    // GamePlay. The array is created in StartGameOnFE, so this relies on that
                    // having run before GamePlay is entered.
                    if (m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[SolarSystemManager.CurrentSolarSystemIndex] >= 0)
                    {
                        m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[SolarSystemManager.CurrentSolarSystemIndex] += Time.deltaTime;
                    }
                }
                break;
            case EState.Pause:
                {
                    //currently only can be closed by close button
                }
                break;
			case EState.UI:
				if (allowPause && (NBInputManager.GetButtonDown (NBInputManager.EButton.Start, NBInputManager.EInputPriority.P99_Highest) ||
						NBInputManager.GetButtonDown (NBInputManager.EButton.Select, NBInputManager.EInputPriority.P99_Highest))) {
					// Pausing from a UI screen clears pauseFromGamePlay, so closing the pause menu
					// returns to UI instead of GamePlay.
					pauseFromGamePlay = false;
					ShowPauseMenu (true);
				}
				break;
        }

        if (GenericUIManager.Exists)
        {
            //show framerate count (debug builds only)
            if (Debug.isDebugBuild)
            {
                m_framerateUpdateTimer += Time.deltaTime;
                // Counts frames over a window just over one second. If frameCount moved from 1000
                // to 1061 during that window, "61" is shown and the window restarts.
                if (m_framerateUpdateTimer > 1)
                {
                    GenericUIManager.UpdateFramerateCount((Time.frameCount - m_framerateCount).ToString());
                    m_framerateCount = Time.frameCount;
                    m_framerateUpdateTimer = 0;
                }
            }
            GenericUIManager.UpdateLevelInfo();
        }

        //save - re-check so if the menu is still the same do not save (for eg pause from title screen)
        if (State != EState.Loading && State != EState.FrontEnd)
        {
            // The countdown runs in GamePlay, UI, Pause, CutScene and Tutorial. It is frozen, not
            // reset, while in Loading or FrontEnd.
            m_saveTimer -= Time.deltaTime;
            if (m_saveTimer <= 0)
            {
                if (State != EState.Loading)
                {
                    SaveDataManager.Save();
                }
                // Restarting at 120 gives one autosave per two minutes of counted time, on top of
                // the saves the screen transitions make.
                m_saveTimer = 120f;
            }
        }
    }

    /// <summary>
    /// Leaves the title screen through the hyperspace animation. All the state work happens in the
    /// delegate passed to ToHyperSpace.
    /// </summary>
    public static void StartGameOnFE()
    {
        GenericUIManager.GetTitleScreen().ToHyperSpace(null, delegate
        {
            // Setting GamePlay here resumes UbhTimer and starts the idle music through the State
            // setter.
            State = EState.GamePlay;

		//show hud
		ManagerHUD.State = ManagerHUD.EState.Showing;
		ManagerHUD.State = ManagerHUD.EState.Hiding;

		MusicManager.TriggerMusic(MusicManager.EventType.IDLE);
		MusicManager.UnTriggerMusic(MusicManager.EventType.TITLE);


		//reset time travel
		m_instance.m_minTimeFromNearestPlanetToFurthestPlanet = new float[SolarSystemManager.GetAllSolarSystems().Count];
		// A fresh speed challenge array is made with one slot per solar system, all set to -1, so
		// no attempt is running when a session starts.
		for (int i = 0; i < m_instance.m_minTimeFromNearestPlanetToFurthestPlanet.Length; i++)
		{
			m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[i] = -1f;
		}

		pauseFromGamePlay = false;
    });
	}

    #region state relating system
    /// <summary>
    /// Finds enemy colliders within radius of the player ship. With doExplosion, each matching
    /// enemy explodes and receives dropMoolah. Without it, only Normal enemies disappear and other
    /// types are left alone. ignoreBoss skips bosses in both cases.
    /// </summary>
    public static void ClearSurroundingEnemies(float radius, bool doExplosion = false, bool dropMoolah = false, bool ignoreBoss = false)
    {
        Collider2D[] collideds = Physics2D.OverlapCircleAll(PlayerShip.GetTransform().position, radius, LayerMasks.EnemyMask);
        foreach (var collided in collideds)
        {
            EnemyAI enemy = collided.GetComponent<EnemyAI>();
            if (enemy != null)
            {
                if (ignoreBoss && enemy.type == EnemyAI.EnemyType.Boss) { continue; }

                if (doExplosion)
                {
                    enemy.OnExplode(dropMoolah);
                }
                else if (enemy.type == EnemyAI.EnemyType.Normal)
                {
                    enemy.OnDisappear();
                }
            }
        }
    }

    /// <summary>
    /// Damages nearby enemies whose type appears in enemyDamaged and whose bullet, laser and
    /// missile weakness values are all exactly 1. A null list damages nothing, and a type listed
    /// twice hits a matching enemy twice. The damage value is passed to DoDamage negated.
    /// </summary>
    public static void DamageSurroundingEnemies(float radius, float damage, EnemyAI.EnemyType[] enemyDamaged)
    {
        Collider2D[] collideds = Physics2D.OverlapCircleAll(PlayerShip.GetTransform().position, radius, LayerMasks.EnemyMask);
        foreach (var collided in collideds)
        {
            EnemyAI enemy = collided.GetComponent<EnemyAI>();
            if (enemy != null && enemyDamaged != null)
            {
                foreach (var enemyType in enemyDamaged)
                {
                    if (enemy.type == enemyType &&
                        EnemyInfoDataFile.Data.enemyInfos[enemy.EnemyID].weaknessToBullet == 1 &&
                        EnemyInfoDataFile.Data.enemyInfos[enemy.EnemyID].weaknessToLaser == 1 &&
                        EnemyInfoDataFile.Data.enemyInfos[enemy.EnemyID].weaknessToMissile == 1)
                    {
                        enemy.DoDamage(-damage, new Health.DamageInfo());
                    }
                }
            }
        }
    }

    //go up to the planet
    public static void ShowPlanetUI(bool isShown, GameObject planet = null)
    {
        // Entering clears nearby enemies and all bullets, and the landing sound is requested right
        // after the transition starts. The state change, the save and the planet screen wait for
        // the transition callback.
        if (isShown)
        {
            ClearSurroundingEnemies(OnPlanetClearEnemyRadius);
            WeaponManager.ClearAllBullets();

            ShipTransitionManager.PlayShipTransition(ShipTransitionManager.ShipTransitionType.EnterPlanet, delegate ()
            {
                State = EState.UI;
                SaveDataManager.Save();
                GenericUIManager.ShowPlanetUI(true, planet);

                //check for speed challenge clear
                if (planet == SolarSystemManager.CurrentSolarSystem.GetAllRandomizePlanets()[SolarSystemManager.CurrentSolarSystem.GetAllRandomizePlanets().Count - 1].gameObject && //is at furthest planet
                    m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[SolarSystemManager.CurrentSolarSystemIndex] > 0) //the beginning planet must be visited
                {
                    // Stat entries for each system are assumed to be consecutive in the enum, e.g.
                    // system 2 maps to STAT_MinTimeFromNearestPlanetToFurthestPlanet_Sol1 + 2.
                    StatisticManager.StatType stat = StatisticManager.StatType.STAT_MinTimeFromNearestPlanetToFurthestPlanet_Sol1 + SolarSystemManager.CurrentSolarSystemIndex;

                    // A landing counts only at the last planet in GetAllRandomizePlanets with a
                    // timer above 0, and a stored stat of 0 means there is no record yet. With the
                    // timer at 42.5 s, a stored best of 50 is replaced by 42.5, while a stored
                    // best of 40 is kept.
                    if (StatisticManager.GetStat(stat) == 0 ||
                        StatisticManager.GetStat(stat) >= m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[SolarSystemManager.CurrentSolarSystemIndex])
                    {
                        StatisticManager.SetStat(stat, m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[SolarSystemManager.CurrentSolarSystemIndex]);
                    }
                }
                else
                {
                    // Landing anywhere but the furthest planet, or with no timer running, cancels
                    // the attempt.
                    m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[SolarSystemManager.CurrentSolarSystemIndex] = -1;
                }
            });
            SoundManager.PlayAudioSet(m_instance.m_planetLandingSoundEffect, SoundManager.EImportantLevel.High);
        }

        else
        {

            // Leaving plays the close and take-off sounds at once. The callback hides the planet
            // screen, returns to GamePlay, saves, and queues the ExitPlanet tutorial once at least
            // one extractor has been built.
            ShipTransitionManager.PlayShipTransition(ShipTransitionManager.ShipTransitionType.LeavePlanet, delegate ()
            {
                GenericUIManager.ShowPlanetUI(false, null);
                State = EState.GamePlay;
                SaveDataManager.Save();

                if (State != EState.Loading &&
                    StatisticManager.GetStat(StatisticManager.StatType.STAT_TotalNumberOfExtractorBuilt) > 0) //level up surface sample extractor in planet >= 1 time
                {
                    Advisor.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.ExitPlanet));
                }
                //check for speed challenge continue
                if (planet == SolarSystemManager.CurrentSolarSystem.GetAllRandomizePlanets()[0].gameObject) //is at beginning planet
                {
                    // Taking off from the first randomized planet starts the speed challenge at 0,
                    // and Update then counts it up.
                    m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[SolarSystemManager.CurrentSolarSystemIndex] = 0;
                }
            });
            SoundManager.PlayAudioSet(m_instance.m_menuCloseSoundEffect, SoundManager.EImportantLevel.High);
            SoundManager.PlayAudioSet(m_instance.m_planetTakeOffSoundEffect, SoundManager.EImportantLevel.High);
        }
    }

    //go to mothership
    public static void ShowMotherShipUI(bool isShown)
    {
        // Entering resets the speed challenge straight away rather than in the callback. The
        // callback switches to UI, removes player weapon drones, opens the mothership screen,
        // restores the ship and saves.
        if (isShown)
        {
            ClearSurroundingEnemies(OnPlanetClearEnemyRadius);
            WeaponManager.ClearAllBullets();

            ShipTransitionManager.PlayShipTransition(ShipTransitionManager.ShipTransitionType.EnterMotherBase, delegate ()
            {
                State = EState.UI;

                DroneController.ClearAllDrone(DroneAI.DroneType.PlayerWeaponDrone);

                GenericUIManager.ShowMothershipUI(true);
                PlayerShip.Restore();
                SaveDataManager.Save();
            });

            //reset speed challenge
            m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[SolarSystemManager.CurrentSolarSystemIndex] = -1;

            SoundManager.PlayAudioSet(m_instance.m_planetLandingSoundEffect, SoundManager.EImportantLevel.High);
        }
        else
        {
            // Leaving removes player weapon drones again and saves before GamePlay is set.
            ShipTransitionManager.PlayShipTransition(ShipTransitionManager.ShipTransitionType.LeaveMotherBase, delegate ()
            {
                GenericUIManager.ShowMothershipUI(false);
                DroneController.ClearAllDrone(DroneAI.DroneType.PlayerWeaponDrone);
                SaveDataManager.Save();
                State = EState.GamePlay;
            });
            SoundManager.PlayAudioSet(m_instance.m_menuCloseSoundEffect, SoundManager.EImportantLevel.High);
            SoundManager.PlayAudioSet(m_instance.m_planetTakeOffSoundEffect, SoundManager.EImportantLevel.High);
        }
    }

    //go to galaxy
    public static void ShowGalaxyUI(bool isShown, bool showTransition = true)
    {
        // With showTransition false, the galaxy screen opens at once instead of after the wormhole
        // animation. In both cases the speed challenge is reset.
        if (isShown)
        {
            ClearSurroundingEnemies(OnPlanetClearEnemyRadius);
            WeaponManager.ClearAllBullets();

            if (showTransition)
            {
                ShipTransitionManager.PlayShipTransition(ShipTransitionManager.ShipTransitionType.EnterWormhole, delegate ()
                {
                    State = EState.UI;
                    GenericUIManager.ShowGalaxyUI(true);
                    SaveDataManager.Save();
                });
            }
            else
            {
                State = EState.UI;
                SaveDataManager.Save();
                GenericUIManager.ShowGalaxyUI(true);
            }
            //reset speed challenge
            m_instance.m_minTimeFromNearestPlanetToFurthestPlanet[SolarSystemManager.CurrentSolarSystemIndex] = -1;
        }

        else
        {
            // Leaving without a transition makes no save, unlike the animated path. The close
            // sound plays in both cases.
            if (showTransition)
            {
                ShipTransitionManager.PlayShipTransition(ShipTransitionManager.ShipTransitionType.LeaveWormhole, delegate ()
                {
                    GenericUIManager.ShowGalaxyUI(false);
                    State = EState.GamePlay;
                    SaveDataManager.Save();
                });
            }
            else
            {
                GenericUIManager.ShowGalaxyUI(false);
                State = EState.GamePlay;
            }
            SoundManager.PlayAudioSet(m_instance.m_menuCloseSoundEffect, SoundManager.EImportantLevel.High);
        }
    }

    /// <summary>
    /// Opening sets Pause before showing the menu. Closing hides the menu and returns to GamePlay
    /// or UI according to pauseFromGamePlay, which Update set when the menu was opened.
    /// </summary>
    public static void ShowPauseMenu(bool isShown)
    {
        if (isShown)
        {
            State = EState.Pause;
            GenericUIManager.ShowPauseMenu(true);
        }
        else
        {
            GenericUIManager.ShowPauseMenu(false);
            State = pauseFromGamePlay ? EState.GamePlay : EState.UI;
            SoundManager.PlayAudioSet(m_instance.m_menuCloseSoundEffect, SoundManager.EImportantLevel.High);
        }
    }
    #endregion


    /// <summary>
    /// Parents the object under this controller's transform, so Unity destroys it along with the
    /// controller.
    /// </summary>
    public static void MakeChildOf(GameObject gameobj)
    {
        gameobj.transform.parent = m_instance.transform;
    }

    #region cleaning up RAM
    /// <summary>
    /// Static entry point that starts the unload coroutine on the instance. CleanMemoryCoroutine
    /// calls Resources.UnloadUnusedAssets and then yields one frame.
    /// </summary>
    public static void CleanMemory()
    {
        m_instance.StartCoroutine(m_instance.CleanMemoryCoroutine());
    }

    IEnumerator CleanMemoryCoroutine()
    {
        Resources.UnloadUnusedAssets();

		yield return null;
    }
    #endregion

    #region script to change state outside when play
    /// <summary>
    /// Runs a caller's coroutine on this controller, so Unity stops it if the controller's
    /// GameObject is destroyed or deactivated.
    /// </summary>
    public static void StartCoroutineOutside(IEnumerator coroutine)
    {
        m_instance.StartCoroutine(coroutine);
    }
    #endregion
}
