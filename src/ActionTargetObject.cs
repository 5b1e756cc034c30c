/*
 * Adds an action waypoint and a Waiter orientation to a StateMachineObject.
 */
using UnityEngine;

public class ActionTargetObject : StateMachineObject {

    public Waypoint actionWaypoint;
    public Waiter.Orientation actionOrientation;
}
