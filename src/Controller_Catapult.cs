/*
 * Turns finger input into catapult launches through the idle, flick, drag and disabled states. A
 * finger down enters flick and anchors a tether between the held balloon and the finger. Each
 * frame the balloon is pulled toward the finger while its smoothed velocity is tracked. If the
 * finger goes far enough and the balloon keeps pace, flick becomes drag, and the catapult is put
 * into drag too. Finger up launches, then returns to idle.
 */
using UnityEngine;
using State = StateMachine.State;
using StateData = StateMachine.StateData;

public class Controller_Catapult : Controller
{
	private Catapult catapult;
	
	[System.Serializable]
	public class FlickAttributes
	{
		internal Vector2 flick_StartPosition;		//Where the screen touch originated from
		internal Vector2 flick_BasePosition;		//The base of the tether - where the input will launch from
		/// <summary>
		/// Latest finger position in world space; the base is pulled toward it.
		/// </summary>
		internal Vector2 flick_TetherPosition;
		
		public float flick_TetherStrength = 10f;
		public float flick_LaunchStrength = 50f;
		
		internal Vector2 vel_approx;								//Approximation of the velocity if using UpdateVelocityApproximation
		public bool bUseVelocityApproximation = true;
		/// <summary>
		/// Share of the previous approximation kept each update. 0.4 keeps 40% of the old value and
		/// takes 60% of the new one.
		/// </summary>
		public float vel_pastWeight = .4f;
		/// <summary>
		/// Approximations shorter than this are zeroed.
		/// </summary>
		internal float vel_smallVelocity = .0001f;
	}
	
	[System.Serializable]
	public class DragAttributes
	{
		/// <summary>
		/// Minimum world distance from the touch start before drag mode is considered.
		/// </summary>
		public float drag_DistanceThreshold = 5000;
		/// <summary>
		/// Allowed base-to-tether gap for each drag_BaseDeltaBasis units of start-to-tether
		/// distance.
		/// </summary>
		public float drag_BaseDeltaThreshold = 4;
		public float drag_BaseDeltaBasis = 10;
		
		public float drag_LaunchStrength = 100;
	}
	
	public FlickAttributes flickAttributes;
	public DragAttributes dragAttributes;
	
	/// <summary>
	/// Clamp range for flick launch acceleration.
	/// </summary>
	public float launch_SpeedMax = 3000;
	public float launch_SpeedMin = 100;
	
	private class StateData_Idle : StateData
	{
		//Nothing
	}
	
	private class StateData_Flick : StateData
	{
		//Nothing
	}
	
	private class StateData_Drag : StateData
	{
		//Nothing
	}
	
	protected override void Awake()
	{
		base.Awake();
		catapult = GetComponent<Catapult>();
	}
	
	protected override void Start()
	{
		base.Start ();
		// Lets a catapult pumpFail move this controller to disabled.
		catapult.Register_OnStateBegan(Contraption_StateBegan);
		GotoState("idle");
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	public override void RegisterInputEvents()
	{
		base.RegisterInputEvents();
		inputListener.OnFingerDown += Input_OnFingerDown;
		inputListener.OnFingerUp += Input_OnFingerUp;
		inputListener.OnFingerMove += Input_OnFingerMove;
		
		inputListener.OnFingerDragBegin += Input_OnFingerDragBegin;
		inputListener.OnFingerDragMove += Input_OnFingerDragMove;
		inputListener.OnFingerDragEnd += Input_OnFingerDragEnd;
	}
	
	public override void UnRegisterInputEvents()
	{
		base.UnRegisterInputEvents();
		inputListener.OnFingerDown -= Input_OnFingerDown;
		inputListener.OnFingerUp -= Input_OnFingerUp;
		inputListener.OnFingerMove -= Input_OnFingerMove;
		
		inputListener.OnFingerDragBegin -= Input_OnFingerDragBegin;
		inputListener.OnFingerDragMove -= Input_OnFingerDragMove;
		inputListener.OnFingerDragEnd -= Input_OnFingerDragEnd;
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
		AddState(new State ("flick",
			new StateData_Flick(),
			this.FlickUpdate,
			this.FlickBegin,
			this.FlickEnd,
			null,
			this.Flick_IsTransitionOutAllowed
		));
		AddState(new State("drag",
			new StateData_Drag(),
			this.DragUpdate,
			this.DragBegin,
			this.DragEnd,
		    null,
			this.Drag_IsTransitionOutAllowed
		));
		AddState(new State("disabled"));
	}
	
	protected void UpdateTether ()
	{
		Vector2 tetherDirection = flickAttributes.flick_TetherPosition - flickAttributes.flick_BasePosition;
		float tetherLength = tetherDirection.magnitude;
		tetherDirection.Normalize();
		
		// Spring pull: speed is distance times tether strength. Take base (0, 0), tether (4, 0)
		// and strength 10: the velocity is (40, 0), and a 0.02 s frame moves the base to (0.8, 0).
		float pullSpeed = (tetherLength * flickAttributes.flick_TetherStrength);
		Vector2 tetherVelocity = tetherDirection * pullSpeed;
		UpdateVelocityApproximation(tetherVelocity);
		flickAttributes.flick_BasePosition += tetherVelocity * Time.deltaTime;
		
		//Update position
		catapult.UpdateLoadedPosition (flickAttributes.flick_BasePosition);
		Debug.DrawLine (flickAttributes.flick_StartPosition, flickAttributes.flick_BasePosition, Color.white, 0,false);
		Debug.DrawLine (flickAttributes.flick_BasePosition, flickAttributes.flick_TetherPosition, Color.red, 0, false);
	}
	
	//VELOCITY APPROXIMATION - used by flick state to improve launch consistency
	private void UpdateVelocityApproximation(Vector2 vel){
		// Exponential smoothing. With weight 0.4, a previous (0, 0) and a new (40, 0) give (24,
		// 0).
		flickAttributes.vel_approx = vel*(1-flickAttributes.vel_pastWeight) + flickAttributes.vel_approx*flickAttributes.vel_pastWeight;
		
		if(Mathf.Abs(flickAttributes.vel_approx.magnitude) < flickAttributes.vel_smallVelocity)
			flickAttributes.vel_approx *= 0;
	}
	
	//HANDLE INPUT
	public bool Input_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		// Positions are recorded only if flick was entered. The base starts at the held balloon's
		// x and y.
		if(GotoState("flick"))
		{
			flickAttributes.flick_StartPosition = Camera.main.ScreenToWorldPoint(fingerPos);
			flickAttributes.flick_BasePosition = catapult.GetLoadedPosition ();
			flickAttributes.flick_TetherPosition = flickAttributes.flick_StartPosition;
		}
		
		return true;
	}
		
	public bool Input_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if(IsInState("flick"))
		{
			Vector2 flick_EndPosition = Camera.main.ScreenToWorldPoint(fingerPos);
			// A release closer than 2 world units to the touch start launches nothing.
			if( (flickAttributes.flick_StartPosition - flick_EndPosition).magnitude >= 2)
			{
				Vector2 trajectory;
				if(flickAttributes.bUseVelocityApproximation)
					trajectory = flickAttributes.vel_approx;
				else
					trajectory = flickAttributes.flick_TetherPosition - flickAttributes.flick_BasePosition;
				
				// Acceleration uses the length before normalising. A length of 20 times strength
				// 50 gives 1000, inside the default 100 to 3000 range. A length of 1 gives 50,
				// which is clamped up to 100.
				float accel = trajectory.magnitude * flickAttributes.flick_LaunchStrength;
				
				trajectory.Normalize();
				
				accel = Mathf.Clamp(accel, launch_SpeedMin, launch_SpeedMax);
				
				catapult.LaunchProjectile(trajectory, accel);
			}
		}
		else if(IsInState ("drag"))
		{
			// A drag release always goes straight down at a fixed strength. DragBegin asked the
			// catapult to enter drag, which makes LaunchProjectile take its drop path.
			Vector2 trajectory = new Vector2(0,-1);
			float accel = dragAttributes.drag_LaunchStrength;
			
			catapult.LaunchProjectile(trajectory, accel);
		}
		
		// Every finger up ends in idle, whether or not anything launched.
		GotoState("idle");
		return true;
	}
	
	public bool Input_OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if(IsInState("flick") || IsInState("drag"))
		{
			// Only the tether target follows the finger; UpdateTether moves the balloon.
			flickAttributes.flick_TetherPosition = Camera.main.ScreenToWorldPoint(fingerPos);
		}
		
		return true;
	}
	
	public bool Input_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if(IsInState("disabled"))
		{
			return true;
		}
		
		return true;
	}
	
	public bool Input_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		return true;
	}
	
	public bool Input_OnFingerDragEnd (int fingerIndex, Vector2 fingerPos)
	{
		return true;
	}
	//\end
	
	//HANDLE CONTRAPTION EVENTS
	public void Contraption_StateBegan(State newState, State oldState)
	{
		if(newState.Name == "pumpFail")
		{
			GotoState("disabled");
		}
	}
	//\end
	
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
	
	//FLICK
	private StateData_Flick GetData_Flick(State state)
	{
		return state.data as StateData_Flick;
	}
	
	protected bool Flick_IsTransitionOutAllowed (State newState)
	{
		return true;
	}

	protected void FlickBegin (State beginState, State endState)
	{
		return;
	}
	
	protected void FlickEnd (State beginState, State endState)
	{
	}

	protected void FlickUpdate(State currentState)
	{
		UpdateTether();
		
		// The check runs after the tether update, so it sees this frame's base position.
		if(ShouldActivateDragMode())
		{
			GotoState("drag");
		}
	}
	
	private bool ShouldActivateDragMode()
	{
		// Drag needs the finger at least drag_DistanceThreshold from the start, with the balloon
		// close behind it. With a start distance of 6000, the allowed base-to-tether gap is 4 ×
		// 6000 / 10 = 2400.
		float startTetherDisplacement = (flickAttributes.flick_TetherPosition - flickAttributes.flick_StartPosition).magnitude;
		if(startTetherDisplacement < dragAttributes.drag_DistanceThreshold)
			return false;
		
		float baseTetherDisplacement = (flickAttributes.flick_TetherPosition-flickAttributes.flick_BasePosition).magnitude;
		float basis_coeff = startTetherDisplacement/dragAttributes.drag_BaseDeltaBasis;
		float delta_base = dragAttributes.drag_BaseDeltaThreshold*basis_coeff;
		
		if(baseTetherDisplacement > delta_base)
			return false;
		
		return true;
	}
	//\END
	
	//DRAG
	private StateData_Drag GetData_Drag(State state)
	{
		return state.data as StateData_Drag;
	}
	
	protected bool Drag_IsTransitionOutAllowed (State newState)
	{
		return true;
	}

	protected void DragBegin (State beginState, State endState)
	{
		// Puts the catapult into drag so that the release launches as a drop.
		catapult.GotoState("drag");
	}
	
	protected void DragEnd (State beginState, State endState)
	{
	}

	protected void DragUpdate(State currentState)
	{
		// The balloon keeps following the finger, and no further mode check runs.
		UpdateTether();
	}
	//\END
}
