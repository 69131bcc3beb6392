using UnityEngine;

/// <summary>
/// Enabled while a dialog waits for the player's button. nbInput is the dialog's input listener,
/// enabled for the whole dialog so lower priority input (the ship, menus) stays blocked. The press
/// goes to the story while it shows sentences, otherwise to the advisor.
/// </summary>
public class AdvisorWaitForInput : MonoBehaviour
{
    public NBInput                                          nbInput;

    private NBInputManager.EButton                          m_button = NBInputManager.EButton.FaceButtonDown;

    void Awake()
    {
        this.enabled = false;
    }

    public void BeginWaitForInput(AdvisorDataFile.EDialogWaitType waitType)
    {
        switch (waitType)
        {
            case AdvisorDataFile.EDialogWaitType.FaceButtonBottom:
                this.m_button = NBInputManager.EButton.FaceButtonDown;
                break;
        }
        this.enabled = true;
    }

    void Update()
    {
        if (!this.nbInput.GetButtonDown(this.m_button))
        {
            return;
        }
        this.enabled = false;
        if (Story.InstanceExists && Story.Instance.State == Story.EState.ShowingSentences)
        {
            Story.Instance.OnWaitForInputComplete();
        }
        else if (Advisor.InstanceExists)
        {
            Advisor.Instance.OnWaitForInputComplete();
        }
    }
}
