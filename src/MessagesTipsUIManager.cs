/*
 * Shows three kinds of HUD feedback from one scene singleton: one-off alert messages,
 * button-prompt tips that follow world objects on screen, and a queue of objective-completed,
 * building-unlocked and businessman-collected popups. Callers use the static Show* methods, which
 * reach the instance through m_instance, so Awake must have run first. Popups are queued, and
 * Update shows only the head of the queue, then sets m_waitingToComplete so nothing else is shown
 * until a Hide* method removes the head and clears the flag. Tips live in a static pool that only
 * grows, and Update repositions each active tip every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagesTipsUIManager : MonoBehaviour
{
	public enum EMessageType
	{
		InsufficientMoolah,
		Locked,
		EnemyAlert,
		SolarSystemEdgeAlert,
		BuildingNotBuilt,
		EquipmentNotBought,
		AlreadyBought,
		BossAlert,
	}
	public enum ETipsType
		{
			PlanetTips,
			MotherbaseTips,
			WormHoleTeleportTips,
		}
	public enum EQueuedType
	{
		ObjectiveCompleted,
		BuildingUnlocked,
		BusinessmanCollected,
	}

	/// <summary>
	/// Set by the first instance to Awake; every static method goes through it and needs it to be
	/// non-null.
	/// </summary>
	static MessagesTipsUIManager	m_instance = null;

	/// <summary>
	/// Pool of tip widgets; entries are only deactivated, never removed, and an inactive entry is
	/// free for reuse by ShowTips.
	/// </summary>
	static List<TipsInfo>	m_tipsList = new List<TipsInfo>();
	/// <summary>
	/// Index 0 is the popup on screen or the next one to show; a Hide* method removes it before the
	/// next entry can appear.
	/// </summary>
	static List<ObjectiveBuildingBusinessmanInfo>	m_objectiveBuildingBusinessQueue = new List<ObjectiveBuildingBusinessmanInfo>();

	/// <summary>
	/// True while the head popup is on screen; it stops Update from showing the head again or
	/// moving on to the next entry.
	/// </summary>
	static bool	m_waitingToComplete = false;

	/// <summary>
	/// Only the fields that fit the type are filled: nameLoc, descriptionLoc and icon for
	/// objectives, nameLoc and icon for buildings, and businessman for collected businessmen.
	/// </summary>
	public struct ObjectiveBuildingBusinessmanInfo
	{
		public EQueuedType type;

		public string nameLoc;
		public string descriptionLoc;
		public string icon;

		public Businessman businessman;
	}


	[Header("Messages")]
	[SerializeField]	GameObject 	m_messageRoot;
	[SerializeField]	UILabel		m_messageLabel;
	[SerializeField]	AudioClip   m_enemyAlertSound;
	[SerializeField]	AudioClip   m_otherMessageAlertSound;


	[Header("Tips")]
	[SerializeField]	TipsInfo	m_tipsPrefab;


	[Header("Objective complete")]
	[SerializeField]	GameObject 	m_objectiveRoot;
	[SerializeField]	UILabel		m_objectiveName;
	[SerializeField]	UILabel		m_objectiveLabel;
	[SerializeField]	UISprite	m_objectiveIcon;

	[Header("Business Collected")]
	[SerializeField]	GameObject 	m_businessRoot;
	[SerializeField]	UILabel		m_businessLabel;
	[SerializeField]	UISprite 	m_businessIcon;


	[Header("Building Unlocked")]
	[SerializeField]	GameObject 	m_buildingRoot;
	[SerializeField]	UILabel		m_buildingName;
	[SerializeField]	UISprite	m_buildingIcon;


	// Use this for initialization
	void Awake()
	{
		// Standard singleton pattern
		if(m_instance == null)
		{
			m_instance = this;
			if (MainGameController.Exists)
			{
				MainGameController.MakeChildOf(gameObject);
			}
		}
		else
		{
			// A second instance destroys its own GameObject, so the statics keep pointing at the
			// first one.
			if(m_instance != this)
			{
				Destroy(gameObject);
				Debug.LogError("Duplicate " + name + " has been deleted!");
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Tips track their attached objects every frame because those objects move in the world
		// while the tip is a UI widget.
		for(int i = 0; i < m_tipsList.Count; i++)
		{
			if(m_tipsList[i].gameObject.activeSelf)
			{
				// A destroyed or inactive target hides its tip, and that frees the pool slot for
				// reuse.
				if(m_tipsList[i].AttachedOBJ == null || 
					m_tipsList[i].AttachedOBJ.activeSelf == false)
				{
					m_tipsList[i].gameObject.SetActive(false);
				}
				else
				{
					// The world position goes to screen space through the gameplay camera and then
					// back into UI world space through the UI camera.
					Vector3 pos = PlayerCamera.GetCamera().WorldToScreenPoint(m_tipsList[i].AttachedOBJ.transform.position);
					Vector3 newPos = GenericUIManager.UICamera.ScreenToWorldPoint(pos);
					// Zeroing z keeps the tip on the UI plane whatever depth the screen-to-world
					// conversion returns.
					newPos.z =  0.0f;
					m_tipsList[i].transform.position = newPos;
				}
			}
		}

		// Run the Objective / Business collected / Building unlocked
		if(m_waitingToComplete == false &&
				m_objectiveBuildingBusinessQueue.Count > 0)
		{
			// Only the head is shown; the entry stays in the queue until the matching Hide* method
			// removes it.
			switch(m_objectiveBuildingBusinessQueue[0].type)
			{
			case EQueuedType.ObjectiveCompleted:
				ShowObjectiveCompleteInternal(m_objectiveBuildingBusinessQueue[0].nameLoc, 
											  m_objectiveBuildingBusinessQueue[0].descriptionLoc,
											  m_objectiveBuildingBusinessQueue[0].icon);
				m_waitingToComplete = true;
				break;
			case EQueuedType.BuildingUnlocked:
				ShowBuildingUnlockInternal(m_objectiveBuildingBusinessQueue[0].nameLoc,
										   m_objectiveBuildingBusinessQueue[0].icon);
				m_waitingToComplete = true;
				break;
			case EQueuedType.BusinessmanCollected:
				ShowBusinessmanCollectedInternal(m_objectiveBuildingBusinessQueue[0].businessman);
				m_waitingToComplete = true;
				break;
			}
		}
	}

	/// <summary>
	/// Replaces any message already showing. pos is used as a world position for the message root,
	/// and content is read only for the InsufficientMoolah text.
	/// </summary>
	public static void	ShowMessage(EMessageType messageType, double content, Vector3 pos)
	{
		// Turning the root off and on again runs OnDisable/OnEnable on its components even when it
		// was already visible.
		m_instance.m_messageRoot.SetActive(false);
		m_instance.m_messageRoot.transform.position = pos;
		m_instance.m_messageRoot.SetActive(true);

		// A type with no case here keeps the sound-less, earlier label text.
		switch(messageType)
		{
		case EMessageType.InsufficientMoolah:
			SoundManager.Play2DSound(m_instance.m_otherMessageAlertSound,1.0f,false,1.0f,0.0f,0.0f,SoundManager.EImportantLevel.Low);
			m_instance.m_messageLabel.text = Localization.Get("_MESSAGE_XXXMOOLAHNEEDED_PREFIX") + " " 
												+ CurrencyManager.Currency2String(content, true, true) + " " 
												+ Localization.Get("_MESSAGE_XXXMOOLAHNEEDED_SUFFIX");
			break;
		case EMessageType.Locked:
			SoundManager.Play2DSound(m_instance.m_otherMessageAlertSound,1.0f,false,1.0f,0.0f,0.0f,SoundManager.EImportantLevel.Low);
			m_instance.m_messageLabel.text = Localization.Get("_UI_MEET_CRITERIA");
			break;
		case EMessageType.EnemyAlert:
			// EnemyAlert is the only case that uses the enemy alert clip; every other case plays
			// the general clip.
			SoundManager.Play2DSound(m_instance.m_enemyAlertSound,1.0f,false,1.0f,0.0f,0.0f,SoundManager.EImportantLevel.Low);
			m_instance.m_messageLabel.text = Localization.Get("_UI_ENEMIES_INTERCEPTING");
			break;
		case EMessageType.SolarSystemEdgeAlert:
			SoundManager.Play2DSound(m_instance.m_otherMessageAlertSound,1.0f,false,1.0f,0.0f,0.0f,SoundManager.EImportantLevel.Low);
			m_instance.m_messageLabel.text = Localization.Get("_UI_SOLARSYSTEM_EDGE");
			break;
		case EMessageType.BuildingNotBuilt:
			SoundManager.Play2DSound(m_instance.m_otherMessageAlertSound,1.0f,false,1.0f,0.0f,0.0f,SoundManager.EImportantLevel.Low);
			m_instance.m_messageLabel.text = Localization.Get("_UI_BUY_FACTORY_FIRST");
			break;
		case EMessageType.EquipmentNotBought:
			SoundManager.Play2DSound(m_instance.m_otherMessageAlertSound,1.0f,false,1.0f,0.0f,0.0f,SoundManager.EImportantLevel.Low);
			m_instance.m_messageLabel.text = Localization.Get("_UI_BUY_EQUIPMENT_FIRST");
			break;
		case EMessageType.AlreadyBought:
			SoundManager.Play2DSound(m_instance.m_otherMessageAlertSound,1.0f,false,1.0f,0.0f,0.0f,SoundManager.EImportantLevel.Low);
			m_instance.m_messageLabel.text = Localization.Get("_UI_SOLD_OUT");
			break;
		case EMessageType.BossAlert:
			SoundManager.Play2DSound(m_instance.m_otherMessageAlertSound,1.0f,false,1.0f,0.0f,0.0f,SoundManager.EImportantLevel.Low);
			m_instance.m_messageLabel.text = Localization.Get("_UI_BOSS_ALERT");
			break;
		}
	}

	/// <summary>
	/// Only hides the message; it does not touch the popup queue.
	/// </summary>
	public void	HideMessage()
	{
		m_messageRoot.SetActive(false);
	}

	/// <summary>
	/// attachedObj must be non-null, because it is both the key for finding the tip and the target
	/// it follows.
	/// </summary>
	public static void	ShowTips(ETipsType tipsType, GameObject attachedObj)
	{
		// Check if this tips already exists
		for(int i = 0; i < m_tipsList.Count; i++)
		{
			// An object has at most one active tip, so asking again for an object that already has
			// one does nothing, whatever the tip type.
			if(m_tipsList[i].gameObject.activeSelf &&
					m_tipsList[i].AttachedOBJ == attachedObj)
			{
				// This tips is already shown, no need to proceed with further steps
				return;
			}
		}

		// find a unused tips in the tipspool
		int unusedTipsIndex = -1;
		// Takes the first inactive pooled tip; the pool grows only when every tip is in use.
		for(int i = 0; i < m_tipsList.Count; i++)
		{
			if(m_tipsList[i].gameObject.activeSelf == false)
			{
				unusedTipsIndex = i;
				break;
			}
		}

		// If we couldn't find any unused tips, create a new one
		if(unusedTipsIndex == -1)
		{
			// New tips are parented under the gameplay root of GenericUIManager.MenuRoots.
			var newChild = NGUITools.AddChild(GenericUIManager.MenuRoots[(int)MainGameController.EState.GamePlay].root, m_instance.m_tipsPrefab.gameObject);
			TipsInfo tipsInfo = newChild.GetComponent<TipsInfo>();
			m_tipsList.Add(tipsInfo); 
			unusedTipsIndex = m_tipsList.Count - 1;
		}

		// render the unused tips
		m_tipsList[unusedTipsIndex].gameObject.SetActive(true);
		// Placing the tip now means it does not show at a stale position until the next Update.
		Vector3 pos = PlayerCamera.GetCamera().WorldToScreenPoint(attachedObj.transform.position);
		Vector3 newPos = GenericUIManager.UICamera.ScreenToWorldPoint(pos);
		newPos.z =  0.0f;
		m_tipsList[unusedTipsIndex].transform.position = newPos;

		// All three types currently set the same sprite, the name of the FaceButtonDown enum
		// value.
		switch(tipsType)
		{
		case ETipsType.PlanetTips:
			m_tipsList[unusedTipsIndex].UpdateValue(NBInputManager.EButton.FaceButtonDown.ToString());
			break;
		case ETipsType.MotherbaseTips:
			m_tipsList[unusedTipsIndex].UpdateValue(NBInputManager.EButton.FaceButtonDown.ToString());
			break;
		case ETipsType.WormHoleTeleportTips:
			m_tipsList[unusedTipsIndex].UpdateValue(NBInputManager.EButton.FaceButtonDown.ToString());
			break;
		default:
			break;
		}

		// Setting the target last ties the tip to the object that Update and HideTips look up.
		m_tipsList[unusedTipsIndex].AttachedOBJ = attachedObj;
	}

	/// <summary>
	/// Deactivates the first active tip bound to the object; ShowTips keeps that to at most one, so
	/// returning early misses nothing.
	/// </summary>
	public static void	HideTips(GameObject attahcedObj)
	{
		for(int i = 0; i < m_tipsList.Count; i++)
		{
			if(m_tipsList[i].gameObject.activeSelf &&
					m_tipsList[i].AttachedOBJ == attahcedObj)
			{
				m_tipsList[i].gameObject.SetActive(false);
				return;
			}
		}

		// no such tips found, no work to do
	}

	/// <summary>
	/// Only enqueues; the popup appears in a later Update once every earlier entry has been hidden.
	/// </summary>
	public static void	ShowObjectiveComplete(string objectiveNameLoc, string objectiveDescriptionLoc, string objectiveIcon)
	{
		ObjectiveBuildingBusinessmanInfo info = new ObjectiveBuildingBusinessmanInfo();
		info.type = EQueuedType.ObjectiveCompleted;
		info.nameLoc = objectiveNameLoc;
		info.descriptionLoc = objectiveDescriptionLoc;
		info.icon = objectiveIcon;
		m_objectiveBuildingBusinessQueue.Add(info);
	}

	/// <summary>
	/// Called from Update with the head entry; the name and description are localization keys,
	/// unlike the building name.
	/// </summary>
	private void	ShowObjectiveCompleteInternal(string objectiveNameLoc, string objectiveDescriptionLoc, string objectiveIcon)
	{
		m_instance.m_objectiveRoot.SetActive(false);

		m_instance.m_objectiveRoot.SetActive(true);
		m_instance.m_objectiveName.text = Localization.Get(objectiveNameLoc);
		m_instance.m_objectiveLabel.text = Localization.Get(objectiveDescriptionLoc);
		m_instance.m_objectiveIcon.spriteName = objectiveIcon;
	}

	/// <summary>
	/// Removes the queue head and clears the wait flag, so Update shows the next queued popup.
	/// </summary>
	public void	HideObjectiveComplete()
	{
		m_objectiveRoot.SetActive(false);

		// The count check means an empty queue only hides the root and resets the flag.
		if(m_objectiveBuildingBusinessQueue.Count > 0)
		{
			m_objectiveBuildingBusinessQueue.RemoveAt(0);
		}

		m_waitingToComplete = false;
	}

	/// <summary>
	/// Keeps only the businessman reference; the label and icon are worked out when the popup is
	/// shown, not when it is queued.
	/// </summary>
	public static void	ShowBusinessmanCollected(Businessman businessman)
	{
		ObjectiveBuildingBusinessmanInfo info = new ObjectiveBuildingBusinessmanInfo();
		info.type = EQueuedType.BusinessmanCollected;
		info.businessman = businessman;
		m_objectiveBuildingBusinessQueue.Add(info);
	}

	private void	ShowBusinessmanCollectedInternal(Businessman businessman)
	{
		m_instance.m_businessRoot.SetActive(false);

		m_instance.m_businessRoot.SetActive(true);

		// Three outcomes: alive and not in a pod shows the type-specific text, dead shows the dead
		// text whether or not in a pod, and alive in a pod shows the no-space text.
		if(businessman.Alive &&
				!(PlayerShip.IsPod))
		{
			switch(businessman.m_type)
			{
			case BusinessmanManager.EBusinessmanType.Manager:
				// The multiplier is shown as a percentage with no rounding, so 0.25 gives 25
				// between the prefix and suffix strings.
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_MIDDLEMANAGER_PREFIX") + 
													(businessman.m_managerMultiplier * 100.0f) +
													Localization.Get("_BUSINESSMAN_MIDDLEMANAGER_SUFFIX");
				// The manager icon is picked at random on each display, with an even chance of the
				// male or female sprite.
				if(Random.Range(0.0f,1.0f) < 0.5f)
				{
					m_instance.m_businessIcon.spriteName = "stat_male_middleManager";
				}
				else
				{
					m_instance.m_businessIcon.spriteName = "stat_female_middleManager";
				}
				// Only the manager, consultant and investor cases queue an advisor tutorial
				// dialog.
				Advisor.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.CollectManager));
				break;
			case BusinessmanManager.EBusinessmanType.Consultant:
				m_instance.m_businessLabel.text = Localization.Get("_BUSINESSMAN_CONSULTANT_PREFIX") + 
													businessman.m_consultantMultiplier * 100.0f +
													Localization.Get("_BUSINESSMAN_CONSULTANT_INFIX") +
													businessman.m_consultantDuration +
													Localization.Get("_BUSINESSMAN_CONSULTANT_SUFFIX");
				m_instance.m_businessIcon.spriteName = "stat_consultant";
				Advisor.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.CollectConsultant));
				break;
			case BusinessmanManager.EBusinessmanType.Investor:
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_INVESTOR_PREFIX") + 
													(businessman.investorMultiplier * 100.0f) +
													Localization.Get("_BUSINESSMAN_INVESTOR_SUFFIX");
				m_instance.m_businessIcon.spriteName = "stat_investor";
				Advisor.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.CollectInvestor));
				break;
			case BusinessmanManager.EBusinessmanType.Andreas:
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_ANDREAS");
				m_instance.m_businessIcon.spriteName = "stat_dre";
				break;
			case BusinessmanManager.EBusinessmanType.Danielle:
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_DANIELLE");
				m_instance.m_businessIcon.spriteName = "stat_danielle";
				break;
			case BusinessmanManager.EBusinessmanType.David:
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_DAVID");
				m_instance.m_businessIcon.spriteName = "stat_david";
				break;
			case BusinessmanManager.EBusinessmanType.Eva:
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_EVA");
				m_instance.m_businessIcon.spriteName = "stat_eva";
				break;
			case BusinessmanManager.EBusinessmanType.Gordon:
				m_instance.m_businessLabel.text = Localization.Get("_BUSINESSMAN_GORDON");
				m_instance.m_businessIcon.spriteName = "stat_gordy";
				break;
			case BusinessmanManager.EBusinessmanType.Jamie:
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_JAMIE");
				m_instance.m_businessIcon.spriteName = "stat_jamie";
				break;
			case BusinessmanManager.EBusinessmanType.Kexin:
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_KEXIN");
				m_instance.m_businessIcon.spriteName = "stat_kexin";
				break;
			case BusinessmanManager.EBusinessmanType.Kieran:
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_KIERAN");
				m_instance.m_businessIcon.spriteName = "stat_kieran";
				break;
			case BusinessmanManager.EBusinessmanType.Michael:
				m_instance.m_businessLabel.text = Localization.Get("_BUSINESSMAN_MICHAEL");
				m_instance.m_businessIcon.spriteName = "stat_michael";
				break;
			case BusinessmanManager.EBusinessmanType.Monkey:
				m_instance.m_businessLabel.text =  Localization.Get("_BUSINESSMAN_MONKEY");
				m_instance.m_businessIcon.spriteName = "stat_monkey";
				break;
			case BusinessmanManager.EBusinessmanType.Oeil:
				m_instance.m_businessLabel.text = Localization.Get("_BUSINESSMAN_OEIL");
				m_instance.m_businessIcon.spriteName = "stat_oeil";
				break;
			case BusinessmanManager.EBusinessmanType.Robot:
				m_instance.m_businessLabel.text = Localization.Get("_BUSINESSMAN_ROBOT");
				m_instance.m_businessIcon.spriteName = "stat_robot";
				break;
			}
		}
		else if(!businessman.Alive)
		{
			// Death is checked before the pod case, so a dead businessman collected while in a pod
			// shows the dead text.
			m_instance.m_businessLabel.text = Localization.Get("_BUSINESSMAN_DEAD");
			m_instance.m_businessIcon.spriteName = "stat_deadManager";
		}
		else if(PlayerShip.IsPod)
		{
			// Only the text changes here, so the icon stays as the previous popup left it.
			m_instance.m_businessLabel.text = Localization.Get("_BUSINESSMAN_PODNOSPACE");
		}
	}

	/// <summary>
	/// Works the same way as HideObjectiveComplete: removes the head and lets the next popup show.
	/// </summary>
	public void	HideBusinessmanCollected()
	{
		m_businessRoot.SetActive(false);

		if(m_objectiveBuildingBusinessQueue.Count > 0)
		{
			m_objectiveBuildingBusinessQueue.RemoveAt(0);
		}

		m_waitingToComplete = false;
	}

	public void OnLandingPressed()
	{
	}
	
	public void OnLandingReleased()
	{
	}

	/// <summary>
	/// During loading the unlock is dropped rather than queued, so it is never shown later.
	/// </summary>
	public static void	ShowBuildingUnlock(string buildingName, string buildingIcon)
	{
		// Building unlocks are dropped, not deferred, while loading.
		if(MainGameController.State == MainGameController.EState.Loading)
		{
			return; // we cant get the building info right now, lets not show any thing
		}
		ObjectiveBuildingBusinessmanInfo info = new ObjectiveBuildingBusinessmanInfo();
		info.type = EQueuedType.BuildingUnlocked;
		info.nameLoc = buildingName;
		info.icon = buildingIcon;
		m_objectiveBuildingBusinessQueue.Add(info);
	}

	/// <summary>
	/// The building name goes onto the label unchanged, so callers must pass display text, not a
	/// localization key.
	/// </summary>
	private void	ShowBuildingUnlockInternal(string buildingName, string buildingIcon)
	{
		m_instance.m_buildingRoot.SetActive(false);

		m_instance.m_buildingRoot.SetActive(true);
		m_instance.m_buildingName.text = buildingName;
		m_instance.m_buildingIcon.spriteName = buildingIcon;
	}

	/// <summary>
	/// Removes the head and clears the flag, as the other popup Hide methods do.
	/// </summary>
	public void	HideBuildingUnlock()
	{
		m_buildingRoot.SetActive(false);

		if(m_objectiveBuildingBusinessQueue.Count > 0)
		{
			m_objectiveBuildingBusinessQueue.RemoveAt(0);
		}

		m_waitingToComplete = false;
	}

	/// <summary>
	/// Clearing the queue first means each Hide call below finds it empty and only hides its root;
	/// tips are not hidden.
	/// </summary>
	public static void Reset()
	{
		m_objectiveBuildingBusinessQueue.Clear();
		m_waitingToComplete = false;
		m_instance.HideBuildingUnlock();
		m_instance.HideBusinessmanCollected();
		m_instance.HideMessage();
		m_instance.HideObjectiveComplete();
	}
}
