/*
 * A flying enemy driven by a named-state machine with idle, fly, spit, dive, hit_react, dying and
 * dead states. Water it receives becomes health damage, and negative health sends it to dying,
 * which after half a second moves to dead and destroys the object. The dive state tweens it onto
 * the castle gates with HOTween; on completion it subtracts bombDamage from the gates' health and
 * goes dead. Exit checks restrict hit_react to idle or dying, dying to dead, and dead to nothing.
 * Pausing swaps the per-frame delegate to an empty update.
 */
using UnityEngine;
using Holoville.HOTween;

public class Character_Puffer : Character {
	/// <summary>
	/// The new modifier hides an inherited delegate of the same name; this event is raised whenever
	/// hit_react ends.
	/// </summary>
	new public delegate void HitReactCompleteDelegate(Character sender);
	public event HitReactCompleteDelegate NotifyHitReactComplete;
	
	private delegate void UpdateDelegate();
	/// <summary>
	/// Swapped between MainUpdate and PausedUpdate by OnPause and OnResume, and called from Update
	/// after the base update.
	/// </summary>
	UpdateDelegate ActiveUpdate;
	
	private AnimController 	animController;
	
	private CastleGates castleGates;
	
	public float bombDamage = 10.0f;
	
	/// <summary>
	/// Seconds spent in dying before the switch to dead.
	/// </summary>
	private const float dyingTime = 0.5f;
	private float dyingTimer;
	private Tweener diveTweener;
	
	
	public class StateData_Spit: StateMachine.StateData {
		public GameObject	target;
	}
	
	public class StateData_Dive: StateMachine.StateData {
		public GameObject	target;
	}
	
	private class StateData_HitReact: StateMachine.StateData {
		
	}
	
	
	protected override void Awake() {
		base.Awake();
		
		animController = GetComponent<AnimController>();
		
		// Awake needs a CastleGates object in the scene; the dive target and the health it damages
		// come from it.
		GameObject castleGatesObj = GameObject.Find ("CastleGates");
		castleGates = castleGatesObj.GetComponent<CastleGates>();
	}
	
	protected override void Start() {
		base.Start();
		
		attr_character.Health = attr_character.health_initial;
		
		// Puffers spawned with bAscending false get their sprite flipped horizontally.
		if(!trackAttributes.spawnAttributes.bAscending) {
			animController.FlipX ();
		}
		
		ActiveUpdate = MainUpdate;
		GotoState ("idle");
	}
	
    //**** state machine management ****
    protected override void InitStates() {
        base.InitStates();
		
		AddState(new StateMachine.State("idle",		   	    null,                   IdleUpdate,             IdleBegin,                 IdleEnd));
		AddState(new StateMachine.State("fly",		   	    null,                   FlyUpdate,             	FlyBegin,                  FlyEnd));
		AddState(new StateMachine.State("spit", 		   	    new StateData_Spit(),   SpitUpdate,             SpitBegin,                 SpitEnd));
		AddState(new StateMachine.State("dive", 		   	    new StateData_Dive(),   DiveUpdate,             DiveBegin,                 DiveEnd));
		// hit_react, dying and dead also pass a check that receives the requested next state; the
		// other states pass none.
		AddState(new StateMachine.State("hit_react",	   	new StateData_HitReact(), 	HitReactUpdate,        	HitReactBegin, 				HitReactEnd,				null, 		HitReactTransitionOutAllowed));
		AddState(new StateMachine.State("dying",		    null,                   DyingUpdate,            DyingBegin,                DyingEnd,                   null,       DyingTransitionOutAllowed));
		AddState(new StateMachine.State("dead",		   	    null,                   DeadUpdate,             DeadBegin,                 DeadEnd,           			null,       DeadTransitionOutAllowed));
    }
	
	/// <summary>
	/// Empty override, so the base class's balloon handling does not run for puffers.
	/// </summary>
	protected override void handleBalloonImpact(Balloon balloon) {
	}
	
	protected override void Update() {
		base.Update();
		ActiveUpdate();
	}
	
	public void MainUpdate(){
		
	}
	
	public void PausedUpdate(){
		
	}
	
	public override void OnPause () {
		base.OnPause();
		ActiveUpdate = PausedUpdate;
	}
	
	public override void OnResume () {
		base.OnResume();
		ActiveUpdate = MainUpdate;
	}
	
	protected override void handleWaterChanged(Attribute_Basic sender, int water, int waterDelta){
		base.handleWaterChanged (sender, water, waterDelta);
		// Only water gains while alive count; losses and any change once dying or dead are
		// ignored.
		if(IsInState("dying") || IsInState("dead") || waterDelta <= 0){
			return;
		}
		//health becomes a function of water.
		//set water to 0, and update health, with a modifier and the original water amount
		attr_character.Health -= attr_character.Water * waterDamageModifier;
		attr_character.Water = 0;
	}
	
	protected override void handleHealthChanged(Attribute_Basic sender, float health, float healthDelta){
		base.handleHealthChanged (sender, health, healthDelta);
		// Exactly zero health does not start dying; only a value below zero does.
		if(health < 0){
			GotoState("dying");
		}
	}
	
	
/*******************************************************************************
* idle state
*******************************************************************************/		
	protected virtual void IdleBegin(StateMachine.State beginState, StateMachine.State endState) {
		// Each active state turns AI and health regeneration on when it begins, and its end turns
		// AI off.
		AIEnabled = true;
		attr_character.HealthRegenEnabled = true;
		animController.Play("idle");
	}
	
	protected virtual void IdleEnd(StateMachine.State beginState, StateMachine.State endState) {
		AIEnabled = false;
	}
	
	protected virtual void IdleUpdate(StateMachine.State currentState) {
		
	}		
	
/*******************************************************************************
* fly state
*******************************************************************************/			
	
	protected void FlyBegin(StateMachine.State beginState, StateMachine.State endState) {
		AIEnabled = true;
		attr_character.HealthRegenEnabled = true;
		animController.Play("fly");
		if(movementController != null){
			movementController.MoveForward();
		}
	}
	
	protected void FlyEnd(StateMachine.State beginState, StateMachine.State endState) {
		AIEnabled = false;
	}
	
	protected void FlyUpdate(StateMachine.State currentState) {
		
	}			
	
/*******************************************************************************
* spit state
*******************************************************************************/		
	protected virtual void SpitBegin(StateMachine.State beginState, StateMachine.State endState) {
		AIEnabled = true;
		attr_character.HealthRegenEnabled = true;
		animController.Play("spit");
		if(movementController != null){
			movementController.HoldGround();
		}
	}
	
	public virtual void OnSpitComplete() {
	
	}
	
	protected void SpitEnd(StateMachine.State beginState, StateMachine.State endState) {
		AIEnabled = false;
	}
	
	protected void SpitUpdate(StateMachine.State currentState) {
		
	}		
	
/*******************************************************************************
* dive state
*******************************************************************************/		
	protected virtual void DiveBegin(StateMachine.State beginState, StateMachine.State endState) {
		AIEnabled = true;
		attr_character.HealthRegenEnabled = true;
		animController.Play("dive");
		if(movementController != null){
			movementController.HoldGround();
		}
		
		// Moves localPosition to the gates' world position over one second, easing in so it speeds
		// up toward the end.
		diveTweener = HOTween.To (transform, 1.0f, 
			new TweenParms().
				Prop ("localPosition", castleGates.transform.position).
				Ease (EaseType.EaseInQuint).
				OnComplete (OnDiveComplete));
	}
	
	public virtual void OnDiveComplete() {
		Attribute_Basic attr = castleGates.GetComponent<Attribute_Basic>();
		attr.Health -= bombDamage;
		
		// Leaving dive runs DiveEnd, which kills the tween; dead then destroys the object.
		GotoState ("dead");
	}
	
	protected void DiveEnd(StateMachine.State beginState, StateMachine.State endState) {
		AIEnabled = false;
		diveTweener.Kill();
	}
	
	protected void DiveUpdate(StateMachine.State currentState) {
		
	}		
	
	
/*******************************************************************************
* hit_react state
*******************************************************************************/			
	private StateData_HitReact GetData_HitReact(StateMachine.State state){
		// Valid only for the hit_react state, whose data is a StateData_HitReact.
		return (StateData_HitReact)state.data;
	}
	
    protected bool HitReactTransitionOutAllowed(StateMachine.State newState) {
        // The reaction can be cut short only by death; otherwise OnReactComplete ends it by going
        // to idle.
        return (newState.Name == "idle" || newState.Name == "dying") ? true : false;
    }
	
	protected virtual void HitReactBegin(StateMachine.State beginState, StateMachine.State endState) {
		AIEnabled = false;
		if(movementController != null){
			movementController.HoldGround();
		}
		animController.Play("hit heavy", OnReactComplete);
	}
	
	public virtual void OnReactComplete(string animName){
		GotoState ("idle");
	}
	
	protected void HitReactEnd(StateMachine.State beginState, StateMachine.State endState) {
		// Listeners hear of completion on any exit, including into dying.
		if(NotifyHitReactComplete != null){
			NotifyHitReactComplete(this);
		}
		AIEnabled = true;
	}
	
	protected void HitReactUpdate(StateMachine.State currentState) {
		
	}		
	
	
/*******************************************************************************
* Dying state
*******************************************************************************/		
    protected bool DyingTransitionOutAllowed(StateMachine.State newState) {
        return (newState.Name == "dead") ? true : false;
    }
	
	protected virtual void DyingBegin(StateMachine.State beginState, StateMachine.State endState) {
		if(movementController != null){
			movementController.HoldGround();
		}
		AIEnabled = false;
		attr_character.HealthRegenEnabled = false;
		animController.Play("dying");
		
		GameObject globalsObj = GameObject.Find("StaticGlobals");
		// Without StaticGlobals or its manager, unregistering is skipped rather than failing.
		SpatialQueryManager manager = globalsObj != null ? globalsObj.GetComponent<SpatialQueryManager>() : null;
		if(manager != null){
			manager.unregisterTrackObject(this);
		}
		
		if(GetComponent<WaterAbsorber>() != null){
			Destroy(GetComponent<WaterAbsorber>());
		}
		
		gameObject.layer = 13;
		EnableColliders (false);
		// DyingUpdate counts this down by frame time; at 60 frames per second about 30 updates
		// pass before dead.
		dyingTimer = dyingTime;
	}
	
	protected void DyingEnd(StateMachine.State beginState, StateMachine.State endState) {
		EnableColliders (false);
	}
	
	protected void DyingUpdate(StateMachine.State currentState) {
		dyingTimer -= Time.deltaTime;
		if(dyingTimer <= 0.0f){
			DyingComplete();
		}
	}
	
	protected void DyingComplete() {
		GotoState("dead");
	}
		
	
/*******************************************************************************
* Dead state
*******************************************************************************/			
    protected bool DeadTransitionOutAllowed(StateMachine.State newState) {
        // No exit is allowed, so once dead the puffer stays there until destroyed.
        return false;
    }
	
	protected void DeadBegin(StateMachine.State beginState, StateMachine.State endState) {
		// Unity destroys the object at the end of the frame, so the rest of this frame's calls
		// still run on it.
		Destroy (gameObject);
	}
	
	protected void DeadEnd(StateMachine.State beginState, StateMachine.State endState) {
	}
	
	protected void DeadUpdate(StateMachine.State currentState) {
	}		
}
