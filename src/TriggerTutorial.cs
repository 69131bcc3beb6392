/*
 * While enabled in GamePlay, UI or Pause, queues on the Advisor each listed tutorial that exists
 * and is unseen, in list order, every frame. Once a frame finds none left to queue, the component
 * disables itself. Enabling or disabling it hides the Advisor and clears the Advisor's queue.
 */
using UnityEngine;

public class TriggerTutorial : MonoBehaviour {

    [Tooltip("Ordered list of Tutorials to trigger")]
    [SerializeField] public AdvisorDataFile.ETutorialType[]   tutorials = new AdvisorDataFile.ETutorialType[0];

    void OnEnable()
    {
        Advisor.Instance.Hide(true);
        Advisor.Instance.ClearDialogQueue(true);
    }

    void OnDisable()
    {
        Advisor.Instance.Hide(true);
        Advisor.Instance.ClearDialogQueue(true);
    }

    void Update()
    {
        if (MainGameController.Exists)
        {
            if (MainGameController.State == MainGameController.EState.GamePlay ||
                MainGameController.State == MainGameController.EState.UI ||
                MainGameController.State == MainGameController.EState.Pause)
            {
                if (this.TriggerTutorials())
                {
                    // Disabling runs OnDisable, which hides the Advisor and clears its queue.
                    this.enabled = false;
                }
            }
        }
    }

    private bool TriggerTutorials()
    {
        // Stays true only if nothing was queued. For example, with [A, B] and A seen, B is queued
        // every frame until it is seen, then this returns true.
        bool noTrigger = true;
        AdvisorTutorialDialog tutorial = null;
        for (int i = 0; i < tutorials.Length; i++)
        {
            tutorial = AdvisorDataFile.Data.GetTutorial(tutorials[i]);
            if (tutorial == null)
            {
                continue;
            }
            if (tutorial.Seen)
            {
                continue;
            }
            Advisor.Instance.QueueDialog(tutorial);
            noTrigger = false;
        }
        return noTrigger;
    }
}
