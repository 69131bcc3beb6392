using UnityEngine;
using System.Collections.Generic;
using Utility;

/// <summary>
/// Shows queued advisor messages one at a time. A message starts when the game is in GamePlay, UI
/// or Pause and no story is displayed: the game goes to the Tutorial state, the blackout fades in
/// and the advisor types the text, then waits for the bottom face button. The answer marks a
/// tutorial seen, hides the advisor and gives the game its state back.
/// </summary>
public class Advisor : Singleton<Advisor>
{
    public enum EState
    {
        None,
        Typing,
        WaitingForInput
    }

    [SerializeField] private AdvisorVisuals                 m_advisorVisuals;
    [SerializeField] private AdvisorWaitForInput            m_waitForInput;
    [SerializeField] private AdvisorBlackout                m_blackout;
    [SerializeField] private AdvisorStateChange             m_advisorState;

    /// <summary>
    /// While a message is displayed it stays first in the queue.
    /// </summary>
    private List<AdvisorTutorialDialog>                      m_dialogQueue = new List<AdvisorTutorialDialog>();
    private EState                                          m_state = EState.None;

    public EState State
    {
        get { return this.m_state; }
    }

    public bool IsDisplayed
    {
        get { return this.m_state != EState.None; }
    }

    /// <summary>
    /// True when nothing is displayed or waiting, so a new tutorial would show straight away.
    /// </summary>
    public bool CanDisplayTutorial
    {
        get { return !this.IsDisplayed && this.m_dialogQueue.Count == 0; }
    }

    /// <summary>
    /// Null messages (a tutorial missing from the data), messages already queued and seen tutorials
    /// are not added.
    /// </summary>
    public void QueueDialog(AdvisorTutorialDialog message)
    {
        if (GenericUIManager.cheatMenu.cheatTutorialDisabled)
        {
            return;
        }
        if (message == null || this.m_dialogQueue.Contains(message))
        {
            return;
        }
        if (message.Seen)
        {
            return;
        }
        this.m_dialogQueue.Add(message);
    }

    /// <summary>
    /// Drops the waiting messages (every caller includes the tutorials). The message on screen
    /// stays until it is answered or hidden.
    /// </summary>
    public void ClearDialogQueue(bool includeTutorials)
    {
        int first = this.IsDisplayed ? 1 : 0;
        this.m_dialogQueue.RemoveRange(first, this.m_dialogQueue.Count - first);
    }

    /// <summary>
    /// Takes the message on screen away unseen (every caller includes the tutorials), so its
    /// trigger can queue it again later; the blackout fades out.
    /// </summary>
    public void Hide(bool includeTutorials)
    {
        if (this.HideMessage())
        {
            this.m_blackout.Hide();
        }
    }

    /// <summary>
    /// As Hide, but the blackout goes at once.
    /// </summary>
    public void HideImmediate(bool includeTutorials)
    {
        if (this.HideMessage())
        {
            this.m_blackout.HideImmediate();
        }
    }

    void Update()
    {
        if (this.m_state != EState.None || this.m_dialogQueue.Count == 0 || !this.CanStartMessage)
        {
            return;
        }
        AdvisorTutorialDialog message = this.m_dialogQueue[0];
        // A tutorial can be marked seen while it waits (a save loaded meanwhile); it is dropped.
        if (message.Seen)
        {
            this.m_dialogQueue.RemoveAt(0);
            return;
        }

        this.m_advisorState.ChangeState();
        this.m_waitForInput.nbInput.enabled = true;
        if (!this.m_blackout.IsShown)
        {
            this.m_blackout.Show();
        }
        this.m_state = EState.Typing;
        this.m_advisorVisuals.Show(Localization.Get(message.DialogLocKey), true);
    }

    /// <summary>
    /// Called by the visuals when the text is typed out.
    /// </summary>
    public void OnDialogComplete()
    {
        if (this.m_state != EState.Typing)
        {
            return;
        }
        this.m_state = EState.WaitingForInput;
        this.m_waitForInput.BeginWaitForInput(AdvisorDataFile.EDialogWaitType.FaceButtonBottom);
    }

    /// <summary>
    /// Called by the wait-for-input component when the player answers.
    /// </summary>
    public void OnWaitForInputComplete()
    {
        if (this.m_state != EState.WaitingForInput)
        {
            return;
        }
        this.m_dialogQueue[0].Seen = true;
        this.EndMessage();
        this.m_blackout.Hide();
    }

    /// <summary>
    /// Only in GamePlay, UI or Pause, and never while a story is displayed.
    /// </summary>
    private bool CanStartMessage
    {
        get
        {
            if (!MainGameController.Exists)
            {
                return false;
            }
            if (MainGameController.State != MainGameController.EState.GamePlay &&
                MainGameController.State != MainGameController.EState.UI &&
                MainGameController.State != MainGameController.EState.Pause)
            {
                return false;
            }
            return !(Story.InstanceExists && Story.Instance.IsDisplayed);
        }
    }

    private bool HideMessage()
    {
        if (!this.IsDisplayed)
        {
            return false;
        }
        this.m_waitForInput.enabled = false;
        this.EndMessage();
        return true;
    }

    private void EndMessage()
    {
        this.m_dialogQueue.RemoveAt(0);
        this.m_advisorVisuals.Hide();
        this.m_waitForInput.nbInput.enabled = false;
        this.m_advisorState.ResumeState();
        this.m_state = EState.None;
    }
}
