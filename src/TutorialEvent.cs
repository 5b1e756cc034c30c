/*
 * A scene event that shows a tutorial panel while active. It completes when the panel raises
 * NotifyComplete, which also hides the panel.
 */
using UnityEngine;

public class TutorialEvent : SceneEvent
{
    public Controller_TutorialPanel tutorialPanel;
    public string tutorialPanelName;

    protected override void Start ()
    {
        base.Start();
        // The panel is looked up by name only when none has been assigned.
        if (tutorialPanel == null && tutorialPanelName != string.Empty)
        {
            tutorialPanel = GameObject.Find(tutorialPanelName).GetComponent<Controller_TutorialPanel>();
        }

        // Subscribed once in Start, so the handler runs on every NotifyComplete from the panel.
        tutorialPanel.NotifyComplete += handleTutorialObjectComplete;
    }

    public override void ActiveBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        base.ActiveBegin(beginState, endState);

        tutorialPanel.gameObject.SetActive(true);
    }

    public override void ActiveUpdate(StateMachine.State currentState)
    {
        base.ActiveUpdate(currentState);
    }

    private void handleTutorialObjectComplete()
    {
        tutorialPanel.gameObject.SetActive(false);

        GotoState("complete");
    }
}
