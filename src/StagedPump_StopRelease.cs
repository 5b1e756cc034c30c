/*
 * Pump that runs only while held: StartPump enters "pump" and StopPump returns to "idle" at once.
 * Entering only sets the timer, so the first pump comes after one cycle. Each update then pumps
 * whenever the timer runs out, with no active or queued flags.
 */
using UnityEngine;

public class StagedPump_StopRelease : StagedPump
{
    public override void StartPump()
    {
        GotoState("pump");
    }

    public override void StopPump()
    {
        GotoState("idle");
    }

    protected override void StagedPumpBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        setPumpTimer();

        if (this.SoundManager_BB != null)
        {
            this.SoundManager_BB.PlayLoop(pumpSound);
        }
    }

    protected override void StagedPumpEnd(StateMachine.State beginState, StateMachine.State endState)
    {
        if (this.SoundManager_BB != null)
        {
            this.SoundManager_BB.StopLoop(pumpSound, false);
        }
    }

    protected override void StagedPumpUpdate(StateMachine.State currentState)
    {
        pumpTimer -= Time.deltaTime;
        if (pumpTimer <= 0)
        {
            // pump() resets the timer, so pumps repeat once per cycle.
            pump();
        }
    }
}
