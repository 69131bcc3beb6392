/*
 * Keeps one heads-up panel that lists the player's active helpers and bonuses as entries in an
 * NGUI grid, and slides that panel in and out with a tween. A static instance and a static State
 * let other game code call UpdateManager, UpdateExecutiveItem and CollectedBusinessman without
 * holding a reference. The State setter starts and stops the show, hide and auto-hide coroutines,
 * and those coroutines move State on once the tween duration has passed. Each entry is moved under
 * the grid when it becomes visible and back under this object when it is hidden; ReOrderPanel then
 * fixes the sibling order and the grid is told to reposition. Update polls the executive,
 * consultant and investor data each frame, rotating the shown executive, growing the panel pools
 * on demand and refreshing the total bonus label.
 */
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManagerHUD : MonoBehaviour
{
    /// <summary>
    /// Inspector-assigned pair for one item counter: root sits in the grid only while the matching
    /// item quantity is above zero, and numberLabel shows that quantity.
    /// </summary>
    [System.Serializable]
    public struct ItemsPanel
    {
        public GameObject root;
        public UILabel   numberLabel;
    }

    /// <summary>
    /// Runtime-built handle to one pooled consultant entry; backgroundFill is the first child
    /// sprite of Filled type and stays unset if the prefab has none.
    /// </summary>
    public struct ConsultantPanel
    {
        public GameObject root;
        public UISprite backgroundFill;
        public UILabel   productionLabel;
    }

    /// <summary>
    /// Runtime-built handle to one pooled investor entry, whose label is written when the entry
    /// becomes visible.
    /// </summary>
    public struct InvestorPanel
    {
        public GameObject root;
        public UILabel   productionLabel;
    }

    /// <summary>
    /// A class rather than a struct, so Update can decrement displayTimer in place through the list
    /// indexer; each instance stays in m_investorList until its timer reaches zero.
    /// </summary>
    public class InvestorInfo
    {
        public double investAmount;
        public float  displayTimer;
    }

    /// <summary>
    /// Hide and Shown are resting states; Showing and Hiding last while the tween plays, and the
    /// coroutines leave them after the tween duration.
    /// </summary>
    public enum EState
    {
        Hide,
        Showing,
        Shown,
        Hiding,
    };

    /// <summary>
    /// Set by the first ManagerHUD to wake; every static method dereferences it, so none of them
    /// may run before that Awake.
    /// </summary>
    private static ManagerHUD m_instance = null;
    /// <summary>
    /// Shared across instances and starts as Hide, the enum's first value.
    /// </summary>
    private static ManagerHUD.EState m_state;
    public static ManagerHUD.EState State
    {
        get { return m_state; }
        set
        {
            // The equality guard also stops recursion: deactivating the object in the Hide case
            // triggers OnDisable, which sets Hide again and does nothing here.
            if (m_state != value)
            {
                m_state = value;
                switch (m_state)
                {
                    case EState.Hide:
                        {
                            // Playing forward and then resetting leaves the tween at its start
                            // pose, so the next show begins from the hidden position.
                            ManagerHUD.m_instance.m_managerHudTweener.PlayForward();
                            ManagerHUD.m_instance.m_managerHudTweener.ResetToBeginning();
                            ManagerHUD.m_instance.gameObject.SetActive(false);
                        }
                        break;
                    case ManagerHUD.EState.Showing:
                        {
                            // Cancels a pending auto-hide or a running hide; string-based
                            // StopCoroutine only affects coroutines started by name, which is how
                            // this class starts them.
                            ManagerHUD.m_instance.StopCoroutine("TriggeredCoroutine");
                            ManagerHUD.m_instance.StopCoroutine("HideCoroutine");
                            // Activating runs OnEnable, which refreshes the executive and manager
                            // entries before the slide-in starts.
                            ManagerHUD.m_instance.gameObject.SetActive(true);
                            
                            // A coroutine cannot start on an object that is inactive in the
                            // hierarchy, for example when a parent is disabled; State then stays
                            // at Showing until it is set again.
                            if (ManagerHUD.m_instance.isActiveAndEnabled)
                            {
                                ManagerHUD.m_instance.StartCoroutine("ShowCoroutine");
                            }
                        }
                        break;
                    case ManagerHUD.EState.Shown:
                        break;
                    case EState.Hiding:
                        {
                            // Stops a slide-in in progress so it cannot set State to Shown after
                            // the hide has begun.
                            ManagerHUD.m_instance.StopCoroutine("ShowCoroutine");
                            
                            if (ManagerHUD.m_instance.isActiveAndEnabled)
                            {
                                ManagerHUD.m_instance.StartCoroutine("HideCoroutine");
                            }
                        }
                        break;
                }
            }
        }
    }

    [Header("General")]
    [SerializeField]
    private UIGrid      m_grid                  = null;
    [SerializeField]
    private UITweener   m_managerHudTweener     = null;

    [Header("Executive")]
    [SerializeField]
    private GameObject  m_exeutiveRoot          = null;
    [SerializeField]
    private UISprite    m_exeIcon               = null;
    [SerializeField]
    private UILabel     m_exeLabel              = null;
    [SerializeField]
    private UISprite    m_exeHappinessBar       = null;
    [SerializeField]
    private UISprite    m_exeBackground         = null;
    [SerializeField]
    private Color       m_exeHappyColor         = Color.white;
    [SerializeField]
    private Color       m_exeAngryColor         = Color.white;
    /// <summary>
    /// Seconds each executive stays on screen before Update rotates to the next one.
    /// </summary>
    [SerializeField]
    private float       m_exeSwitchYieldTime    = 1f;

    /// <summary>
    /// Index into ExecutiveManager's executive array of the executive currently displayed.
    /// </summary>
    private int         m_exeIndex              = 0;
    /// <summary>
    /// Accumulates frame time; the surplus past m_exeSwitchYieldTime carries over after each
    /// switch.
    /// </summary>
    private float       m_exeSwitchTimer        = 0f;

    [Header("Middle Manager")]
    [SerializeField]
    private GameObject  m_managerRoot           = null;
    [SerializeField]
    private UILabel     m_managerProductionLabel= null;

    [Header("Consultant")]
    [SerializeField]
    private GameObject  m_consultantPrefab      = null;

    /// <summary>
    /// Pool of consultant entries that only grows; index i mirrors
    /// BusinessmanManager.CurrentConsultant[i], and entries past the current count are hidden, not
    /// destroyed.
    /// </summary>
    private List<ConsultantPanel>   m_consultantInstances = new List<ConsultantPanel>();

    [Header("Investor")]
    [SerializeField]
    private GameObject  m_InvestorPrefab        = null;
    /// <summary>
    /// Seconds an investor entry stays listed after CollectedBusinessman records it.
    /// </summary>
    [SerializeField]
    private float       m_displayDuration       = 2f;

    /// <summary>
    /// Pool of investor entries, index-matched to m_investorList in the same way as the consultant
    /// pool.
    /// </summary>
    private List<InvestorPanel>     m_investorInstances = new List<InvestorPanel>();
    /// <summary>
    /// Pending investor payouts in arrival order; Update counts their timers down and removes
    /// expired ones.
    /// </summary>
    private List<InvestorInfo>      m_investorList  = new List<InvestorInfo>();
    
    [Header("Items")]
    [SerializeField]
    ItemsPanel          m_foodPanel;
    [SerializeField]
    ItemsPanel          m_drinkPanel;
    [SerializeField]
    ItemsPanel          m_entertainmentPanel;

    [Header("Bonus")]
    [SerializeField]
    private UILabel     m_bonusLabel            = null;

    /// <summary>
    /// Shared by every label update in this class; each use resets Length to 0 before appending.
    /// </summary>
    private StringBuilder m_stringBuilder       = new StringBuilder(5);

    void Awake()
    {
        // Only the first instance registers; a later copy still sets up its own panels, but static
        // calls never reach it.
        if (ManagerHUD.m_instance == null)
        {
            ManagerHUD.m_instance = this;
        }

        // The prefabs stay inactive templates that Update clones with NGUITools.AddChild.
        m_consultantPrefab.SetActive(false);
        m_InvestorPrefab  .SetActive(false);

        // Every fixed entry starts hidden under this object rather than the grid, which keeps the
        // rule that only visible entries sit in the grid.
        m_managerRoot      .transform.parent = transform;
        m_managerRoot      .SetActive(false);
        m_exeutiveRoot     .transform.parent = transform;
        m_exeutiveRoot     .SetActive(false);
        m_foodPanel        .root.transform.parent = transform;
        m_foodPanel        .root.SetActive(false);
        m_drinkPanel       .root.transform.parent = transform;
        m_drinkPanel       .root.SetActive(false);
        m_entertainmentPanel.root.transform.parent = transform;
        m_entertainmentPanel.root.SetActive(false);
        m_bonusLabel       .text = "0%";
    }

    void OnEnable()
    {
        // Always shows index 0 first; ShowExecutive reads element 0 of the executive array even
        // when there are no executives, so that array must not be empty.
        ShowExecutive(0);
        UpdateManager();
    }

    void OnDisable()
    {
        // Keeps State in step when the object is disabled from elsewhere; when the Hide case
        // itself disabled it, the setter sees no change.
        ManagerHUD.State = EState.Hide;
    }

    void Update()
    {
        // Rotation only runs with more than one executive. With a 1 s yield, the timer reaches
        // 1.02 and the index advances; if that executive's level is above 0, the timer drops to
        // 0.02 and it is shown, otherwise the timer stays past the yield and the next frame tries
        // the following index.
        if (ExecutiveManager.NumOfExecutives > 1)
        {
            m_exeSwitchTimer += Time.deltaTime;
            if (m_exeSwitchTimer >= m_exeSwitchYieldTime)
            {
                ++m_exeIndex;
                // Wraps to the start of the array; entries with level 0 are skipped by the check
                // below.
                if (m_exeIndex >= ExecutiveManager.GetExecutiveInfomations().Length)
                {
                    m_exeIndex = 0;
                }
                if (ExecutiveManager.GetExecutiveInfomations()[m_exeIndex].currentLevel > 0)
                {
                    m_exeSwitchTimer -= m_exeSwitchYieldTime;
                    ShowExecutive(m_exeIndex);
                }
            }
        }

        // Keeps one visible entry per current consultant, creating pool entries lazily when the
        // list grows.
        for (int i = 0; i < BusinessmanManager.CurrentConsultant.Count; i++)
        {
            if (m_consultantInstances.Count <= i)
            {
                ConsultantPanel panel = new ConsultantPanel();

                GameObject panelInstance = NGUITools.AddChild(gameObject, m_consultantPrefab);
                panelInstance.transform.localScale = m_consultantPrefab.transform.localScale;
                panel.root            = panelInstance;
                panel.productionLabel = panelInstance.GetComponentInChildren<UILabel>(true);
                UISprite[] sprites    = panelInstance.GetComponentsInChildren<UISprite>(true);
                // Picks the first Filled sprite among the clone's children as the countdown bar.
                for (int j = 0, clamp = sprites.Length; j < clamp; ++j)
                {
                    if (sprites[j].type == UIBasicSprite.Type.Filled)
                    {
                        panel.backgroundFill = sprites[j];
                        break;
                    }
                }

                // The new clone is hidden, so the activation block below handles it like any
                // reused entry.
                panelInstance.SetActive(false);

                m_consultantInstances.Add(panel);
            }

            // Runs once when an entry becomes visible: it moves the entry into the grid, re-sorts
            // the grid and writes the label, so production 3 gives "X3".
            if (!m_consultantInstances[i].root.activeSelf)
            {
                m_consultantInstances[i].root.SetActive(true);
                m_consultantInstances[i].root.transform.parent = m_grid.transform;
                NGUITools.MarkParentAsChanged(m_consultantInstances[i].root);
                ReOrderPanel();
                m_grid.repositionNow = true;

                m_stringBuilder.Length = 0;
                m_stringBuilder.Append("X");
                m_stringBuilder.Append(BusinessmanManager.CurrentConsultant[i].production.ToString());
                m_consultantInstances[i].productionLabel.text = m_stringBuilder.ToString();
            }

            // Updated every frame; 4 remaining of a total of 10 gives a fill of 0.4.
            m_consultantInstances[i].backgroundFill.fillAmount
                = BusinessmanManager.CurrentConsultant[i].remainingTime / BusinessmanManager.CurrentConsultant[i].totalTime;
        }

        

        // Hides pool entries beyond the current consultant count and returns them under this
        // object, keeping them in the pool for reuse.
        for (int i = BusinessmanManager.CurrentConsultant.Count, clamp = m_consultantInstances.Count; i < clamp; ++i )
        {
            if (m_consultantInstances[i].root.activeSelf)
            {
                m_consultantInstances[i].root.SetActive(false);
                m_consultantInstances[i].root.transform.parent = transform;
                NGUITools.MarkParentAsChanged(m_consultantInstances[i].root);
                ReOrderPanel();
                m_grid.repositionNow = true;
            }
        }

        // Removing at i and stepping i back keeps the next element from being skipped; with timers
        // 0.1 and 1.5 and a 0.2 s frame, the first is removed and the second drops to 1.3.
        for (int i = 0; i < m_investorList.Count; ++i)
        {
            m_investorList[i].displayTimer -= Time.deltaTime;
            if (m_investorList[i].displayTimer <= 0f)
            {
                m_investorList.RemoveAt(i);
                --i;
                continue;
            }
        }

        // Same pooling as for consultants: entry i shows m_investorList[i].
        for (int i = 0; i < m_investorList.Count; i++)
        {
            if (m_investorInstances.Count <= i)
            {
                InvestorPanel panel = new InvestorPanel();

                GameObject panelInstance = NGUITools.AddChild(gameObject, m_InvestorPrefab);
                panelInstance.transform.localScale = m_InvestorPrefab.transform.localScale;
                panel.root = panelInstance;
                panel.productionLabel = panelInstance.GetComponentInChildren<UILabel>(true);

                panelInstance.SetActive(false);

                m_investorInstances.Add(panel);
            }

            if (!m_investorInstances[i].root.activeSelf)
            {
                m_investorInstances[i].root.SetActive(true);
                m_investorInstances[i].root.transform.parent = m_grid.transform;
                NGUITools.MarkParentAsChanged(m_investorInstances[i].root);
                ReOrderPanel();
                m_grid.repositionNow = true;

                m_stringBuilder.Length = 0;
                m_stringBuilder.Append("+");
                // The label reads "+" followed by the formatted payout recorded at collection
                // time.
                m_stringBuilder.Append(CurrencyManager.Currency2String(m_investorList[i].investAmount, true, true));
                m_investorInstances[i].productionLabel.text = m_stringBuilder.ToString();
            }
        }


        // Hides investor entries beyond the number of pending payouts and returns them under this
        // object.
        for (int i = m_investorList.Count, clamp = m_investorInstances.Count; i < clamp; ++i)
        {
            if (m_investorInstances[i].root.activeSelf)
            {
                m_investorInstances[i].root.SetActive(false);
                m_investorInstances[i].root.transform.parent = transform;
                NGUITools.MarkParentAsChanged(m_investorInstances[i].root);
                ReOrderPanel();
                m_grid.repositionNow = true;
            }
        }


        // Total bonus as a rounded percentage: a BusinessmanManager boost of 0.15 plus an
        // ExecutiveManager boost of 0.1 gives "25%".
        m_stringBuilder.Length = 0;
        m_stringBuilder.Append(Mathf.RoundToInt((BusinessmanManager.ProductionBoost + ExecutiveManager.TotalProductionBoost) * 100f).ToString());
        m_stringBuilder.Append("%");
        m_bonusLabel.text = m_stringBuilder.ToString();
    }

    /// <summary>
    /// Shows executive index in the single executive slot, or removes the slot from the grid when
    /// there are no executives.
    /// </summary>
    private void ShowExecutive(int index)
    {
        ExecutiveManager.ExecutiveSettings[] executives = ExecutiveManager.GetExecutiveInfomations();
        // Read before the count check, so index must lie inside the array even when
        // NumOfExecutives is 0.
        BusinessmanManager.EBusinessmanType type = executives[index].type;

        if (ExecutiveManager.NumOfExecutives == 0)
        {
            if (m_exeutiveRoot.activeSelf)
            {
                m_exeutiveRoot.SetActive(false);
                m_exeutiveRoot.transform.parent = transform;
                NGUITools.MarkParentAsChanged(m_exeutiveRoot);
                ReOrderPanel();
                m_grid.repositionNow = true;
            }

            return;
        }

        if (!m_exeutiveRoot.activeSelf)
        {
            m_exeutiveRoot.SetActive(true);
            m_exeutiveRoot.transform.parent = m_grid.transform;
            NGUITools.MarkParentAsChanged(m_exeutiveRoot);
            ReOrderPanel();
            m_grid.repositionNow = true;
        }

        m_stringBuilder.Length = 0;
        // The label shows the combined executive boost, so 0.3 gives "30%", and the bar shows the
        // average happiness across executives rather than values for this one.
        m_stringBuilder.Append(Mathf.RoundToInt(ExecutiveManager.TotalProductionBoost * 100f));
        m_stringBuilder.Append("%");
        m_exeHappinessBar.fillAmount = ExecutiveManager.GetExecutivesAverageHappiness();
        m_exeLabel.text = m_stringBuilder.ToString();

        // The background takes the angry colour if any one of this executive's three stats is
        // under 50.
        bool isAngry = (executives[index].currentHungerStat < 50f
                    || (executives[index].currentThirstStat < 50f)
                    || (executives[index].currentHappynessStat < 50f));
        m_exeBackground.color = isAngry? m_exeAngryColor: m_exeHappyColor;

        // Maps the type to its icon sprite; a type without a case leaves the previous icon in
        // place.
        switch (type)
        {
            case BusinessmanManager.EBusinessmanType.Andreas:
                m_exeIcon.spriteName = "stat_dre";
                break;

            case BusinessmanManager.EBusinessmanType.Danielle:
                m_exeIcon.spriteName = "stat_danielle";
                break;

            case BusinessmanManager.EBusinessmanType.David:
                m_exeIcon.spriteName = "stat_david";
                break;

            case BusinessmanManager.EBusinessmanType.Eva:
                m_exeIcon.spriteName = "stat_eva";
                break;

            case BusinessmanManager.EBusinessmanType.Gordon:
                m_exeIcon.spriteName = "stat_gordy";
                break;

            case BusinessmanManager.EBusinessmanType.Jamie:
                m_exeIcon.spriteName = "stat_jamie";
                break;

            case BusinessmanManager.EBusinessmanType.Kexin:
                m_exeIcon.spriteName = "stat_kexin";
                break;

            case BusinessmanManager.EBusinessmanType.Kieran:
                m_exeIcon.spriteName = "stat_kieran";
                break;

            case BusinessmanManager.EBusinessmanType.Michael:
                m_exeIcon.spriteName = "stat_michael";
                break;

            case BusinessmanManager.EBusinessmanType.Monkey:
                m_exeIcon.spriteName = "stat_monkey";
                break;

            case BusinessmanManager.EBusinessmanType.Oeil:
                m_exeIcon.spriteName = "stat_oeil";
                break;

            case BusinessmanManager.EBusinessmanType.Robot:
                m_exeIcon.spriteName = "stat_robot";
                break;
        }
    }

    /// <summary>
    /// Recomputes the manager entry from BusinessmanManager.CurrentManager; it runs on enable and
    /// when a manager is collected.
    /// </summary>
    public static void UpdateManager()
    {
        // With no managers and the entry visible, the entry is hidden and the method returns
        // before touching the label.
        if (BusinessmanManager.CurrentManager.Count == 0 && ManagerHUD.m_instance.m_managerRoot.activeSelf)
        {

            ManagerHUD.m_instance.m_managerRoot.SetActive(false);
            ManagerHUD.m_instance.m_managerRoot.transform.parent = ManagerHUD.m_instance.transform;
            NGUITools.MarkParentAsChanged(ManagerHUD.m_instance.m_managerRoot);
            ManagerHUD.m_instance.ReOrderPanel();
            ManagerHUD.m_instance.m_grid.repositionNow = true;

            return;
        }

        if (BusinessmanManager.CurrentManager.Count != 0 && !ManagerHUD.m_instance.m_managerRoot.activeSelf)
        {

            ManagerHUD.m_instance.m_managerRoot.SetActive(true);
            ManagerHUD.m_instance.m_managerRoot.transform.parent = ManagerHUD.m_instance.m_grid.transform;
            NGUITools.MarkParentAsChanged(ManagerHUD.m_instance.m_managerRoot);
            ManagerHUD.m_instance.ReOrderPanel();
            ManagerHUD.m_instance.m_grid.repositionNow = true;
        }

        // Sums the per-manager values as fractions; 0.1 and 0.15 give 0.25, shown as "+25%".
        float production = 0;
        for (int i = 0; i < BusinessmanManager.CurrentManager.Count; i++)
        {
            production += BusinessmanManager.CurrentManager[i];
        }

        ManagerHUD.m_instance.m_stringBuilder.Length = 0;
        ManagerHUD.m_instance.m_stringBuilder.Append("+");
        ManagerHUD.m_instance.m_stringBuilder.Append((production * 100f).ToString("#"));
        ManagerHUD.m_instance.m_stringBuilder.Append("%");
        ManagerHUD.m_instance.m_managerProductionLabel.text = ManagerHUD.m_instance.m_stringBuilder.ToString();

    }

    private void ReOrderPanel()
    {
        // Fixed order: food, drink, entertainment, executive, manager, then consultants and
        // investors; numbering starts at 1, so sibling 0 is not assigned here.
        int index = 1;
        if (m_foodPanel.root.activeSelf){ m_foodPanel.root.transform.SetSiblingIndex(index);++index;}
        if (m_drinkPanel.root.activeSelf){ m_drinkPanel.root.transform.SetSiblingIndex(index);++index;}
        if (m_entertainmentPanel.root.activeSelf){ m_entertainmentPanel.root.transform.SetSiblingIndex(index);++index;}
        if (m_exeutiveRoot.activeSelf){ m_exeutiveRoot.transform.SetSiblingIndex(index);++index;}
        if (m_managerRoot.activeSelf){ m_managerRoot.transform.SetSiblingIndex(index);++index;}

        // Pool entries are numbered whether visible or not; hidden ones sit under this object, so
        // for them the call sets the order there instead of in the grid.
        for (int i = 0; i < m_consultantInstances.Count; i++)
        {
            m_consultantInstances[i].root.transform.SetSiblingIndex(index);
            ++index;
        }

        for (int i = 0; i < m_investorInstances.Count; i++)
        {
            m_investorInstances[i].root.transform.SetSiblingIndex(index);
            ++index;
        }
    }

    /// <summary>
    /// Updates the entry that matches the collected type, then shows the HUD and schedules it to
    /// hide again.
    /// </summary>
    public static void CollectedBusinessman(Businessman businessman)
    {
        switch (businessman.m_type)
        {
            case BusinessmanManager.EBusinessmanType.Manager:
                {
                    UpdateManager();
                }
                break;
            // Consultants need nothing here because Update polls CurrentConsultant every frame.
            case BusinessmanManager.EBusinessmanType.Consultant:
                {

                }break;
            case BusinessmanManager.EBusinessmanType.Investor:
                {
                    // The payout is the current currency times the multiplier, so 1000 × 0.1 =
                    // 100; it is captured now and listed for m_displayDuration seconds.
                    double amount = CurrencyManager.Currency * businessman.investorMultiplier;
                    InvestorInfo info   = new InvestorInfo();

                    info.investAmount = amount;
                    info.displayTimer = ManagerHUD.m_instance.m_displayDuration;
                    ManagerHUD.m_instance.m_investorList.Add(info);
                }
                break;
        }

        ManagerHUD.State = ManagerHUD.EState.Showing;
        // Started after the state change because entering Showing stops any earlier
        // TriggeredCoroutine, so this restarts the auto-hide countdown.
        ManagerHUD.m_instance.StartCoroutine("TriggeredCoroutine");
    }

    /// <summary>
    /// Syncs the three item counters with ExecutiveManager.ItemQuantity: each entry is shown with
    /// its count while above zero and removed from the grid at zero.
    /// </summary>
    public static void UpdateExecutiveItem()
    {
        if (ExecutiveManager.ItemQuantity[(int)(ExecutiveManager.NeedsItemType.Food)] > 0)
        {
            if (!ManagerHUD.m_instance.m_foodPanel.root.activeSelf)
            {
                ManagerHUD.m_instance.m_foodPanel.root.transform.parent = ManagerHUD.m_instance.m_grid.transform;
                ManagerHUD.m_instance.m_foodPanel.root.SetActive(true);
                NGUITools.MarkParentAsChanged(ManagerHUD.m_instance.m_foodPanel.root);
                ManagerHUD.m_instance.ReOrderPanel();
                ManagerHUD.m_instance.m_grid.repositionNow = true;
            }
            ManagerHUD.m_instance.m_foodPanel.numberLabel.text = ExecutiveManager.ItemQuantity[(int)(ExecutiveManager.NeedsItemType.Food)].ToString();
        }
        else if (ManagerHUD.m_instance.m_foodPanel.root.activeSelf)
        {
            ManagerHUD.m_instance.m_foodPanel.root.transform.parent = ManagerHUD.m_instance.transform;
            ManagerHUD.m_instance.m_foodPanel.root.SetActive(false);
            ManagerHUD.m_instance.ReOrderPanel();
            ManagerHUD.m_instance.m_grid.repositionNow = true;
        }

        if (ExecutiveManager.ItemQuantity[(int)(ExecutiveManager.NeedsItemType.Drink)] > 0)
        {
            if (!ManagerHUD.m_instance.m_drinkPanel.root.activeSelf)
            {
                ManagerHUD.m_instance.m_drinkPanel.root.transform.parent = ManagerHUD.m_instance.m_grid.transform;
                ManagerHUD.m_instance.m_drinkPanel.root.SetActive(true);
                NGUITools.MarkParentAsChanged(ManagerHUD.m_instance.m_drinkPanel.root);
                ManagerHUD.m_instance.ReOrderPanel();
                ManagerHUD.m_instance.m_grid.repositionNow = true;
            }
            ManagerHUD.m_instance.m_drinkPanel.numberLabel.text = ExecutiveManager.ItemQuantity[(int)(ExecutiveManager.NeedsItemType.Drink)].ToString();
        }
        else if (ManagerHUD.m_instance.m_drinkPanel.root.activeSelf)
        {
            ManagerHUD.m_instance.m_drinkPanel.root.transform.parent = ManagerHUD.m_instance.transform;
            ManagerHUD.m_instance.m_drinkPanel.root.SetActive(false);
            ManagerHUD.m_instance.ReOrderPanel();
            ManagerHUD.m_instance.m_grid.repositionNow = true;
        }

        if (ExecutiveManager.ItemQuantity[(int)(ExecutiveManager.NeedsItemType.Entertainment)] > 0)
        {
            if (!ManagerHUD.m_instance.m_entertainmentPanel.root.activeSelf)
            {
                ManagerHUD.m_instance.m_entertainmentPanel.root.transform.parent = ManagerHUD.m_instance.m_grid.transform;
                ManagerHUD.m_instance.m_entertainmentPanel.root.SetActive(true);
                NGUITools.MarkParentAsChanged(ManagerHUD.m_instance.m_entertainmentPanel.root);
                ManagerHUD.m_instance.ReOrderPanel();
                ManagerHUD.m_instance.m_grid.repositionNow = true;
            }
            ManagerHUD.m_instance.m_entertainmentPanel.numberLabel.text = ExecutiveManager.ItemQuantity[(int)(ExecutiveManager.NeedsItemType.Entertainment)].ToString();
        }
        else if (ManagerHUD.m_instance.m_entertainmentPanel.root.activeSelf)
        {
            ManagerHUD.m_instance.m_entertainmentPanel.root.transform.parent = ManagerHUD.m_instance.transform;
            ManagerHUD.m_instance.m_entertainmentPanel.root.SetActive(false);
            ManagerHUD.m_instance.ReOrderPanel();
            ManagerHUD.m_instance.m_grid.repositionNow = true;
        }
    }

    /// <summary>
    /// Showing or Shown switch to Hiding; Hide or Hiding switch to Showing, which can reverse a
    /// hide in progress.
    /// </summary>
    public void TogglePanel()
    {
        if (ManagerHUD.State == ManagerHUD.EState.Hide || ManagerHUD.State == ManagerHUD.EState.Hiding)
        {
            ManagerHUD.State = EState.Showing;
        }
        else
        {
            ManagerHUD.State = EState.Hiding;
        }
    }

    /// <summary>
    /// Reverses the tween and waits its duration; setting Hide then resets the tween and
    /// deactivates the object.
    /// </summary>
    IEnumerator HideCoroutine()
    {
        m_managerHudTweener.PlayReverse();
        m_managerHudTweener.enabled = true;
        yield return new WaitForSeconds(m_managerHudTweener.duration);
        ManagerHUD.State = EState.Hide;
    }

    /// <summary>
    /// Plays the slide-in forward and sets the resting Shown state once the tween duration has
    /// passed.
    /// </summary>
    IEnumerator ShowCoroutine()
    {
        gameObject.SetActive(true);
        m_managerHudTweener.PlayForward();
        m_managerHudTweener.enabled = true;
        yield return new WaitForSeconds(m_managerHudTweener.duration);
        ManagerHUD.State = EState.Shown;
    }

    /// <summary>
    /// Auto-hide after a collection: waits for the slide-in plus 2 s, so a 0.5 s tween starts
    /// hiding after 2.5 s.
    /// </summary>
    IEnumerator TriggeredCoroutine()
    {
        yield return new WaitForSeconds(m_managerHudTweener.duration);
        yield return new WaitForSeconds(2f);
        ManagerHUD.State = EState.Hiding;
    }
}
