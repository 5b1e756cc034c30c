/*
 * Pump variant that inflates the attached balloon in timed cycles. StartPump marks pumping active
 * and re-enters "pump" through "idle". Entering "pump" pumps once and starts the loop sound. Each
 * update counts the timer down, and at zero pumps again if still active or if a pump was queued,
 * otherwise returns to idle. StopPump only clears the active flag, so the current cycle runs out
 * first.
 */
using System;
using UnityEngine;
using State = StateMachine.State;

public class StagedPump : Pump
{
    public bool allowStartPumpCancels = false;
    public float pumpCycleTime = .3f;
    /// <summary>
    /// With cycle 0.3 and this 0.1, an early restart is allowed once the timer is at or below 0.2,
    /// i.e. after at least 0.1 s of the cycle.
    /// </summary>
    public float startPumpCancelTime = .1f;
    public bool bQueuePump = true;

    /// <summary>
    /// True from StartPump until StopPump; it keeps cycles repeating.
    /// </summary>
    private bool bPumpActive = false;
    private bool bQueuedPump = false;

    protected float pumpTimer;
    protected AnimController_StagedPump animController;

    protected override void InitStates()
    {
        base.InitStates();
        // Replaces the base pump state with the timed-cycle callbacks.
        OverrideState(new State("pump", null, StagedPumpUpdate, StagedPumpBegin, StagedPumpEnd, Pump_IsTransitionInAllowed, Pump_IsTransitionOutAllowed));
    }

    public override void StartPump()
    {
        bPumpActive = true;

        // If we are already pumping then we want to queue one immediately after finishing the current pump, if desired.
        if (IsInState("pump"))
        {
            // Check if we should allow an immediate pump cancel
            if (allowStartPumpCancels && pumpTimer <= (pumpCycleTime - startPumpCancelTime))
            {
                // Passing through "idle" forces re-entry, so StagedPumpBegin pumps at once and
                // resets the timer.
                GotoState("idle");
                GotoState("pump");
            }
            else
            {
                // A queued pump fires when the current cycle's timer runs out, even if StopPump
                // has been called.
                bQueuedPump = bQueuePump;
            }
        }
        else
        {
            GotoState("idle");
            GotoState("pump");
        }
    }

    public override void StopPump()
    {
        bPumpActive = false;
    }

    protected void setPumpTimer()
    {
        if (balloon_attached != null)
        {
            // The balloon's current stage scales the cycle: 0.3 × 2 gives 0.6 s.
            pumpTimer = pumpCycleTime * balloon_attached.CurrentStage.pumpCycleMultiplier;
        }
        else
        {
            pumpTimer = pumpCycleTime;
        }
    }

    protected virtual void StagedPumpBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        pump();

        if (this.SoundManager_BB != null)
        {
            this.SoundManager_BB.PlayLoop(pumpSound);
        }
    }

    protected virtual void StagedPumpEnd(StateMachine.State beginState, StateMachine.State endState)
    {
        // Leaving "pump" drops any queued pump.
        bQueuedPump = false;

        if (this.SoundManager_BB != null)
        {
            this.SoundManager_BB.StopLoop(pumpSound, false);
        }
    }

    protected virtual void StagedPumpUpdate(StateMachine.State currentState)
    {
        pumpTimer -= Time.deltaTime;
        if (pumpTimer <= 0)
        {
            if (bPumpActive || bQueuedPump)
            {
                pump();
                bQueuedPump = false;
            }
            else
            {
                GotoState("idle");
            }
        }
    }

    protected void pump()
    {
        if (balloon_attached != null && !balloon_attached.IsExploded())
        {
            System.Random rand = new System.Random();
            // Passes a random value in [0,1) to the balloon.
            balloon_attached.PumpBalloon((float)rand.NextDouble());
        }
        // The timer resets even with no balloon or an exploded one, so cycles keep running.
        setPumpTimer();
    }
}
