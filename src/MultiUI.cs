/*
 * Holds a set of menu pages where exactly one is active and lets the player cycle through them
 * with wrap-around. Update reads shoulder buttons, triggers and two-finger-free swipe gestures and
 * turns them into left or right moves, with a cooldown limiting how often triggers and swipes
 * fire. Setting currentMenu creates a tab strip the first time and selects the matching tab. Reset
 * goes back to the first page and then runs the registered callback.
 */
using UnityEngine;
using System.Collections;

public class MultiUI : MonoBehaviour {

	public delegate void ResetCallBack();
    public enum direction { left, right };

    [SerializeField]
    public NBInput input;
    [SerializeField]
    private SoundManager.SFXInfo[] m_switchMenuSoundEffect;

    int m_currentMenu = 0;


	[SerializeField]
	private GameObject[] menus;
    [SerializeField]
    private string[] menuNames;
    [SerializeField]
	private GameObject screenWipe;
    [SerializeField]
    private GameObject m_tabPrefab;

	direction m_dir;

	public ResetCallBack resetCallback;

    //To avoid extremely fast switch
    public const float swipeCooldown = 0.6f;
    /// <summary>
    /// Counts down each frame; triggers and swipes only act at zero or below, shoulder button
    /// presses ignore it.
    /// </summary>
    private float m_swipeCooldownTimer = 0.0f;

    private MultiUITab m_tab;
    public int MenuCount
    {
        get { return menus.Length; }
    }

    public GameObject currentMenuObject
    {
        get { return menus[currentMenu]; }
    }

    public int currentMenu
    {
        get
        {
            return m_currentMenu;
        }
        set
        {
            m_currentMenu = value;
            
            // The tab strip is created on the first assignment, which Start makes, and labelled
            // from menuNames.
            if(m_tab == null)
            {
                m_tab = (NGUITools.AddChild(gameObject, m_tabPrefab)).GetComponent<MultiUITab>();
                m_tab.InitTabs(menuNames);
            }
            m_tab.SelectTab(value);
        }
    }

    // Use this for initialization
    void Start()
    {
        currentMenu = 0;
        for(int i = 0; i < menus.Length; i++)
        {
            // Only the first page starts active.
            menus[i].SetActive((i == currentMenu));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Menu switching is turned off while the game is in the Tutorial state.
        if(MainGameController.State == MainGameController.EState.Tutorial)
        {
            return;
        }
        m_swipeCooldownTimer -= Time.deltaTime;
        bool swipeLeft = input.GetButtonDown(NBInputManager.EButton.LeftShoulderButton) || (m_swipeCooldownTimer <= 0.0f && input.GetAxis(NBInputManager.EAxis.LeftTrigger) != 0);
        for(int i = 0; i < MobileInputManager.inputList.Count; i++)
        {
            if(MobileInputManager.inputList[i].gesture == MobileInputManager.EGesture.SwipeLeft2Right && m_swipeCooldownTimer <= 0.0f)
            {
                swipeLeft = true;
                break;
            }
        }
        bool swipeRight = input.GetButtonDown(NBInputManager.EButton.RightShoulderButton) ||  (m_swipeCooldownTimer <= 0.0f && input.GetAxis(NBInputManager.EAxis.RightTrigger) != 0);
        for(int i = 0; i < MobileInputManager.inputList.Count; i++)
        {
            if(MobileInputManager.inputList[i].gesture == MobileInputManager.EGesture.SwipeRight2Left && m_swipeCooldownTimer <= 0.0f)
            {
                swipeRight = true;
                break;
            }
        }
        // If both directions are requested in one frame, left wins.
        if (swipeLeft)
        {
			SoundManager.PlayAudioSet(m_switchMenuSoundEffect, SoundManager.EImportantLevel.Medium);
            m_dir = direction.left;
            goLeft();
            m_swipeCooldownTimer = swipeCooldown;
            // Switching pages also dismisses the advisor if it is showing.
            if(Advisor.Instance.IsDisplayed)
            {
                Advisor.Instance.Hide(true);
            }
        }
        else if (swipeRight)
        {
			SoundManager.PlayAudioSet(m_switchMenuSoundEffect, SoundManager.EImportantLevel.Medium);
            m_dir = direction.right;
            goRight();
            m_swipeCooldownTimer = swipeCooldown;
            if(Advisor.Instance.IsDisplayed)
            {
                Advisor.Instance.Hide(true);
            }
        }
    }

    public void goLeft()
    {
        // Adding the count before the modulo keeps the result non-negative, e.g. with 4 pages,
        // left from 0 gives (0 - 1 + 4) % 4 = 3.
        changeTo((currentMenu - 1 + menus.Length) % menus.Length);
    }

    public void goRight()
    {
        changeTo((currentMenu + 1) % menus.Length);
    }

    public void cutLeft()
    {
        cutTo((currentMenu - 1 + menus.Length) % menus.Length);
    }

    public void cutRight()
    {
        cutTo((currentMenu + 1) % menus.Length);
    }

    //------------go under the hood-----------

    public direction getDir()
    {
        return m_dir;
    }

    void changeTo(int newMenu)
    {
        if (newMenu == currentMenu) return;
        cutTo(newMenu);
    }

    public void cutTo(int newMenu)
    {
        // Choosing the current page does nothing; otherwise the old page is hidden, the index and
        // tab are updated, and the new page is shown.
        if (newMenu == currentMenu) return;
        menus[currentMenu].SetActive(false);
        currentMenu = newMenu;
        menus[newMenu].SetActive(true);

        enabled = true;
    }

	IEnumerator changeToRoutine(int newMenu)
	{
		screenWipe.transform.localPosition = new Vector3(-1530, -223, -1);
		bool enabled = false;
		while(screenWipe.transform.localPosition.x < 1693)
		{
			screenWipe.transform.localPosition += new Vector3(4000 * Time.deltaTime, 0, 0);

			yield return new WaitForEndOfFrame();

			if(screenWipe.transform.localPosition.x > 0 && !enabled)
			{
				menus[currentMenu].SetActive(false);
				currentMenu = newMenu;
				menus[newMenu].SetActive(true);

				enabled = true;
			}
		}
		yield return null;
	}

    public void updateCurrency(string str)
    {
        for (int i = 0; i < menus.Length; i++)
        {
            // DontRequireReceiver lets pages with no UpdateCurrency method ignore the message.
            menus[i].SendMessage("UpdateCurrency", str, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void show(bool isShown)
    {
        gameObject.SetActive(isShown);
    }

    //tell every child to reset itself
    public void Reset()
    {
        // Returns to page 0 before the callback runs, so the callback sees the first page active.
        cutTo(0);
        if (resetCallback != null)
            resetCallback();
    }
}
