/*
 * Drives the StagedPump on the same object from touches. Finger down enters "touch": entering it
 * starts the pump and leaving it stops the pump. Finger up while touching, or a move the listener
 * reports as outside its area, goes to "cancel", which returns to "idle" on its next update. While
 * touching, each update restarts the pump if it has dropped back to idle. Every input handler
 * returns bConsumeInput.
 */
using UnityEngine;
using State = StateMachine.State;

[RequireComponent(typeof(StagedPump))]
public class Controller_StagedPump : Controller
{
    private StagedPump stagedPump;
    /// <summary>
    /// Returned by every input handler here.
    /// </summary>
    public bool bConsumeInput = true;

    private class StateData_Idle : StateMachine.StateData
    {
    }

    protected override void Awake()
    {
        base.Awake();
        stagedPump = GetComponent<StagedPump>();
    }
    protected override void InitStates()
    {
        base.InitStates();
        // All four states accept every transition in and out.
        AddState(new State("idle", new StateData_Idle(), IdleUpdate, IdleBegin, IdleEnd, Idle_IsTransitionInAllowed, Idle_IsTransitionOutAllowed));
        AddState(new State("touch", null, TouchUpdate, TouchBegin, TouchEnd, Touch_IsTransitionInAllowed, Touch_IsTransitionOutAllowed));
        AddState(new State("cancel", null, CancelUpdate, CancelBegin, CancelEnd, Cancel_IsTransitionInAllowed, Cancel_IsTransitionOutAllowed));
        AddState(new State("pump", null, PumpUpdate, PumpBegin, PumpEnd, Pump_IsTransitionInAllowed, Pump_IsTransitionOutAllowed));
    }


    public override void RegisterInputEvents()
    {
        base.RegisterInputEvents();
        inputListener.OnFingerDown += Input_OnFingerDown;
        inputListener.OnFingerUp += Input_OnFingerUp;
        inputListener.OnFingerMove += Input_OnFingerMove;
    }
    public override void UnRegisterInputEvents()
    {
        base.UnRegisterInputEvents();
        inputListener.OnFingerDown -= Input_OnFingerDown;
        inputListener.OnFingerUp -= Input_OnFingerUp;
        inputListener.OnFingerMove -= Input_OnFingerMove;
    }

    public bool Input_OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // Requested on every finger down, whatever the current state.
        GotoState("touch");
        return bConsumeInput;
    }

    public bool Input_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (IsInState("touch"))
        {
            // Leaving "touch" runs TouchEnd, which stops the pump.
            GotoState("cancel");
        }
        return bConsumeInput;
    }

    public bool Input_OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        if (inputListener != null)
        {
            // Leaving the listener's area cancels from any state, including "idle".
            if (!inputListener.DoesPositionImpact(fingerPos))
            {
                GotoState("cancel");
            }
        }
        return bConsumeInput;
    }


    //IDLE

    private StateData_Idle GetData_Idle(State state)
    {
        return (StateData_Idle)state.data;
    }

    protected bool Idle_IsTransitionInAllowed(State oldState) { return true; }

    protected bool Idle_IsTransitionOutAllowed(State newState) { return true; }

    protected void IdleBegin(State beginState, State endState) { }
    protected void IdleEnd(State beginState, State endState) { }
    protected void IdleUpdate(State currentState) { }
    
    //TOUCH

    protected bool Touch_IsTransitionInAllowed(State oldState) { return true; }

    protected bool Touch_IsTransitionOutAllowed(State newState) { return true; }

    protected void TouchBegin(State beginState, State endState)
    {
        // For StagedPump this marks pumping active and begins a cycle at once.
        stagedPump.StartPump();
    }

    protected void TouchEnd(State beginState, State endState)
    {
        // For StagedPump this only clears the active flag, so the running cycle finishes before it
        // goes idle; StagedPump_StopRelease goes idle at once.
        stagedPump.StopPump();
    }

    protected void TouchUpdate(State currentState)
    {
        // Keeps pumping while the finger is held even after the pump has fallen back to idle.
        if (stagedPump.IsInState("idle"))
        {
            stagedPump.StartPump();
        }
    }


    //CANCEL

    protected bool Cancel_IsTransitionInAllowed(State oldState) { return true; }

    protected bool Cancel_IsTransitionOutAllowed(State newState) { return true; }

    protected void CancelBegin(State beginState, State endState) { }
    protected void CancelEnd(State beginState, State endState) { }
    protected void CancelUpdate(State currentState) 
    {
        // "cancel" lasts one update before returning to "idle".
        GotoState("idle");
    }


    //PUMP

    protected bool Pump_IsTransitionInAllowed(State oldState) { return true; }

    protected bool Pump_IsTransitionOutAllowed(State newState) { return true; }

    protected void PumpBegin(State beginState, State endState) { }
    protected void PumpEnd(State beginState, State endState) { }
    protected void PumpUpdate(State currentState) { }
}
