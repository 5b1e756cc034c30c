/*
 * A scene event that waits duration seconds of frame time and then completes.
 */
using UnityEngine;

public class PauseEvent : SceneEvent
{
    public float duration;

    public override void ActiveUpdate(StateMachine.State currentState)
    {
        base.ActiveUpdate(currentState);
        // The field itself counts down, and the timeline pause is ignored.
        duration -= Time.deltaTime;
        if (duration <= 0)
        {
            GotoState("complete");
        }
    }
}
