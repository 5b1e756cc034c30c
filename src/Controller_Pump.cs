/*
 * Runs the pump only while a finger is held down. Finger down enters pump, whose Begin starts the
 * pump. Finger up returns to idle, and leaving pump stops the pump in PumpEnd. Each input handler
 * returns bConsumeInput to the input listener.
 */
using UnityEngine;
using State = StateMachine.State;

[AddComponentMenu("Brigade/Controller/Pump")]
[RequireComponent(typeof(Pump))]
public class Controller_Pump : Controller
{
	private Pump pump;
	
	/// <summary>
	/// Returned by every input handler, so the inspector setting decides what the listener gets
	/// back.
	/// </summary>
	public bool bConsumeInput = true;
	
	private class StateData_Idle : StateMachine.StateData
	{
		//Nothing
	}
	
	protected override void Awake()
	{
		base.Awake();
		pump = GetComponent<Pump>();
	}
	
	protected override void InitStates()
	{
		base.InitStates();
		AddState(new State("idle",
			new StateData_Idle(),
			this.IdleUpdate,
			this.IdleBegin,
			this.IdleEnd,
			null,
			this.Idle_IsTransitionOutAllowed
		));
		AddState(new State ("pump",
			null,
			this.PumpUpdate,
			this.PumpBegin,
			this.PumpEnd,
			null,
			this.Pump_IsTransitionOutAllowed
                             ));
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
		// Finger index and position are ignored; any touch starts pumping.
		GotoState ("pump");
		return bConsumeInput;
	}
		
	public bool Input_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		// Leaving pump for idle runs PumpEnd, which stops the pump.
		GotoState ("idle");
		return bConsumeInput;
	}
	
	public bool Input_OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		return bConsumeInput;
	}
	
	//IDLE
	private StateData_Idle GetData_Idle(State state)
	{
		return state.data as StateData_Idle;
	}
	
	protected bool Idle_IsTransitionOutAllowed (State newState)
	{
		return true;
	}

	protected void IdleBegin (State beginState, State endState)
	{
	}
	
	protected void IdleEnd (State beginState, State endState)
	{
	}

	protected void IdleUpdate(State currentState)
	{
	}
	//\END
	
	protected bool Pump_IsTransitionOutAllowed (State newState)
	{
		return true;
	}

	protected void PumpBegin (State beginState, State endState)
	{
		pump.StartPump();
	}
	
	protected void PumpEnd (State beginState, State endState)
	{
		pump.StopPump();
	}

	protected void PumpUpdate(State currentState)
	{
	}
}
