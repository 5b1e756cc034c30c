/*
 * A scene event that asks the level controller to start the game when it becomes active, then
 * completes on its first active update.
 */
using UnityEngine;

public class GameStartEvent : SceneEvent
{
    public override void ActiveBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        base.ActiveBegin(beginState, endState);

        GameObject levelController = GameObject.Find("LevelController");
        // If the LevelController object or its component is missing, the request is skipped but
        // the event still completes.
        LevelController controller = levelController == null ? null : levelController.GetComponent<LevelController>();
        if (controller != null)
        {
            controller.RequestGameStart();
        }
    }

    public override void ActiveUpdate(StateMachine.State currentState)
    {
        base.ActiveUpdate(currentState);

        GotoState("complete");
    }
}
