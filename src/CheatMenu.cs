/*
 * Debug cheat panel. Update opens it on a button or key combination. While it is open, Update
 * keeps controller focus on one of its buttons, lets the d-pad step a currency amount by factors
 * of ten, and closes it on the right face button. Show saves the game state and switches it to
 * Max, and Quit puts that saved state back, so Quit relies on Show having run. The public methods
 * are button actions. Most write to other managers at once, but KillAllEnemies only sets a flag
 * that Update acts on once gameplay resumes.
 */
using UnityEngine;

public class CheatMenu : MonoBehaviour {
    
    /// <summary>
    /// Starting amount for the currency cheat; the d-pad then moves it by factors of ten.
    /// </summary>
    private const double initMoolah = 100000;

    [SerializeField]
    GameObject m_cheatMenuRoot= null;

    [SerializeField]
    UILabel m_moolahLabel = null;

    [SerializeField]
    UILabel m_currencyBoostLabel = null;

    [SerializeField]
    UILabel m_invincibleLabel = null;

    [SerializeField]
    UILabel m_tutorialLabel = null;

    MainGameController.EState m_prevState;

    UIButton[] m_allButtons;

    double currentMoolah;

    /// <summary>
    /// NonSerialized keeps Unity from saving these public flags, so each starts false.
    /// </summary>
    [System.NonSerialized]
    public bool cheatUnlockAllBuildings = false;
    [System.NonSerialized]
    public bool cheatUnlockAllObjectives = false;
    [System.NonSerialized]
    public bool Invincible = false;
    [System.NonSerialized]
    public bool cheatTutorialDisabled = false;

    /// <summary>
    /// Set by KillAllEnemies and consumed by Update on the first GamePlay frame, because the open
    /// menu holds the state at Max.
    /// </summary>
    private bool killEnemiesFlag = false;

	// Use this for initialization
	void Awake () 
	{ 
        // The root is switched on briefly because GetComponentsInChildren skips inactive objects
        // by default; the cached buttons drive focus handling later.
        m_cheatMenuRoot.SetActive(true);
        m_allButtons = m_cheatMenuRoot.GetComponentsInChildren<UIButton>();
        m_cheatMenuRoot.SetActive(false);

        currentMoolah = initMoolah;
        m_moolahLabel.text = currentMoolah + " MOOLAH";

        m_currencyBoostLabel.text = "CURRENCY BOOST X" + CurrencyManager.currencyDebugBoost;
	}
	
	// Update is called once per frame
	void Update () {

        // Update does nothing outside these states; Max is included because Show sets it while the
        // menu is open.
        if (MainGameController.State != MainGameController.EState.GamePlay
            && MainGameController.State != MainGameController.EState.UI
            && MainGameController.State != MainGameController.EState.Pause && 
            MainGameController.State != MainGameController.EState.Max)
        {
            return; 
        }

        // While the menu is open the state is Max, so the clear waits until the state is back to
        // GamePlay after Quit.
        if (MainGameController.State == MainGameController.EState.GamePlay && killEnemiesFlag)
        {
            MainGameController.ClearSurroundingEnemies(50, true, true, false);
            killEnemiesFlag = false;
        }

        // Since && binds tighter than ||, this is either Start held plus Select pressed in a debug
        // build, or Left Shift held plus F1 pressed in any build.
        if (Debug.isDebugBuild && NBInputManager.GetButton(NBInputManager.EButton.Start, NBInputManager.EInputPriority.P99_Highest) &&
			NBInputManager.GetButtonDown(NBInputManager.EButton.Select, NBInputManager.EInputPriority.P99_Highest) || Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F1))
        {
            if (!m_cheatMenuRoot.activeSelf)
            {
                Show();
            }
        }

        if (m_cheatMenuRoot.activeSelf)
        {
            bool anyButtonSelected = false;
            for (int i = 0; i < m_allButtons.Length; ++i)
            {
                if (UICamera.selectedObject == m_allButtons[i].gameObject)
                {
                    anyButtonSelected = true;
                }
            }
            // When focus has left every button and no cancel confirmation is up, focus is forced
            // back to the first button, so m_allButtons must not be empty.
            if (!anyButtonSelected && !GenericUIManager.CancelConfirmShown)
            {
                UICamera.currentScheme = UICamera.ControlScheme.Controller;
                UICamera.selectedObject = null;
                UICamera.selectedObject = m_allButtons[0].gameObject;
            }

            // Runs on every frame the pad reads left: from 100000 it goes 10000, 1000, 100, 10, 1,
            // then below 10 it flips sign and grows, 1 to -10 to -100.
            if (NBInputManager.GetAxis(NBInputManager.EAxis.dPadHorizontal, NBInputManager.EInputPriority.P99_Highest) < 0)
            {
                if (currentMoolah >= 10)
                {
                    currentMoolah /= 10;
                }
                else
                {
                    currentMoolah = System.Math.Abs(currentMoolah) * -10;
                }
                m_moolahLabel.text = currentMoolah + " MOOLAH";
            }
            else if (NBInputManager.GetAxis(NBInputManager.EAxis.dPadHorizontal, NBInputManager.EInputPriority.P99_Highest) > 0)
            {
                // Right reverses the walk: -100 to -10 to -1, then at -1 or above it turns
                // positive and grows, -1 to 10 to 100.
                if (currentMoolah >= -1)
                {
                    currentMoolah = System.Math.Abs(currentMoolah) * 10;
                }
                else
                {
                    currentMoolah /= 10;
                }
                m_moolahLabel.text = currentMoolah + " MOOLAH";
            }
            if (NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonRight, NBInputManager.EInputPriority.P99_Highest))
            {
                Quit();
            }
        }
        

	}

    public void GiveMoolah()
    {
        // Gives whatever amount the d-pad has set, which can be negative.
        CurrencyManager.GiveCurrency(currentMoolah, true);
    }

    public void ChangeBoostCurrency()
    {
        // Grows by one per press with no upper limit.
        CurrencyManager.currencyDebugBoost += 1;
        m_currencyBoostLabel.text = "CURRENCY BOOST X" + CurrencyManager.currencyDebugBoost;
    }

    public void UnlockExecutives()
    {
        // Relies on the enum values from Andreas to Robot being consecutive; every value in that
        // range is collected.
        for (int i = (int)BusinessmanManager.EBusinessmanType.Andreas; i <= (int)BusinessmanManager.EBusinessmanType.Robot; ++i)
        {
            ExecutiveManager.CollectedExecutive((BusinessmanManager.EBusinessmanType)i);
        }
    }

    public void ToggleInvicible()
    {
        Invincible = !Invincible;
        m_invincibleLabel.text = "INVINCIBLE " + (Invincible ? "OFF" : "ON");
        
    }

    public void UnlockBuildings()
    {
        cheatUnlockAllBuildings = true;
	    // Marks one unlock entry per extractor in the resource data, indices 0 to Length-1,
	    // besides setting the public flag.
	    for (int i = 0; i < ResourceDataFile.Data.extractors.Length; ++i)
	    {
	        PlanetResource.extractorsUnlocked[i] = true;
	    }
    }

    public void UnlockAllObjectives()
    {
        cheatUnlockAllObjectives = true;
    }

    public void ToggleTutorial()
    {
        cheatTutorialDisabled = !cheatTutorialDisabled;
        m_tutorialLabel.text = "TUTORIAL " + (cheatTutorialDisabled ? "ON" : "OFF");
        
    }

    public void KillAllEnemies()
    {
        killEnemiesFlag = true;
    }

    public void LevelUp()
    {
        ExperienceManager.CurrentLevel += 1;
    }
    
    public void UnlockSolarSystem()
    {
        // Each boss stat is raised only while it reads zero, so repeated use leaves it counted
        // once rather than incrementing again.
        if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss1Defeated) == 0)
        {
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Boss1Defeated, 1);
        }
         
        if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss2Defeated) == 0)
        {
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Boss2Defeated, 1);
        }
        if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss3Defeated) == 0)
        {
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Boss3Defeated, 1);
        }
        if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss4Defeated) == 0)
        {
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Boss4Defeated, 1);
        }
        if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Boss5Defeated) == 0)
        {
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_Boss5Defeated, 1);
        }
    }

    public void Quit()
    {
        // Hides the panel, drops UI focus and returns to the state saved by Show.
        m_cheatMenuRoot.SetActive(false);
        UICamera.selectedObject = null;
        MainGameController.State = m_prevState;
    }

    public void Show()
    {
        // Saves the current state before switching to Max, which keeps Update's menu handling
        // running and holds back the deferred enemy clear.
        m_prevState = MainGameController.State;
        MainGameController.State = MainGameController.EState.Max;
        m_cheatMenuRoot.SetActive(true);
    }

}
