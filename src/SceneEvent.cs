/*
 * Base class for the timeline steps that SceneDirector runs. Each event waits in idle until the
 * director activates it, runs its active hooks while active, and reports Complete once a subclass
 * moves it to complete. Events compare by triggerTime so the director can sort them.
 */
using UnityEngine;

public class SceneEvent : StateMachineObject, System.IComparable<SceneEvent>
{
    public float triggerTime;
    /// <summary>
    /// When set, entering active pauses the owner's timeline and leaving active resumes it, so
    /// later events wait for this one.
    /// </summary>
    public bool pauseTimelineWhileActive;

    private SceneDirector owner;

    public SceneDirector Owner { get { return owner; } set { owner = value; } }
    public bool Complete { get { return IsInState("complete"); } }

    protected override void Start()
    {
        base.Start();
        AddState(new StateMachine.State("idle"));
        AddState(new StateMachine.State("active", null, ActiveUpdate, ActiveBegin, ActiveEnd));
        AddState(new StateMachine.State("complete"));

        // Idle is the state the director looks for before it starts an event.
        GotoState("idle");
    }

    public virtual void ActiveUpdate(StateMachine.State currentState) { }
    public virtual void ActiveBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        if (pauseTimelineWhileActive)
        {
            // The director assigns Owner just before activation, so Owner is available here.
            Owner.PauseTimeline(true);
        }
    }
    public virtual void ActiveEnd(StateMachine.State beginState, StateMachine.State endState) 
    {
        if (pauseTimelineWhileActive)
        {
            Owner.PauseTimeline(false);
        }
    }
    public virtual void OnSceneClose() {}

    public int CompareTo(SceneEvent other)
    {
        // Compares only triggerTime; other must not be null.
        return triggerTime.CompareTo(other.triggerTime);
    }
}
