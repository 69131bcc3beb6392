/*
 * A singleton state machine that plays story dialogs sentence by sentence on the advisor and enemy
 * visuals. In None it adds unseen, valid dialogs from StoryDataFile to the queue. It then moves
 * through StartDelay (a countdown, after which player control and radar are frozen and the first
 * sentence and the blackout are shown), ShowingSentences (idle until OnDialogComplete) and Waiting
 * (a pause before each later sentence). CompleteSentence advances m_sentenceIndex. After the last
 * sentence it marks the dialog seen, restores control, dequeues it and enters Cooldown. The
 * queue's head is always the dialog in progress.
 */
using UnityEngine;
using System.Collections;
using Utility;

public class Story : Singleton<Story>
{
    public enum EState
    {
        None,
        StartDelay,
        ShowingSentences,
        Waiting,
        Cooldown
    }
    /// <summary>
    /// ActiveDialog peeks this queue, so its head is the dialog being played.
    /// </summary>
    [SerializeField] private StoryDialogQueue               m_dialogQueue;

    [SerializeField] private AdvisorVisuals                 m_advisorVisuals;
    /// <summary>
    /// Same type as the advisor visuals; its typewriter mouth is swapped to the current solar
    /// system's enemy.
    /// </summary>
    [SerializeField] private AdvisorVisuals                 m_enemyVisuals;
    /// <summary>
    /// While this is enabled, Update does nothing, so the story pauses until OnWaitForInputComplete
    /// runs.
    /// </summary>
    [SerializeField] private AdvisorWaitForInput            m_waitForInput;
    [SerializeField] private AdvisorBlackout                m_blackout;
    [SerializeField] private AdvisorStateChange             m_advisorState;

    [Header("Solar system related")]

    [SerializeField] private SolEnemy[]                     m_solEnemies;

    /// <summary>
    /// Shared by StartDelay and Cooldown, which never run at the same time.
    /// </summary>
    private float                                           m_timer;
    public float                                            delayBetweenStories = 3f;

    private EState                                          m_state = EState.None;
    /// <summary>
    /// Index into ActiveDialog.Dialogs; reset to 0 only when a dialog finishes.
    /// </summary>
    private int                                             m_sentenceIndex;
    /// <summary>
    /// Pause before the next sentence, set from the sentence's waitTime in CompleteSentence.
    /// </summary>
    private float                                           m_sentenceTimer;

    public EState State
    {
        get { return this.m_state; }
        set { this.m_state = value; }
    }

    [System.Serializable]
    public struct SolEnemy
    {
        public GameObject       root;
        public AdvisorMouth     mouth;
    }

    void Awake()
    {
        // All enemy roots start hidden; StartDelay activates the one the dialog needs.
        for (int i = 0; i < this.m_solEnemies.Length; i++)
        {
            this.m_solEnemies[i].root.SetActive(false);
        }
    }

    /// <summary>
    /// True in StartDelay, ShowingSentences and Waiting; the Cooldown between stories counts as not
    /// displayed.
    /// </summary>
    public bool IsDisplayed
    {
        get { return this.State != EState.None && this.State != EState.Cooldown; }
    }

    /// <summary>
    /// A non-null dialog that is not seen replaces everything queued except a dialog that is
    /// playing, so it plays next; a null
    /// dialog skips the clear and is added as it is.
    /// </summary>
    public void QueueDialog(StoryDialog dialog)
    {
        if (GenericUIManager.cheatMenu.cheatTutorialDisabled)
        {
            return;
        }
        if (dialog != null)
        {
            if (dialog.Seen)
            {
                return;
            }
            // A dialog still in StartDelay is not kept. For example, queue [A in StartDelay, B]
            // plus QueueDialog(C) gives [C], but if A is Waiting it gives [A, C]. Enqueue skips
            // duplicates, so C equal to the playing dialog stays single.
            StoryDialog playing = (this.State == EState.ShowingSentences || this.State == EState.Waiting) ? this.ActiveDialog : null;
            m_dialogQueue.Clear();
            if (playing != null)
            {
                this.m_dialogQueue.Enqueue(playing);
            }
        }
        this.m_dialogQueue.Enqueue(dialog);
    }

    public void ClearDialogQueue(bool includeTutorials = false)
    {
        this.m_dialogQueue.Clear();
    }

    /// <summary>
    /// Update returns early outside GamePlay and Tutorial, so all story timers freeze there.
    /// </summary>
    public bool CanDisplayStory
    {
        get
        {
            if (MainGameController.Exists)
            {
                return (MainGameController.State == MainGameController.EState.GamePlay
                    || MainGameController.State == MainGameController.EState.Tutorial);
            }
            return false;
        }
    }

    /// <summary>
    /// In GamePlay it needs nothing displayed and an unlocked screen, and any other controller
    /// state gives false. With no controller, only the display and lock checks apply.
    /// </summary>
    public bool CanDisplayDialog
    {
        get
        {
            if (MainGameController.Exists)
            {
                switch (MainGameController.State)
                {
                    case MainGameController.EState.GamePlay:
                        return (!this.IsDisplayed && !MainGameController.IsScreenLocked);
                    default:
                        break;
                }
                return false;
            }
            return (!this.IsDisplayed && !MainGameController.IsScreenLocked);
        }
    }

    private StoryDialog ActiveDialog
    {
        get { return (this.m_dialogQueue.Count > 0) ? this.m_dialogQueue.Peek() : null; }
    }

    void Update()
    {
        // Stays out of the way while the Advisor is busy and no story has started. Once a story is
        // running, it continues regardless of the Advisor.
        if (Advisor.Instance.State != Advisor.EState.None && this.State == EState.None)
        {
            return;
        }
        if (!this.CanDisplayStory)
        {
            return;
        }
        if (this.m_waitForInput.enabled)
        {
            return;
        }
        switch (this.State)
        {
            case EState.None:
                // Waits until both visuals have finished hiding before a new dialog can start.
                if (this.m_advisorVisuals.State != AdvisorVisuals.EState.None ||
                    this.m_enemyVisuals.State != AdvisorVisuals.EState.None)
                {
                    return;
                }
                if (this.m_waitForInput.enabled)
                {
                    return;
                }
                // Runs on every frame in None; the queue rejects duplicates, so repeated calls do
                // not grow it.
                CheckStories();
                StoryDialog dialog = this.ActiveDialog;
                if (dialog != null)
                {
                    // With the default start delay of 1.5, the first sentence appears about 1.5
                    // seconds later.
                    this.m_timer = dialog.StartDelay;
                    this.State = EState.StartDelay;
                }
                break;
            case EState.StartDelay:
                if (this.m_timer > 0f)
                {
                    // The compound assignment subtracts first and then clamps at zero. With 0.02
                    // left and a frame of 0.033, the timer becomes 0 and the next frame takes the
                    // else branch.
                    this.m_timer = Mathf.Clamp(this.m_timer -= Time.deltaTime, 0f, float.MaxValue);
                }
                else
                {
                    if (this.m_advisorVisuals.State != AdvisorVisuals.EState.None ||
                        this.m_enemyVisuals.State != AdvisorVisuals.EState.None)
                    {
                        return;
                    }
                    if (this.m_waitForInput.enabled)
                    {
                        return;
                    }

                    StoryDialog d = this.ActiveDialog;
                    if (d != null)
                    {
                        // A head dialog that became seen while queued is dropped, and the machine
                        // returns to None to pick the next one.
                        if (d.Seen)
                        {
                            m_dialogQueue.Dequeue();
                            this.State = EState.None;
                            return;
                        }
                        // Player control, radar and the input prompt are locked for the dialog's
                        // whole length; CompleteSentence releases them after the last sentence.
                        RadarManager.EnableRadar(false);
                        PlayerShip.movement.allowPlayerControl = false;

                        this.m_waitForInput.nbInput.enabled = true;

                        this.m_advisorState.ChangeState();

                        // Activates the enemy of the dialog's solar system only once, wiring its
                        // mouth into the enemy typewriter at the same time.
                        if (!this.m_solEnemies[this.ActiveDialog.SolarSystemIndex].root.activeSelf)
                        {
                            this.m_solEnemies[ActiveDialog.SolarSystemIndex].root.SetActive(true);
                            this.m_enemyVisuals.typewriter.mouth = this.m_solEnemies[ActiveDialog.SolarSystemIndex].mouth;
                        }

                        // m_sentenceIndex is 0 here because it is reset whenever a dialog
                        // completes.
                        StoryDialog.StorySentences sentence = this.ActiveDialog.Dialogs[this.m_sentenceIndex];

                        switch (sentence.character)
                        {
                            case StoryDialog.EStoryCharacter.Advisor:
                                // Shows text only when the speaker's visuals are idle, waiting or
                                // talking. The second argument is true only for the first
                                // sentence. The other speaker's bubble is hidden so that one
                                // character talks at a time.
                                if (this.m_advisorVisuals.State == AdvisorVisuals.EState.None ||
                                    this.m_advisorVisuals.State == AdvisorVisuals.EState.Waiting ||
                                    this.m_advisorVisuals.State == AdvisorVisuals.EState.Talking)
                                {
                                    this.m_advisorVisuals.Show(Localization.Get(d.Dialogs[this.m_sentenceIndex].dialogLoc), (this.m_sentenceIndex == 0));
                                }
                                this.m_enemyVisuals.HideSpeech();
                                break;
                            case StoryDialog.EStoryCharacter.Enemy:
                                if (this.m_enemyVisuals.State == AdvisorVisuals.EState.None ||
                                    this.m_enemyVisuals.State == AdvisorVisuals.EState.Waiting ||
                                    this.m_enemyVisuals.State == AdvisorVisuals.EState.Talking)
                                {
                                    this.m_enemyVisuals.Show(Localization.Get(d.Dialogs[this.m_sentenceIndex].dialogLoc), (this.m_sentenceIndex == 0));
                                }
                                this.m_advisorVisuals.HideSpeech();
                                break;
                        }
                        if (!this.m_blackout.IsShown)
                        {
                            this.m_blackout.Show();
                        }
                        // From here Update idles until OnDialogComplete or OnWaitForInputComplete
                        // calls CompleteSentence.
                        this.State = EState.ShowingSentences;
                    }
                }
                break;
            case EState.ShowingSentences:
                break;
            case EState.Waiting:
                // This timer is not clamped, so it can go slightly negative; CompleteSentence
                // overwrites it before each use.
                if (this.m_sentenceTimer > 0f)
                {
                    this.m_sentenceTimer -= Time.deltaTime;
                }
                else
                {

                    // Shows the sentence at the index CompleteSentence already advanced, with the
                    // same speaker rules as the first sentence but without the setup.
                    StoryDialog.StorySentences sentence = this.ActiveDialog.Dialogs[this.m_sentenceIndex];

                    switch (sentence.character)
                    {
                        case StoryDialog.EStoryCharacter.Advisor:
                            if (this.m_advisorVisuals.State == AdvisorVisuals.EState.None ||
                                this.m_advisorVisuals.State == AdvisorVisuals.EState.Waiting ||
                                this.m_advisorVisuals.State == AdvisorVisuals.EState.Talking)
                            {
                                this.m_advisorVisuals.Show(Localization.Get(this.ActiveDialog.Dialogs[this.m_sentenceIndex].dialogLoc), (this.m_sentenceIndex == 0));
                            }
                            this.m_enemyVisuals.HideSpeech();
                            break;
                        case StoryDialog.EStoryCharacter.Enemy:
                            if (this.m_enemyVisuals.State == AdvisorVisuals.EState.None ||
                                this.m_enemyVisuals.State == AdvisorVisuals.EState.Waiting ||
                                this.m_enemyVisuals.State == AdvisorVisuals.EState.Talking)
                            {
                                this.m_enemyVisuals.Show(Localization.Get(this.ActiveDialog.Dialogs[this.m_sentenceIndex].dialogLoc), (this.m_sentenceIndex == 0));
                            }
                            this.m_advisorVisuals.HideSpeech();
                            break;
                    }
                    this.State = EState.ShowingSentences;
                }
                break;
            case EState.Cooldown:
                // After the cooldown, None lets CheckStories pick the next dialog.
                if (this.m_timer > 0f)
                {
                    this.m_timer = Mathf.Clamp(this.m_timer -= Time.deltaTime, 0f, float.MaxValue);
                }
                else
                {
                    this.State = EState.None;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds, in data file order, each dialog that is unseen and whose StoryValid holds. Dialogs
    /// already queued keep their place ahead of these.
    /// </summary>
    private void CheckStories()
    {
        if (GenericUIManager.cheatMenu.cheatTutorialDisabled)
        {
            return;
        }
        if (MainGameController.State == MainGameController.EState.Max)
        {
            return;
        }
        for (int i = 0; i < StoryDataFile.Data.dialogs.Length; i++)
        {
            if (!StoryDataFile.Data.dialogs[i].Seen &&
                StoryDataFile.Data.dialogs[i].StoryValid)
            {
                this.m_dialogQueue.Enqueue(StoryDataFile.Data.dialogs[i]);
            }
        }
    }

    /// <summary>
    /// A sentence that needs a press waits for the bottom face button; any other sentence completes
    /// at once and waits its waitTime. Nothing happens when the queue is empty.
    /// </summary>
    public void OnDialogComplete()
    {
        if (this.ActiveDialog != null)
        {
            if (this.ActiveDialog.Dialogs[this.m_sentenceIndex].pressXToContinue)
            {
                this.m_waitForInput.BeginWaitForInput(AdvisorDataFile.EDialogWaitType.FaceButtonBottom);
            }
            else
            {
                this.CompleteSentence(this.ActiveDialog.Dialogs[this.m_sentenceIndex].waitTime);
            }
        }
    }

    public void OnWaitForInputComplete()
    {
        this.CompleteSentence();
    }

    /// <summary>
    /// Advances to the next sentence. With 3 sentences, completing the third gives index 3, which
    /// is at least the length of 3, so the dialog finishes. Otherwise, a waitTime of 2 makes
    /// Waiting show the next sentence about 2 seconds later.
    /// </summary>
    private void CompleteSentence(float waitTime = 0f)
    {
        if (this.ActiveDialog.Dialogs[this.m_sentenceIndex].isAdvisorDisappear)
        {
            this.m_advisorVisuals.Hide();
        }

        if (this.ActiveDialog.Dialogs[this.m_sentenceIndex].isEnemyDisappear)
        {
            this.m_enemyVisuals.Hide();
        }

        this.m_sentenceTimer = waitTime;
        this.m_sentenceIndex++;
        if (this.m_sentenceIndex >= this.ActiveDialog.Dialogs.Length)
        {
            // Radar comes back only if the screen is not locked.
            if (!MainGameController.IsScreenLocked)
            {
                RadarManager.EnableRadar(true);
            }
            PlayerShip.movement.allowPlayerControl = true;
            
            this.m_waitForInput.nbInput.enabled = false;

            this.m_advisorState.ResumeState();

            this.ActiveDialog.Seen = true;

            // A boss story marks every dialog of the current solar system as seen, so none of them
            // can queue later.
            if (this.ActiveDialog.isBossStory)
            {
                for (int i = 0; i < StoryDataFile.Data.dialogs.Length; i++)
                {
                    if (StoryDataFile.Data.dialogs[i].SolarSystemIndex == SolarSystemManager.CurrentSolarSystemIndex)
                    {
                        StoryDataFile.Data.dialogs[i].Seen = true;
                    }
                }
            }
            if (this.m_blackout.IsShown || this.m_blackout.IsLerping)
            {
                this.m_blackout.Hide();
            }

            bool finalCutScene = false;
            // A criterion on STAT_Boss6Defeated marks this as the last story and starts the final
            // cut scene.
            for (int i = 0; i < this.ActiveDialog.m_criterias.Length; i++)
            {
                if (this.ActiveDialog.m_criterias[i].stat == StatisticManager.StatType.STAT_Boss6Defeated)
                {
                    finalCutScene = true;
                    break;
                }
            }

            if (finalCutScene)
            {
                Story.Instance.StartCoroutine(Story.Instance.FinalCutSceneCoroutine());
            }

            // Dequeue comes after every ActiveDialog read above, because ActiveDialog is the queue
            // head; moving it earlier would make those reads refer to the next dialog.
            m_dialogQueue.Dequeue();

            m_advisorVisuals.Hide();
            m_enemyVisuals.Hide();
            for (int i = 0; i < this.m_solEnemies.Length; i++)
            {
                this.m_solEnemies[i].root.SetActive(false);
            }

            
            
            // Cooldown then waits delayBetweenStories seconds before another dialog can start.
            this.m_timer = this.delayBetweenStories;

            this.State = EState.Cooldown;
            this.m_sentenceTimer = 0f;
            this.m_sentenceIndex = 0;
        }
        else
        {
            this.State = EState.Waiting;
        }
    }

    /// <summary>
    /// Waits for the screen to unlock, then for the reward screen to close, then for both Story and
    /// Advisor to be idle, then for GamePlay. Each wait passes once in that order, and earlier
    /// conditions are not rechecked. It then plays the all-bosses transition, whose callback sets
    /// the state back to GamePlay.
    /// </summary>
    private IEnumerator FinalCutSceneCoroutine()
    {
        while (MainGameController.IsScreenLocked)
        {
            yield return null;
        }

        while (RewardScreenUIManager.isShown)
        {
            yield return null;
        }

        while ((Story.Instance.State != EState.None) || (Advisor.Instance.State != Advisor.EState.None))
        {
            yield return null;
        }

        while (MainGameController.State != MainGameController.EState.GamePlay)
        {
            yield return null;
        }

        ShipTransitionManager.PlayShipTransition(
            ShipTransitionManager.ShipTransitionType.BeatenAllBosses,
            () => 
            {
                MainGameController.State = MainGameController.EState.GamePlay;
            });
    }
}
