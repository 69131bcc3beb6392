using UnityEngine;

/// <summary>
/// Puts the game in the Tutorial state while a dialog is displayed (UI input off, bullets paused)
/// and gives it back the state it had.
/// </summary>
public class AdvisorStateChange : MonoBehaviour
{
    private MainGameController.EState                       m_previousState;

    public void ChangeState()
    {
        if (MainGameController.State == MainGameController.EState.Tutorial)
        {
            return;
        }
        this.m_previousState = MainGameController.State;
        MainGameController.State = MainGameController.EState.Tutorial;
    }

    /// <summary>
    /// A state set by something else meanwhile (a load, a menu, a transition) is kept.
    /// </summary>
    public void ResumeState()
    {
        if (MainGameController.State == MainGameController.EState.Tutorial)
        {
            MainGameController.State = this.m_previousState;
        }
    }
}
