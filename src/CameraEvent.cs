/*
 * A scene event that moves the main camera tracker's Alpha in a straight line toward targetAlpha
 * over duration seconds, then completes.
 */
using UnityEngine;

public class CameraEvent : SceneEvent
{
    public float targetAlpha = 1.0f;
    public float duration = 1.0f;

    private float rate;
    private float timeInActive;
    private Controller_CameraTrack cameraTrack;

    protected override void Start ()
    {
        base.Start();
        cameraTrack = Camera.main.GetComponent<Controller_CameraTrack>();
    }

    public override void ActiveBegin (StateMachine.State beginState, StateMachine.State endState)
    {
        base.ActiveBegin(beginState, endState);

        // The rate is fixed once, from the Alpha at activation; e.g. Alpha 0.2, target 1.0 and
        // duration 2 give 0.4 per second.
        rate = (targetAlpha - cameraTrack.Alpha) / duration;
        timeInActive = 0.0f;
    }

    public override void ActiveUpdate(StateMachine.State currentState)
    {
        base.ActiveUpdate(currentState);
        
        timeInActive += Time.deltaTime;
        cameraTrack.Alpha += rate * Time.deltaTime;

        // Completion comes from elapsed time, not from Alpha reaching the target.
        if (timeInActive >= duration)
        {
            GotoState("complete");
        }
        
    }
}
