/*
 * Switches a StagedPump between running and stopped using a two-state machine. The pump state
 * calls StartPump on every update, and leaving that state calls StopPump. A finger down toggles
 * the state, BalloonTouched forces idle, and the pump's attach and detach events start or stop it
 * according to the inspector flags. Start picks the first state from AutoStart.
 */
using UnityEngine;

[RequireComponent(typeof(StagedPump))]
public class Controller_AutoFillPump : Controller {
	private StagedPump stagedPump;

	public bool BurstDisablesPump = false;
	public bool ThrowDisablesPump = false;
	public bool ReenableOnDetach = false;
	public bool AutoStart = false;

	public bool bConsumeInput = true; //by default, consume input
	public void BalloonTouched()
	{
		GotoState ("idle");
	}

	protected override void Awake ()
	{
		base.Awake ();
		stagedPump = GetComponent<StagedPump> ();
		// GetComponent can be relied on here because RequireComponent adds StagedPump alongside
		// this controller.
		stagedPump.NotifyDetach += HandleDetach;
		stagedPump.NotifyAttach += HandleAttach;
	}

	protected override void Start ()
	{
		base.Start();
		if (AutoStart == true) {
			GotoState ("pump");
		} else {
			GotoState ("idle");
		}
	}
	
	// === INPUT === 				
	public override void RegisterInputEvents()
	{
		base.RegisterInputEvents ();
		inputListener.OnFingerDown += Input_OnFingerDown;
		inputListener.OnFingerUp += Input_OnFingerUp;
		inputListener.OnFingerMove += Input_OnFingerMove;
	}	
	public override void UnRegisterInputEvents()
	{
		base.UnRegisterInputEvents ();
		inputListener.OnFingerDown -= Input_OnFingerDown;
		inputListener.OnFingerUp -= Input_OnFingerUp;	
		inputListener.OnFingerMove -= Input_OnFingerMove;
	}
	
	// Single Finger
	public bool Input_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if (IsInState ("pump")) {
			GotoState ("idle");
		} else {
			GotoState("pump");
		}
		// All three finger handlers return bConsumeInput rather than a fixed value, so the
		// inspector decides what the listener is told.
		return bConsumeInput;
	}
	public bool Input_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		return bConsumeInput;
	}
	public bool Input_OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		return bConsumeInput;
	}
	
	// === DELEGATES ===
	void HandleDetach(bool balloonBurst) {
		// && binds tighter than ||, so this reads: a burst while BurstDisablesPump is set, or a
		// throw (not a burst) while ThrowDisablesPump is set.
		if (BurstDisablesPump && balloonBurst || ThrowDisablesPump && !balloonBurst) {
			GotoState("idle");
		}
		// This runs after the check above, so with ReenableOnDetach set the pump ends in the pump
		// state even when a disable flag has just sent it to idle.
		if (ReenableOnDetach) {
			GotoState( "pump" );
		}
	}

	void HandleAttach()
	{
		if (AutoStart) {
			GotoState ("pump");
		}
	}

	
	// === STATE MACHINE ===	
	// [ STATE DATA ] ==========================
	class StateData_Idle : StateMachine.StateData
	{
	}
	// =========================================

	// [ ACCESSORS ] ===========================
	StateData_Idle GetData_Idle(StateMachine.State state)
	{
		return (StateData_Idle)state.data;
	}
	// =========================================

	protected override void InitStates()
	{
		base.InitStates ();
		// Idle
		AddState(new StateMachine.State("idle", new StateData_Idle(), 
			IdleUpdate, 
			IdleBegin, 
			IdleEnd,
			Idle_IsTransitionInAllowed,
			Idle_IsTransitionOutAllowed));
		// Pump
		AddState(new StateMachine.State("pump", null, 
			PumpUpdate, 
			PumpBegin, 
			PumpEnd,
			Pump_IsTransitionInAllowed,
			Pump_IsTransitionOutAllowed));
	}		
	
	// [ IDLE ] =============
	protected bool Idle_IsTransitionInAllowed(StateMachine.State oldState)
	{
		return true;
	}
	protected bool Idle_IsTransitionOutAllowed(StateMachine.State newState)
	{		
		return true;
	}
	protected void IdleBegin(StateMachine.State beginState, StateMachine.State endState)
	{
	}			
	protected void IdleEnd(StateMachine.State beginState, StateMachine.State endState)
	{
	}
	protected void IdleUpdate(StateMachine.State currentState)
	{
	}
	// ======================

	// [ PUMP ] =============
	protected bool Pump_IsTransitionInAllowed(StateMachine.State oldState)
	{
		return true;
	}
	protected bool Pump_IsTransitionOutAllowed(StateMachine.State newState)
	{		
		return true;
	}
	protected void PumpBegin(StateMachine.State beginState, StateMachine.State endState)
	{
	}			
	protected void PumpEnd(StateMachine.State beginState, StateMachine.State endState)
	{
		// Leaving pump for any state stops the pump, since this is the only call to StopPump here.
		stagedPump.StopPump ();
	}
	protected void PumpUpdate(StateMachine.State currentState)
	{
		// StartPump is called again on every frame spent in pump, not just once on entry.
		stagedPump.StartPump ();
	}
	// ======================
}
