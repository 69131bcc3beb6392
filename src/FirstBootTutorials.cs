/*
 * Looks up seven tutorial dialogs once at Start, then each frame queues the first unseen one on
 * the Advisor in a fixed order: welcome, moving, shooting, health, shield, boost, basics. It
 * queues only during gameplay and only while the Advisor is not displaying anything, so the
 * tutorials appear one at a time.
 */
using UnityEngine;

public class FirstBootTutorials : MonoBehaviour {

    private AdvisorTutorialDialog   welcome;
    private AdvisorTutorialDialog   moving;
    private AdvisorTutorialDialog   shooting;
    private AdvisorTutorialDialog   health;
    private AdvisorTutorialDialog   shield;
    private AdvisorTutorialDialog   boost;
    private AdvisorTutorialDialog   basics;

    void Start ()
    {
        // The results are cached and Update reads Seen on them without null checks, so each
        // tutorial type must resolve to a dialog in the data file.
        welcome         = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerWelcome);
        moving          = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerMoving);
        shooting        = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerShooting);
        health          = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerHealth);
        shield          = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerShield);
        boost           = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerBoost);
        basics          = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerBasics);
    }
	void Update ()
    {
        // Both singletons must exist before their state is read or a dialog is queued.
        if (!MainGameController.Exists || !Advisor.InstanceExists)
        {
            return;
        }
        if (this.welcome.Seen && this.moving.Seen && this.shooting.Seen && this.health.Seen && this.shield.Seen
            && this.basics.Seen)
        {
            return;
        }
        // Queueing waits for gameplay and an idle Advisor, so a new tutorial never interrupts one
        // that is showing.
        if (MainGameController.State != MainGameController.EState.GamePlay || Advisor.Instance.IsDisplayed)
        {
            return;
        }

        // Each branch queues one dialog and returns, so at most one tutorial is queued per frame.
        // The next one is considered on a later frame, after the Advisor stops displaying.
        if (!this.welcome.Seen)
        {
            Advisor.Instance.QueueDialog(this.welcome);
            return;
        }

        if (!this.moving.Seen)
        {
            Advisor.Instance.QueueDialog(this.moving);
            return;
        }

        if (!this.shooting.Seen)
        {
            Advisor.Instance.QueueDialog(this.shooting);
            return;
        }

        if (!this.health.Seen)
        {
            Advisor.Instance.QueueDialog(this.health);
            return;
        }

        if (!this.shield.Seen)
        {
            Advisor.Instance.QueueDialog(this.shield);
            return;
        }

        if (!this.boost.Seen)
        {
            Advisor.Instance.QueueDialog(this.boost);
            return;
        }

        if (!this.basics.Seen)
        {
            Advisor.Instance.QueueDialog(this.basics);
            return;
        }
	}
}
