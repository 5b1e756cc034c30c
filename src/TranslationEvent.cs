/*
 * A scene event that moves an object in a straight line to a target transform over duration
 * seconds. It can play a transition animation when it starts and an end animation when it arrives.
 * Both objects can be assigned directly or found by name in Start. The event completes on arrival,
 * or after the end animation finishes when one is set.
 */
using UnityEngine;

public class TranslationEvent : SceneEvent
{
    public GameObject toMove;
    public Transform toMoveTo;
    public string toMoveName;
    public string toMoveToName;
    public float duration;
    public string transitionAnimation = string.Empty;
    public string endAnimation = string.Empty;

    private AnimController animController;
    private Vector3 rate;
    private Vector3 target;
    private bool triggered;

    protected override void Start ()
    {
        base.Start();

        // Names are used only when the reference is unassigned. An empty name skips the lookup.
        if (toMove == null && toMoveName != string.Empty)
        {
            toMove = GameObject.Find(toMoveName);
        }

        if (toMoveTo == null && toMoveToName != string.Empty)
        {
            toMoveTo = GameObject.Find(toMoveToName).transform;
        }

        animController = toMove.GetComponent<AnimController>();
    }

    protected override void Update ()
    {
        base.Update();
    }

    public override void ActiveUpdate (StateMachine.State currentState)
    {
        base.ActiveUpdate(currentState);

        // The duration becomes the remaining time and stops counting down once arrival has been
        // handled.
        if (!triggered)
        {
            duration -= Time.deltaTime;
        }

        if (duration > 0)
        {
            // The object moves by fixed steps, so the last frame can leave it short of or past the
            // target, which is why arrival snaps to the exact position.
            toMove.transform.position += rate * Time.deltaTime;
        }
        else
        {
            // The triggered flag ensures arrival is handled once, even though ActiveUpdate keeps
            // running until the event completes.
            if (!triggered)
            {
                triggered = true;
                toMove.transform.position = target;
                if (animController != null && endAnimation != string.Empty)
                {
                    animController.Play(endAnimation, OnEndAnimComplete);
                }
                else
                {
                    GotoState("complete");
                }
            }
        }
    }

    public override void ActiveBegin (StateMachine.State beginState, StateMachine.State endState)
    {
        base.ActiveBegin(beginState, endState);
        if (animController != null && transitionAnimation != string.Empty)
        {
            animController.Play(transitionAnimation, null);
        }
        // Per-second velocity; e.g. moving from (0,0,0) to (4,0,0) with duration 2 gives (2,0,0).
        // Duration must be positive when the event becomes active.
        rate = (toMoveTo.position - toMove.transform.position) * (1.0f / duration);
        // The target is captured here, so if toMoveTo moves afterwards, the object does not follow
        // it.
        target = toMoveTo.position;

        // The object is activated in case it started hidden, so it can appear and move into place.
        toMove.gameObject.SetActive(true);
        triggered = false;
    }

    private void OnEndAnimComplete(string anim)
    {
        GotoState("complete");
    }
}
