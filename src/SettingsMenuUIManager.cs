/*
 * Runs the pause menu's settings panel, which shows one menu at a time using a pooled list of grid
 * buttons. ReturnToRootMenu and the sub-menu openers fill that pool from serialized
 * FunctionSettings arrays: they reuse existing buttons, make new ones from the prefab when the
 * pool is short, and hide the leftovers. Update runs every frame. It handles Start and back input,
 * tracks which pool button or audio slider has focus, and keeps the sliders in step with the music
 * and SFX volumes. ShowDescription switches the side panels for a function. The store and cloud
 * sync UIs are made once in Awake and shown by hiding this panel through OpenSubUI; their close
 * callbacks restore it. The fields isRootMenu, prievousRootMenuIndex, lastSelectedIndex and
 * selectedSubMenu link the back button to whichever menu the pool is showing.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SettingsMenuUIManager : MonoBehaviour
{

	/// <summary>
	/// Binds one volume slider to the volume it drives, chosen by audioType in Update. Awake takes
	/// a UIButton from each volumeSlider, so every slider needs one, and index i here matches index
	/// i in m_AudioButtonList.
	/// </summary>
	[System.Serializable]
	public struct AudioElements
	{
		public UILabel label;
		public string nameLocation;
		public UISlider volumeSlider;
		public AudioType audioType;
	}

	public enum AudioType
	{ 
		Music,
		SFX,
	}

	/// <summary>
	/// ShowDescription switches on this value to pick a side panel, and the menu builders filter
	/// entries by it. Values with no case in ShowDescription fall to the default, which shows the
	/// description text.
	/// </summary>
	public enum ESettingFunction
	{
		Store,
		SaveData,
		Controls,
		StatLog,
		TutorialLog,
		AudioSettings,
		ManualSave,
		DeleteSaveData,
		ClousSave,
		CloudLoad,
		MobileControls,
		VibrationControls,
		Quit,
		XboxAccount,
		Language,
		Language_Sub_En,
		Language_Sub_Fr,
		Language_Sub_De,
		Language_Sub_Es,
		Language_Sub_Jp,
		Language_Sub_Kr,
		Language_Sub_Scn,
		Language_Sub_Tcn,
	}

	/// <summary>
	/// One serialized button definition. nameLoc and descriptionLoc are localization keys, and
	/// OnClickFunction is the NGUI event list handed to SettingsMenuButton.Init. Array order
	/// becomes on-screen order once filtered entries are dropped.
	/// </summary>
	[System.Serializable]
	public struct FunctionSettings
	{
		public ESettingFunction function;
		public string nameLoc;
		public string descriptionLoc;
		public List<EventDelegate> OnClickFunction;
	}

	[Header("Buttons")]
	[SerializeField]
	private FunctionSettings[] m_rootFunction;
	[SerializeField]
	private FunctionSettings[] m_saveDataSubFunction;
	[SerializeField]
	private FunctionSettings[] m_conrolSubFunction;
	[SerializeField]
	private FunctionSettings[] m_languageSubFunction;
	[SerializeField]
	private GameObject m_buttonPrefab;
	[SerializeField]
	private UIGrid m_buttonGrid;

	[Header("Description Root")]
	[SerializeField]
	private GameObject m_descriptionRoot;
	[SerializeField]
	private UILabel m_descriptionLabel;

	[Header("Mobile control Root")]
	[SerializeField]
	private GameObject m_mobileControlRoot;
	[SerializeField]
	private UILabel m_mobileControlName;
	[SerializeField]
	private UILabel m_mobileControlDescription;

	[Header("Audio Control Root")]
	[SerializeField]
	private GameObject m_AudioRoot;
	[SerializeField]
	private AudioElements[] m_AudioElements;

	[Header("Vibration Controls Root")]
	[SerializeField]
	private float m_vibrationTime;
	[SerializeField]
	private float m_vibrationScale;

	[Header("Stat Root")]
	[SerializeField]
	private GameObject m_statsRoot;

	[Header("Tutorial Root")]
	[SerializeField]
	private GameObject m_tutorialRoot;

	[Header("Xbox Account")]
	[SerializeField]
	private GameObject m_xboxSwitchAccountButton;

	[Header("Menu Prefabs")]
	[SerializeField]
	private GameObject m_storeUIPrefab;
	[SerializeField]
	private GameObject m_cloudSyncUIPrefab;

	/// <summary>
	/// Awake reads this from the same GameObject, so an NBInput component must sit next to this
	/// one.
	/// </summary>
	private NBInput input;
	private StoreUIManager m_storeUIManager;
	private CloudSyncUIManager m_cloudSyncUIManager;
	private float vibrationTimeCount;
	/// <summary>
	/// True while an audio slider has focus instead of a pool button. Back then returns focus to
	/// the pool rather than closing the pause menu.
	/// </summary>
	private bool selectedSubMenu;
	/// <summary>
	/// Index of the last focused, active pool button, kept so that back from a slider can return to
	/// it.
	/// </summary>
	private int lastSelectedIndex;
	/// <summary>
	/// The pool only grows and is never trimmed. Entry 0 is the fallback focus target and must
	/// exist once Awake has built the root menu.
	/// </summary>
	private List<SettingsMenuButton> m_buttonList = new List<SettingsMenuButton>();
	private List<UIButton> m_AudioButtonList = new List<UIButton>();
	private bool isRootMenu;
	/// <summary>
	/// Root slot that had focus when a sub-menu opened. Back restores focus to it.
	/// </summary>
	private int prievousRootMenuIndex;
	/// <summary>
	/// OnEnable clears this, so the sliders load the stored volumes once each time the panel is
	/// shown, before they may write back.
	/// </summary>
	private bool m_audioInitialized;
	private StringBuilder m_stringBuilder = new StringBuilder();


	void Awake()
	{
		input = GetComponent<NBInput>();
		// The template stays hidden. Each clone made from it is activated right after
		// NGUITools.AddChild, because a copy of an inactive object starts inactive.
		m_buttonPrefab.SetActive(false);
		// Builds the root menu while the pool is still empty, so every root entry gets a new
		// button. Later code indexes m_buttonList[0] and depends on this.
		ReturnToRootMenu();
		m_buttonGrid.repositionNow = true;
		isRootMenu = true;
		// Fills m_AudioButtonList in the same order as m_AudioElements, since Update indexes both
		// lists with the same i.
		for(int i = 0; i < m_AudioElements.Length; i++)
		{
			UIButton sliderButton = m_AudioElements[i].volumeSlider.GetComponent<UIButton>();
			m_AudioButtonList.Add(sliderButton);
		}
		// The cloud sync UI is created once under the pause menu root and kept hidden until
		// CloudSave or CloudLoad shows it.
		GameObject m_cloudSyncUIInstance = NGUITools.AddChild(GenericUIManager.MenuRoots[(int)MainGameController.EState.Pause].root, m_cloudSyncUIPrefab);
		m_cloudSyncUIManager = m_cloudSyncUIInstance.GetComponent<CloudSyncUIManager>();
		m_cloudSyncUIInstance.SetActive(false);
		GameObject m_storeUIInstance = NGUITools.AddChild(GenericUIManager.MenuRoots[(int)MainGameController.EState.Pause].root, m_storeUIPrefab);
		m_storeUIManager = m_storeUIInstance.GetComponent<StoreUIManager>();
		m_storeUIInstance.SetActive(false);

		m_buttonGrid.repositionNow = true;

		// Registered so that the pause menu's reset also sends this panel back to its root menu.
		GenericUIManager.pauseMenuMultiUI.resetCallback += Reset;
	}

	public void MobileControlNext()
	{ 
	
	}

	public void MobileControlPrevious()
	{ 
	
	}

	void OnEnable()
	{
		// The UI music is not triggered while the game is loading, but OnDisable untriggers it
		// whatever the state.
		if (MainGameController.State != MainGameController.EState.Loading)
		{
			MusicManager.TriggerMusic(MusicManager.EventType.UI_Generic);
		}
		m_audioInitialized = false;
	}

	void OnDisable()
	{
		MusicManager.UnTriggerMusic(MusicManager.EventType.UI_Generic);
	}

	void Update()
	{
		// Start closes the pause menu only on the root menu with a pool button focused. It is
		// ignored while a slider has focus or a sub-menu is open.
		if (input.GetButtonDown(NBInputManager.EButton.Start) && MainGameController.Exists)
		{
			if (isRootMenu && !selectedSubMenu)
			{
				MainGameController.ShowPauseMenu(false);
			}
		}
		// Back has three outcomes. On the root with a slider focused, focus returns to
		// lastSelectedIndex. On the root otherwise, the pause menu closes. In a sub-menu, the root
		// menu is rebuilt.
		if (input.GetButtonDown(NBInputManager.EButton.FaceButtonRight) || input.GetButtonDown(NBInputManager.EButton.Select))
		{
			if (MainGameController.Exists)
			{
				if (isRootMenu)
				{
					if (!selectedSubMenu)
					{
						MainGameController.ShowPauseMenu(false);
					}
					else
					{
						UICamera.selectedObject = m_buttonList[lastSelectedIndex].gameObject;
					}
				}
				else
				{
					// Focus is set before the rebuild. This works because ReturnToRootMenu fills
					// the same pooled objects in the same filtered order, so this slot holds the
					// same root entry again.
					UICamera.selectedObject = m_buttonList[prievousRootMenuIndex].gameObject;
					ReturnToRootMenu();
					isRootMenu = true;
				}
			}
		}

		// Whichever active pool button has focus becomes lastSelectedIndex and clears
		// selectedSubMenu. A focused slider sets t_selectionMade in the audio pass below.
		bool t_selectionMade = false;
		for (int i = 0; i < m_buttonList.Count; i++)
		{
			if (UICamera.selectedObject == m_buttonList[i].gameObject && m_buttonList[i].isActiveAndEnabled)
			{
				t_selectionMade = true;
				selectedSubMenu = false;
				lastSelectedIndex = i;
			}
		}

		// The first frame with the audio panel active copies the stored volumes into the sliders.
		// Later frames write slider changes back and save. For example, if a slider shows 0.5 and
		// MusicMaxVolume is 0.8, the first pass sets the slider to 0.8 without saving. A drag to
		// 0.6 later sets MusicMaxVolume to 0.6 and saves once, and frames with no change do not
		// save.
		if (m_AudioRoot.activeSelf)
		{
			if (!m_audioInitialized)
			{
				for (int i = 0; i < m_AudioButtonList.Count; i++)
				{
					if (UICamera.selectedObject == m_AudioButtonList[i].gameObject && m_AudioButtonList[i].isActiveAndEnabled)
					{
						t_selectionMade = true;
						selectedSubMenu = true;
					}
					switch (m_AudioElements[i].audioType)
					{
						case (AudioType.Music):
							m_AudioElements[i].volumeSlider.value = MusicManager.MusicMaxVolume;
							break;
						case (AudioType.SFX):
							m_AudioElements[i].volumeSlider.value = SoundManager.MaxSFXVol;
							break;
						default:
							break;
					}
				}
				m_audioInitialized = true;
			}
			else
			{
				for (int i = 0; i < m_AudioButtonList.Count; i++)
				{
					if (UICamera.selectedObject == m_AudioButtonList[i].gameObject && m_AudioButtonList[i].isActiveAndEnabled)
					{
						t_selectionMade = true;
						selectedSubMenu = true;
					}
					switch (m_AudioElements[i].audioType)
					{
						case (AudioType.Music):
							if (MusicManager.MusicMaxVolume != m_AudioElements[i].volumeSlider.value)
							{
								MusicManager.MusicMaxVolume = m_AudioElements[i].volumeSlider.value;
								SaveDataManager.Save();
							}
							break;
						case (AudioType.SFX):
							if (SoundManager.MaxSFXVol != m_AudioElements[i].volumeSlider.value)
							{
								SoundManager.MaxSFXVol = m_AudioElements[i].volumeSlider.value;
								SaveDataManager.Save();
							}
							break;
						default:
							break;
					}
				}
			}
		}

		// If nothing in this panel has focus, including when the focused button has been hidden,
		// focus goes back to pool button 0 with the controller scheme. An open cancel or confirm
		// dialog is exempt, so its own buttons keep focus.
		if (!t_selectionMade && !GenericUIManager.CancelConfirmShown)
		{
			selectedSubMenu = false;
			UICamera.selectedObject = null;
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
			UICamera.selectedObject = m_buttonList[0].gameObject;
			print("SettingsMenuUIManager nothing selected:" + m_buttonList[0].gameObject.name + "|" + m_buttonList[0].gameObject.activeInHierarchy);
		}
	}

	/// <summary>
	/// Deactivating this object runs OnDisable, which stops the UI music, and Update stops until
	/// CloseSubUI turns the panel back on. Turning it back on runs OnEnable again and resets
	/// m_audioInitialized.
	/// </summary>
	private void OpenSubUI()
	{
		gameObject.SetActive(false);
		GenericUIManager.pauseMenuMultiUI.enabled = false;
	}

	private void CloseSubUI()
	{
		gameObject.SetActive(true);
		GenericUIManager.pauseMenuMultiUI.enabled = true;
	}

	/// <summary>
	/// Each case turns on one panel and turns off the others. Text cases resolve descLoc through
	/// Localization.Get. Turning m_AudioRoot off here is what switches off the audio pass in
	/// Update.
	/// </summary>
	public void ShowDescription(ESettingFunction _function, string descLoc)
	{
		switch (_function)
		{
			case ESettingFunction.Store:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			case ESettingFunction.SaveData:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			case ESettingFunction.ManualSave:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			case ESettingFunction.DeleteSaveData:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			case ESettingFunction.StatLog:
				m_statsRoot.SetActive(true);
				m_mobileControlRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_descriptionRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			case ESettingFunction.TutorialLog:
				m_tutorialRoot.SetActive(true);
				m_statsRoot.SetActive(false);
				m_mobileControlRoot.SetActive(false);
				m_descriptionRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			case ESettingFunction.Controls:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			case ESettingFunction.MobileControls:
				m_descriptionRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			// The label names the action the button will perform: while rumble is enabled it shows
			// the "off" key. ToggleVibration applies the same rule after each flip.
			case ESettingFunction.VibrationControls:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				for (int i = 0; i < m_buttonList.Count; i++)
				{
					if (m_buttonList[i].Function == ESettingFunction.VibrationControls)
					{
						m_buttonList[i].UpdateButtonName(MainGameController.EnableControllerRumble ? Localization.Get("_SETTINGS_VIBRATION_OFF") : Localization.Get("_SETTINGS_VIBRATION_ON"));
						break;
					}
				}
				m_mobileControlRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			case ESettingFunction.ClousSave:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				break;
			case ESettingFunction.CloudLoad:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			// Labels are localized again each time the panel shows, so a language switch made in
			// the meantime is reflected.
			case ESettingFunction.AudioSettings:
				m_AudioRoot.SetActive(true);
				for(int i = 0; i < m_AudioElements.Length; i++)
				{ 
					m_AudioElements[i].label.text = Localization.Get(m_AudioElements[i].nameLocation);
				}
				m_descriptionRoot.SetActive(false);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				break;
			case ESettingFunction.Quit:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			case ESettingFunction.Language:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
			default:
				m_descriptionRoot.SetActive(true);
				m_descriptionLabel.text = Localization.Get(descLoc);
				m_mobileControlRoot.SetActive(false);
				m_statsRoot.SetActive(false);
				m_tutorialRoot.SetActive(false);
				m_AudioRoot.SetActive(false);
				m_xboxSwitchAccountButton.SetActive(false);
				break;
		}
	}

	public void OpenStoreUI()
	{
		OpenSubUI();
		// Setting the callback lets the store's close route back through CloseStoreUI, which
		// restores this panel.
		m_storeUIManager.onCloseUICallback = CloseStoreUI;
		m_storeUIManager.gameObject.SetActive(true);
	}

	public void OpenSaveDataSubMenu()
	{
		// Records the focused root slot before the pool is overwritten, so back can return to it.
		for (int i = 0; i < m_buttonList.Count; i++)
		{
			if (UICamera.selectedObject == m_buttonList[i].gameObject)
			{
				prievousRootMenuIndex = i;
			}
		}
		UICamera.selectedObject = m_buttonList[0].gameObject;
		// If the pool is already large enough, slots beyond the save entries are hidden. Cloud
		// entries are set up and then hidden. For example, with 10 pooled root buttons and 5 save
		// entries where entry 3 is CloudSave, slots 0 to 4 are initialized, slot 3 is hidden, and
		// slots 5 to 9 are hidden, leaving 4 visible buttons.
		if (m_saveDataSubFunction.Length <= m_buttonList.Count)
		{
			for (int i = 0; i < m_buttonList.Count; i++)
			{
				if (i < m_saveDataSubFunction.Length)
				{
					m_buttonList[i].Init(m_saveDataSubFunction[i].function, m_saveDataSubFunction[i].nameLoc, m_saveDataSubFunction[i].descriptionLoc, m_saveDataSubFunction[i].OnClickFunction);
					m_buttonList[i].gameObject.SetActive(true);

					if (m_saveDataSubFunction[i].function == ESettingFunction.ClousSave || m_saveDataSubFunction[i].function == ESettingFunction.CloudLoad)
					{
						m_buttonList[i].gameObject.SetActive(false);
						continue;
					}
				}
				else
				{
					m_buttonList[i].gameObject.SetActive(false);
				}

				if (m_buttonList[i].Function == ESettingFunction.ClousSave || m_buttonList[i].Function == ESettingFunction.CloudLoad)
				{
					m_buttonList[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// The list is too short. Cloud entries keep their slot but are hidden, and spare
			// buttons beyond the array are not hidden in this branch.
			for (int i = 0; i < m_saveDataSubFunction.Length; i++)
			{
				bool t_isCloud = m_saveDataSubFunction[i].function == ESettingFunction.ClousSave || m_saveDataSubFunction[i].function == ESettingFunction.CloudLoad;
				if (i < m_buttonList.Count)
				{
					m_buttonList[i].Init(m_saveDataSubFunction[i].function, m_saveDataSubFunction[i].nameLoc, m_saveDataSubFunction[i].descriptionLoc, m_saveDataSubFunction[i].OnClickFunction);
					m_buttonList[i].gameObject.SetActive(true);
				}
				else
				{
					GameObject t_instance = NGUITools.AddChild(m_buttonGrid.gameObject, m_buttonPrefab);
					t_instance.SetActive(true);
					SettingsMenuButton t_script = t_instance.GetComponent<SettingsMenuButton>();
					t_script.Init(m_saveDataSubFunction[i].function, m_saveDataSubFunction[i].nameLoc, m_saveDataSubFunction[i].descriptionLoc, m_saveDataSubFunction[i].OnClickFunction);
					m_buttonList.Add(t_script);
					m_buttonList[i].gameObject.SetActive(true);
					m_buttonGrid.repositionNow = true;
				}
				if (t_isCloud)
				{
					m_buttonList[i].gameObject.SetActive(false);
				}
			}
		}
		isRootMenu = false;
	}

	public void OpenControlsSubMenu()
	{
		for (int i = 0; i < m_buttonList.Count; i++)
		{
			if (UICamera.selectedObject == m_buttonList[i].gameObject)
			{
				prievousRootMenuIndex = i;
			}
		}
		// listIndex advances only for entries that are kept, so a skipped MobileControls entry
		// does not use a slot. With entries A, MobileControls and B, A fills slot 0.
		// MobileControls hides slot 1 without advancing, B then fills slot 1 and makes it visible
		// again, and the later slots are hidden.
		int listIndex = 0;
		UICamera.selectedObject = m_buttonList[0].gameObject;
		for (int i = 0; i < m_conrolSubFunction.Length; i++)
		{
			if (m_conrolSubFunction[i].function == ESettingFunction.MobileControls)
			{
				m_buttonList[listIndex].gameObject.SetActive(false);
				continue;
			}
			if (listIndex < m_buttonList.Count)
			{
				m_buttonList[listIndex].Init(m_conrolSubFunction[i].function, m_conrolSubFunction[i].nameLoc, m_conrolSubFunction[i].descriptionLoc, m_conrolSubFunction[i].OnClickFunction);
				m_buttonList[listIndex].gameObject.SetActive(true);
				listIndex++;
			}
			else
			{
				GameObject t_instance = NGUITools.AddChild(m_buttonGrid.gameObject, m_buttonPrefab);
				t_instance.SetActive(true);
				SettingsMenuButton t_script = t_instance.GetComponent<SettingsMenuButton>();
				t_script.Init(m_conrolSubFunction[i].function, m_conrolSubFunction[i].nameLoc, m_conrolSubFunction[i].descriptionLoc, m_conrolSubFunction[i].OnClickFunction);
				m_buttonList.Add(t_script);
				m_buttonList[listIndex].gameObject.SetActive(true);
				m_buttonGrid.repositionNow = true;
				listIndex++;
			}
		}

		for (int i = listIndex; i < m_buttonList.Count; i++)
		{
			m_buttonList[i].gameObject.SetActive(false);
		}

		isRootMenu = false;
	}

	public void OpenLanguageSubMenu()
	{
		for (int i = 0; i < m_buttonList.Count; i++)
		{
			if (UICamera.selectedObject == m_buttonList[i].gameObject)
			{
				prievousRootMenuIndex = i;
			}
		}
		// The language list is built by the same routine the language switches use, so opening and
		// switching produce the same layout.
		RefreshSubLanguageMenu();
		isRootMenu = false;
	}

	/// <summary>
	/// Store and XboxAccount entries never get a slot here, so they never appear on the root menu.
	/// For example, 12 root entries that include one of each fill 10 slots, and in Awake all 10 are
	/// new instances.
	/// </summary>
	public void ReturnToRootMenu()
	{
		int listIndex = 0;
		for (int i = 0; i < m_rootFunction.Length; i++)
		{
			if (m_rootFunction[i].function == ESettingFunction.Store)
			{
				continue;
			}
			if (m_rootFunction[i].function == ESettingFunction.XboxAccount)
			{
				continue;
			}
			if (listIndex < m_buttonList.Count)
			{
				m_buttonList[listIndex].Init(m_rootFunction[i].function, m_rootFunction[i].nameLoc, m_rootFunction[i].descriptionLoc, m_rootFunction[i].OnClickFunction);
				m_buttonList[listIndex].gameObject.SetActive(true);
			}
			else
			{
				GameObject t_instance = NGUITools.AddChild(m_buttonGrid.gameObject, m_buttonPrefab);
				t_instance.SetActive(true);
				SettingsMenuButton t_script = t_instance.GetComponent<SettingsMenuButton>();
				t_script.Init(m_rootFunction[i].function, m_rootFunction[i].nameLoc, m_rootFunction[i].descriptionLoc, m_rootFunction[i].OnClickFunction);
				m_buttonList.Add(t_script);
				m_buttonGrid.repositionNow = true;
			}
			// Advances on both paths, so after a new instance is added the pool count equals
			// listIndex, and the trailing loop hides nothing.
			listIndex++;
		}
		if (listIndex < m_buttonList.Count)
		{
			for (int i = listIndex; i < m_buttonList.Count; i++)
			{
				m_buttonList[i].gameObject.SetActive(false);
			}
		}
	}

	public void CloseStoreUI()
	{
		CloseSubUI();
		m_storeUIManager.gameObject.SetActive(false);
	}

	public void SaveData()
	{
		SaveDataManager.Save();
	}

	public void DeleteData()
	{
		// Deletion runs only in the confirm callback. Dismissing the dialog leaves the save data
		// untouched.
		GenericUIManager.ShowCancelConfirmMenu(Localization.Get("_SETTINGS_DELETE_SAVE_DATA_WARNING"), null, () =>
			{
				SaveDataManager.DeleteData(SaveDataManager.ESaveLoadState.Deleting_Normal);
			});
	}

	public void ToggleVibration()
	{
		// When rumble turns on, a short rumble using m_vibrationScale and m_vibrationTime plays at
		// once. After that, the matching button is relabeled.
		MainGameController.EnableControllerRumble = !MainGameController.EnableControllerRumble;
		if (MainGameController.EnableControllerRumble)
		{
			GenericUIManager.PostProcessingManager.DoControllerRumble(m_vibrationScale, m_vibrationTime);
		}
		for (int i = 0; i < m_buttonList.Count; i++)
		{
			if (m_buttonList[i].Function == ESettingFunction.VibrationControls)
			{
				m_buttonList[i].UpdateButtonName(MainGameController.EnableControllerRumble ? Localization.Get("_SETTINGS_VIBRATION_OFF") : Localization.Get("_SETTINGS_VIBRATION_ON"));
				break;
			}
		}
	}

	/// <summary>
	/// CloudSave and CloudLoad differ only in the flag passed to Show: true for save, false for
	/// load. The callback is assigned before Show, so closing the UI returns through CloseCloudUI.
	/// </summary>
	public void CloudSave()
	{
		OpenSubUI();

		m_cloudSyncUIManager.gameObject.SetActive(true);
		m_cloudSyncUIManager.onCloseUICallback = CloseCloudUI;
		m_cloudSyncUIManager.Show(true);
	}

	public void CloudLoad()
	{
		OpenSubUI();

		m_cloudSyncUIManager.gameObject.SetActive(true);
		m_cloudSyncUIManager.onCloseUICallback = CloseCloudUI;
		m_cloudSyncUIManager.Show(false);
	}

	public void CloseCloudUI()
	{
		CloseSubUI();

		m_cloudSyncUIManager.gameObject.SetActive(false);
	}

	public void OpenCheatMenu()
	{
		GenericUIManager.cheatMenu.Show();
	}

	public void AudioSettings()
	{
		// Focuses the first slider, which needs at least one audio element. Update then sees
		// slider focus and sets selectedSubMenu, so back returns to the pool.
		UICamera.selectedObject = m_AudioButtonList[0].gameObject;
	}

	public void SaveAndQuit()
	{
		// The save finishes before Application.Quit is called, and both happen only if the player
		// confirms.
		GenericUIManager.ShowCancelConfirmMenu(Localization.Get("_SETTINGS_QUIT_WARNING"), null, () =>
			{
				SaveDataManager.Save();
				Application.Quit();
			});
	}

	public void SwitchXBoxAccount()
	{
	}

	/// <summary>
	/// Each language switch rebuilds the language list afterwards, so the visible entries are
	/// reinitialized from their localization keys in the new language.
	/// </summary>
	public void SwitchToEnglish()
	{
		LocalizationLanguage.SwitchLanguage(LocalizationLanguage.ELanguage.en);
		RefreshSubLanguageMenu();
	}

	public void SwitchToFrench()
	{
		LocalizationLanguage.SwitchLanguage(LocalizationLanguage.ELanguage.fr);
		RefreshSubLanguageMenu();
	}

	public void SwitchToGermany()
	{
		LocalizationLanguage.SwitchLanguage(LocalizationLanguage.ELanguage.de);
		RefreshSubLanguageMenu();
	}

	public void SwitchToSpanish()
	{
		LocalizationLanguage.SwitchLanguage(LocalizationLanguage.ELanguage.es);
		RefreshSubLanguageMenu();
	}

	public void SwitchToJapanese()
	{
		LocalizationLanguage.SwitchLanguage(LocalizationLanguage.ELanguage.jp);
		RefreshSubLanguageMenu();
	}

	public void SwitchToKorean()
	{
		LocalizationLanguage.SwitchLanguage(LocalizationLanguage.ELanguage.kr);
		RefreshSubLanguageMenu();
	}

	public void SwitchToSimplifiedChinese()
	{
		LocalizationLanguage.SwitchLanguage(LocalizationLanguage.ELanguage.scn);
		RefreshSubLanguageMenu();
	}

	public void SwitchToTraditionalChinese()
	{
		LocalizationLanguage.SwitchLanguage(LocalizationLanguage.ELanguage.tcn);
		RefreshSubLanguageMenu();
	}

	/// <summary>
	/// Sets focus to slot 0, then fills slots in array order. The Simplified Chinese, Traditional
	/// Chinese, Japanese and Korean entries are skipped, so eight entries yield four buttons and
	/// the slots after them are hidden.
	/// </summary>
	private void RefreshSubLanguageMenu()
	{
		int listIndex = 0;
		UICamera.selectedObject = m_buttonList[0].gameObject;
		for (int i = 0; i < m_languageSubFunction.Length; i++)
		{
			if (m_languageSubFunction[i].function == ESettingFunction.Language_Sub_Scn
				|| m_languageSubFunction[i].function == ESettingFunction.Language_Sub_Tcn
				|| m_languageSubFunction[i].function == ESettingFunction.Language_Sub_Jp
				|| m_languageSubFunction[i].function == ESettingFunction.Language_Sub_Kr)
			{
				continue;
			}
			if (listIndex < m_buttonList.Count)
			{
				m_buttonList[listIndex].Init(m_languageSubFunction[i].function, m_languageSubFunction[i].nameLoc, m_languageSubFunction[i].descriptionLoc, m_languageSubFunction[i].OnClickFunction);
				m_buttonList[listIndex].gameObject.SetActive(true);
				listIndex++;
			}
			else
			{
				GameObject t_instance = NGUITools.AddChild(m_buttonGrid.gameObject, m_buttonPrefab);
				t_instance.SetActive(true);
				SettingsMenuButton t_script = t_instance.GetComponent<SettingsMenuButton>();
				t_script.Init(m_languageSubFunction[i].function, m_languageSubFunction[i].nameLoc, m_languageSubFunction[i].descriptionLoc, m_languageSubFunction[i].OnClickFunction);
				m_buttonList.Add(t_script);
				m_buttonList[listIndex].gameObject.SetActive(true);
				m_buttonGrid.repositionNow = true;
				listIndex++;
			}
		}

		for (int i = listIndex; i < m_buttonList.Count; i++)
		{
			m_buttonList[i].gameObject.SetActive(false);
		}
	}

	public void Reset()
	{
		// Clears the stored root slot and rebuilds the root menu. It also marks the grid for
		// repositioning, so the panel opens on the root menu again.
		prievousRootMenuIndex = 0;
		ReturnToRootMenu();
		m_buttonGrid.repositionNow = true;
		isRootMenu = true;
	}

}
