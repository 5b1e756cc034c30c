/*
 * A scene event that activates a named SignalEventListener for duration seconds and completes when
 * that listener raises NotifyComplete.
 */
using UnityEngine;

public class GenericSignalEvent : SceneEvent
{
    public string listenerObjectName = "SubobjectiveText";
    public float duration = 5.0f;

    private SignalEventListener listener;

    protected override void Start ()
    {
        base.Start();
        listener = GameObject.Find(listenerObjectName).GetComponent<SignalEventListener>();
        // The subscription is made once in Start. This event has no timer of its own, so its
        // completion depends entirely on the listener's signal.
        listener.NotifyComplete += handleListenerComplete;
    }

    public override void ActiveBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        base.ActiveBegin(beginState, endState);
        listener.Activate(duration);
    }

    public override void ActiveUpdate(StateMachine.State currentState)
    {
        base.ActiveUpdate(currentState);
    }

    private void handleListenerComplete()
    {
        GotoState("complete");
    }
}
