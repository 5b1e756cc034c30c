/*
 * Runs a scripted scene as a timeline of the enabled child SceneEvents, sorted by triggerTime.
 * BeginScene enters the active state, which turns off camera input. On each unpaused frame a timer
 * advances and at most one idle event whose trigger time has passed is started, with the director
 * set as its owner. When every event reports Complete, camera input is restored, each event
 * receives OnSceneClose, NotifySceneComplete fires, and the director's object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneDirector : StateMachineObject
{
    public delegate void SceneControlEvent(SceneDirector sender);
    public event SceneControlEvent NotifySceneComplete;

    public delegate void SceneEventTriggerDelegate(SceneEvent sceneEvent);
    public event SceneEventTriggerDelegate NotifyTriggerEvent;

    /// <summary>
    /// Filled once in Start with child events that are enabled at that moment. Events enabled later
    /// are never included.
    /// </summary>
    private List<SceneEvent> sceneDef = new List<SceneEvent>();
    private Controller_CameraTrack cameraController;
    private bool timelinePaused;

    private float timer;

    public bool TimelinePaused { get { return timelinePaused; } }

    protected override void Start()
    {
        base.Start();
        AddState(new StateMachine.State("idle"));
        AddState(new StateMachine.State("active", null, ActiveUpdate, ActiveBegin));

        SceneEvent[] events = GetComponentsInChildren<SceneEvent>();

        for (int i = 0; i < events.Length; ++i)
        {
            if (events[i].enabled)
            {
                sceneDef.Add(events[i]);
            }
        }

        // Sorting uses SceneEvent.CompareTo, which orders by ascending triggerTime. List.Sort is
        // not stable, so events with equal trigger times may start in any order.
        sceneDef.Sort();

        GotoState("idle");
    }

    public void BeginScene ()
    {
        GotoState("active");
    }

    protected override void Update()
    {
        base.Update();
    }

    public virtual void ActiveUpdate (StateMachine.State currentState)
    {
        // While an event that pauses the timeline is active, the timer stops, no new events start
        // and completion is not checked.
        if (timelinePaused)
        {
            return;
        }

        timer += Time.deltaTime;

        bool sceneComplete = true;

        foreach (SceneEvent evt in sceneDef)
        {
            if (timer >= evt.triggerTime && evt.IsInState("idle"))
            {
                // Owner must be set before the state change, because ActiveBegin may call
                // Owner.PauseTimeline.
                evt.Owner = this;
                evt.GotoState("active");
                if (NotifyTriggerEvent != null) NotifyTriggerEvent(evt);
                // The break limits starts to one per frame; e.g. two events at triggerTime 0 start
                // on consecutive frames.
                break;
            }
        }

        foreach (SceneEvent evt in sceneDef)
        {
            // With no events, sceneComplete stays true and the scene ends on its first unpaused
            // frame.
            if (!evt.Complete)
            {
                sceneComplete = false;
            }
        }

        if (sceneComplete)
        {
            // cameraController was fetched in ActiveBegin, so the scene must have gone through
            // BeginScene before this point.
            cameraController.RegisterInputEvents();

            foreach (SceneEvent evt in sceneDef)
            {
                evt.OnSceneClose();
            }


            if (NotifySceneComplete != null)
            {
                NotifySceneComplete(this);
            }

            // end of scene, put player back in normal mode
            Destroy(gameObject);
        }
    }

    public virtual void ActiveBegin (StateMachine.State beginState, StateMachine.State endState)
    {
        // on scene start disable input on camera.
        cameraController = Camera.main.GetComponent<Controller_CameraTrack>();
        cameraController.UnRegisterInputEvents();
    }

    public void PauseTimeline (bool toPause)
    {
        timelinePaused = toPause;
    }
}
