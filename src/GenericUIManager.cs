/*
 * Builds and drives the game's NGUI interface from a single scene-wide manager. Awake stores the
 * instance, instantiates each UI prefab under the root for its game state (or under the manager
 * itself), and hides them until asked. Setting State hides every state root and shows the one for
 * the new state, while also toggling player control, the player camera and how the UI camera
 * clears. Most public members are static wrappers over the stored instance, so they need Awake to
 * have run first; UpdateCurrency is the one that forces it. Timed pop-ups (messages, favourites,
 * target assist) are shown and then hidden again by coroutines started by name.
 */
using UnityEngine;
using System.Collections;
using System;

public class GenericUIManager : MonoBehaviour
{
    /// <summary>
    /// Each value is matched against the messageType of the entries in m_messages by ShowMessage
    /// and HideMessage.
    /// </summary>
    public enum EMessageType
    {
        Saving,
        NetworkNotConnected,
        PSNNotSignedIn,
        NoControllerDetected,
        InSufficientMemory,
        XboxNoActiveUser,
        XboxControllerEngaging,
    }

    [Serializable]
    public struct MenuRoot
    {
        public GameObject root;
    }

    [Serializable]
    public struct MessageInfo
    {
        /// <summary>
        /// Several entries may share one type; ShowMessage and HideMessage act on every match.
        /// </summary>
        public EMessageType messageType;
        public GameObject messageRoot;
        /// <summary>
        /// Greater than zero: seconds the message stays up before ShowMessageCoroutine hides it.
        /// Zero or less: it stays up until HideMessage is called.
        /// </summary>
        public float showDuration;
    }

    [Serializable]
    public struct FavouriteSlot
    {
        public UISprite icon;
        /// <summary>
        /// Disabled in Awake; ShowFavouritesUI plays them forward for the selected slot and in
        /// reverse for the previously selected one.
        /// </summary>
        public UITweener[] tweeners;
    }

    [Serializable]
    public struct BoosterLine
    {
        public GameObject Root;
        public TweenScale tweener;
    }

    /// <summary>
    /// Set by the first Awake to run and read by every static member; before that they fail on a
    /// null instance.
    /// </summary>
    private static GenericUIManager m_instance;

    //Properties
    public static bool Exists
    {
        get { return m_instance == null ? false : true; }
    }
    [SerializeField]
    private Camera m_UICamera;
    public static Camera UICamera
    {
        get { return m_instance.m_UICamera; }
    }

    [HeaderAttribute("State Roots")]
    [SerializeField]
    private MenuRoot[] menuRoots = new MenuRoot[7];

    public static MenuRoot[] MenuRoots
    {
        get { return m_instance.menuRoots; }
    }

    [HeaderAttribute("Prefabs")]
    [SerializeField]
    private GameObject planetUIPrefab;
    private PlanetUIManager planetUI;

    [SerializeField]
    private GameObject mothershipUIPrefab;
    private MultiUI mothershipMultiUI;

    [SerializeField]
    private GameObject galaxyUIPrefab;
    private GalaxyUIManager galaxyUI;

    [SerializeField]
    private GameObject pauseMenuPrefab;
    private MultiUI pauseMenuUI;

    public static MultiUI motherShipMultiUI { get { return m_instance.mothershipMultiUI; } }
    public static MultiUI pauseMenuMultiUI { get { return m_instance.pauseMenuUI; } }

    [SerializeField]
    private GameObject m_cancelConfirmMenuPrefab;
    /// <summary>
    /// Static, so the menu created by the instance's Awake is shared by all callers; it is parented
    /// to the manager, not to a state root, and stays usable in every state.
    /// </summary>
    private static CancelConfirmMenu m_cancelConfirmMenu;

    [SerializeField]
    private GameObject m_confirmMenuPrefab;
    private static CancelConfirmMenu m_confirmMenu;

    [SerializeField]
    private GameObject m_loadingUIPrefab;

    [SerializeField]
    private GameObject m_advisorPrefab;
    [SerializeField]
    private GameObject m_storyPrefab;

    /// <summary>
    /// Starts at Max, so the first assignment of any other state always passes the early return in
    /// the setter.
    /// </summary>
    static MainGameController.EState m_state = MainGameController.EState.Max;
    public static MainGameController.EState State
    {
        set
        {
            // Re-setting the current state does nothing, so the player camera, control and roots
            // are not toggled again.
            if (m_state == value)
            {
                return;
            }
            m_state = value;
            // Every state root is hidden first, so exactly one stays active afterwards. A state
            // with no case below, such as Max, leaves all of them hidden.
            for (int i = 0; i < MenuRoots.Length; i++)
            {
                MenuRoots[i].root.SetActive(false);
            }
            switch (m_state)
            {
                case MainGameController.EState.Loading:
                    // Loading and FrontEnd clear only depth, so whatever other cameras render
                    // stays visible beneath the UI.
                    UICamera.clearFlags = CameraClearFlags.Depth;
                    MenuRoots[(int)MainGameController.EState.Loading].root.SetActive(true);
                    break;
                case MainGameController.EState.FrontEnd:
                    UICamera.clearFlags = CameraClearFlags.Depth;
                    MenuRoots[(int)MainGameController.EState.FrontEnd].root.SetActive(true);
                    break;
                case MainGameController.EState.GamePlay:
                    // Going back to gameplay gives control back and turns the player camera on
                    // again, undoing the Pause and UI cases.
                    PlayerShip.movement.allowPlayerControl = true;
                    PlayerCamera.GetCamera().enabled = true;
                    UICamera.clearFlags = CameraClearFlags.Depth;
                    MenuRoots[(int)MainGameController.EState.GamePlay].root.SetActive(true);
                    break;
                case MainGameController.EState.Pause:
                    PlayerShip.movement.allowPlayerControl = false;
                    PlayerCamera.GetCamera().enabled = false;
                    // With the player camera off, the UI camera fills the screen with the current
                    // solar system's colour instead of keeping the scene behind it.
                    UICamera.clearFlags = CameraClearFlags.SolidColor;
                    UICamera.backgroundColor = SolarSystemManager.CurrentSolarSystem.GetSolarSystemColor();
                    MenuRoots[(int)MainGameController.EState.Pause].root.SetActive(true);
                    break;
                case MainGameController.EState.UI:
                    PlayerShip.movement.allowPlayerControl = false;
                    PlayerCamera.GetCamera().enabled = false;
                    UICamera.clearFlags = CameraClearFlags.SolidColor;
                    UICamera.backgroundColor = SolarSystemManager.CurrentSolarSystem.GetSolarSystemColor();
                    MenuRoots[(int)MainGameController.EState.UI].root.SetActive(true);
                    break;
            }
        }
        get
        {
            return m_state;
        }
    }

    UICamera m_UICameraComponent;
    public static UICamera UICameraComponent { get { return m_instance.m_UICameraComponent; } }

    PostProcessing_Manager m_postProcessing;
    public static PostProcessing_Manager PostProcessingManager
    {
        get
        {
            // Fetched from the UI camera on first use and cached on the instance.
            if (m_instance.m_postProcessing == null)
            {
                m_instance.m_postProcessing = m_instance.m_UICamera.GetComponent<PostProcessing_Manager>();
            }
            return m_instance.m_postProcessing;
        }
    }

    static CheatMenu m_cheatMenu;
    public static CheatMenu cheatMenu { get { return m_cheatMenu; } }

    public static Transform TRANSFORM
    {
        get { return m_instance.transform; }
    }

    #region PublicMethods
    public static GenericUIManager Instance
    {
        get { return m_instance; }
    }

    public static bool CancelConfirmShown
    {
        get
        {
            // True while either the two-button or the single-button menu is up.
            return (m_cancelConfirmMenu.isActiveAndEnabled || m_confirmMenu.isActiveAndEnabled);
        }
    }

    void Awake()
    {
        // The flag is static, so once any instance has finished setup, a later call (an extra
        // Awake, or UpdateCurrency calling Awake again) skips to the duplicate check instead of
        // creating the UI a second time.
        if (!m_initialised)
        {
            //Init favourite tweeners
            for (int i = 0; i < m_favouriteSlots.Length; i++)
            {
                // Favourite tweeners start disabled so none animate until ShowFavouritesUI enables
                // them.
                for (int j = 0; j < m_favouriteSlots[i].tweeners.Length; j++)
                {
                    m_favouriteSlots[i].tweeners[j].enabled = false;
                }
            }

            UICamera uiCam = m_UICamera.GetComponent<UICamera>();
            m_UICameraComponent = uiCam;
            // The main UI camera accepts d-pad navigation as well as the left stick.
            InitUICamera(m_UICameraComponent, true);

            //Setup everything
            if (m_instance == null)
            {
                m_instance = this;
                // Re-parents the manager under MainGameController when that object exists.
                if (MainGameController.Exists)
                {
                    MainGameController.MakeChildOf(gameObject);
                }
            }
            else if (m_instance != this)
            {
                Destroy(gameObject);
                Debug.LogError("Duplicate " + name + " has been deleted!");
            }
            m_initialised = true;

            m_cheatMenu = GetComponent<CheatMenu>();

            m_boosterLine.Root.SetActive(false);

            // Planet, mothership and galaxy panels are children of the UI state root, so they can
            // only be seen while State is UI, and each is also hidden until its Show call.
            GameObject newuiObj = NGUITools.AddChild(menuRoots[(int)MainGameController.EState.UI].root, planetUIPrefab);
            planetUI = newuiObj.GetComponent<PlanetUIManager>();
            planetUI.gameObject.SetActive(false);

            newuiObj = NGUITools.AddChild(menuRoots[(int)MainGameController.EState.UI].root, mothershipUIPrefab);
            mothershipMultiUI = newuiObj.GetComponent<MultiUI>();
            newuiObj.SetActive(false);

            newuiObj = NGUITools.AddChild(menuRoots[(int)MainGameController.EState.UI].root, galaxyUIPrefab);
            galaxyUI = newuiObj.GetComponent<GalaxyUIManager>();
            galaxyUI.gameObject.SetActive(false);

            // The pause menu sits under the Pause root, so entering Pause shows the root and
            // ShowPauseMenu decides whether the menu inside it is visible.
            newuiObj = NGUITools.AddChild(menuRoots[(int)MainGameController.EState.Pause].root, pauseMenuPrefab);
            pauseMenuUI = newuiObj.GetComponent<MultiUI>();
            newuiObj.SetActive(false);

            // Both confirm menus are direct children of the manager, so State changes never hide
            // them.
            newuiObj = NGUITools.AddChild(base.gameObject, m_cancelConfirmMenuPrefab);
            m_cancelConfirmMenu = newuiObj.GetComponent<CancelConfirmMenu>();
            m_cancelConfirmMenu.gameObject.SetActive(false);

            newuiObj = NGUITools.AddChild(base.gameObject, m_confirmMenuPrefab);
            m_confirmMenu = newuiObj.GetComponent<CancelConfirmMenu>();
            m_confirmMenu.gameObject.SetActive(false);

            newuiObj = NGUITools.AddChild(menuRoots[(int)MainGameController.EState.Loading].root, m_loadingUIPrefab);
            m_loadingUI = newuiObj.GetComponent<LoadingScreen>();

            // NGUITools.AddChild gives the child its parent's layer; this puts the loading screen
            // back on the layer set on its prefab.
            m_loadingUI.gameObject.layer = m_loadingUIPrefab.layer;

            m_loadingUI.gameObject.SetActive(false);

            // Advisor and story objects are created and left active; no reference to them is kept
            // here.
            newuiObj = NGUITools.AddChild(base.gameObject, m_advisorPrefab);
            newuiObj = NGUITools.AddChild(base.gameObject, m_storyPrefab);

            m_debugRoot.SetActive(false);
        }
        else if (m_instance != null && m_instance != this)
        {
            Destroy(gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");
        }
    }

    public static void ShowPlanetUI(bool isShown, GameObject planet = null)
    {
        // The optional planet is passed straight to PlanetUIManager.Show.
        m_instance.planetUI.Show(isShown, planet);
    }

    public static void ShowMothershipUI(bool isShown)
    {
        m_instance.mothershipMultiUI.show(isShown);
    }

    public static void ShowGalaxyUI(bool isShown)
    {
        m_instance.galaxyUI.Show(isShown);
    }

    public static void ShowPauseMenu(bool isShown)
    {
        m_instance.pauseMenuUI.show(isShown);
    }

    
    static LoadingScreen m_loadingUI;
    static bool m_initialised;
    public static LoadingScreen GetLoadingScreen()
    {
        return m_loadingUI;
    }

    /// <summary>
    /// May be called before Awake, which is why it finds the manager and runs its Awake itself.
    /// </summary>
    public static void UpdateCurrency(double value)
    {
        if (!m_initialised)
        {
            FindObjectOfType<GenericUIManager>().Awake();
        }
        // Formatted once and then passed to every label, the planet UI and each mothership menu.
        string currencyStr = CurrencyManager.Currency2String(value, true, true);
        for (int i = 0; i < m_instance.currencyLabel.Length; i++)
        {
            m_instance.currencyLabel[i].text = currencyStr;
        }
        m_instance.planetUI.UpdateCurrency(currencyStr);
        m_instance.mothershipMultiUI.updateCurrency(currencyStr);
    }

    [SerializeField]
    private UILabel[] currencyLabel;
    [SerializeField]
    private UILabel bonusCurrencyBubble;
    [SerializeField]
    private UILabel negativeCurrencyBubble;

    public static void ShowCurrencyBubble(double amount)
    {
        // Stays null for an amount of exactly zero, so nothing is shown.
        UILabel bubble = null;
        if (amount > 0)
        {
            bubble = m_instance.bonusCurrencyBubble;
            bubble.text = "+" + CurrencyManager.Currency2String(amount, true, true);
        }
        else if (amount < 0)
        {
            bubble = m_instance.negativeCurrencyBubble;
            // The negative value is negated before formatting and the sign is added by hand, e.g.
            // -250 is formatted as 250 and shown as "-" followed by that text.
            bubble.text = "-" + CurrencyManager.Currency2String(-amount, true, true);
        }

        if (bubble != null)
        {
            bubble.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Instance method that hides both bubbles; ShowCurrencyBubble never hides them itself.
    /// </summary>
    public void HideCurrencyBubble()
    {
        m_instance.bonusCurrencyBubble.gameObject.SetActive(false);
        m_instance.negativeCurrencyBubble.gameObject.SetActive(false);
    }

    //Manager's HUD stuff
    public static TitleScreen GetTitleScreen()
    {
        return m_instance.m_titleScreen;
    }
    public static PlanetUIManager GetPlanetUIManager()
    {
        return m_instance.planetUI;
    }

    public static GalaxyUIManager GetGalaxyUIManager()
    {
        return m_instance.galaxyUI;
    }

    public static MultiUI GetMotherBaseUIManager()
    {
        return m_instance.mothershipMultiUI;
    }

    public static void ShowCancelConfirmMenu(string content, CancelConfirmMenu.DoCancelOrConfirm cancel, CancelConfirmMenu.DoCancelOrConfirm confirm)
    {
        m_cancelConfirmMenu.ShowCancelConfirmMenu(content, cancel, confirm);
    }
    public static void ShowConfirmMenu(string content, CancelConfirmMenu.DoCancelOrConfirm confirm)
    {
        // The same callback is passed as cancel and confirm, so either choice runs it.
        m_confirmMenu.ShowCancelConfirmMenu(content, confirm, confirm);
    }
    public static void HideConfirmMenu()
    {
        // Closes the single-button menu through its cancel path, which, given ShowConfirmMenu,
        // runs the same callback as confirming.
        m_confirmMenu.OnCancelClicked();
    }
    public static void UpdateFramerateCount(string value)
    {
        m_instance.m_framerateLabel.text = value;
    }

    public static void UpdateLevelInfo()
    {
        // Levels are stored from zero and shown from one, e.g. CurrentLevel 0 shows "1".
        m_instance.m_levelLabel.text = (ExperienceManager.CurrentLevel + 1).ToString();
        // Bar fill is the experience gained so far divided by the experience this level needs for
        // the next one.
        m_instance.m_levelBar.fillAmount = ExperienceManager.CurrentExperience / LevelDataFile.GetTargetLevelData(ExperienceManager.CurrentLevel).experienceNeededForNextLevel;
    }

    public static void ShowScreenSpaceBattleUI(bool isShown, string waveName)
    {
        // With a boss spawned, isShown drives only the boss panel and the wave name is ignored;
        // otherwise it drives the normal panel and the boss panel is hidden.
        if (SolarSystemManager.CurrentSolarSystem.GetBossSpawner().isSpawned)
        {
            m_instance.m_screenSpaceBattleUI_Boss.SetActive(isShown);
            m_instance.m_screenSpaceBattleUI_Normal.SetActive(false);
        }
        else
        {
            m_instance.m_screenSpaceBattleUI_Normal.SetActive(isShown);
            m_instance.m_screenSpaceWaveLabel.text = waveName;
            m_instance.m_screenSpaceBattleUI_Boss.SetActive(false);
        }
    }
    public static void EnableBoosterLine(bool isEnabled)
    {
        // Acts only on a change: showing plays the scale tween forward and activates the root;
        // hiding plays it in reverse but leaves the root active.
        if (isEnabled && !m_instance.m_boosterLine.Root.activeSelf)
        {
            m_instance.m_boosterLine.tweener.PlayForward();
            m_instance.m_boosterLine.tweener.enabled = true;
            m_instance.m_boosterLine.Root.SetActive(true);
        }
        else if (!isEnabled && m_instance.m_boosterLine.Root.activeSelf)
        {
            m_instance.m_boosterLine.tweener.PlayReverse();
            m_instance.m_boosterLine.tweener.enabled = true;
        }
    }
    /// <summary>
    /// Deactivates the root only when the tween last played in reverse, so running it after a
    /// forward play leaves the line visible.
    /// </summary>
    public void DisableBoosterLine()
    {
        if (m_boosterLine.tweener.direction == AnimationOrTween.Direction.Reverse)
            m_instance.m_boosterLine.Root.SetActive(false);
    }

    [SerializeField]
    private BoosterLine m_boosterLine;
    [SerializeField]
    private TitleScreen m_titleScreen;

    [HeaderAttribute("Messages")]
    [SerializeField]
    private MessageInfo[] m_messages;
    public static void ShowMessage(EMessageType _type)
    {
        for (int i = 0; i < m_instance.m_messages.Length; i++)
        {
            if (m_instance.m_messages[i].messageType == _type)
            {
                if (m_instance.m_messages[i].showDuration > 0f)
                {
                    object arg = m_instance.m_messages[i];
                    // The struct is boxed to pass it through the string-based StartCoroutine; the
                    // coroutine works on that copy.
                    m_instance.StartCoroutine("ShowMessageCoroutine", arg);
                }
                else
                {
                    m_instance.m_messages[i].messageRoot.SetActive(true);
                }
            }
        }
    }
    public static void HideMessage(EMessageType _type)
    {
        for (int i = 0; i < m_instance.m_messages.Length; i++)
        {
            if (m_instance.m_messages[i].messageType == _type)
            {
                // Hides the root only; a running timed coroutine is not stopped and will still
                // hide it when its wait ends.
                m_instance.m_messages[i].messageRoot.SetActive(false);
            }
        }
    }
    IEnumerator ShowMessageCoroutine(object info)
    {
        ((MessageInfo)info).messageRoot.SetActive(true);
        yield return new WaitForSeconds(((MessageInfo)info).showDuration);
        ((MessageInfo)info).messageRoot.SetActive(false);
    }

    [SerializeField]
    GameObject m_debugRoot;
    [SerializeField]
    UILabel m_framerateLabel;

    [HeaderAttribute("Level")]
    [SerializeField]
    UILabel m_levelLabel;
    [SerializeField]
    UISprite m_levelBar;

    [SerializeField]
    GameObject m_levelup;

    [HeaderAttribute("Favourite")]
    [SerializeField]
    GameObject m_favouriteRoot;
    [SerializeField]
    FavouriteSlot[] m_favouriteSlots;
    [SerializeField]
    UISprite m_favouriteDPad;
    [SerializeField]
    UITweener m_favouriteTweener;

    [HeaderAttribute("Other")]
    [SerializeField]
    GameObject m_screenSpaceBattleUI_Normal;
    [SerializeField]
    UILabel m_screenSpaceWaveLabel;
    [SerializeField]
    GameObject m_screenSpaceBattleUI_Boss;

    [HeaderAttribute("Manager HUD")]
    [SerializeField]
    ManagerHUD m_managerHUD;

    [HeaderAttribute("TargetAssist")]
    [SerializeField]
    GameObject m_targetAssistRoot;
    [SerializeField]
    UILabel m_targetAssisLabel;

    //Favourite stuffs
    public static void ShowFavouritesUI(int prevIndex, int currentIndex)
    {
        // Re-selecting the same slot clears prevIndex, so the selected slot is played forward
        // below instead of being reversed.
        if (prevIndex == currentIndex)
        {
            prevIndex = -1;
        }

        m_instance.m_favouriteRoot.SetActive(true);
        // Stopping and restarting the hide coroutine means each call keeps the panel up for
        // another full 2 seconds.
        m_instance.StopCoroutine("HideFavouritesCoroutine");
        m_instance.StartCoroutine("HideFavouritesCoroutine");

        // 0 to 3 map to up, right, down and left; any other index keeps the previous d-pad sprite.
        switch (currentIndex)
        {
            case 0:
                m_instance.m_favouriteDPad.spriteName = "dPadUp";
                break;
            case 1:
                m_instance.m_favouriteDPad.spriteName = "dPadRight";
                break;
            case 2:
                m_instance.m_favouriteDPad.spriteName = "dPadDown";
                break;
            case 3:
                m_instance.m_favouriteDPad.spriteName = "dPadLeft";
                break;
            default:
                break;
        }
        for (int i = 0; i < m_instance.m_favouriteSlots.Length; i++)
        {
            // Slot i shows the icon of weapon i; a null weapon or one whose data id is 0 gives an
            // empty sprite. There must be at least as many weapons as slots.
            if (PlayerShip.weaponFirer.weapons[i] != null)
            {
                if (PlayerShip.weaponFirer.weapons[i].data.id != 0)
                {
                    m_instance.m_favouriteSlots[i].icon.spriteName = PlayerShip.weaponFirer.weapons[i].data.spriteName;
                }
                else
                {
                    m_instance.m_favouriteSlots[i].icon.spriteName = string.Empty;
                }
            }
            else
            {
                m_instance.m_favouriteSlots[i].icon.spriteName = string.Empty;
            }
        }
        for (int i = 0; i < m_instance.m_favouriteSlots.Length; i++)
        {
            // The previous slot plays its tweeners in reverse; every other slot is reset and its
            // tweeners disabled.
            if (i == prevIndex && prevIndex != 4)
            {
                foreach (UITweener tweener in m_instance.m_favouriteSlots[prevIndex].tweeners)
                {
                    tweener.PlayReverse();
                    tweener.ResetToBeginning();
                    tweener.enabled = true;
                }
            }
            else
            {
                foreach (UITweener tweener in m_instance.m_favouriteSlots[i].tweeners)
                {
                    tweener.PlayForward();
                    tweener.ResetToBeginning();
                    tweener.enabled = false;
                }
            }
        }
        // currentIndex must be a valid slot index; that slot's tweeners play forward last, after
        // the reset loop above.
        foreach (UITweener tweener in m_instance.m_favouriteSlots[currentIndex].tweeners)
        {
            tweener.PlayForward();
            tweener.ResetToBeginning();
            tweener.enabled = true;
        }
    }
    /// <summary>
    /// Timeline: the fade tweener is rewound, the panel stays up for 2 seconds, the tweener plays
    /// for its duration, and then the panel is hidden, e.g. with a 0.5 s tween it disappears 2.5 s
    /// after the last call.
    /// </summary>
    IEnumerator HideFavouritesCoroutine()
    {
        m_favouriteTweener.ResetToBeginning();

        yield return new WaitForSeconds(2f);

        m_favouriteTweener.PlayForward();
        m_favouriteTweener.enabled = true;

        yield return new WaitForSeconds(m_favouriteTweener.duration);

        m_favouriteTweener.enabled = false;
        m_instance.m_favouriteRoot.SetActive(false);
    }

    //Manager HUD
    public static void ToggleManagerHUD()
    {
        m_instance.m_managerHUD.TogglePanel();
    }
    public static void ShowLevelup()
    {
        m_instance.m_levelup.SetActive(true);
    }
    public void HideLevelup()
    {
        m_levelup.SetActive(false);
    }

    public static bool EnableUIInput
    {
        get
        {
            // Enabling or disabling the NGUI UICamera component turns UI input handling on or off.
            return m_instance.m_UICameraComponent.enabled;
        }
        set
        {
            m_instance.m_UICameraComponent.enabled = value;
        }
    }

    /// <summary>
    /// Maps navigation axes and submit and cancel keys from the input manager's bindings:
    /// FaceButtonDown gives submit and FaceButtonRight gives cancel, with a second key used when
    /// the binding has more than one.
    /// </summary>
    public static void InitUICamera(UICamera _camera, bool allowDpadNavigation)
    {
        if (!allowDpadNavigation)
        {
            _camera.horizontalAxisName = new NBInputManager.EAxis[] { NBInputManager.EAxis.leftStickHorizontal, };
            _camera.verticalAxisName = new NBInputManager.EAxis[] { NBInputManager.EAxis.leftStickVertical, };
        }
        else
        {
            _camera.horizontalAxisName = new NBInputManager.EAxis[] { NBInputManager.EAxis.leftStickHorizontal, NBInputManager.EAxis.dPadHorizontal, };
            _camera.verticalAxisName = new NBInputManager.EAxis[] { NBInputManager.EAxis.leftStickVertical, NBInputManager.EAxis.dPadVertical, };
        }
        if (NBInputManager.GetMappedButtonObject(NBInputManager.EButton.FaceButtonDown).keys != null)
        {
            _camera.submitKey0 = NBInputManager.GetMappedButtonObject(NBInputManager.EButton.FaceButtonDown).keys[0];
        }
        if (NBInputManager.GetMappedButtonObject(NBInputManager.EButton.FaceButtonDown).keys.Length > 1)
        {
            _camera.submitKey1 = NBInputManager.GetMappedButtonObject(NBInputManager.EButton.FaceButtonDown).keys[1];
        }
        if (NBInputManager.GetMappedButtonObject(NBInputManager.EButton.FaceButtonRight).keys != null)
        {
            _camera.cancelKey0 = NBInputManager.GetMappedButtonObject(NBInputManager.EButton.FaceButtonRight).keys[0];
        }
        if (NBInputManager.GetMappedButtonObject(NBInputManager.EButton.FaceButtonRight).keys.Length > 1)
        {
            _camera.cancelKey1 = NBInputManager.GetMappedButtonObject(NBInputManager.EButton.FaceButtonRight).keys[1];
        }
        // Only keyboard/controller-style input reaches the UI; mouse and touch are turned off.
        _camera.useMouse = false;
        _camera.useTouch = false;
        _camera.useKeyboard = true;
    }

    public static void ToggleTargetAssistUI(bool toggleOn)
    {
        m_instance.m_targetAssisLabel.text = Localization.Get(toggleOn ? "_SETTINGS_ON" : "_SETTINGS_OFF");
        // Hidden first and the coroutine restarted, so a quick second toggle updates the label and
        // starts a fresh 2 second display.
        m_instance.m_targetAssistRoot.SetActive(false);
        m_instance.StopCoroutine("ShowTargetAssisUICoroutine");
        m_instance.StartCoroutine("ShowTargetAssisUICoroutine");
    }
    IEnumerator ShowTargetAssisUICoroutine()
    {
        m_instance.m_targetAssistRoot.SetActive(true);

        yield return new WaitForSeconds(2f);

        m_instance.m_targetAssistRoot.SetActive(false);
    }

    #endregion
}
