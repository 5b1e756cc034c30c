/*
 * Drives a staged pump's sprite animations by mirroring the state changes of the Pump component on
 * the same object into its own animation state machine. Awake caches the pump and hides the
 * optional ButtonIndicator child sprite, InitStates registers the animation states, Start
 * subscribes to the pump and enters detach, and OnDestroy unsubscribes. Notify_StateBegan_Pump
 * translates pump state names into animation states, whose Begin handlers start clips. Completion
 * handlers passed to Play move on to follow-up states and first check the current state, so a late
 * callback from an abandoned clip does not move the machine.
 */
using UnityEngine;
using State = StateMachine.State;

[RequireComponent(typeof(StagedPump))]
[RequireComponent(typeof(Controller_StagedPump))]
public class AnimController_StagedPump : AnimController 
{
	private Controller_StagedPump controller;
	private Pump stagedPump;
	private tk2dAnimatedSprite buttonIndicator;
	
	// Use this for initialization

	protected override void Awake()
	{
		base.Awake();
		
		stagedPump = GetComponent<Pump>();
		// The indicator is optional: without a child named ButtonIndicator, buttonIndicator stays
		// null and every later use checks for that.
		Transform buttonTransform = transform.Find("ButtonIndicator");
		if(buttonTransform != null)
		{
			buttonIndicator = buttonTransform.GetComponent<tk2dAnimatedSprite>();
			// Hidden here until attachedIdle or primedInject turns it on.
			buttonIndicator.gameObject.SetActive(false);
		}
	}
	
	protected override void Start () 
	{
		base.Start();
		
		// Paired with the Unregister in OnDestroy so the pump keeps no callback to this component
		// after it is destroyed.
		stagedPump.Register_OnStateBegan(Notify_StateBegan_Pump);
		
		// Every pump starts in the detach animation, which on completion moves on to detachedIdle.
		GotoState("detach");		
	}
	
	protected override void InitStates () 
	{
		base.InitStates();
		
		// Register functions and common variables to use as states
		// StateMachine.State  ("Name of state",  "Variable to use in this state",  StateUpdateDelegate, StateBeginDelegate, StateEndDelegate)
		
		AddState(new StateMachine.State("attach", null, Attach_Update,		Attach_Begin,	Attach_End, 		Attach_IsTransitionInAllowed, 			Attach_IsTransitionOutAllowed));
		// prepare and burstRecovery are registered without transition predicates; every predicate
		// given to the other states returns true, so none of these predicates refuses a
		// transition.
		AddState(new StateMachine.State("prepare", null, Prepare_Update,		Prepare_Begin,	Prepare_End));
				
		AddState(new StateMachine.State("attachedIdle", null, AttachedIdle_Update,		AttachedIdle_Begin,	AttachedIdle_End, 		AttachedIdle_IsTransitionInAllowed, 			AttachedIdle_IsTransitionOutAllowed));

		AddState(new StateMachine.State("primedEnter", null, PrimedEnter_Update,	PrimedEnter_Begin,	PrimedEnter_End,		PrimedEnter_IsTransitionInAllowed,		PrimedEnter_IsTransitionOutAllowed));
		AddState(new StateMachine.State("primedIdle", null, PrimedIdle_Update,	PrimedIdle_Begin,	PrimedIdle_End,		PrimedIdle_IsTransitionInAllowed,		PrimedIdle_IsTransitionOutAllowed));
		AddState(new StateMachine.State("primedCancel", null, PrimedCancel_Update,PrimedCancel_Begin, PrimedCancel_End,	PrimedCancel_IsTransitionInAllowed,	PrimedCancel_IsTransitionOutAllowed));
		AddState(new StateMachine.State("primedInject", null, PrimedInject_Update,PrimedInject_Begin, PrimedInject_End,	PrimedInject_IsTransitionInAllowed,	PrimedInject_IsTransitionOutAllowed));

		AddState(new StateMachine.State("detach", null, Detach_Update,		Detach_Begin,	Detach_End,			Detach_IsTransitionInAllowed,	Detach_IsTransitionOutAllowed));
		
		AddState(new StateMachine.State("detachedIdle", null, DetachedIdle_Update,	DetachedIdle_Begin,	DetachedIdle_End,		DetachedIdle_IsTransitionInAllowed,		DetachedIdle_IsTransitionOutAllowed));
	
		AddState(new StateMachine.State("burstRecovery", null, BurstRecovery_Update,	BurstRecovery_Begin,	BurstRecovery_End));
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		stagedPump.Unregister_OnStateBegan(Notify_StateBegan_Pump);
	}
	
	protected override void Update () 
	{
		base.Update();
	}
	
	public override void Play(string animName, AnimCompleteDelegate completionDelegate = null)
	{
		base.Play(animName, completionDelegate);
	}
	
	/// <summary>
	/// Maps pump state names to animation states; a name not listed leaves the current animation
	/// state unchanged. For example, the pump entering pump starts the looping pumpIdle clip
	/// through primedInject.
	/// </summary>
	public void Notify_StateBegan_Pump(State newState, State oldState)
	{
		switch(newState.Name)
		{
			case "idle":			GotoState("attachedIdle");			break;
			case "attach":			GotoState("attach");	break;
			case "detach":			GotoState("detach");	break;
			case "pump":			GotoState("primedInject");			break;
			case "burst":			GotoState("burstRecovery");			break;
			case "prepare":			GotoState("prepare");		break;
		}
	}
	
	// Prepare
	protected void Prepare_Begin(StateMachine.State beginState, StateMachine.State endState) 
	{
		// Played without a completion handler, so the controller stays in prepare until the pump
		// reports another state.
		Play("prepare", null);
	}
	protected void Prepare_End(StateMachine.State beginState, StateMachine.State endState) 
	{
	}
	protected void Prepare_Update(StateMachine.State currentState) 
	{
	}
	
	
	
	// Attach back from detach
	protected bool Attach_IsTransitionInAllowed(StateMachine.State oldState) 
	{ 
		return true; 
	}
	
	protected bool Attach_IsTransitionOutAllowed(StateMachine.State newState) 
	{ 
		return true;
	}
	
	protected void Attach_Begin(StateMachine.State beginState, StateMachine.State endState) 
	{
		// attach has no completion handler; leaving it depends on the pump, for example its idle
		// state moving this to attachedIdle.
		Play("attach", null);
	}
	
	protected void Attach_End(StateMachine.State beginState, StateMachine.State endState) 
	{
	}
	
	protected void Attach_Update(StateMachine.State currentState) 
	{
	}

	protected bool AttachedIdle_IsTransitionInAllowed(StateMachine.State oldState) 
	{ 
		return true; 
	}
	
	protected bool AttachedIdle_IsTransitionOutAllowed(StateMachine.State newState) 
	{ 
		return true;
	}
	
	protected void AttachedIdle_Begin(StateMachine.State beginState, StateMachine.State endState) 
	{
		Play("attachedIdle", null);
		
		// The IsPlaying check keeps a repeated entry into attachedIdle from restarting the light
		// clip while it is already running.
		if(buttonIndicator != null && !buttonIndicator.IsPlaying("fillButtonLight"))
		{
			buttonIndicator.gameObject.SetActive(true);
			buttonIndicator.Play("fillButtonLight");
		}
	}
	
	protected void AttachedIdle_End(StateMachine.State beginState, StateMachine.State endState) 
	{
	}
	
	protected void AttachedIdle_Update(StateMachine.State currentState) 
	{
	}
	
		
	
	// Prime enter
	protected bool PrimedEnter_IsTransitionInAllowed(StateMachine.State oldState) 
	{ 
		return true; 
	}
	
	protected bool PrimedEnter_IsTransitionOutAllowed(StateMachine.State newState) 
	{ 
		return true;
	}
	
	protected void PrimedEnter_Begin(StateMachine.State beginState, StateMachine.State endState)
	{
	}
	
	protected void PrimedEnter_End(StateMachine.State beginState, StateMachine.State endState)
	{
	}
	
	protected void PrimedEnter_Update(StateMachine.State currentState)  
	{
	}
	
	/// <summary>
	/// Advances to primedIdle only if the machine is still in primedEnter; arriving after the
	/// machine has moved to primedInject is expected and silent, and any other state is logged.
	/// </summary>
	public void PrimedEnter_Complete(string animName)
	{
		// Removing itself first makes this handler fire once per subscription.
		OnAnimComplete -= PrimedEnter_Complete;
		if(IsInState("primedEnter"))
			GotoState("primedIdle");
		else if(!IsInState("primedInject"))
			Debug.LogWarning(gameObject.name + "AnimController_StagedPump:PrimedEnter_Complete: Unexpected state on complete: " + GetCurrentStateName());
	}
	
	
	
	// Prime idle
	protected bool PrimedIdle_IsTransitionInAllowed(StateMachine.State oldState) 
	{ 
		return true; 
	}
	
	protected bool PrimedIdle_IsTransitionOutAllowed(StateMachine.State newState) 
	{ 
		return true;
	}
	
	protected void PrimedIdle_Begin(StateMachine.State beginState, StateMachine.State endState)
	{
		// When the first run finishes, PrimedIdle_Complete plays the clip again; PrimedIdle_End
		// removes that handler so it cannot fire after the state is left.
		Play("primedIdle", PrimedIdle_Complete);
	}
	
	protected void PrimedIdle_End(StateMachine.State beginState, StateMachine.State endState)
	{
		OnAnimComplete -= PrimedIdle_Complete;
	}
	
	public void PrimedIdle_Complete(string animName)
	{
		Play("primedIdle", null);
	}
	
	protected void PrimedIdle_Update(StateMachine.State currentState) 
	{
	}
	
	
	
	// Prime cancel
	protected bool PrimedCancel_IsTransitionInAllowed(StateMachine.State oldState) 
	{ 
		return true; 
	}
	
	protected bool PrimedCancel_IsTransitionOutAllowed(StateMachine.State newState) 
	{ 
		return true;
	}
	
	protected void PrimedCancel_Begin(StateMachine.State beginState, StateMachine.State endState)
	{
	}
	
	protected void PrimedCancel_End(StateMachine.State beginState, StateMachine.State endState)
	{
	}
	
	protected void PrimedCancel_Update(StateMachine.State currentState)  
	{
	}
	
	/// <summary>
	/// Returns to attachedIdle only while still in primedCancel; primedEnter or detach at that
	/// point are accepted silently, and anything else is logged.
	/// </summary>
	public void PrimedCancel_Complete(string animName)
	{
		OnAnimComplete -= PrimedCancel_Complete;
		if(IsInState("primedCancel"))
		{
			GotoState("attachedIdle");
		}
		else if(!IsInState("primedEnter") && !IsInState("detach"))
			Debug.LogWarning(gameObject.name + "AnimController_StagedPump:PrimedCancel_Complete: Unexpected state on complete: " + GetCurrentStateName());
	}
	
	
	
	// Prime inject
	protected bool PrimedInject_IsTransitionInAllowed(StateMachine.State oldState) 
	{ 
		return true; 
	}
	
	protected bool PrimedInject_IsTransitionOutAllowed(StateMachine.State newState) 
	{ 
		return true;
	}
	
	protected void PrimedInject_Begin(StateMachine.State beginState, StateMachine.State endState)
	{
		Play("pumpIdle", PrimedInject_Complete);
		
		// Switches the indicator to its green clip; the IsPlaying check avoids restarting it when
		// primedInject is entered again.
		if(buttonIndicator != null && !buttonIndicator.IsPlaying("fillButtonLightGreen"))
		{
			buttonIndicator.gameObject.SetActive(true);
			buttonIndicator.Play("fillButtonLightGreen");
		}
	}
	
	protected void PrimedInject_End(StateMachine.State beginState, StateMachine.State endState)
	{
	}
	
	protected void PrimedInject_Update(StateMachine.State currentState)  
	{
	}
	
	public void PrimedInject_Complete(string animName)
	{
		// While the machine is still in primedInject or primedEnter, the clip restarts with this
		// same handler, looping pumpIdle; in any other state a late completion sends the machine
		// to attachedIdle.
		if(IsInState("primedInject") || IsInState("primedEnter"))
		{
			OnAnimComplete -= PrimedInject_Complete;
			Play("pumpIdle", PrimedInject_Complete);
		}
		else
			GotoState("attachedIdle");
	}
	
	
	
	// Detach
	protected bool Detach_IsTransitionInAllowed(StateMachine.State oldState) 
	{ 
		return true; 
	}
	
	protected bool Detach_IsTransitionOutAllowed(StateMachine.State newState) 
	{ 
		return true;
	}
	
	protected void Detach_Begin(StateMachine.State beginState, StateMachine.State endState)
	{
		Play("detach", Detach_Complete);
	}
	
	protected void Detach_End(StateMachine.State beginState, StateMachine.State endState)
	{
	}
	
	protected void Detach_Update(StateMachine.State currentState) 
	{
	}
	
	public void Detach_Complete(string animName)
	{
		OnAnimComplete -= Detach_Complete;
		// Only a detach that is still running moves on to detachedIdle; a completion that arrives
		// after the pump has switched to attach is expected and ignored.
		if(IsInState("detach"))
			GotoState("detachedIdle");
		else if(!IsInState("attach"))
			Debug.LogWarning(gameObject.name + "AnimController_StagedPump:Detach_Complete: Unexpected state on complete: " + GetCurrentStateName());
	}
	
	

	// Detached idle
	protected bool DetachedIdle_IsTransitionInAllowed(StateMachine.State oldState) 
	{ 
		return true; 
	}
	
	protected bool DetachedIdle_IsTransitionOutAllowed(StateMachine.State newState) 
	{ 
		return true;
	}

	protected void DetachedIdle_Begin(StateMachine.State beginState, StateMachine.State endState)
	{
		Play("detachedIdle", null);
	}
	
	protected void DetachedIdle_End(StateMachine.State beginState, StateMachine.State endState)
	{
	}
	
	protected void DetachedIdle_Update(StateMachine.State currentState) 
	{		
	}
	
	
	
	
	// Burst state
	protected void BurstRecovery_Begin(StateMachine.State beginState, StateMachine.State endState)
	{
		// burstRecovery always ends by returning to attach, which replays the attach clip whatever
		// state the pump is in.
		Play("burstRecovery", handleBurstRecoveryFinished);
	}
	
	protected void BurstRecovery_End(StateMachine.State beginState, StateMachine.State endState)
	{
	}
	
	protected void BurstRecovery_Update(StateMachine.State currentState) 
	{
	}

	protected void handleBurstRecoveryFinished(string animName) {
		OnAnimComplete -= handleBurstRecoveryFinished;
		GotoState("attach");
	}
	
	
	/// <summary>
	/// The indicator sprite plays apart from the main animation, so pause and resume are forwarded
	/// to it before the base handling runs.
	/// </summary>
	public override void OnPause() {
		if(buttonIndicator != null) {
			buttonIndicator.Pause();
		}
		base.OnPause();
	}
	
	public override void OnResume() {
		if(buttonIndicator != null) {
			buttonIndicator.Resume();
		}
		base.OnResume();
	}
}
