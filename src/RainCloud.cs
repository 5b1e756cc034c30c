/*
 * A cloud that rains droplets while it has water. A finger down switches its state machine from
 * idle to rain. Rain spends water on batches of drops at a fixed interval and falls back to idle
 * once too little is left, and idle turns water regeneration back on. Update copies the water
 * level onto a child progress bar when there is one.
 */
using UnityEngine;

/// <summary>
/// Rain Cloud
/// </summary>
[RequireComponent(typeof(DropletGenerator))]
[RequireComponent(typeof(Attribute_Basic))]
public class RainCloud : StateMachineObject
{
	private DropletGenerator dropletGenerator;
	private float tickTimer;
	public float tickTime = 0.1f;
	public int numDropsPerTick = 1;
	private Attribute_Basic attr_basic;

	public Vector3 baseInitialVelocity;

	private InputListener inputListener;
	
	private ProgressBar waterMeter;

	// Use this for initialization
	protected override void Start () {
		base.Start ();
		AddState (new StateMachine.State ("idle", null, IdleUpdate, IdleBegin, IdleEnd));
		AddState (new StateMachine.State ("rain", null, RainUpdate, RainBegin, RainEnd));		

		dropletGenerator = GetComponent<DropletGenerator> ();
		// Start expects an InputListener on the same object; nothing else assigns this field.
		if (inputListener == null) {
			inputListener = GetComponent<InputListener>();
		}
		attr_basic = GetComponent<Attribute_Basic>();
		
		//init input
		inputListener.OnFingerDown += Input_OnFingerDown;
		
		//init water meter
		waterMeter = GetComponentInChildren<ProgressBar>();
		if(waterMeter != null){
			waterMeter.Initialize((float)attr_basic.waterMax, (float)attr_basic.Water, null);
		}
		GotoState("idle");
	}
	
	protected override void Update ()
	{
		base.Update ();
		if(waterMeter != null) {
			waterMeter.CurrentValue = attr_basic.Water;
		}
	}
	
	// BEGIN INPUT EVENT DELEGATES =============================================
	public bool Input_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		GotoState ("rain");
		return true;
	}
	// END INPUT EVENT DELEGATES =============================
	
	// [ IDLE ]
	protected virtual void IdleBegin (StateMachine.State beginState, StateMachine.State endState)
	{
		attr_basic.WaterRegenEnabled = true;
	}
	protected virtual void IdleEnd (StateMachine.State beginState, StateMachine.State endState)
	{

	}
	protected virtual void IdleUpdate (StateMachine.State currentState)
	{
	}

	// [ RAIN]
	protected virtual void RainBegin (StateMachine.State beginState, StateMachine.State endState)
	{
		// Starting a full interval out delays the first batch by tickTime.
		tickTimer = tickTime;
		attr_basic.WaterRegenEnabled = false;
	}
	protected virtual void RainEnd (StateMachine.State beginState, StateMachine.State endState)
	{

	}
	protected virtual void RainUpdate (StateMachine.State currentState)
	{
		tickTimer -= Time.deltaTime;
		if (tickTimer <= 0) {
			if (attr_basic.Water >= numDropsPerTick) {
				dropletGenerator.Generate (numDropsPerTick, baseInitialVelocity, 1);
				// Adding tickTime rather than resetting carries the overshoot forward. With
				// tickTime 0.1 and a 0.25 s frame the timer is left at -0.05, so the next frame
				// fires again.
				tickTimer += tickTime;
				attr_basic.Water -= numDropsPerTick;			
			}

			// This is checked after spending, so with Water 3 and 2 drops per tick one batch
			// leaves 1 and the cloud returns to idle at once.
			if(attr_basic.Water < numDropsPerTick) {
				GotoState ("idle");
			}
		}
	}

}
