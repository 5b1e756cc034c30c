/*
 * Spawns a balloon, holds it at a launch socket and fires it, all driven by a state machine. Start
 * enters reset, which passes to reload. Reload waits a short cooldown, then LoadBalloon creates a
 * balloon, hands it to the pump and enters loaded. LaunchProjectile fills the drop or fire state
 * data, and that state's Begin launches the balloon, releases it and returns to reload. An explode
 * on the held balloon leads through pumpFail back to reload as well.
 */
using UnityEngine;
using State = StateMachine.State;
using StateData = StateMachine.StateData;

public class Catapult : LayerObject
{
	public Balloon balloon_template;
	public Vector2 socket_launch;
	public Pump pump;
	
	/// <summary>
	/// The balloon currently held. LoadBalloon sets it; UnloadBalloon clears it and drops its state
	/// listener, so a launched balloon no longer reports back here.
	/// </summary>
	private Balloon balloon_loaded = null;
	
	private class StateData_Drop : StateData
	{
		public Vector3 trajectory;
		public float accel;
		public float angularAccel;
	}
	
	private class StateData_Fire : StateData
	{
		public Vector3 trajectory;
		public float accel;
		public float angularAccel;
	}
	
	/// <summary>
	/// reloadFinishTime is an absolute time since level load, set on entering reload;
	/// reloadCooldown is the wait in seconds.
	/// </summary>
	private class StateData_Reload : StateData
	{
		public float reloadFinishTime;
		public float reloadCooldown = .1f;
	}
	
	/// <summary>
	/// Each state gets a name, optional data, Update, Begin and End callbacks, and sometimes
	/// transition checks. Drop and fire carry data that LaunchProjectile fills in before entering
	/// them.
	/// </summary>
	protected override void InitStates ()
	{
		base.InitStates ();
		
		AddState(new State("reset",
			null,
			this.ResetUpdate,		//Update
			this.ResetBegin,		//Begin
			this.ResetEnd	//End
		));
		
		AddState(new State("loaded",
			null,
			this.LoadedUpdate,		//Update
			this.LoadedBegin,		//Begin
			this.LoadedEnd,		//End
			null,			//TransitionIn
			this.Loaded_IsTransitionOutAllowed	//Transition Out
		));

		AddState(new State("drag",
			null,
			this.DragUpdate,		//Update
			this.DragBegin,			//Begin
			this.DragEnd,			//End
			null,			//TransitionIn
			this.Drag_IsTransitionOutAllowed	//Transition Out
		));
				
		AddState(new State("drop",
			new StateData_Drop(),
			this.DropUpdate,		//Update
			this.DropBegin,			//Begin
			this.DropEnd,			//End
			null,			//TransitionIn
			this.Drop_IsTransitionOutAllowed //Transition Out
		));
		
		AddState(new State("fire",
			new StateData_Fire (),		//data
			this.FireUpdate,		//Update
			this.FireBegin,		//Begin
			this.FireEnd		//End
		));
		
		AddState(new State("reload",
			new StateData_Reload(),		//data
			this.ReloadUpdate,		//Update
			this.ReloadBegin,		//Begin
			this.ReloadEnd,		//End
			null,			//TransitionIn
			this.Reload_IsTransitionOutAllowed //Transition Out
		));
		
		AddState(new State("pumpFail",
			null,
			this.PumpFailUpdate,		//Update
			this.PumpFailBegin,		//Begin
			this.PumpFailEnd		//End
		));
	}

	// Use this for initialization
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	protected override void Start()
	{
		base.Start ();
		GotoState("reset");
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
	}
	
	public Vector3 GetLaunchPosition()
	{
		// Offsets the catapult position by socket_launch and sets z one unit lower. For example,
		// position (3, 2, 0) with socket (0.5, 1) gives (3.5, 3, -1).
		return new Vector3(transform.position.x + socket_launch.x, transform.position.y + socket_launch.y, transform.position.z-1);
	}
	
	public bool IsLoaded()
	{
		// A held balloon alone is not enough; the catapult must also be in one of the listed
		// states, so launch requests made after a launch or failure are refused.
		return (balloon_loaded != null && (IsInState ("loaded")||IsInState("pump") || IsInState ("drag")));
	}
	
	protected void UnloadBalloon()
	{
		if(balloon_loaded != null)
		{
			balloon_loaded.Unregister_OnStateBegan(Balloon_StateBegan);
			balloon_loaded = null;
		}
	}
	
	protected void LoadBalloon ()
	{
		// Any previous balloon is released first, so only the newest instance stays subscribed.
		UnloadBalloon();
		balloon_loaded = Instantiate (balloon_template, GetLaunchPosition (), balloon_template.transform.rotation) as Balloon;
		if (balloon_loaded != null) {
			balloon_loaded.transform.parent = transform;
			// Subscribing here lets an explode on this balloon move the catapult into pumpFail.
			balloon_loaded.Register_OnStateBegan(Balloon_StateBegan);
			if(pump != null){
				pump.AttachBalloon(balloon_loaded);
			}
			GotoState("loaded");
		} else {
			Debug.LogWarning ("Catapult:LoadBalloon: Failed to instantiate balloon.");
		}
	}
	
	public bool DropMode()
	{
		return true;
	}
	
	public bool FlickMode()
	{
		return true;
	}
	
	public void UpdateLoadedPosition(Vector2 newPosition)
	{
		if (IsInState ("drag") || IsInState("loaded") || IsInState("pump")) {
			if (balloon_loaded != null) {
				// Moves only x and y and keeps the balloon's own z.
				balloon_loaded.transform.position = new Vector3 (newPosition.x, newPosition.y, balloon_loaded.transform.position.z);
			}
		}
	}
	
	public Vector2 GetLoadedPosition()
	{
		// Needs a held balloon; the Vector3 position narrows to x and y.
		return balloon_loaded.transform.position;
	}
	
	public bool LaunchProjectile(Vector3 trajectory, float accel)
	{
		if(!IsLoaded()){
			Debug.Log ("Catapult:LaunchProjectile: Launch failed.");
			return false;
		}
		
		if(IsInState("drag"))
		{
			// In drag the launch becomes a drop, otherwise a fire. Both copy accel into
			// angularAccel, which the Begin methods then scale by a random factor.
			StateData_Drop dropData = GetStateData("drop") as StateData_Drop;
			dropData.trajectory = trajectory;
			dropData.accel = accel;
			dropData.angularAccel = accel;
			
			return GotoState("drop");
		}
		else
		{
			StateData_Fire fireData = GetStateData("fire") as StateData_Fire;
			fireData.trajectory = trajectory;
			fireData.accel = accel;
			fireData.angularAccel = accel;
			
			return GotoState("fire");
		}
	}
	
	//HANDLE STATE EVENTS
	public void Balloon_StateBegan(State newState, State oldState)
	{
		if(newState.Name == "explode")
		{
			GotoState("pumpFail");
		}
	}
	//\end
		
	//RESET
	protected void ResetBegin (State beginState, State endState)
	{
		// Reset passes straight to reload, so the first balloon appears after one cooldown.
		GotoState ("reload");
	}
	
	protected void ResetEnd (State beginState, State endState)
	{
	}
	
	protected void ResetUpdate(State currentState)
	{
	}
	//\RESET
	
	//LOAD
	protected bool Loaded_IsTransitionOutAllowed (State newState)
	{
		if(balloon_loaded == null || IsInState("reload") )
		{
			return false;
		}
		
		return true;
	}
	
	protected void LoadedBegin (State beginState, State endState)
	{
	}
	
	protected void LoadedEnd (State beginState, State endState)
	{
		// Leaving loaded, for any target, detaches the balloon from the pump.
		PumpDetach();
	}
	
	protected void LoadedUpdate(State currentState)
	{
	}
	
	protected void PumpDetach()
	{
		if(pump != null)
		{
			pump.DetachBalloon(false);
		}
	}
	//\LOAD
	
	//DRAG
	protected bool Drag_IsTransitionOutAllowed (State newState)
	{
		return true;
	}
	
	protected void DragBegin (State beginState, State endState)
	{
	}
	
	protected void DragEnd (State beginState, State endState)
	{
	}
	
	protected void DragUpdate(State currentState)
	{
	}
	//\DRAG
	
	//DROP
	private StateData_Drop GetData_Drop(State state)
	{
		return state.data as StateData_Drop;
	}
	
	protected bool Drop_IsTransitionOutAllowed (State newState)
	{
		return true;
	}

	protected void DropBegin (State beginState, State endState)
	{
		StateData_Drop stateData = GetData_Drop(beginState);
		if (stateData==null) {
			Debug.Log ("DropBegin: dropData is null.");
		}
		//Launch the projectile
		float angularAccel = stateData.angularAccel*(Random.value-.5f);
		// The launch must come before UnloadBalloon, which nulls balloon_loaded.
		bool bSuccess = balloon_loaded.GetComponent<Projectile>().LaunchProjectile(stateData.trajectory, stateData.accel, angularAccel);
		
		//Unload
		UnloadBalloon();
		
		// Returns to reload whether or not the launch succeeded; a failure is only logged.
		GotoState("reload");
		
		if(!bSuccess)
		{
			Debug.LogWarning ("Catapult:DropBegin: Failed to drop balloon.");
		}
	}
	
	protected void DropEnd (State beginState, State endState)
	{
	}
	
	protected void DropUpdate(State currentState)
	{
	}
	//\DROP
	
	//FIRE
	private StateData_Fire GetData_Fire(State state)
	{
		return state.data as StateData_Fire;
	}
	
	protected void FireBegin (State beginState, State endState)
	{
		StateData_Fire stateData = GetData_Fire(beginState);
		
		//Launch the projectile
		float angularAccel = stateData.angularAccel*(Random.value-.5f);
		bool bSuccess = balloon_loaded.GetComponent<Projectile>().LaunchProjectile(stateData.trajectory, stateData.accel, angularAccel);
		
		//Unload
		UnloadBalloon();
		
		GotoState("reload");
		
		if(!bSuccess)
		{
			Debug.LogWarning ("Catapult:FireBegin: Failed to launch balloon.");
		}
	}
	
	protected void FireEnd (State beginState, State endState)
	{
	}
	
	protected void FireUpdate(State currentState)
	{
	}
	
	//\FIRE
	
	//RELOAD
	protected bool Reload_IsTransitionOutAllowed (State newState)
	{
		// Only a move to loaded passes this check, so reload is left only through LoadBalloon.
		return (newState.Name == "loaded");
	}
	
	private StateData_Reload GetData_Reload(State state)
	{
		return state.data as StateData_Reload;
	}
	
	protected void ReloadBegin (State beginState, State endState)
	{
		// With the default 0.1 s cooldown, entering reload at 12.0 s sets the finish time to 12.1
		// s.
		GetData_Reload(beginState).reloadFinishTime = Time.timeSinceLevelLoad + GetData_Reload(beginState).reloadCooldown;
	}
	
	protected void ReloadEnd (State beginState, State endState)
	{
	}

	protected void ReloadUpdate(State currentState)
	{
		// Polled every frame in reload. Once the finish time passes, LoadBalloon moves to loaded
		// and the polling stops.
		if(Time.timeSinceLevelLoad >= GetData_Reload(currentState).reloadFinishTime)
		{
			LoadBalloon();
		}
	}
	
	//\RELOAD
	
	//FAIL
	protected void PumpFailBegin (State beginState, State endState)
	{
		// The exploded balloon gets a downward velocity of one unit per second before it is
		// released.
		balloon_loaded.GetComponent<Rigidbody>().velocity = new Vector3(0, -1, 0);
		
		//Unload
		UnloadBalloon();
		
		GotoState("reload");
	}
	
	protected void PumpFailEnd (State beginState, State endState)
	{
	}
	
	protected void PumpFailUpdate(State currentState)
	{
	}
	//\FAIL
}
