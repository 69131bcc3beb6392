/*
 * Runs the planet screen. Show copies the chosen planet's textures, and colours scaled down by
 * pollution, onto a large planet model. It also shows a numbered marker on a rotating ring for
 * each extractor type the planet owns, and fills an info panel. For its first four frames after
 * Show or OnEnable, Update fills cached prices for buying 1, 10 or 100 of each extractor type;
 * after that it reads controller input, keeps focus inside the screen's buttons and refreshes
 * button availability and cost colours. BuyExtractor, BuyUpgrade and the transporter methods spend
 * currency, change the shared PlanetResource, refresh cached prices and labels, and record
 * statistics. The buy-X mode fixes m_buyXAmount, which sets both the purchase size and the price
 * shown, and no per-frame work runs until a planet has been passed to Show.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class PlanetUIManager : MonoBehaviour 
{
    /// <summary>
    /// Length in seconds of the turn UpdateRotator makes toward the selected extractor, measured
    /// with Time.realtimeSinceStartup rather than scaled frame time.
    /// </summary>
    [SerializeField]
    private float rotatorTweenDuration = 0.5f;

    /// <summary>
    /// Shader texture property on planetRotatorRenderer whose x offset is scrolled, both by the
    /// idle spin in Update and by UpdateRotator, so the planet surface moves with the ring.
    /// </summary>
    [SerializeField]
    private string planetTextureName = "_MainTex";

    /// <summary>
    /// Idle texture scroll speed, divided by 360 to give UV units per second: the default 5 moves
    /// the texture 5/360, about 0.014 of its width, each second.
    /// </summary>
    [SerializeField]
    private float planetRotatorSpeed = 5.0f;

    /// <summary>
    /// Seconds of scaled time after the last selection turn (UpdatePlanetRotator zeroes
    /// m_planetRotatorTimer) before the ring and texture resume their idle spin.
    /// </summary>
    [SerializeField]
    private float extractorRotatorResumeTime = 3.0f;

    /// <summary>
    /// Degrees per second of the idle spin, applied to the ring as a negative z rotation.
    /// </summary>
    [SerializeField]
    private float extractorRotatorSpeed = 1.0f;

    [SerializeField]
    private float m_distanceBetweenExtractorButtons = 70.0f;

    /// <summary>
    /// Extra renderer or sprite tinted by UpdatePollution; when renderer is set the sprite is
    /// ignored. The colour is fullyPollutedColor multiplied by the pollution ratio on all four
    /// channels, alpha included, so at ratio 0 it is transparent black and at 1 it is exactly
    /// fullyPollutedColor.
    /// </summary>
    [System.Serializable]
    public struct PollutionElements
    {
        public Renderer renderer;
        public UISprite sprite;
        public Color fullyPollutedColor;
    }

    /// <summary>
    /// Purchase size modes. Update cycles them with FaceButtonUp by testing buyXState &lt; BuyMax
    /// and then wrapping to BuyOne, so BuyMax must stay the last value and the declaration order is
    /// the cycling order.
    /// </summary>
    public enum EBuyX
    {
        BuyOne,
        BuyTen,
        BuyHundred,
        BuyMax,
    };

    /// <summary>
    /// Renderers of the large planet model. Show copies textures from the selected planet's
    /// material into their instanced materials, and UpdatePollution rewrites their _Color from that
    /// material's colours.
    /// </summary>
    [Header("Visual of planet")]
    [SerializeField]
    private Renderer surfaceRenderer;

    [SerializeField]
    private Renderer continentRenderer;

    [SerializeField]
    private Renderer cloudRenderer;

    [SerializeField]
    private Renderer atmosphereRenderer;

    /// <summary>
    /// Backdrop tinted with the current solar system's colour and desaturated by pollution, like
    /// the planet layers.
    /// </summary>
    [SerializeField]
    private Renderer solarSystemBackgroundRenderer;

    /// <summary>
    /// Template cloned once per extractor type under its own parent by
    /// InitializeExtractorAndUpgrades and then deactivated; each clone's root is rotated to its
    /// slot on the ring.
    /// </summary>
    [Header("Extractors on planet")]
    [SerializeField]
    private GameObject extractorPrefab;

    /// <summary>
    /// Ring transform. UpdateRotator turns it so its z angle becomes minus the selected marker's
    /// local angle, and Update spins it slowly while idle.
    /// </summary>
    [SerializeField]
    private Transform extractorRotator;

    /// <summary>
    /// Renderer whose texture offset moves along with the ring, so the planet surface keeps pace
    /// with the markers.
    /// </summary>
    [SerializeField]
    private Renderer planetRotatorRenderer;

    [Header("Extractor menu")]
    [SerializeField]
    private UIScrollView m_scrollView;

    /// <summary>
    /// Button template cloned into m_extractorButtonRoot once per extractor type, then deactivated.
    /// </summary>
    [SerializeField]
    private GameObject m_extractorButtonPrefab;

    /// <summary>
    /// The UIGrid on this root supplies the cellWidth that Awake multiplies by the extractor count
    /// to get the content width for the scroll limits.
    /// </summary>
    [SerializeField]
    private GameObject m_extractorButtonRoot;

    /// <summary>
    /// Particle prefabs passed to ParticleManager by name: the build effect plays at a marker's
    /// particle locator after BuyExtractor, and the level-up effect after BuyUpgrade.
    /// </summary>
    [SerializeField]
    private GameObject m_buildParticlePrefab;

    [SerializeField]
    private GameObject m_levelUpParticlePrefab;
    /// <summary>
    /// Menu buttons indexed by extractor type, in the same order as
    /// ResourceDataFile.Data.extractors, m_extractorsOnPlanet and m_bigIcons.
    /// </summary>
    private ExtractorButton[] m_extractorButtons;

    /// <summary>
    /// One button per upgrade slot of the selected extractor. Update and ShowExtractorDescription
    /// index that extractor's upgrades array with the button index, so each extractor needs at
    /// least this many upgrades.
    /// </summary>
    [Header("Upgrades menu")]
    [SerializeField]
    private ExtractorUpgradeButton[] m_upgradeButtons;

    [Header("Transporter")]
    [SerializeField]
    private TransporterButton m_transporterButton;

    /// <summary>
    /// Info panel describing whatever was chosen last: an extractor, one of its upgrades, or the
    /// transporter.
    /// </summary>
    [Header("Info panel")]
    [SerializeField]
    private UISprite bigIcon;

    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UILabel costLabel;

    /// <summary>
    /// Cost colours. Update switches costLabel between them as currency changes, and restarts
    /// costResetTweener whenever the label turns from the not-enough colour to the enough colour.
    /// </summary>
    [SerializeField]
    private Color costLabelEnough;

    [SerializeField]
    private Color costLabelNotEnough;

    [SerializeField]
    private UILabel prodLabel;

    /// <summary>
    /// Reset once in Awake, and again each time a focused item becomes affordable.
    /// </summary>
    [SerializeField]
    private ResetChildrenTweensOnEnable costResetTweener;

    [SerializeField]
    private GameObject productionRoot;

    /// <summary>
    /// All three description methods deactivate this root.
    /// </summary>
    [SerializeField]
    private GameObject prodIncreaseRoot;

    [SerializeField]
    private UILabel prodIncreaseLabel;

    [SerializeField]
    private GameObject upgradeLevelRoot;

    /// <summary>
    /// Star objects. ShowExtractorDescription activates the first N, where N is the extractor's
    /// upgrade level; for example, level 2 shows stars 0 and 1 and hides the rest.
    /// </summary>
    [SerializeField]
    private GameObject[] upgradeStars;

    [SerializeField]
    private UILabel descriptionLabel;

    [SerializeField]
    private UILabel effectLabel;

    [SerializeField]
    private UILabel collectedResourceLabel;

    [SerializeField]
    private GameObject collectedResourceRoot;

    [SerializeField]
    private GameObject notMobileRoot;

    [SerializeField]
    private GameObject mobileRoot;

    // Stat trackers
    [Header("Stat trackers")]
    [SerializeField]
    private ObjectiveUIManager.StatTracker[] m_statTrackers;

    // Buy X button.
    [Header("Buy X Button")]
    [SerializeField]
    private UILabel m_buyXLabel;

    /// <summary>
    /// Localisation keys for m_buyXLabel, one per mode; in BuyMax the localised text is followed by
    /// the amount in parentheses.
    /// </summary>
    [SerializeField]
    private string m_buyOneLoc;

    [SerializeField]
    private string m_buyTenLoc;

    [SerializeField]
    private string m_buyHundredLoc;

    [SerializeField]
    private string m_buyMaxLoc;

    /// <summary>
    /// Backing field of buyXState, assigned only inside the property setter, so the label and
    /// m_buyXAmount change together with it.
    /// </summary>
    private PlanetUIManager.EBuyX m_buyXState;

    /// <summary>
    /// Number of extractors one purchase builds and prices: 1, 10 or 100 in the fixed modes, or in
    /// BuyMax the count currently affordable for the selected extractor, clamped to at least 1. It
    /// is 0 before Awake first sets BuyOne, and BuyExtractor refuses to buy while it is 0.
    /// </summary>
    private int m_buyXAmount;

    /// <summary>
    /// Setting the mode updates the label text and m_buyXAmount. Then, if an extractor is selected
    /// and its menu button has focus, it reprices costLabel for the new amount; with focus on an
    /// upgrade or the transporter button, the cost label is left as that description set it.
    /// </summary>
    public PlanetUIManager.EBuyX buyXState
    {
        get { return m_buyXState; }
        set
        {
            m_buyXState = value;
            switch (m_buyXState)
            {
                case PlanetUIManager.EBuyX.BuyOne:
                    m_buyXLabel.text = Localization.Get(m_buyOneLoc);
                    m_buyXAmount = 1;
                    break;
                case PlanetUIManager.EBuyX.BuyTen:
                    m_buyXLabel.text = Localization.Get(m_buyTenLoc);
                    m_buyXAmount = 10;
                    break;
                case PlanetUIManager.EBuyX.BuyHundred:
                    m_buyXLabel.text = Localization.Get(m_buyHundredLoc);
                    m_buyXAmount = 100;
                    break;
                case PlanetUIManager.EBuyX.BuyMax:
                    // BuyMax needs a selected extractor to count affordable units; with none
                    // selected (-1, before OnEnable) the label and amount keep their previous
                    // values. Example: currency covering 7 units gives m_buyXAmount 7 and a label
                    // ending in (7); covering none still gives 1.
                    if (m_currentSelectedExtractor != -1)
                    {
                        m_buyXAmount = Mathf.Max(m_currentPlanetResource.GetMaxAmountAffordable(m_currentSelectedExtractor, CurrencyManager.Currency), 1);
                        m_buyXLabel.text = Localization.Get(m_buyMaxLoc) + "(" + m_buyXAmount + ")";
                    }
                    break;
            }

            if (m_currentSelectedExtractor != -1 &&
               UICamera.selectedObject == m_extractorButtons[m_currentSelectedExtractor].gameObject)
            {
                costLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetPriceOfExtractor(m_currentSelectedExtractor, m_buyXAmount), true, true);
            }
        }
    }


    // The building pollution based on planet
    [Header("Pollution")]
    [SerializeField]
    private int m_totallPollutedBuildingNumber = 255;

    // Planet stats
    [Header("Planet Stats")]
    [SerializeField]
    private UILabel planetName;

    /// <summary>
    /// Planet statistics panel: extractor total, global production bonus, and base and boosted
    /// production, refreshed by Show, OnEnable and the buy methods.
    /// </summary>
    [SerializeField]
    private UILabel extractorsNumLabel;

    [SerializeField]
    private UILabel productionBonusLabel;

    [SerializeField]
    private UILabel baseProductionLabel;

    [SerializeField]
    private UILabel multipliedProductionLabel;

    /// <summary>
    /// Currency readout, whose text is set only by UpdateCurrency.
    /// </summary>
    [SerializeField]
    private UILabel m_currentyLabel;

    // Polluted elements
    [SerializeField]
    private PollutionElements[] m_pollutedElements;

    /// <summary>
    /// Visual marker for one extractor type on the ring. Show activates root when the planet owns
    /// at least one of that type and deactivates it otherwise, and BuyExtractor activates it after
    /// a purchase. numLabel shows the count, animatedIcon shows the upgrade level, and
    /// particleLocator is the first descendant named ParticleLocator, left unset if the prefab has
    /// none.
    /// </summary>
    public struct ExtractorOnPlanet
    {
        public GameObject root;
        public UISprite extractorSprite;
        public UILabel numLabel;
        public AnimatedIcon animatedIcon;
        public GameObject particleLocator;
    }

    private ExtractorOnPlanet[] m_extractorsOnPlanet;

    /// <summary>
    /// Planet currently shown, taken from the object passed to Show. Until it is set, Update and
    /// the extractor and upgrade description methods return early.
    /// </summary>
    private PlanetResource m_currentPlanetResource;

    /// <summary>
    /// Shared material of the shown planet, read for its textures, tiling and colours; all writes
    /// go to the screen renderers' own materials.
    /// </summary>
    private Material planetMat;

    private NBInput m_input;

    /// <summary>
    /// Scaled time since the last selection turn; the idle spin runs once it reaches
    /// extractorRotatorResumeTime.
    /// </summary>
    private float m_planetRotatorTimer;

    /// <summary>
    /// Makes InitializeExtractorAndUpgrades run once, so the markers, icons and buttons are created
    /// once even though Awake can run both from Unity and from a direct call in Show.
    /// </summary>
    private bool m_initialized;

    /// <summary>
    /// Index of the extractor type being described, or last described. It is -1 until OnEnable sets
    /// 0. ShowTransporterDescription leaves it unchanged, so it still names the last extractor
    /// while the transporter is shown.
    /// </summary>
    private int m_currentSelectedExtractor = -1;

    /// <summary>
    /// Upgrade slot being described, or -1 when an extractor or the transporter is described;
    /// MobileBuyButton buys an upgrade whenever this is not -1.
    /// </summary>
    private int m_currentSelectedUpgrade = -1;

    /// <summary>
    /// Panel of the extractor scroll view; Awake compares its width with the grid's content width.
    /// </summary>
    private UIPanel m_scrollViewPanel;

    /// <summary>
    /// Lower limit for the scroll panel's local position; with ScrollViewOffsetMax it is exposed
    /// through read-only properties.
    /// </summary>
    private Vector2 m_scrollViewOffsetMin;
    public Vector2 ScrollViewOffsetMin
    {
         get{ return m_scrollViewOffsetMin; }
    }

    private Vector2 m_scrollViewOffsetMax;
    public Vector2 ScrollViewOffsetMax
    {
        get { return m_scrollViewOffsetMax; }
    }

    /// <summary>
    /// One animated icon per extractor type under bigIcon; the description methods keep only the
    /// described type's icon active. The array starts empty so loops over it do nothing before
    /// initialisation.
    /// </summary>
    private AnimatedIcon[] m_bigIcons = new AnimatedIcon[0];

    /// <summary>
    /// Reused for description and tracker text; each use clears it first by setting Length to 0.
    /// </summary>
    private StringBuilder m_builder = new StringBuilder(128);

    /// <summary>
    /// Real-time stamps of successful BuyExtractor calls, oldest first; each purchase drops entries
    /// older than five seconds from the front.
    /// </summary>
    private List<float> m_turboBuildingTimeList = new List<float>();

    //list all stored extractor cost
    double[] m_costListOne;
    /// <summary>
    /// Cached prices for 1, 10 and 100 units of each type, indexed like the extractors. OnEnable
    /// zeroes them and Update refills them over four frames, while RecalculateStoredPrice refreshes
    /// a single type after a purchase.
    /// </summary>
    double[] m_costListTen;
    double[] m_costListHundred;

    /// <summary>
    /// Which slice of the price tables Update fills next, from 0 to 3; at 4 the tables are complete
    /// and Update does its normal per-frame work. Show and OnEnable reset it to 0.
    /// </summary>
    int m_CostPhaseCounter;

    /// <summary>
    /// Price of m_lastMaxCount units of the extractor the BuyMax cache was built for.
    /// </summary>
    double m_lastMaxCost;

    /// <summary>
    /// Price of one unit more than m_lastMaxCount; once currency rises above it, Update recomputes
    /// the maximum.
    /// </summary>
    double m_nextMaxCost;

    /// <summary>
    /// Largest affordable count of the cached extractor, clamped to at least 1.
    /// </summary>
    int m_lastMaxCount;

    /// <summary>
    /// Extractor the BuyMax cache belongs to; when the selection differs from it, Update recomputes
    /// the cache for the new selection.
    /// </summary>
    int m_lastSelectedExtractor;

    /// <summary>
    /// Allocates the price tables, creates the markers and buttons on the first run, and works out
    /// the scroll limits. It runs when Unity wakes the object and may also be called directly from
    /// Show, so the one-time setup sits behind m_initialized while the tables are reallocated on
    /// every call.
    /// </summary>
    private void Awake()
    {
        m_costListOne = new double[ResourceDataFile.Data.extractors.Length];
        m_costListTen = new double[ResourceDataFile.Data.extractors.Length];
        m_costListHundred = new double[ResourceDataFile.Data.extractors.Length];

        if (!m_initialized)
        {
            m_initialized = true;
            // Instantiate all extractors
            InitializeExtractorAndUpgrades();
        }

        // Get the components.
        m_input = GetComponent<NBInput>();

        m_scrollViewPanel = m_scrollView.GetComponent<UIPanel>();

        UIGrid grid = m_extractorButtonRoot.GetComponent<UIGrid>();
        m_scrollViewOffsetMax.x = 0;
        // Content wider than the panel gives a negative minimum so the view can scroll left;
        // content that fits gives 0. Example: panel width 700, cellWidth 100 and 10 types give 700
        // - 1000 = -300.
        m_scrollViewOffsetMin.x = Mathf.Min(0, m_scrollViewPanel.width - (grid.cellWidth * ResourceDataFile.Data.extractors.Length));
        m_scrollViewOffsetMax.y = 0;
        m_scrollViewOffsetMin.y = 0;

        // Both limits are shifted by the panel's current local position, turning relative offsets
        // into local positions.
        m_scrollViewOffsetMin += (Vector2)m_scrollViewPanel.transform.localPosition;
        m_scrollViewOffsetMax += (Vector2)m_scrollViewPanel.transform.localPosition;

        costResetTweener.ResetTween();

        // The end state is notMobileRoot active and mobileRoot inactive; mobileRoot is switched on
        // once before being switched off.
        mobileRoot.SetActive(true);
        notMobileRoot.SetActive(true);
        mobileRoot.SetActive(false);

        // Going through the property sets the label and sets m_buyXAmount to 1; no extractor is
        // selected yet, so costLabel is not touched.
        buyXState = EBuyX.BuyOne;
    }

    /// <summary>
    /// For every entry of ResourceDataFile.Data.extractors, builds a ring marker with its own
    /// animated icon, a big info-panel icon and a menu button, then initialises the transporter
    /// button. The three arrays share the extractor index.
    /// </summary>
    private void InitializeExtractorAndUpgrades()
    {
        // visual part
        m_extractorsOnPlanet = new ExtractorOnPlanet[ResourceDataFile.Data.extractors.Length];
        m_bigIcons = new AnimatedIcon[ResourceDataFile.Data.extractors.Length];
        for (int i = 0; i < m_extractorsOnPlanet.Length; i++)
        {
            // Each clone is placed at the parent's origin before being rotated to its slot.
            m_extractorsOnPlanet[i].root = NGUITools.AddChild(extractorPrefab.transform.parent.gameObject, extractorPrefab);
            m_extractorsOnPlanet[i].root.transform.localPosition = Vector3.zero;
            // Slots are spaced evenly: with 8 types each step is 45 degrees, so index 3 sits at
            // 135 degrees. UpdatePlanetRotator later turns the ring by minus this angle.
            m_extractorsOnPlanet[i].root.transform.localRotation = Quaternion.Euler(0, 0, (360.0f / m_extractorsOnPlanet.Length) * i);
            // The marker sprite is disabled but kept: the animated icon is parented under it and
            // fitted to it with SetToReference, and the sprite's colour is copied onto the icon
            // below.
            m_extractorsOnPlanet[i].extractorSprite = m_extractorsOnPlanet[i].root.GetComponentInChildren<UISprite>(true);
            m_extractorsOnPlanet[i].extractorSprite.enabled = false;
            m_extractorsOnPlanet[i].animatedIcon = (AnimatedIcon)Instantiate(AnimatedIcon.LoadFromResources(ResourceDataFile.Data.extractors[i].animatedIconName));
            m_extractorsOnPlanet[i].animatedIcon.transform.parent = m_extractorsOnPlanet[i].extractorSprite.transform;

            m_extractorsOnPlanet[i].animatedIcon.transform.localPosition = Vector3.zero;
            m_extractorsOnPlanet[i].animatedIcon.transform.localRotation = Quaternion.identity;
            m_extractorsOnPlanet[i].animatedIcon.SetToReference(m_extractorsOnPlanet[i].extractorSprite);

            // Finds the first descendant named ParticleLocator, inactive ones included; the build
            // and level-up effects play there.
            Transform[] transforms = m_extractorsOnPlanet[i].root.GetComponentsInChildren<Transform>(true);

            for (int j = 0; j < transforms.Length; j++)
            {
                if (transforms[j].name == "ParticleLocator")
                {
                    m_extractorsOnPlanet[i].particleLocator = transforms[j].gameObject;
                    break;
                }
            }

            // Every sprite of the animated icon takes the marker sprite's colour, so the prefab's
            // tint carries over.
            var sprites = m_extractorsOnPlanet[i].animatedIcon.GetComponentsInChildren<UISprite>(true);
            for (int s = 0; s < sprites.Length; s++)
            {
                sprites[s].color = m_extractorsOnPlanet[i].extractorSprite.color;
            }

            // Markers start at level 1; Update later sets the level from the planet's upgrade
            // level.
            m_extractorsOnPlanet[i].animatedIcon.Level = 1;

            m_extractorsOnPlanet[i].numLabel = m_extractorsOnPlanet[i].root.GetComponentInChildren<UILabel>(true);

            // A second instance of the same icon prefab for the info panel, hidden until
            // ShowExtractorDescription picks its type.
            m_bigIcons[i] = (AnimatedIcon)Instantiate(AnimatedIcon.LoadFromResources(ResourceDataFile.Data.extractors[i].animatedIconName));
            m_bigIcons[i].transform.parent = bigIcon.transform;
            m_bigIcons[i].transform.localPosition = Vector3.zero;
            m_bigIcons[i].SetToReference(bigIcon);
            m_bigIcons[i].gameObject.SetActive(false);

            
        }
        // bigIcon's own sprite stays disabled; it serves as parent and size reference for the big
        // icons, though the description methods still set its spriteName.
        bigIcon.enabled = false;


        // The template is hidden after cloning so it does not appear as an extra marker.
        extractorPrefab.SetActive(false);

        // Extractor Buttons
        m_extractorButtons = new ExtractorButton[ResourceDataFile.Data.extractors.Length];
        for (int i = 0; i < m_extractorButtons.Length; i++)
        {
            GameObject go = NGUITools.AddChild(m_extractorButtonRoot, m_extractorButtonPrefab);
            ExtractorButton comp = go.GetComponent<ExtractorButton>();
            // The button receives its icon name, its extractor index and the animated icon prefab.
            comp.InitButton(ResourceDataFile.Data.extractors[i].iconName, i, AnimatedIcon.LoadFromResources(ResourceDataFile.Data.extractors[i].animatedIconName));
            m_extractorButtons[i] = comp;
            go.SetActive(true);
        }
        m_extractorButtonPrefab.SetActive(false);

        // Transporter Button
        m_transporterButton.InitButton(ResourceDataFile.Data.transport.iconName);
    }

    /// <summary>
    /// Opens the screen when isShown is true and a planet is given, or hides it. With a planet it
    /// copies visuals, marks the planet explored, refreshes markers, buttons and statistics, and
    /// describes extractor 0 before activating the object, so OnEnable, which runs on activation,
    /// already sees the new planet. Because the object may still be inactive during
    /// ShowExtractorDescription, the ring turn is skipped there. With isShown true and no planet,
    /// the object is only activated.
    /// </summary>
    public void Show(bool isShown, GameObject planet = null)
    {
        // Restarts the staged price filling for the new planet.
        m_CostPhaseCounter = 0;
        

        // Makes sure the arrays and buttons exist even if Unity has not yet woken this object.
        if (!m_initialized)
        {
            Awake();
        }

        if (isShown && planet != null)
        {
            UpdateCurrency(CurrencyManager.Currency2String(CurrencyManager.Currency, true, true));

            // The planet's shared material is only read; writes go to the screen renderers'
            // .material, which Unity instances per renderer.
            planetMat = planet.GetComponent<Renderer>().sharedMaterial;
            m_currentPlanetResource = planet.GetComponent<PlanetResource>();

            // Change graphics
            surfaceRenderer.material.SetTexture("_MainTex", planetMat.GetTexture("_SurfaceTex"));

            // The continent and cloud layers also take the planet's texture tiling, so their
            // pattern scale matches the planet.
            continentRenderer.material.SetTextureScale("_MainTex", planetMat.GetTextureScale("_ContinentTex"));
            continentRenderer.material.SetTexture("_MainTex", planetMat.GetTexture("_ContinentTex"));

            cloudRenderer.material.SetTexture("_MainTex", planetMat.GetTexture("_CloudTex"));
            cloudRenderer.material.SetTextureScale("_MainTex", planetMat.GetTextureScale("_CloudTex"));

            // Needs planetMat and m_currentPlanetResource, which are set above.
            UpdatePollution();

            // check if we discovered this planet
            m_currentPlanetResource.PlanetExplored = true;
            
            // check if we discovered all the planet
            bool isFullyExplored = true;
            // After marking this planet explored, scans every planet of the current solar system;
            // the first unexplored one ends the scan.
            List<PlanetResource> tempResource = SolarSystemManager.CurrentSolarSystem.GetAllPlanetResources();
            for (int i = 0; i < tempResource.Count; i++)
            {
                if (!tempResource[i].PlanetExplored)
                {
                    isFullyExplored = false;
                    break;
                }
            }

            // Sets the matching exploration statistic for solar system indices 0 to 4; any other
            // index sets none. The stat is set again each time a planet of a fully explored system
            // is opened.
            if (isFullyExplored)
            {
                switch (SolarSystemManager.CurrentSolarSystemIndex)
                {
                    case 0: StatisticManager.SetStat(StatisticManager.StatType.STAT_FullyExploredSol, 1); break;
                    case 1: StatisticManager.SetStat(StatisticManager.StatType.STAT_FullyExploredGalene, 1); break;
                    case 2: StatisticManager.SetStat(StatisticManager.StatType.STAT_FullyExploredCasin, 1); break;
                    case 3: StatisticManager.SetStat(StatisticManager.StatType.STAT_FullyExploredVent, 1); break;
                    case 4: StatisticManager.SetStat(StatisticManager.StatType.STAT_FullyExploredVoltimus, 1); break;
                    default: break;
                }
            }

            if (m_currentPlanetResource != null)
            {
                for (int i = 0; i < ResourceDataFile.Data.extractors.Length; i++)
                {
                    // Markers appear only for types the planet owns, labelled with the count;
                    // types with zero are hidden. Alpha is reset to 1 for every marker either way.
                    if (m_currentPlanetResource.GetExtractor(i) > 0)
                    {
                        if (!m_extractorsOnPlanet[i].root.activeSelf)
                        {
                            m_extractorsOnPlanet[i].root.SetActive(true);
                        }
                        m_extractorsOnPlanet[i].numLabel.text = m_currentPlanetResource.GetExtractor(i).ToString();
                    }
                    else
                    {
                        if (m_extractorsOnPlanet[i].root.activeSelf)
                        {
                            m_extractorsOnPlanet[i].root.SetActive(false);
                        }
                    }

                    m_extractorsOnPlanet[i].extractorSprite.alpha = 1.0f;
                }

                // Menu buttons show this planet's upgrade level for each type.
                for (int i = 0; i < ResourceDataFile.Data.extractors.Length; i++)
                {
                    m_extractorButtons[i].UpdateButtonUpgradeLevel(m_currentPlanetResource.GetExtractorUpgradeLevel(i));
                }

                // The transporter button shows as on only when bought and switched on, and as
                // available when already bought or affordable. The price doubles with each
                // transporter purchased: base cost 1000 with 3 purchased costs 1000 × 2^3 = 8000.
                m_transporterButton.UpdateButtonState(m_currentPlanetResource.IsTransporterBought && m_currentPlanetResource.IsTransporterOn);
                m_transporterButton.UpdateButtonAvailability(m_currentPlanetResource.IsTransporterBought || CurrencyManager.Currency >= ResourceDataFile.Data.transport.cost * System.Math.Pow(2, PlanetResource.NumTransporterPurchased));
            }
            
            planetName.text = planet.name;

            extractorsNumLabel.text = m_currentPlanetResource.GetTotalExtractorCount().ToString();

            // The total boost is a multiplier shown as a percentage gain: 1.25 becomes 125 - 100 =
            // 25%.
            productionBonusLabel.text = Mathf.RoundToInt(CurrencyManager.GetProductionBoostInTotal() * 100 - 100).ToString() + "%";

            baseProductionLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetProduction(), true, true);

            // Boosted production is base production times the same total boost.
            multipliedProductionLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetProduction() * CurrencyManager.GetProductionBoostInTotal(), true, true);

            // show default the first extractor
            ShowExtractorDescription(0);
        }

        // Activation triggers OnEnable and deactivation triggers OnDisable, which start and stop
        // the music, the price refill and collection.
        gameObject.SetActive(isShown);
    }

    /// <summary>
    /// Runs each time the screen opens. It starts the planet music unless the game is loading,
    /// clears the price tables so Update refills them, focuses the first extractor button,
    /// refreshes the production labels, and collects any resource the planet has extracted so far,
    /// showing the collected amount.
    /// </summary>
    private void OnEnable()
    {
        if (MainGameController.State != MainGameController.EState.Loading)
        {
            MusicManager.TriggerMusic(MusicManager.EventType.UI_Planet);
        }
        m_CostPhaseCounter = 0;
        m_lastMaxCost = 0;
        for (int i = 0; i < ResourceDataFile.Data.extractors.Length; i++)
        {
            m_costListOne[i] = 0;
            m_costListTen[i] = 0;
            m_costListHundred[i] = 0;
        }
        

        if (Advisor.InstanceExists)
        {
            // Hide any advisor tutorials if they were being shown
            Advisor.Instance.Hide(true);
        }

        // Controller focus and the selection both start on extractor 0, matching the BuyMax cache
        // that Update's first phase builds for index 0.
        UICamera.selectedObject = m_extractorButtons[0].gameObject;
        m_currentSelectedExtractor = 0;

        if (m_currentPlanetResource != null)
        {
            productionBonusLabel.text = Mathf.RoundToInt(CurrencyManager.GetProductionBoostInTotal() * 100 - 100).ToString() + "%";

            baseProductionLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetProduction(), true, true);

            multipliedProductionLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetProduction() * CurrencyManager.GetProductionBoostInTotal(), true, true);

            // Pending resource is shown in collectedResourceRoot and then collected; with none
            // pending, the root is hidden.
            if (m_currentPlanetResource.GetExtractedResource() > 0)
            {
                float collectedResourceAmount = m_currentPlanetResource.GetExtractedResource();
                collectedResourceRoot.SetActive(true);

                collectedResourceLabel.text = CurrencyManager.Currency2String(collectedResourceAmount, true, true);

                m_currentPlanetResource.CollectExtracedResource(collectedResourceAmount);
            }
            else
            {
                collectedResourceRoot.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stops the planet music and any ring turn in progress; StopCoroutine by name stops only
    /// coroutines started by name, which is how UpdatePlanetRotator starts them.
    /// </summary>
    private void OnDisable()
    {
        MusicManager.UnTriggerMusic(MusicManager.EventType.UI_Planet);
        StopCoroutine("UpdateRotator");
        collectedResourceRoot.SetActive(false);
    }

    /// <summary>
    /// Does nothing until a planet is shown. For its first four frames it fills one slice of the
    /// price tables and returns, so input handling and button refresh wait until all three tables
    /// are filled. After that, each frame handles closing and mode cycling, restores focus,
    /// refreshes a seven-button window of extractor buttons plus the upgrade and transporter
    /// buttons, collects extracted resource and runs the idle spin.
    /// </summary>
    private void Update()
    {
        if (m_currentPlanetResource == null)
        {
            return;
        }
        if (m_CostPhaseCounter < 4)
        {
            // Phase 0 fills all one-unit prices and the first half of the ten-unit prices; with 10
            // types, the ten-unit prices for indices 0 to 4.
            if (m_CostPhaseCounter == 0)
            {
                for (int i = 0; i < ResourceDataFile.Data.extractors.Length; i++)
                {
                    m_costListOne[i] = m_currentPlanetResource.GetPriceOfExtractor(i, 1);
                }

                for (int i = 0; i < (int)(ResourceDataFile.Data.extractors.Length * 0.5); i++)
                {
                    m_costListTen[i] = m_currentPlanetResource.GetPriceOfExtractor(i, 10);
                }

                // In BuyMax the maximum is computed for extractor 0, the selection OnEnable sets,
                // and the cost label is written only if that button has focus.
                if (buyXState == EBuyX.BuyMax)
                {
                    m_lastMaxCount = Mathf.Max(m_currentPlanetResource.GetMaxAmountAffordable(0, CurrencyManager.Currency), 1);
                    m_lastMaxCost = m_currentPlanetResource.GetPriceOfExtractor(0, m_lastMaxCount);
                    m_nextMaxCost = m_currentPlanetResource.GetPriceOfExtractor(0, m_lastMaxCount + 1);
                    m_buyXAmount = m_lastMaxCount;
                    m_lastSelectedExtractor = m_currentSelectedExtractor;
                    m_buyXLabel.text = Localization.Get(m_buyMaxLoc) + "(" + m_buyXAmount + ")";
                    if (UICamera.selectedObject == m_extractorButtons[0].gameObject)
                    {
                        costLabel.text = CurrencyManager.Currency2String(m_lastMaxCost, true, true);
                    }
                }
                m_CostPhaseCounter++;
                return;
            }
            else if (m_CostPhaseCounter == 1)
            {
                // half
                for (int i = (int)(ResourceDataFile.Data.extractors.Length * 0.5); i < ResourceDataFile.Data.extractors.Length; i++)
                {
                    m_costListTen[i] = m_currentPlanetResource.GetPriceOfExtractor(i, 10);
                }

                // Phase 1 also starts the hundred-unit table on the first 30% of types: (int)(10 *
                // 0.3f) = 3 gives indices 0 to 2.
                for (int i = 0; i < (int)(ResourceDataFile.Data.extractors.Length * 0.3f); i++)
                {
                    m_costListHundred[i] = m_currentPlanetResource.GetPriceOfExtractor(i, 100);
                }

                m_CostPhaseCounter++;
                return;
            }
            else if (m_CostPhaseCounter == 2)
            {
                // Phase 2 fills hundred-unit prices for 30% to 60% of the types, indices 3 to 5
                // with 10 types.
                for (int i = (int)(ResourceDataFile.Data.extractors.Length * 0.3f); i < (int)(ResourceDataFile.Data.extractors.Length * 0.6f); i++)
                {
                    m_costListHundred[i] = m_currentPlanetResource.GetPriceOfExtractor(i, 100);
                }

                m_CostPhaseCounter++;
                return;
            }
            else if (m_CostPhaseCounter == 3)
            {
                // Phase 3 finishes the hundred-unit table from 60% to the end, indices 6 to 9 with
                // 10 types. The counter then reaches 4 and this block is skipped until the next
                // reset.
                for (int i = (int)(ResourceDataFile.Data.extractors.Length * 0.6f); i < ResourceDataFile.Data.extractors.Length; i++)
                {
                    m_costListHundred[i] = m_currentPlanetResource.GetPriceOfExtractor(i, 100);
                }
                m_CostPhaseCounter++;
                return;
            }
        }
        
        
        
        // FaceButtonRight closes the screen through MainGameController, passing the shown planet.
        if (m_input.GetButtonDown(NBInputManager.EButton.FaceButtonRight))
        {
            MainGameController.ShowPlanetUI(false, m_currentPlanetResource.gameObject);
        }

        // FaceButtonUp cycles One, Ten, Hundred, Max and back to One, each step going through the
        // buyXState setter.
        if (m_input.GetButtonDown(NBInputManager.EButton.FaceButtonUp))
        {
            if (buyXState < EBuyX.BuyMax)
            {
                buyXState = (EBuyX)((int)buyXState + 1);
            }
            else
            {
                buyXState = EBuyX.BuyOne;
            }
        }


        // If focus is on none of this screen's buttons and no cancel-confirm dialog is open, focus
        // returns to the first extractor button under the controller scheme, and the selection
        // index follows it. selectedObject is cleared before the scheme change and reassigned
        // after it.
        bool hasSelectedSomethingInPlanetUI = false;
        for (int i = 0; i < m_extractorButtons.Length; i++)
        {
            if (UICamera.selectedObject == m_extractorButtons[i].gameObject)
            {
                hasSelectedSomethingInPlanetUI = true;
                break;
            }
        }
        for (int i = 0; i < m_upgradeButtons.Length; i++)
        {
            if (UICamera.selectedObject == m_upgradeButtons[i].gameObject)
            {
                hasSelectedSomethingInPlanetUI = true;
                break;
            }
        }
        if (UICamera.selectedObject == m_transporterButton.gameObject)
        {
            hasSelectedSomethingInPlanetUI = true;
        }

        if (!hasSelectedSomethingInPlanetUI)
        {
            if (!GenericUIManager.CancelConfirmShown)
            {
                UICamera.selectedObject = null;
                UICamera.currentScheme = UICamera.ControlScheme.Controller;
                UICamera.selectedObject = m_extractorButtons[0].gameObject;
                m_currentSelectedExtractor = 0;
            }
        }

        // Only seven extractor buttons around the selection are refreshed each frame. A selection
        // below 4 shows 0 to 6, a selection above count - 4 shows the last seven, and otherwise
        // the window runs from selection - 3 to selection + 3. With 12 types: selection 2 gives 0
        // to 6, selection 6 gives 3 to 9, and selection 10 gives 5 to 11. Buttons outside the
        // window keep their last state.
        int startDisplayIndex;
        int endDisplayIndex;

        if (m_currentSelectedExtractor < 4)
        {
            startDisplayIndex = 0;
            endDisplayIndex = 7;
        }
        else if (m_currentSelectedExtractor > ResourceDataFile.Data.extractors.Length - 4)//extractors count - 4
        {
            endDisplayIndex = ResourceDataFile.Data.extractors.Length;
            startDisplayIndex = endDisplayIndex - 7;
        }
        else
        {
            startDisplayIndex = m_currentSelectedExtractor - 3;
            endDisplayIndex = m_currentSelectedExtractor + 4;
        }

        for (int i = startDisplayIndex; i < endDisplayIndex; i++)
        {
            // Locked types are shown locked and unavailable. Unlocked ones are available when
            // currency covers the cached price for the current mode; in BuyMax the one-unit price
            // is used, since max mode never buys fewer than one.
            if (PlanetResource.extractorsUnlocked[i])
            {
                m_extractorButtons[i].UpdateButtonUnlocked(true);

                if (buyXState != EBuyX.BuyMax)
                {
                    m_extractorButtons[i].UpdateButtonAvailability(CurrencyManager.Currency >= GetStoredPrice(buyXState, i));
                }
                else
                {
                    m_extractorButtons[i].UpdateButtonAvailability(CurrencyManager.Currency >= m_costListOne[i]);
                }

            }
            else
            {
                m_extractorButtons[i].UpdateButtonUnlocked(false);
                m_extractorButtons[i].UpdateButtonAvailability(false);
            }

            // recalculat the max if it is max mode
            if ((m_currentSelectedExtractor == i) && (buyXState == EBuyX.BuyMax))
            {
                // The BuyMax count is recomputed when currency passes the price of one more unit,
                // or when the selection changes. Example: with a max of 7 and 8 units costing
                // 5000, once currency exceeds 5000 the count grows to 8 or more.
                if ((CurrencyManager.Currency > m_nextMaxCost) || (m_currentSelectedExtractor != m_lastSelectedExtractor))
                {
                    m_lastMaxCount = Mathf.Max(m_currentPlanetResource.GetMaxAmountAffordable(i, CurrencyManager.Currency), 1);
                    m_lastMaxCost = m_currentPlanetResource.GetPriceOfExtractor(i, m_lastMaxCount);
                    m_nextMaxCost = m_currentPlanetResource.GetPriceOfExtractor(i, m_lastMaxCount + 1);
                    m_buyXAmount = m_lastMaxCount;
                    m_lastSelectedExtractor = m_currentSelectedExtractor;
                    m_buyXLabel.text = Localization.Get(m_buyMaxLoc) + "(" + m_buyXAmount + ")";
                    if (UICamera.selectedObject == m_extractorButtons[i].gameObject)
                    {
                        costLabel.text = CurrencyManager.Currency2String(m_lastMaxCost, true, true);
                    }
                }
            }



            // For the focused extractor button, the cost colour follows affordability at
            // m_buyXAmount; switching from not enough to enough restarts the cost tween.
            if (UICamera.selectedObject == m_extractorButtons[i].gameObject)
            {
                // GetGeneralPrice reads the cache for 1, 10 or 100 units and asks PlanetResource
                // directly for any other amount.
                bool canAfford = CurrencyManager.Currency >= GetGeneralPrice(i, m_buyXAmount);
                if (costLabel.color == costLabelNotEnough && canAfford)
                {
                    costResetTweener.ResetTween();
                }

                costLabel.color = canAfford ? costLabelEnough : costLabelNotEnough;
            }

            // Both icon sets follow the planet's current upgrade level for every type in the
            // window.
            m_bigIcons[i].Level = m_currentPlanetResource.GetExtractorUpgradeLevel(i);
            m_extractorsOnPlanet[i].animatedIcon.Level = m_currentPlanetResource.GetExtractorUpgradeLevel(i);
        }

        // Upgrade buttons describe the selected extractor and unlock once at least one of it is
        // built. A slot is available when it is affordable, not yet bought, and its prerequisite
        // (requestUpgradeIndex, -1 for none) is bought. Bought slots are marked sold out.
        for (int i = 0; i < m_upgradeButtons.Length; i++)
        {
            if (m_currentPlanetResource.GetExtractor(m_currentSelectedExtractor) > 0)
            {
                m_upgradeButtons[i].UpdateButtonUnlocked(true);

                bool canAfford = true;

                if (CurrencyManager.Currency < ResourceDataFile.Data.extractors[m_currentSelectedExtractor].upgrades[i].cost)
                {
                    canAfford = false;
                }

                if (m_currentPlanetResource.GetUpgrade(m_currentSelectedExtractor, i))
                {
                    canAfford = false;
                }

                if (ResourceDataFile.Data.extractors[m_currentSelectedExtractor].upgrades[i].requestUpgradeIndex != -1)
                {
                    if (!m_currentPlanetResource.GetUpgrade(m_currentSelectedExtractor, ResourceDataFile.Data.extractors[m_currentSelectedExtractor].upgrades[i].requestUpgradeIndex))
                    {
                        canAfford = false;
                    }
                }

                m_upgradeButtons[i].UpdateButtonAvailability(canAfford);
                m_upgradeButtons[i].UpdateButtonSoldout(m_currentPlanetResource.GetUpgrade(m_currentSelectedExtractor, i));
            }
            else
            {
                m_upgradeButtons[i].UpdateButtonUnlocked(false);
                m_upgradeButtons[i].UpdateButtonAvailability(false);
                m_upgradeButtons[i].UpdateButtonSoldout(false);
            }

            // For a focused upgrade that is not yet bought, the cost colour follows its fixed
            // cost, with the same tween restart as for extractors.
            if (UICamera.selectedObject == m_upgradeButtons[i].gameObject && !m_currentPlanetResource.GetUpgrade(m_currentSelectedExtractor, i))
            {
                bool canAfford = CurrencyManager.Currency >= ResourceDataFile.Data.extractors[m_currentSelectedExtractor].upgrades[i].cost;
                if (costLabel.color == costLabelNotEnough && canAfford)
                {
                    costResetTweener.ResetTween();
                }

                costLabel.color = canAfford ? costLabelEnough : costLabelNotEnough;
            }
        }

        // Repeated every frame so the transporter's availability follows the balance.
        m_transporterButton.UpdateButtonState(m_currentPlanetResource.IsTransporterBought && m_currentPlanetResource.IsTransporterOn);
        m_transporterButton.UpdateButtonAvailability(m_currentPlanetResource.IsTransporterBought || CurrencyManager.Currency >= ResourceDataFile.Data.transport.cost * System.Math.Pow(2, PlanetResource.NumTransporterPurchased));

        // Check for collections
        if (m_currentPlanetResource.GetExtractedResource() > 0)
        {
            // While the screen is open, extracted resource is collected every frame, without the
            // label OnEnable shows.
            float collectedResourceAmount = m_currentPlanetResource.GetExtractedResource();
            
            m_currentPlanetResource.CollectExtracedResource(collectedResourceAmount);            
        }

        // The idle timer uses scaled frame time.
        m_planetRotatorTimer += Time.deltaTime;

        // Once idle long enough, the ring turns by -extractorRotatorSpeed degrees per second, and
        // the texture offset grows by planetRotatorSpeed / 360 per second (5 gives about 0.0139
        // per second).
        if (m_planetRotatorTimer >= extractorRotatorResumeTime)
        {
            extractorRotator.Rotate(new Vector3(0, 0, -extractorRotatorSpeed * Time.deltaTime));
            planetRotatorRenderer.material.SetTextureOffset(planetTextureName, planetRotatorRenderer.material.GetTextureOffset(planetTextureName) + new Vector2(planetRotatorSpeed * Time.deltaTime / 360, 0));
        }
    }

    /// <summary>
    /// Price of amount units of building: the cached table for 1, 10 or 100, otherwise a live
    /// price. The live branch prices m_buyXAmount rather than amount; every call in this class
    /// passes m_buyXAmount, so the two agree. A BuyMax amount that equals 10 uses the cached
    /// ten-unit price.
    /// </summary>
    private double GetGeneralPrice(int building, int amount)
    {
        if (amount == 1)
        {
            return GetStoredPrice(PlanetUIManager.EBuyX.BuyOne, building);
        }
        else if (amount == 10)
        {
            return GetStoredPrice(PlanetUIManager.EBuyX.BuyTen, building);

        }
        else if (amount == 100)
        {
            return GetStoredPrice(PlanetUIManager.EBuyX.BuyHundred, building);
        }
        else
        {
            return m_currentPlanetResource.GetPriceOfExtractor(building, m_buyXAmount);
        }
    }

    /// <summary>
    /// Looks up the cache for a mode. Any mode other than BuyOne and BuyTen reads the hundred-unit
    /// table, BuyMax included, so callers handle BuyMax themselves, as Update does.
    /// </summary>
    private double GetStoredPrice(PlanetUIManager.EBuyX buyXState, int building)
    {
        if (buyXState == EBuyX.BuyOne)
        {
            return m_costListOne[building];
        }
        else if (buyXState == EBuyX.BuyTen)
        {
            return m_costListTen[building];
        }
        else
        {
            return m_costListHundred[building];
        }
        
    }

    /// <summary>
    /// After a purchase, refreshes the three cached prices of one type and rebuilds the BuyMax
    /// cache for it. The cache is rebuilt in every mode, but the amount, the mode label and the
    /// cost label change only in BuyMax.
    /// </summary>
    private void RecalculateStoredPrice(int building)
    {
        m_costListOne[building] = m_currentPlanetResource.GetPriceOfExtractor(building, 1);
        m_costListTen[building] = m_currentPlanetResource.GetPriceOfExtractor(building, 10);
        m_costListHundred[building] = m_currentPlanetResource.GetPriceOfExtractor(building, 100);

        m_lastMaxCount = Mathf.Max(m_currentPlanetResource.GetMaxAmountAffordable(building, CurrencyManager.Currency), 1);
        m_lastMaxCost = m_currentPlanetResource.GetPriceOfExtractor(building, m_lastMaxCount);
        m_nextMaxCost = m_currentPlanetResource.GetPriceOfExtractor(building, m_lastMaxCount + 1);
        m_lastSelectedExtractor = m_currentSelectedExtractor;

        if (buyXState == EBuyX.BuyMax)
        {
            m_buyXAmount = m_lastMaxCount;
            m_buyXLabel.text = Localization.Get(m_buyMaxLoc) + "(" + m_buyXAmount + ")";

            costLabel.text = CurrencyManager.Currency2String(m_lastMaxCost, true, true);
        }
    }
    

    /// <summary>
    /// Starts a ring turn that brings the selected marker to the reference angle, but only when
    /// that type is built and so has a visible marker. The target is minus the marker's local
    /// angle; when the straight difference exceeds 180 degrees, the target is shifted by 360 to
    /// take the shorter way. Example: ring at 350 and target -45 give 350 - (-45) = 395 &gt; 180,
    /// so the target becomes 315 and the ring turns 35 degrees.
    /// </summary>
    private void UpdatePlanetRotator()
    {
        if (m_currentPlanetResource.GetExtractor(m_currentSelectedExtractor) > 0)
        {
            Vector3 targetRotation = -m_extractorsOnPlanet[m_currentSelectedExtractor].root.transform.localRotation.eulerAngles;

            if (Mathf.Abs(extractorRotator.rotation.eulerAngles.z - targetRotation.z) > 180)
            {
                if (extractorRotator.rotation.eulerAngles.z - targetRotation.z > 180)
                {
                    targetRotation.z = targetRotation.z + 360;
                }
                else
                {
                    targetRotation.z = targetRotation.z - 360;
                }
            }
            
            // Zeroing the timer pauses the idle spin for extractorRotatorResumeTime. The coroutine
            // is stopped and started by name so that OnDisable and the next selection can stop it,
            // and it is started only while active, because Unity cannot start coroutines on an
            // inactive object.
            m_planetRotatorTimer = 0;
            this.StopCoroutine("UpdateRotator");
            if (this.gameObject.activeInHierarchy)
            {
                this.StartCoroutine("UpdateRotator", new object[] { extractorRotator.rotation.eulerAngles.z, targetRotation.z });
            }
        }
    }

    /// <summary>
    /// Turns the ring from startDegree to targetDegree over rotatorTweenDuration real seconds. Each
    /// step rotates by the elapsed share of the total change, scrolls the texture by the same angle
    /// / 360, and then waits for the next fixed update. Example: 350 to 315 over 0.5 s with 0.1 s
    /// elapsed gives rotateAngle 7, so the ring turns -7 degrees.
    /// </summary>
    private IEnumerator UpdateRotator(object[] info)
    {
        // StartCoroutine by name takes a single argument, so both angles arrive boxed in one
        // object array.
        float startDegree = (float)info[0];
        float targetDegree = (float)info[1];
        float startTime = Time.realtimeSinceStartup;
        float yieldTime = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup - startTime < rotatorTweenDuration)
        {
            float deltaTime = Time.realtimeSinceStartup - yieldTime;
            yieldTime = Time.realtimeSinceStartup;
            float rotateAngle = (deltaTime * (startDegree - targetDegree) / rotatorTweenDuration);
            planetRotatorRenderer.material.SetTextureOffset(planetTextureName, planetRotatorRenderer.material.GetTextureOffset(planetTextureName) + new Vector2(rotateAngle / 360, 0));
            extractorRotator.Rotate(new Vector3(0, 0, -rotateAngle));
            yield return new WaitForFixedUpdate();
        }

        // Setting the exact target at the end removes any overshoot or shortfall left by summing
        // frame steps.
        extractorRotator.transform.rotation = Quaternion.Euler(0, 0, targetDegree);
    }

    /// <summary>
    /// Desaturates the planet layers and backdrop in proportion to how built-up the planet is, and
    /// fades in the pollution elements. The ratio is the planet's extractor total over
    /// m_totallPollutedBuildingNumber, capped at 1, or 0 when
    /// PlanetResource.IsRemovePollutedPurchased is set. Example with the default 255: 51 extractors
    /// give 0.2, so every saturation is multiplied by 0.8; 300 extractors give 1 and the layers
    /// turn fully grey.
    /// </summary>
    private void UpdatePollution()
    {
        float pollutionRatio = PlanetResource.IsRemovePollutedPurchased ? 0 : Mathf.Min((float)m_currentPlanetResource.GetTotalExtractorCount() / m_totallPollutedBuildingNumber, 1);

        // Each layer starts from the planet material's own colour, so repeated calls do not
        // compound the desaturation.
        HSBColor tempColor = HSBColor.FromColor(planetMat.GetColor("_ContinentColor"));
        tempColor.s *= 1 - pollutionRatio;
        continentRenderer.material.SetColor("_Color", tempColor.ToColor());

        tempColor = HSBColor.FromColor(planetMat.GetColor("_SurfaceColor"));
        tempColor.s *= 1 - pollutionRatio;
        surfaceRenderer.material.SetColor("_Color", tempColor.ToColor());

        tempColor = HSBColor.FromColor(planetMat.GetColor("_CloudColor"));
        tempColor.s *= 1 - pollutionRatio;
        cloudRenderer.material.SetColor("_Color", tempColor.ToColor());

        // The atmosphere reuses the surface colour for both its _Color and its _TintColor.
        tempColor = HSBColor.FromColor(planetMat.GetColor("_SurfaceColor"));
        tempColor.s *= 1 - pollutionRatio;
        atmosphereRenderer.material.SetColor("_Color", tempColor.ToColor());
        atmosphereRenderer.material.SetColor("_TintColor", tempColor.ToColor());

        tempColor = HSBColor.FromColor(SolarSystemManager.CurrentSolarSystem.GetSolarSystemColor());
        tempColor.s *= 1 - pollutionRatio;
        solarSystemBackgroundRenderer.material.SetColor("_Color", tempColor.ToColor());
        solarSystemBackgroundRenderer.material.SetColor("_TintColor", tempColor.ToColor());

        // Elements with a renderer get the colour on their material; the sprite is used only when
        // no renderer is assigned.
        for (int i = 0; i < m_pollutedElements.Length; i++)
        {
            if (m_pollutedElements[i].renderer != null)
            {
                m_pollutedElements[i].renderer.material.SetColor("_Color", pollutionRatio * m_pollutedElements[i].fullyPollutedColor);
            }
            else if (m_pollutedElements[i].sprite != null)
            {
                m_pollutedElements[i].sprite.color = pollutionRatio * m_pollutedElements[i].fullyPollutedColor;
            }
        }
    }

    /// <summary>
    /// Buys m_buyXAmount units of an extractor type on the shown planet and returns true on
    /// success. A locked type or an unaffordable price shows a message and returns false. On
    /// success it updates counts, caches, labels, pollution, effects, experience and statistics.
    /// </summary>
    public bool BuyExtractor(int index)
    {
        if (m_buyXAmount == 0)
        {
            return false;
        }

        if (!PlanetResource.extractorsUnlocked[index])
        {
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.Locked, 0, Vector3.zero);
            return false;
        }

        // Price at the current amount, taken from the cache for 1, 10 or 100 units.
        double price = GetGeneralPrice(index, m_buyXAmount);

        if (CurrencyManager.Currency >= price)
        {
            CurrencyManager.ReduceCurrency(price);
            // The count is raised before RecalculateStoredPrice, so that method reads the planet
            // after the purchase.
            m_currentPlanetResource.UpdateExtractorAmount(index, m_currentPlanetResource.GetExtractor(index) + m_buyXAmount);
            // In buy-max mode the recalculation below sets m_buyXAmount to the next affordable amount.
            int amountBought = m_buyXAmount;

            RecalculateStoredPrice(index);

            // The marker is hidden when the planet had none of this type, so it is activated here.
            m_extractorsOnPlanet[index].root.SetActive(true);
            m_extractorsOnPlanet[index].numLabel.text = m_currentPlanetResource.GetExtractor(index).ToString();

            extractorsNumLabel.text = m_currentPlanetResource.GetTotalExtractorCount().ToString();

            baseProductionLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetProduction(), true, true);

            multipliedProductionLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetProduction() * CurrencyManager.GetProductionBoostInTotal(), true, true);

            // EXP
            ExperienceManager.GiveExperience(m_currentPlanetResource.GetExperienceOfExtractor(index) * amountBought);

            // Update 
            UpdatePollution();

            // Plays the build effect at the marker's locator, falling back to the asynchronous
            // call when the immediate one returns null.
            if (ParticleManager.PlayParticleOnObject(m_buildParticlePrefab.name, m_extractorsOnPlanet[index].particleLocator, m_extractorsOnPlanet[index].particleLocator.transform.up, Vector3.zero) == null)
            {
                ParticleManager.PlayParticleOnObjectAsync(m_buildParticlePrefab.name, m_extractorsOnPlanet[index].particleLocator, m_extractorsOnPlanet[index].particleLocator.transform.up, Vector3.zero, null);
            }
            // A short screen shake accompanies each successful build.
            GenericUIManager.PostProcessingManager.DoScreenShake(0.2f, 3.0f, 0.3f);
            ShowExtractorDescription(index);

            // Check Statistics
            int numPlanetsWithCurrentExtractorBuilt = 0;
            // Counts across every planet of every solar system: planets with this type built,
            // planets with any extractor, and planets at or above the full-pollution count.
            int numPlanetsHaveAnyBuildingBuilt = 0;
            int numFullyPollutePlanet = 0;
            for (int i = 0; i < SolarSystemManager.GetAllSolarSystems().Count; i++)
            {
                for (int j = 0; j < SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources().Count; j++)
                {
                    numPlanetsWithCurrentExtractorBuilt += SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].GetExtractor(index) > 0 ? 1 : 0;
                    numPlanetsHaveAnyBuildingBuilt += SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].GetTotalExtractorCount() > 0 ? 1 : 0;
                    numFullyPollutePlanet += SolarSystemManager.GetSolarSystemByIndex(i).GetAllPlanetResources()[j].GetTotalExtractorCount() >= m_totallPollutedBuildingNumber ? 1 : 0;
                    
                }
            }

            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfExtractorBuilt, amountBought);
            // Per-type statistics are addressed as the type-0 enum value plus index, which
            // requires the per-type values to be consecutive and in extractor order.
            StatisticManager.IncrementStat(StatisticManager.StatType.STAT_NumberOfExtractor0Built + index, amountBought);
            StatisticManager.SetStat(StatisticManager.StatType.STAT_NumberOfPlanetWithExtractor0 + index, numPlanetsWithCurrentExtractorBuilt);
            StatisticManager.SetStat(StatisticManager.StatType.STAT_NumberOfPlanetWithAnyExtractor, numPlanetsHaveAnyBuildingBuilt);
            StatisticManager.SetStat(StatisticManager.StatType.STAT_NumberOfFullyPollutedPlanets, numFullyPollutePlanet);


            // Turbo builders--
            // record the time
            m_turboBuildingTimeList.Add(Time.realtimeSinceStartup);

            // remove time out time.
            for (int i = 0; i < m_turboBuildingTimeList.Count; i++)
            {
                // Timestamps are appended in time order, so expired ones sit at the front, and the
                // scan stops at the first one younger than five seconds. Forty purchases within
                // five seconds set STAT_Turbo_Builder; a ten-unit or BuyMax purchase still counts
                // as one.
                if (Time.realtimeSinceStartup - m_turboBuildingTimeList[i] > 5.0f)
                {
                    m_turboBuildingTimeList.RemoveAt(i);
                    i--;
                }
                else
                {
                    break;
                }
            }
            if (m_turboBuildingTimeList.Count >= 40)
            {
                StatisticManager.SetStat(StatisticManager.StatType.STAT_Turbo_Builder, 1);
            }
            // Sets the all-buildings stat when this planet has at least one of every type.
            bool havAnyPlanetWithAllBuildingsOn = true;

            for (int i = 0; i < ResourceDataFile.Data.extractors.Length; i++)
            {
                if (m_currentPlanetResource.GetExtractor(i) <= 0)
                {
                    havAnyPlanetWithAllBuildingsOn = false;
                    break;
                }
            }

            if (havAnyPlanetWithAllBuildingsOn)
            {
                StatisticManager.SetStat(StatisticManager.StatType.STAT_Have_All_Buildings_On_A_Planet, 1);
            }
        }
        else
        {
            // The message carries the shortfall, the price minus current currency.
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.InsufficientMoolah, price - CurrencyManager.Currency, Vector3.zero);
            return false;
        }

        return true;
    }

    // Buys an upgrade val is the index of the upgrade bought
    public bool BuyUpgrade(int extractorIndex, int upgradeIndex)
    {
        // Checks run in this order: extractor built, upgrade not already bought, upgrade
        // affordable, prerequisite upgrade bought. Each failure shows its own message and returns
        // false.
        if (m_currentPlanetResource.GetExtractor(extractorIndex) <= 0)
        {
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.BuildingNotBuilt, 0, Vector3.zero);
            return false;
        }

        if (m_currentPlanetResource.GetUpgrade(extractorIndex, upgradeIndex))
        {
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.AlreadyBought, 0, Vector3.zero);
            return false;
        }

        if (CurrencyManager.Currency < ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].cost)
        {
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.InsufficientMoolah, ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].cost - CurrencyManager.Currency, Vector3.zero);
            return false;
        }
        
        if (ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].requestUpgradeIndex != -1)
        {
            if (!m_currentPlanetResource.GetUpgrade(extractorIndex, ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].requestUpgradeIndex))
            {
                MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.Locked, 0, Vector3.zero);
                return false;
            }
        }

        // Spends the cost and records the upgrade before the caches are refreshed, so the refresh
        // reads the planet with the upgrade in place.
        CurrencyManager.ReduceCurrency(ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].cost);
        m_currentPlanetResource.SetUpgrade(extractorIndex, upgradeIndex, true);

        // Cached prices and the BuyMax cache for this type are refreshed, as after an extractor
        // purchase.
        RecalculateStoredPrice(extractorIndex);

        if (ParticleManager.PlayParticleOnObject(m_levelUpParticlePrefab.name, m_extractorsOnPlanet[extractorIndex].particleLocator, m_extractorsOnPlanet[extractorIndex].particleLocator.transform.up, Vector3.zero) == null)
        {
            ParticleManager.PlayParticleOnObjectAsync(m_levelUpParticlePrefab.name, m_extractorsOnPlanet[extractorIndex].particleLocator, m_extractorsOnPlanet[extractorIndex].particleLocator.transform.up, Vector3.zero, null);
        }
        

        // Check Statistics
        StatisticManager.IncrementStat(StatisticManager.StatType.STAT_TotalNumberOfPlanetUpgradeBuilt, 1);

        // Production labels are refreshed after the upgrade is recorded, using the current global
        // boost and this planet's production.
        productionBonusLabel.text = Mathf.RoundToInt(CurrencyManager.GetProductionBoostInTotal() * 100 - 100).ToString() + "%";

        baseProductionLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetProduction(), true, true);

        multipliedProductionLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetProduction() * CurrencyManager.GetProductionBoostInTotal(), true, true);
        // Visuals
        m_extractorButtons[extractorIndex].UpdateButtonUpgradeLevel(m_currentPlanetResource.GetExtractorUpgradeLevel(extractorIndex));
        // The menu button takes the planet's upgrade level, while the ring marker takes
        // upgradeIndex + 1.
        m_extractorsOnPlanet[extractorIndex].animatedIcon.Level = upgradeIndex + 1;

        //give exp
        ExperienceManager.GiveExperience(ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].awardExperience);

        ShowUpgradeDescription(extractorIndex, upgradeIndex);

        //check if we have upgraded all
        if (StatisticManager.GetStat(StatisticManager.StatType.STAT_Fully_Upgrade_A_Building) == 0)
        {
            // The fully-upgraded stat is checked only while it is still 0, and it is set when
            // every upgrade of this extractor is bought on this planet.
            bool isAllBoughtonCurrentBuilding = true;
            for (int i = 0; i < ResourceDataFile.Data.extractors[extractorIndex].upgrades.Length; i++)
            {
                if (!m_currentPlanetResource.GetUpgrade(extractorIndex, i))
                {
                    isAllBoughtonCurrentBuilding = false;
                    break;
                }
            }

            if (isAllBoughtonCurrentBuilding)
            {
                StatisticManager.SetStat(StatisticManager.StatType.STAT_Fully_Upgrade_A_Building, 1);
            }
        }

        return true;
    }

    /// <summary>
    /// With a transporter already bought, a click toggles it on or off and returns false; otherwise
    /// it tries to buy one.
    /// </summary>
    public bool TransporterOnClick()
    {
        if (m_currentPlanetResource.IsTransporterBought)
        {
            m_currentPlanetResource.IsTransporterOn = !m_currentPlanetResource.IsTransporterOn;
            m_transporterButton.UpdateButtonState(m_currentPlanetResource.IsTransporterOn);
            return false;
        }
        else
        {
            return BuyTransporter();
        }
    }

    /// <summary>
    /// Buys this planet's transporter at base cost × 2^NumTransporterPurchased, gives experience
    /// and toggles IsTransporterOn. An unaffordable price shows the shortfall. In both cases the
    /// button state and the description are refreshed afterwards.
    /// </summary>
    private bool BuyTransporter()
    {
        if (m_currentPlanetResource.IsTransporterBought)
        {
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.AlreadyBought, 0, Vector3.zero);

            return false;
        }

        double cost = ResourceDataFile.Data.transport.cost * System.Math.Pow(2, PlanetResource.NumTransporterPurchased);
        if (CurrencyManager.Currency >= cost)
        {
            // Remove money
            CurrencyManager.ReduceCurrency(cost);

            // Change transporter state
            m_currentPlanetResource.IsTransporterBought = true;

            // EXP
            ExperienceManager.GiveExperience(ResourceDataFile.Data.transport.awardExperience);

            m_currentPlanetResource.IsTransporterOn = !m_currentPlanetResource.IsTransporterOn;
        }
        else
        {
            MessagesTipsUIManager.ShowMessage(MessagesTipsUIManager.EMessageType.InsufficientMoolah, cost - CurrencyManager.Currency, Vector3.zero);
        }
        
        m_transporterButton.UpdateButtonState(m_currentPlanetResource.IsTransporterOn);
        ShowTransporterDescription();

        return true;
    }

    /// <summary>
    /// Fills the info panel for an extractor type and makes it the selection. It shows the icon,
    /// name, live price for m_buyXAmount with its colour, production and upgrade stars, then either
    /// the unlock criteria with up to three stat trackers or the plain description. Finally it
    /// points the upgrade buttons at this type, turns the ring to it and queues the extractor
    /// tutorial.
    /// </summary>
    public void ShowExtractorDescription(int index)
    {
        if (m_currentPlanetResource == null)
        {
            return;
        }

        productionRoot.SetActive(true);

        bigIcon.spriteName = ResourceDataFile.Data.extractors[index].iconName;

        // Only the described type's big icon stays active; every big icon gets this type's upgrade
        // level + 1.
        for (int i = 0; i < m_bigIcons.Length; i++)
        {
            m_bigIcons[i].gameObject.SetActive(index == i);
            m_bigIcons[i].Level = m_currentPlanetResource.GetExtractorUpgradeLevel(index) + 1;
        }

        nameLabel.text = Localization.Get(ResourceDataFile.Data.extractors[index].nameLoc);

        // Priced live from PlanetResource at m_buyXAmount rather than from the cache.
        double cost = m_currentPlanetResource.GetPriceOfExtractor(index, m_buyXAmount);

        costLabel.text = CurrencyManager.Currency2String(cost, true, true);
        if (CurrencyManager.Currency >= cost)
        {
            costLabel.color = costLabelEnough;
        }
        else
        { 
            costLabel.color = costLabelNotEnough;    
        }

        prodLabel.gameObject.SetActive(true);
        prodLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetExtractorProduction(index), true, true);

        prodIncreaseRoot.SetActive(false);


        int currentUpgradeLevel = m_currentPlanetResource.GetExtractorUpgradeLevel(index);

        upgradeLevelRoot.gameObject.SetActive(true);
        for (int i = 0; i < upgradeStars.Length; i++)
        {
            if (i < currentUpgradeLevel)
            {
                upgradeStars[i].SetActive(true);
            }
            else
            {
                upgradeStars[i].SetActive(false);
            }
        }

        // Criteria text is shown only for a type that has criteria text and is still locked.
        if (ResourceDataFile.Data.extractors[index].unlockCriteriaLoc != string.Empty && !PlanetResource.extractorsUnlocked[index])
        {
            m_builder.Length = 0;
            m_builder.AppendFormat("{0}: {1}", Localization.Get("_PLANETUI_UNLOCK_CRITERIA"), Localization.Get(ResourceDataFile.Data.extractors[index].unlockCriteriaLoc));
            descriptionLabel.text = m_builder.ToString();

            effectLabel.text = string.Empty;

            // Up to three tracker slots, fed from the type's statType1 to statType3 and statValue1
            // to statValue3; STAT_NONE hides a slot. Example: a stat of 30 against a target of 100
            // fills 0.3; the label's numerator is capped at the target.
            for (int i = 0; i < 3; i++)
            {
                StatisticManager.StatType type;
                double value;
                if (i == 0)
                {
                    type = ResourceDataFile.Data.extractors[index].statType1;
                    value = ResourceDataFile.Data.extractors[index].statValue1;
                }
                else if (i == 1)
                {
                    type = ResourceDataFile.Data.extractors[index].statType2;
                    value = ResourceDataFile.Data.extractors[index].statValue2;
                }
                else
                {
                    type = ResourceDataFile.Data.extractors[index].statType3;
                    value = ResourceDataFile.Data.extractors[index].statValue3;
                }

                if (type == StatisticManager.StatType.STAT_NONE)
                {
                    m_statTrackers[i].root.SetActive(false);
                    continue;
                }

                m_statTrackers[i].root.SetActive(true);

                m_builder.Length = 0;
                m_builder.Append(CurrencyManager.GetRelativeCurrencyValue(System.Math.Min(StatisticManager.GetStat(type), value), value).ToString("0.###"));
                m_builder.Append("/");
                m_builder.Append(CurrencyManager.Currency2String(value, false, false));
                m_statTrackers[i].statLabel.text = m_builder.ToString();
                m_statTrackers[i].statFill.fillAmount = (float)(StatisticManager.GetStat(type) / value);
            }
        }
        else
        {
            descriptionLabel.text = Localization.Get(ResourceDataFile.Data.extractors[index].descriptionLoc);

            effectLabel.text = string.Empty;

            // disable all stat trackers
            for (int i = 0; i < m_statTrackers.Length; i++)
            {
                m_statTrackers[i].root.SetActive(false);
            }
        }

        // Upgrade buttons are re-initialised with this type's upgrade icons and indices.
        for (int i = 0; i < m_upgradeButtons.Length; i++)
        {
            m_upgradeButtons[i].InitButton(ResourceDataFile.Data.extractors[index].upgrades[i].iconName, index, i);
        }

        // The selection changes before UpdatePlanetRotator, which reads it.
        m_currentSelectedExtractor = index;
        m_currentSelectedUpgrade = -1;

        UpdatePlanetRotator();

        Utility.Singleton<Advisor>.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.ExtractorUI));
    }

    /// <summary>
    /// Fills the info panel for one upgrade of an extractor and selects both. It shows sold-out
    /// text or the cost with its colour, production, the description and an effect line, then hides
    /// the trackers, queues the upgrade tutorial and turns the ring to the extractor.
    /// </summary>
    public void ShowUpgradeDescription(int extractorIndex, int upgradeIndex)
    {
        if (m_currentPlanetResource == null)
        {
            return;
        }

        productionRoot.SetActive(true);

        bigIcon.spriteName = ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].iconName;

        // Shows only this extractor's big icon, with Level set to upgradeIndex + 1.
        for (int i = 0; i < m_bigIcons.Length; i++)
        {
            m_bigIcons[i].gameObject.SetActive(extractorIndex == i);
            m_bigIcons[i].Level = upgradeIndex + 1;
        }

        nameLabel.text = Localization.Get(ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].nameLoc);

        if(m_currentPlanetResource.GetUpgrade(extractorIndex, upgradeIndex))
        {
            costLabel.color = costLabelEnough;
	 costLabel.text = Localization.Get("_UI_SOLD_OUT");
        }
        else
        {
            costLabel.text = CurrencyManager.Currency2String(ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].cost, true, true);
            if (CurrencyManager.Currency >= ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].cost)
            {
                costLabel.color = costLabelEnough;
            }
            else
            { 
                costLabel.color = costLabelNotEnough; 
            }
        }

        prodLabel.gameObject.SetActive(true);
        prodLabel.text = CurrencyManager.Currency2String(m_currentPlanetResource.GetExtractorProduction(extractorIndex), true, true);

        prodIncreaseRoot.SetActive(false);

        upgradeLevelRoot.gameObject.SetActive(false);

        descriptionLabel.text = Localization.Get(ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].descriptionLoc);

        // Create the upgrade effects text
        m_builder.Length = 0;
        // The effect line is the extractor name and the gains text, then an additive part when
        // addEffect is not 0 and a multiplier part when multiEffect is not 1. Each part may be
        // followed by the for-each text and either the counted type's name (countIndex) or the
        // all-buildings text when countIndex is -1.
        m_builder.AppendFormat(Localization.Get(ResourceDataFile.Data.extractors[extractorIndex].nameLoc));
        m_builder.AppendFormat(" ");
        m_builder.AppendFormat(Localization.Get("_PLANETUI_GAINS"));
        m_builder.AppendFormat(" ");

        if (ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].addEffect != 0)
        {
            m_builder.AppendFormat("+");
            m_builder.AppendFormat(CurrencyManager.Currency2String(ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].addEffect, true, true));
            m_builder.AppendFormat(" ");
            m_builder.AppendFormat(Localization.Get("_PLANETUI_PRODUCTION"));
            if (ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].useCount)
            {
                m_builder.AppendFormat(" ");
                m_builder.AppendFormat(Localization.Get("_PLANETUI_FOR_EACH"));
                m_builder.AppendFormat(" ");
                if (ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].countIndex != -1)
                {
                    m_builder.AppendFormat(Localization.Get(ResourceDataFile.Data.extractors[ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].countIndex].nameLoc));
                }
                else
                {
                    m_builder.AppendFormat(Localization.Get("_PLANET_BUILDINGS"));
                }
            }
        }

        // multiEffect is written with ToString followed by x, so 2 reads as 2x before the
        // efficiency text.
        if (ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].multiEffect != 1)
        {
            m_builder.AppendFormat(ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].multiEffect.ToString());
            m_builder.AppendFormat("x");
            m_builder.AppendFormat(" ");
            m_builder.AppendFormat(Localization.Get("_PLANETUI_EFFICIENCY"));
            if (ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].useCount)
            {
                m_builder.AppendFormat(" ");
                m_builder.AppendFormat(Localization.Get("_PLANETUI_FOR_EACH"));
                m_builder.AppendFormat(" ");
                if (ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].countIndex != -1)
                {
                    m_builder.AppendFormat(Localization.Get(ResourceDataFile.Data.extractors[ResourceDataFile.Data.extractors[extractorIndex].upgrades[upgradeIndex].countIndex].nameLoc));
                }
                else
                {
                    m_builder.AppendFormat(Localization.Get("_PLANET_BUILDINGS"));
                }
            }
        }

        effectLabel.text = m_builder.ToString();

        // disable all stat trackers
        for (int i = 0; i < m_statTrackers.Length; i++)
        {
            m_statTrackers[i].root.SetActive(false);
        }


        Utility.Singleton<Advisor>.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.ExtractorUpgradeUI));
        m_currentSelectedExtractor = extractorIndex;
        m_currentSelectedUpgrade = upgradeIndex;

        UpdatePlanetRotator();
    }

    /// <summary>
    /// Fills the info panel for the transporter: production and stars are hidden, and the cost
    /// shows sold-out text once bought, otherwise the doubling price coloured by affordability. It
    /// then queues the transporter tutorial.
    /// </summary>
    public void ShowTransporterDescription()
    {
        productionRoot.SetActive(false);

        bigIcon.spriteName = ResourceDataFile.Data.transport.iconName;

        nameLabel.text = Localization.Get(ResourceDataFile.Data.transport.nameLoc);

        // The price matches BuyTransporter and the button checks: base cost ×
        // 2^NumTransporterPurchased.
        costLabel.text = m_currentPlanetResource.IsTransporterBought ? Localization.Get("_UI_SOLD_OUT") : CurrencyManager.Currency2String(ResourceDataFile.Data.transport.cost * System.Math.Pow(2, PlanetResource.NumTransporterPurchased), true, true);
        if (m_currentPlanetResource.IsTransporterBought || CurrencyManager.Currency >= ResourceDataFile.Data.transport.cost * System.Math.Pow(2, PlanetResource.NumTransporterPurchased))
        {
            costLabel.color = costLabelEnough;
        }
        else
        { 
            costLabel.color = costLabelNotEnough;    
        }

        prodLabel.gameObject.SetActive(false);

        prodIncreaseRoot.SetActive(false);

        upgradeLevelRoot.gameObject.SetActive(false);

        descriptionLabel.text = Localization.Get(ResourceDataFile.Data.transport.descriptionLoc);

        effectLabel.text = string.Empty;

        Utility.Singleton<Advisor>.Instance.QueueDialog(AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.ExtractorTransportUI));
        //Stop showing old selections after showing new selections
        m_currentSelectedUpgrade = -1;
    }

    /// <summary>
    /// Single buy button for the mobile layout: buys the described upgrade if one is set, otherwise
    /// the transporter or the selected extractor.
    /// </summary>
    public void MobileBuyButton()
    {
        if (m_currentSelectedUpgrade != -1)
        {
            BuyUpgrade(m_currentSelectedExtractor, m_currentSelectedUpgrade);
        }
        else if (m_currentSelectedExtractor != -1)
        {
            // The transporter is detected by comparing the displayed name to its localised name.
            if (nameLabel.text == Localization.Get(ResourceDataFile.Data.transport.nameLoc))
            {
                BuyTransporter();
            }
            else
            {
                BuyExtractor(m_currentSelectedExtractor);
            }
        }
    }

    /// <summary>
    /// Writes a preformatted currency string to the readout; Show passes the current balance.
    /// </summary>
    public void UpdateCurrency(string str)
    {
        m_currentyLabel.text = str;
    }

    /// <summary>
    /// Returns the menu button for a type; the index must be below the extractor count.
    /// </summary>
    public ExtractorButton GetExtractorButtons(int extractorIndex)
    {
        return m_extractorButtons[extractorIndex];
    }

    /// <summary>
    /// Sets the mode back to BuyOne through the property, which also resets the label and the
    /// amount. The Unity editor also calls a MonoBehaviour method named Reset when the component is
    /// reset.
    /// </summary>
    public void Reset()
    {
        buyXState = EBuyX.BuyOne;
    }
}
