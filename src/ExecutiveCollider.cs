/*
 * Drives one executive on the executives screen: its Spine animation, its dream bubble when
 * selected, and the opening or closing of its tamagotchi panel. Each frame, Update reads the
 * executive's hunger, thirst and happiness from ExecutiveManager and picks a normal or angry pose.
 * In the normal pose it also plays a prop animation at random intervals. Selection events set the
 * shared ExecutiveUIManager's selected index. EnableTamagotchi runs a coroutine that freezes the
 * shared UI and blocks input while the panel tweens in or out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExecutiveCollider : MonoBehaviour
{
    public enum EAnimState
    {
        Normal,
        Angry,
    }

    /// <summary>
    /// Per-executive Spine setup: which skeleton to drive, where it stands and how it is scaled in
    /// each mood, and which animation names to play.
    /// </summary>
    [System.Serializable]
    public struct ExecutiveAnim
    {
        public SkeletonAnimation spineAnim;

        [Header("Normal")]
        public Transform normalPosition;
        public string idleAnimName;
        public string propAnimName;
        [Header("angry")]
        public Transform angryPosition;
        public string angryAnimName;
    }

    /// <summary>
    /// Bounds, in seconds, for the random wait between prop animations.
    /// </summary>
    private const float AnimYieldTimeMin = 10f;
    private const float AnimYieldTimeMax = 30f;

    [SerializeField]
    public int m_executiveIndex;

    [Header("Anim reltaed")]
    [SerializeField]
    private ExecutiveAnim m_executiveAnim;

    [Header("Tamagotchi reltaed")]
    [SerializeField]
    private GameObject m_dreamBubbletRoot;
    [SerializeField]
    private GameObject m_dreamBubbleSprite;
    [SerializeField]
    private GameObject m_tamagotchiRoot;

    private ExecutiveUIManager m_executiveUI;

    private TweenTransform m_tamagotchiTweenTransform;
    private TamagotchiManager m_tamagotchiManager;

    /// <summary>
    /// Lets Awake run only once, whether Unity calls it or TamagotchiEnabled calls it early.
    /// </summary>
    private bool m_initialised = false;

    private EAnimState State;
    
    private float yieldTime;
    private float animTimer;

    private void Awake()
    {
        // The guard matters because TamagotchiEnabled can call Awake before Unity does; without it
        // the tamagotchi manager would be initialised twice.
        if (!m_initialised)
        {
            m_initialised = true;

            m_dreamBubbletRoot.SetActive(false);
            m_executiveUI = GetComponentInParent<ExecutiveUIManager>();

            m_tamagotchiTweenTransform = m_tamagotchiRoot.GetComponent<TweenTransform>();
            m_tamagotchiManager = m_tamagotchiRoot.GetComponent<TamagotchiManager>();
            // The tamagotchi starts disabled with its first menu entry selected. It is enabled
            // only at the end of the opening coroutine.
            m_tamagotchiManager.MenuSelectedIndex = 0;
            m_tamagotchiManager.enabled = false;

            m_tamagotchiManager.Init(m_executiveIndex, this);

            yieldTime = Random.Range(AnimYieldTimeMin, AnimYieldTimeMax);
        }
    }

    private void OnSelect(bool isSelected)
    {
        // Selection changes are ignored while the tamagotchi is open, input is locked, or the
        // screen is frozen.
        if (m_tamagotchiManager.enabled || !m_executiveUI.allowInput || m_executiveUI.freezed)
            return;

        if (isSelected)
        {
            m_executiveUI.CurrentSelectedIndex = m_executiveIndex;
        }
        else
        {
            // Deselection clears the shared index and plays the tamagotchi tween backwards.
            m_executiveUI.CurrentSelectedIndex = -1;
            m_tamagotchiTweenTransform.PlayReverse();
            m_tamagotchiTweenTransform.enabled = true;
        }

        m_dreamBubbletRoot.SetActive(isSelected);

        if (!m_dreamBubbletRoot.activeSelf && m_executiveUI.freezed)
        {
            m_executiveUI.freezed = false;
            GenericUIManager.pauseMenuMultiUI.enabled = true;
        }
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
        }
    }

    private void Update()
    {
        if (m_executiveAnim.spineAnim == null)
            return;

        // While frozen, the Spine animation is cleared and no pose logic runs.
        if (m_executiveUI.freezed)
        {
            m_executiveAnim.spineAnim.AnimationName = null;
            return;
        }

        var infos = ExecutiveManager.GetExecutiveInfomations();

        // Any single stat under 50 makes the executive angry; only with all three at 50 or above
        // is the normal pose used.
        if (infos[m_executiveIndex].currentHungerStat < 50.0f ||
            infos[m_executiveIndex].currentThirstStat < 50.0f ||
            infos[m_executiveIndex].currentHappynessStat < 50.0f)
        {
            State = EAnimState.Angry;
        }
        else
        {
            State = EAnimState.Normal;
        }

        if (State == EAnimState.Normal)
        {
            // The timer only counts while the prop animation is not playing. Example: with
            // yieldTime 12.4, once 12.4 seconds of non-prop time have passed, the prop animation
            // is queued after the current one, a new wait between 10 and 30 seconds is drawn, and
            // the timer restarts.
            if (m_executiveAnim.spineAnim.AnimationName != m_executiveAnim.propAnimName)
            {
                animTimer += Time.deltaTime;
            }

            if (animTimer > yieldTime)
            {
                m_executiveAnim.spineAnim.state.AddAnimation(0, m_executiveAnim.propAnimName, false, 0.0f);
                yieldTime = Random.Range(AnimYieldTimeMin, AnimYieldTimeMax);
                animTimer = 0.0f;
            }

            m_executiveAnim.spineAnim.transform.position = m_executiveAnim.normalPosition.position;
            m_executiveAnim.spineAnim.transform.localScale = m_executiveAnim.normalPosition.localScale;

            // Idle is set when track 0 is empty or still shows the angry loop; this is how the
            // executive leaves the angry pose. Idle does not loop, so it is set again each time it
            // ends.
            if (m_executiveAnim.spineAnim.state.GetCurrent(0) == null || 
                m_executiveAnim.spineAnim.AnimationName == m_executiveAnim.angryAnimName)
            {
                m_executiveAnim.spineAnim.state.SetAnimation(0, m_executiveAnim.idleAnimName, false);
            }
        }
        else if (State == EAnimState.Angry)
        {
            m_executiveAnim.spineAnim.transform.position = m_executiveAnim.angryPosition.position;
            m_executiveAnim.spineAnim.transform.localScale = m_executiveAnim.angryPosition.localScale;

            // The angry loop is started only when it is not already playing, so it does not
            // restart every frame.
            if (m_executiveAnim.spineAnim.AnimationName != m_executiveAnim.angryAnimName)
            {
                m_executiveAnim.spineAnim.state.SetAnimation(0, m_executiveAnim.angryAnimName, true);
            }
        }

        // If the UI selection moved elsewhere while the bubble is shown, the deselect path runs
        // here.
        if (UICamera.selectedObject != gameObject && m_dreamBubbletRoot.activeSelf)
        {
            OnSelect(false);
        }
    }

    public void EnableTamagotchi(bool isEnable)
    {
        if (!enabled) return;
        
        // Stops any transition still in progress, so its final step cannot override this one.
        StopAllCoroutines();
        
        StartCoroutine(EnableDisableTamagotchiCoroutine(isEnable));
    }

    private IEnumerator EnableDisableTamagotchiCoroutine(bool isEnable)
    {
        // The dream bubble sprite is hidden while the tamagotchi is open and shown again when it
        // closes.
        m_dreamBubbleSprite.SetActive(!isEnable);

        m_tamagotchiTweenTransform.enabled = true;
        m_tamagotchiManager.enabled = false;
        // During the tween the screen is frozen and all input, including the pause menu, is
        // blocked.
        m_executiveUI.freezed = true;
        m_executiveUI.allowInput = false;
        GenericUIManager.pauseMenuMultiUI.enabled = false;
        GenericUIManager.UICamera.clearFlags = CameraClearFlags.Depth;
        MusicManager.TriggerMusic(MusicManager.EventType.PAUSE_EXECUTIVES);

        if (isEnable)
        {
            m_tamagotchiTweenTransform.PlayForward();
        }
        else
        {
            m_tamagotchiTweenTransform.PlayReverse();
        }

        // Waits for the tween's duration before applying the end state.
        yield return new WaitForSeconds(m_tamagotchiTweenTransform.duration);

        // End state: while open, the screen stays frozen and the pause menu is off; when closed,
        // the screen is unfrozen and the pause menu is back on. In both cases selection returns to
        // this executive in controller mode, with touch turned off.
        m_tamagotchiManager.enabled = isEnable;
        m_executiveUI.freezed = isEnable;
        m_executiveUI.allowInput = true;
        GenericUIManager.pauseMenuMultiUI.enabled = !isEnable;
        GenericUIManager.UICamera.clearFlags = CameraClearFlags.Depth;
        MusicManager.TriggerMusic(MusicManager.EventType.PAUSE_EXECUTIVES);
        UICamera.currentScheme = UICamera.ControlScheme.Controller;
        UICamera.selectedObject = gameObject;
        UICamera.eventHandler.useTouch = false;
    }

    public void CheckStat()
    {
        // Does nothing before Awake has run.
        if (m_initialised)
            m_tamagotchiManager.CheckAlert();
    }

    public bool TamagotchiEnabled()
    {
        if (!m_initialised)
            Awake();

        return m_tamagotchiManager.enabled;
    }
}
