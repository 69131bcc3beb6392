/*
 * Drives a pet-care screen for one executive, chosen by Init's index, through a state machine that
 * Update reads each frame. From Menu the player picks Stats or Minigame. Stats shows hunger,
 * thirst, happiness and item counts and lets one food, drink or entertainment item be given.
 * Minigame hands control to a TamagotchiMinigameBase until the player backs out. The State setter
 * swaps the visible roots, and the two selection-index setters move the pointer graphics. Every
 * handled action clears IsPressAvailable, and Update sets it again only once the vertical axes and
 * both face buttons are released, so a held input acts once.
 */
using UnityEngine;

using Core.GameData;

public class TamagotchiManager : MonoBehaviour
{
    /// <summary>
    /// ZoomedOut is the enum default, so m_state starts there until OnEnable sets Menu.
    /// </summary>
    public enum EState
    {
        ZoomedOut,
        Menu,
        Stats,
        Minigame
    }

    // Tamagotchi beep sound Enum
    public enum TamagotchiBeepType
    {
        UpDown,
        LeftRight,
        Other

    }
    /// <summary>
    /// CheckAlert shows exactly one of these two faces; Stats and Minigame hide both.
    /// </summary>
    [Header("Executive face")]
    [SerializeField]
    private GameObject m_happyFace ;
    [SerializeField]
    private GameObject m_unhappyFace ;


    [Header("Menu")]
    [SerializeField]
    private GameObject m_menuRoot = null;
    /// <summary>
    /// One pointer per menu entry; only entries 0 (Stats) and 1 (Minigame) do anything on confirm.
    /// </summary>
    [SerializeField]
    private GameObject[] m_menuPointer = null;

    [Header("Stats")]
    [SerializeField]
    private GameObject m_statsRoot = null;
    [SerializeField]
    private UISprite m_hungerBar = null;
    [SerializeField]
    private UISprite m_thirstBar = null;
    [SerializeField]
    private UISprite m_happynessBar = null;
    [SerializeField]
    private UILabel m_foodsNum = null;
    [SerializeField]
    private UILabel m_drinksNum = null;
    [SerializeField]
    private UILabel m_entertainmentsNum = null;
    [SerializeField]
    private UILabel m_production = null;

    [Header("Food drink spoil")]
    [SerializeField]
    private GameObject foodRoot = null;
    /// <summary>
    /// Food, drink and spoil variants: one is picked at random per item given, and all are hidden
    /// on dismissal.
    /// </summary>
    [SerializeField]
    private GameObject[] foods = null;
    [SerializeField]
    private GameObject drinkRoot = null;
    [SerializeField]
    private GameObject[] drinks = null;
    [SerializeField]
    private GameObject spoilRoot = null;
    [SerializeField]
    private GameObject[] spoils = null;
    /// <summary>
    /// Pointer order matches the confirm switch in Update: 0 food, 1 drink, 2 entertainment.
    /// </summary>
    [SerializeField]
    private GameObject[] m_statsPointer = null;
    /// <summary>
    /// True while a given item's picture is shown; navigation and the normal confirm and back
    /// handling are suspended until it is dismissed.
    /// </summary>
    private bool m_isFeeding = false;

    [Header("Minigame")]
    [SerializeField]
    private TamagotchiMinigameBase m_minigameRoot = null;

    /// <summary>
    /// Both start at -1 so a first assignment of 0 counts as a change and updates the pointers; -1
    /// itself matches no pointer.
    /// </summary>
    private int m_menuSelectedIndex = -1;
    private int m_statSelectedIndex = -1;
    private EState m_state;

    public int MenuSelectedIndex { 
        get { return m_menuSelectedIndex; }
        set 
        { 
            // Only on a change, the pointer at the new index is shown and every other one hidden,
            // so an index outside the array hides all pointers.
            if(m_menuSelectedIndex != value)
            {
                m_menuSelectedIndex = value;

                for(int i = 0; i < m_menuPointer.Length ; ++i)
                {
                    if(i == m_menuSelectedIndex)
                    {
                        if(!m_menuPointer[i].activeSelf)
                        {
                            m_menuPointer[i].SetActive(true);
                        }
                    }
                    else
                    {
                        if(m_menuPointer[i].activeSelf)
                        {
                            m_menuPointer[i].SetActive(false);
                        }
                    }
                }
            }
        }
    }

    public int StatSelectedIndex {
        get { return m_statSelectedIndex; }
        set 
        { 
            // Same rule as MenuSelectedIndex, applied to the stats pointers.
            if(m_statSelectedIndex != value)
            {
                m_statSelectedIndex = value;

                for(int i = 0; i < m_statsPointer.Length ; ++i)
                {
                    if(i == m_statSelectedIndex)
                    {
                        if(!m_statsPointer[i].activeSelf)
                        {
                            m_statsPointer[i].SetActive(true);
                        }
                    }
                    else
                    {
                        if(m_statsPointer[i].activeSelf)
                        {
                            m_statsPointer[i].SetActive(false);
                        }
                    }
                }
            }
        }
    }

    public EState State
    {
        get{ return m_state;}
        set 
        { 
            // Assigning the current state again does nothing. Menu and ZoomedOut both show the
            // menu and refresh the face through CheckAlert, while Stats and Minigame hide both
            // faces.
            if(m_state != value)
            {
                m_state = value;
                switch(m_state)
                {
                    case EState.Menu:
                        m_menuRoot.SetActive(true);
                        m_statsRoot.SetActive(false);
                        m_minigameRoot.gameObject.SetActive(false);
                        CheckAlert();
                        break;

                    case EState.Stats:
                        m_menuRoot.SetActive(false);
                        m_statsRoot.SetActive(true);
                        m_minigameRoot.gameObject.SetActive(false);
                        m_happyFace.SetActive(false);
                        m_unhappyFace.SetActive(false);
                        break;

                    case EState.Minigame:
                        m_menuRoot.SetActive(false);
                        m_statsRoot.SetActive(false);
                        m_minigameRoot.gameObject.SetActive(true);
                        m_happyFace.SetActive(false);
                        m_unhappyFace.SetActive(false);
                        break;

                    case EState.ZoomedOut:
                        m_menuRoot.SetActive(true);
                        m_statsRoot.SetActive(false);
                        m_minigameRoot.gameObject.SetActive(false);
                        CheckAlert();
                        break;
                }
            }
        }
    }

    private ExecutiveManager.ExecutiveSettings executive;
    private int m_executiveIndex;
    private ExecutiveCollider m_executiveCollider;

    /// <summary>
    /// Starts false, so input is ignored until a frame where everything is released.
    /// </summary>
    private bool IsPressAvailable = false;

    private ExecutiveUIManager m_executiveUI;

    // Tamagotchi Beep SFX
    private AudioData m_upDownBeepAudio;
    private AudioData m_leftRightBeepAudio;
    private AudioData m_confirmBeepAudio;

    /// <summary>
    /// Each enable restarts the screen on Menu with the first entry selected; if the index is
    /// already 0, the pointers are left as they were.
    /// </summary>
    void OnEnable()
    {
        // Cached on first enable; Update reads its allowInput flag.
        if (m_executiveUI == null)
        {
            m_executiveUI = GetComponentInParent<ExecutiveUIManager>();
        }
        // Set directly because the State setter skips its work when the state is already Menu.
        m_menuRoot.SetActive(true);
        State = EState.Menu;
        MenuSelectedIndex = 0;
    }

    void Update()
    {
        // Returning here also skips the release check at the end, so the press gate stays as it
        // was while input is blocked.
        if (!m_executiveUI.allowInput)
        {
            return;
        }
        // Only one state's branch runs per frame; a State change made inside a branch is handled
        // by the next frame's switch.
        switch(State)
        {
            case EState.Menu:
            {
                if(IsPressAvailable)
                {
                    // Up on the d-pad or left stick moves the pointer up, wrapping from 0 to the
                    // last entry. The move clears the gate, so the down check below cannot also
                    // fire this frame.
                    if(NBInputManager.GetAxis(NBInputManager.EAxis.dPadVertical,NBInputManager.EInputPriority.P99_Highest)>0 
                        || NBInputManager.GetAxis(NBInputManager.EAxis.leftStickVertical,NBInputManager.EInputPriority.P99_Highest)>0)
                    {
                        IsPressAvailable = false;
                        int index = MenuSelectedIndex -1;
                        if(index <0)
                        {
                            index = m_menuPointer.Length -1;
                        }
                        MenuSelectedIndex = index;
                        // Play Beep SFX
                        PlayBeep(TamagotchiBeepType.UpDown);
                    }
                }

                if(IsPressAvailable)
                {
                    if(NBInputManager.GetAxis(NBInputManager.EAxis.dPadVertical,NBInputManager.EInputPriority.P99_Highest)<0 
                        || NBInputManager.GetAxis(NBInputManager.EAxis.leftStickVertical,NBInputManager.EInputPriority.P99_Highest)<0)
                    {
                        IsPressAvailable = false;
                        // Down wraps from the last entry back to 0.
                        int index = MenuSelectedIndex +1;
                        if(index >= m_menuPointer.Length)
                        {
                            index = 0;
                        }
                        MenuSelectedIndex = index;
                        // Play Beep SFX
                        PlayBeep(TamagotchiBeepType.UpDown);
                    }
                }

                if (IsPressAvailable && NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonDown, NBInputManager.EInputPriority.P99_Highest))
                {
                    IsPressAvailable = false;
                    // Indices other than 0 and 1 change nothing but still beep.
                    switch(MenuSelectedIndex)
                    {
                        case 0:
                            State = EState.Stats;
                             break;

                        case 1:
                            State = EState.Minigame;
                             break;
                    }
                    // Play Beep SFX
                    PlayBeep(TamagotchiBeepType.UpDown);
                }
                else if(IsPressAvailable && NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonRight, NBInputManager.EInputPriority.P99_Highest))
                {
                    IsPressAvailable = false;
                    // Back calls EnableTamagotchi(false) on the collider given to Init and sets
                    // ZoomedOut, with no beep.
                    m_executiveCollider.EnableTamagotchi(false);
                    State = EState.ZoomedOut;
                }
                break;
            }
            case EState.Stats:
            {
                // Re-read every frame in Stats, so bars and counts follow changes made elsewhere;
                // m_executiveIndex must be a valid index into that list.
                executive = ExecutiveManager.GetExecutiveInfomations()[m_executiveIndex];
                // Stats are treated as 0 to 100: a hunger of 75 fills the bar to 0.75.
                m_hungerBar.fillAmount = executive.currentHungerStat / 100f;
                m_thirstBar.fillAmount = executive.currentThirstStat / 100f;
                m_happynessBar.fillAmount = executive.currentHappynessStat / 100f;

                // ItemQuantity slots 0, 1 and 2 are food, drink and entertainment, the same order
                // as the GiveItem cases below.
                m_foodsNum.text = ExecutiveManager.ItemQuantity[0].ToString();
                m_drinksNum.text = ExecutiveManager.ItemQuantity[1].ToString();
                m_entertainmentsNum.text = ExecutiveManager.ItemQuantity[2].ToString();

                // The int cast truncates toward zero: a boost of 0.257 shows +25%, -0.1 shows
                // -10%, and 0 shows +0%.
                if (executive.currentProductionBoost >= 0f)
                {
                    m_production.text = "+" + (int)(100f * executive.currentProductionBoost) + "%";
                }
                else
                {
                    m_production.text = (int)(100f * executive.currentProductionBoost) + "%";
                }

                if (!m_isFeeding)
                {   
                    if(IsPressAvailable)
                    {
                        if(NBInputManager.GetAxis(NBInputManager.EAxis.dPadVertical,NBInputManager.EInputPriority.P99_Highest)>0 
                            || NBInputManager.GetAxis(NBInputManager.EAxis.leftStickVertical,NBInputManager.EInputPriority.P99_Highest)>0)
                        {
                            IsPressAvailable = false;
                            // StatSelectedIndex starts at -1, so before any move a confirm matches
                            // no case; up from -1 gives -2, which wraps to the last pointer.
                            int index = StatSelectedIndex -1;
                            if(index <0)
                            {
                                index = m_statsPointer.Length -1;
                            }
                            StatSelectedIndex = index;
                            // Play Beep SFX
                        PlayBeep(TamagotchiBeepType.Other);
                        }
                    }

                    if(IsPressAvailable)
                    {
                        if (NBInputManager.GetAxis(NBInputManager.EAxis.dPadVertical, NBInputManager.EInputPriority.P99_Highest) < 0
                            || NBInputManager.GetAxis(NBInputManager.EAxis.leftStickVertical, NBInputManager.EInputPriority.P99_Highest) < 0)
                        {
                            IsPressAvailable = false;
                            // Down from -1 selects 0, the food entry.
                            int index = StatSelectedIndex +1;
                            if(index >= m_statsPointer.Length)
                            {
                                index = 0;
                            }
                            StatSelectedIndex = index;
                        // Play Beep SFX
                        PlayBeep(TamagotchiBeepType.Other);
                        }
                    }

                    if(IsPressAvailable && NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonDown, NBInputManager.EInputPriority.P99_Highest))
                    {
                        IsPressAvailable = false;
                        switch(StatSelectedIndex)
                        {
                            case 0:
                            {
                                // The picture is shown only when GiveItem returns true; otherwise
                                // nothing changes and no beep plays, though the gate is still
                                // cleared.
                                if (ExecutiveManager.GiveItem(m_executiveIndex, ExecutiveManager.NeedsItemType.Food) ) {
                                    m_statsRoot.SetActive(false);
                                    // Random.Range with ints excludes the upper bound, so any
                                    // variant index from 0 to Length-1 can be picked.
                                    foods[Random.Range(0,foods.Length)].SetActive(true);
                                    foodRoot.SetActive(true);
                                    m_isFeeding = true;
                                // Play Beep SFX
                                PlayBeep(TamagotchiBeepType.Other);
                                } 
                                break;
                            }
                            case 1:
                            {
                                // Drink and entertainment follow the food case, each with its own
                                // root and variants.
                                if (ExecutiveManager.GiveItem(m_executiveIndex, ExecutiveManager.NeedsItemType.Drink))
                                {
                                    m_statsRoot.SetActive(false);
                                    drinks[Random.Range(0,drinks.Length)].SetActive(true);
                                    drinkRoot.SetActive(true);
                                    m_isFeeding = true;
                                // Play Beep SFX
                                PlayBeep(TamagotchiBeepType.Other);
                                }
                                break;
                            }
                            case 2:
                            {
                                if (ExecutiveManager.GiveItem(m_executiveIndex, ExecutiveManager.NeedsItemType.Entertainment) ) {
                                    m_statsRoot.SetActive(false);
                                    spoils[Random.Range(0,spoils.Length)].SetActive(true);
                                    spoilRoot.SetActive(true);
                                    m_isFeeding = true;
                                // Play Beep SFX
                                PlayBeep(TamagotchiBeepType.Other);
                                }
                                 break;
                            }

                        }
                    }
                    else if(IsPressAvailable && NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonRight , NBInputManager.EInputPriority.P99_Highest))
                    {
                        IsPressAvailable = false;
                        // Back returns to Menu, whose setter refreshes the face.
                        State = EState.Menu;
                        // Play Beep SFX
                        PlayBeep(TamagotchiBeepType.Other);
                    }
                }
                else
                { 
                    // While an item picture shows, either face button dismisses it.
                    // StatSelectedIndex cannot change meanwhile, so it still names the kind that
                    // was given.
                    if(IsPressAvailable)
                    {
                        if(NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonDown, NBInputManager.EInputPriority.P99_Highest) ||
                            NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonRight, NBInputManager.EInputPriority.P99_Highest))
                        {
                            IsPressAvailable = false;

                            switch(StatSelectedIndex)
                            {
                                case 0:
                                    // Every variant is hidden because the random pick is not
                                    // stored.
                                    for (int i = 0; i < foods.Length; i++)
                                    {
                                        foods[i].SetActive(false);
                                    }
                                    foodRoot.SetActive(false);
                                    m_statsRoot.SetActive(true);
                                    m_isFeeding=false;
                                    break;
                                case 1:
                                    for (int i = 0; i < drinks.Length; i++)
                                    {
                                        drinks[i].SetActive(false);
                                    }
                                    drinkRoot.SetActive(false);
                                    m_statsRoot.SetActive(true);
                                    m_isFeeding=false;
                                    break;
                                case 2:
                                    for (int i = 0; i < spoils.Length; i++)
                                    {
                                        spoils[i].SetActive(false);
                                    }
                                    spoilRoot.SetActive(false);
                                    m_statsRoot.SetActive(true);
                                    m_isFeeding=false;
                                    break;
                            }
                        }
                    }
                }
                
                break;
            }
            case EState.Minigame:
            {
                // Back works only while the minigame is on its front end and both its own press
                // gate and this one are open.
                if(m_minigameRoot.State == TamagotchiMinigameBase.EState.FrontEnd
                    && m_minigameRoot.IsPressAvailable && IsPressAvailable
                    && NBInputManager.GetButtonDown(NBInputManager.EButton.FaceButtonRight, NBInputManager.EInputPriority.P99_Highest))
                {
                    IsPressAvailable = false;
                    State = EState.Menu;
                    // Play Beep SFX
                    PlayBeep(TamagotchiBeepType.Other);
                }
                break;
            }
            
        }

        // Reopens the gate only on a frame with both vertical axes centred and both face buttons
        // up; horizontal input is not checked.
        if(NBInputManager.GetAxis(NBInputManager.EAxis.dPadVertical,NBInputManager.EInputPriority.P99_Highest) == 0 
            && NBInputManager.GetAxis(NBInputManager.EAxis.leftStickVertical,NBInputManager.EInputPriority.P99_Highest) == 0
            && !NBInputManager.GetButton(NBInputManager.EButton.FaceButtonDown , NBInputManager.EInputPriority.P99_Highest)
            && !NBInputManager.GetButton(NBInputManager.EButton.FaceButtonRight , NBInputManager.EInputPriority.P99_Highest))
        {
            IsPressAvailable = true;
        }
    }

    public void Init(int index, ExecutiveCollider exeCollider)
    {
       // CheckAlert, Stats and the Menu back action all use these; until Init runs, the index is 0
       // and the collider null.
       m_executiveIndex = index;
       m_executiveCollider = exeCollider;
    }

    public void CheckAlert()
    {
        executive = ExecutiveManager.GetExecutiveInfomations()[m_executiveIndex];
        // Any one of the three stats below 50 shows the unhappy face: hunger 49 with the rest at
        // 100 is unhappy, while all three at exactly 50 is happy.
        if(executive.currentHungerStat < 50 || executive.currentThirstStat < 50 || executive.currentHappynessStat < 50)
        {
            m_happyFace.SetActive(false);
            m_unhappyFace.SetActive(true);
        }
        else 
        {
            m_happyFace.SetActive(true);
            m_unhappyFace.SetActive(false);
        }
    }
    
    private void PlayBeep(TamagotchiBeepType beepType = TamagotchiBeepType.Other)
    {
        
        // Each beep type loads its own clip by name on first use and keeps it in a field for later
        // calls.
        switch(beepType)
        {
            case TamagotchiBeepType.Other:
            {
                if(m_confirmBeepAudio == null)
                {
                    m_confirmBeepAudio = (AudioData)SoundManager.GetAudioByName("Tamagotchi_Beep1");
                }
                SoundManager.Play2DSound(m_confirmBeepAudio.audioClip,m_confirmBeepAudio.volumn,false,1,0,0,SoundManager.EImportantLevel.High);
                break;
            }

            case TamagotchiBeepType.UpDown:
            {
                if(m_upDownBeepAudio == null)
                {
                    m_upDownBeepAudio = (AudioData)SoundManager.GetAudioByName("Tamagotchi_Beep2");
                }
                SoundManager.Play2DSound(m_upDownBeepAudio.audioClip,m_upDownBeepAudio.volumn,false,1,0,0,SoundManager.EImportantLevel.High);
                break;
            }

            case TamagotchiBeepType.LeftRight:
            {
                if(m_leftRightBeepAudio == null)
                {
                    m_leftRightBeepAudio = (AudioData)SoundManager.GetAudioByName("Tamagotchi_Beep3");
                }
                SoundManager.Play2DSound(m_leftRightBeepAudio.audioClip,m_leftRightBeepAudio.volumn,false,1,0,0,SoundManager.EImportantLevel.High);
                break;
            }
        }  
        
    }
}
