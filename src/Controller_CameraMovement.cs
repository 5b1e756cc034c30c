/*
 * Pans and pinch-zooms a camera inside a rectangle set by two corner bounds. Input handlers
 * registered with the inherited input listener drive a state machine of idle, move and zoom. A
 * drag pans only while in move, a pinch resizes only while in zoom, and lifting a finger or ending
 * a pinch returns to idle. Each new position set here is clamped so the view stays inside the
 * bounds for the current or target size. Two HOTween helpers provide eased moves and zooms that
 * replace any tween of the same kind already running.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

[AddComponentMenu("2D Framework/Camera/Free Camera")]
public class Controller_CameraMovement : Controller {

	// **** Classes ****
	// [ MOVE ] ================================
	class StateData_Move : StateMachine.StateData
	{
	}
	// =========================================
	
	// [ ZOOM ] ================================
	class StateData_Zoom : StateMachine.StateData
	{
	}
	
	// ** Members **
	public Camera controlledCamera;
	public Vector2 cameraBound_LowerLeft;
	public Vector2 cameraBound_UpperRight;
	
	Tweener tweener_position;
	Tweener tweener_zoom;
	
	/// <summary>
	/// Holds the size a zoom tween is heading for, so Position_Interp can clamp against the final
	/// size. It stays 0 until Zoom_Interp runs, and at 0 the clamp uses the bare bounds.
	/// </summary>
	float zoom_target = 0; // The value the camera's orthographicSize N will be, once tween is over		
		
	// ** Properties **
	public bool AutomaticMaxCameraSize;
	
	public float maxCameraSize = 20; // maximum size of camera. increasing this zooms OUT, decreasing zoom IN
	public float minCameraSize = 10;
	public float sensitivity_movement = 1f;
	public float sensitivity_zoom = 1f;
	
	// ** MonoBehaviour Events **
	protected override void Awake()
	{
		base.Awake();
		
		if (controlledCamera == null)
		{
			controlledCamera = GetComponent<Camera>();
		}
		
		if( AutomaticMaxCameraSize )
		{
			// This is half the bound height, since orthographicSize is half the view height.
			// Bounds from y 0 to 30 give a max size of 15, so fully zoomed out the view spans the
			// bounds exactly in height.
			maxCameraSize = ( cameraBound_UpperRight.y - cameraBound_LowerLeft.y ) * 0.5f;
		}

	}	
	
	// Use this for initialization
	protected override void Start () {	
		base.Start();
	}	
	protected override void Update () {
		base.Update();
	}
	
	// ** STATE MACHINE **
	protected override void InitStates()
	{	
		base.InitStates();
		
		// Idle
		AddState(new StateMachine.State("idle"));
		
		// Move
		AddState(new StateMachine.State("move", null,
				MoveUpdate));
		
		// pinchzoom
		AddState(new StateMachine.State("zoom", null,			        
			ZoomUpdate, 
			ZoomBegin, 
			ZoomEnd,
			null,
			Zoom_IsTransitionOutAllowed));
			
	}
	
	// ** Behavioral Assistance **	
	// handle input	
	public override void RegisterInputEvents()
	{		
		base.RegisterInputEvents();
		
		inputListener.OnFingerDown += Input_OnFingerDown;
		inputListener.OnFingerUp += Input_OnFingerUp;		

		inputListener.OnFingerDragBegin += Input_OnFingerDragBegin;
		inputListener.OnFingerDragMove += Input_OnFingerDragMove;		
		inputListener.OnFingerDragEnd += Input_OnFingerDragEnd;		

		inputListener.OnPinchBegin += Input_OnPinchBegin;
		inputListener.OnPinchMove += Input_OnPinchMove;
		inputListener.OnPinchEnd += Input_OnPinchEnd;
	}
	public override void UnRegisterInputEvents()
	{
		base.UnRegisterInputEvents();		
		
		inputListener.OnFingerDown -= Input_OnFingerDown;
		inputListener.OnFingerUp -= Input_OnFingerUp;

		inputListener.OnFingerDragBegin -= Input_OnFingerDragBegin;
		inputListener.OnFingerDragMove -= Input_OnFingerDragMove;		
		inputListener.OnFingerDragEnd -= Input_OnFingerDragEnd;

		inputListener.OnPinchBegin -= Input_OnPinchBegin;
		inputListener.OnPinchMove -= Input_OnPinchMove;
		inputListener.OnPinchEnd -= Input_OnPinchEnd;
	}
	

	// Update the position of the camera, from the User's movement input	
	Vector3 GetClampedCameraPosition(Vector3 desiredPosition, float orthoSize)
	{		
		// ensures that the camera cannot pass the edge of the level.
		// the camera bounds are defined in the editor; the screen aspect and orthoSize are taken into account
		float leftBound = cameraBound_LowerLeft.x + orthoSize * GetComponent<Camera>().aspect;
		// The half-width is the size times the aspect. With bounds x 0 to 40, size 5 and aspect
		// 1.6, the camera centre is held between 8 and 32.
		float rightBound = cameraBound_UpperRight.x - orthoSize * GetComponent<Camera>().aspect;
		
		float bottomBound = cameraBound_LowerLeft.y + orthoSize;
		float topBound = cameraBound_UpperRight.y - orthoSize;
		
		return new Vector3(Mathf.Clamp (desiredPosition.x, leftBound, rightBound),
			Mathf.Clamp (desiredPosition.y, bottomBound, topBound),
			desiredPosition.z);
	}
	
	void Zoom_Interp(float value, float duration)
	{
		zoom_target = value;
		
		if (tweener_zoom != null)
		{
			// Killing the old tween first keeps two tweens from driving orthographicSize at once.
			tweener_zoom.Kill();			
		}
		
		tweener_zoom = HOTween.To(controlledCamera, duration,
			new TweenParms().Prop("orthographicSize", value)
				.Ease(EaseType.EaseInOutCubic)
			);
	}	
	void Position_Interp(Vector3 value, float duration)
	{	
		// Clamps with zoom_target rather than the live size, so a move started during a zoom tween
		// fits the view as it will be once the zoom ends.
		Vector3 clampedPosition =  GetClampedCameraPosition(value, zoom_target);
		
		if (tweener_position != null)
		{			
			tweener_position.Kill();
		}
		
		tweener_position = HOTween.To(transform, duration,
			new TweenParms().Prop ("position", clampedPosition)
				.Ease(EaseType.EaseInOutCubic));
	}
	
	// == Input Events ==
	// BEGIN INPUT EVENT DELEGATES =============================================	
	public bool Input_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		return true;
	}			
	public bool Input_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{		
		// Any finger lift ends a pan or a zoom.
		GotoState("idle");
		return true;
	}

	// single finger
	public bool Input_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		return true;
	}
	public bool Input_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{

		// Zoom_IsTransitionOutAllowed only lets zoom hand over to idle, so this request for move
		// may not take effect. The IsInState check keeps a drag from panning during a pinch.
		GotoState("move");
		
		if (IsInState ("move"))
		{			
			Vector3 dist = ScreenToWorldVector (delta) * sensitivity_movement;
			// Subtracting the world-space drag moves the camera against the finger, so the scene
			// appears to follow it.
			Vector3 desiredPosition = transform.position - dist;			
			Vector3 clampedPosition = GetClampedCameraPosition(desiredPosition, controlledCamera.orthographicSize);
			transform.position = clampedPosition;
		}
		return true;
	}	
	public bool Input_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (IsInState ("move"))
		{
			GotoState ("idle");
		}
		return true;
	}

	// multi finger		
	public bool Input_OnPinchBegin (Vector2 fingerPos1, Vector2 fingerPos2)
	{
		GotoState("zoom");
		return true;
	}	
	public bool Input_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{		
		GotoState("zoom");
		if (IsInState ("zoom"))
		{
			// Spreading the fingers gives a positive delta and shrinks the size (zoom in). The
			// step is divided by the current size: delta 5 at size 10 with sensitivity 1 gives
			// size 9.5.
			float diff = -1*(delta / controlledCamera.orthographicSize) * sensitivity_zoom;
			float size =  Mathf.Clamp(diff + controlledCamera.orthographicSize,minCameraSize,maxCameraSize);
			controlledCamera.orthographicSize = size;
			// A new size changes the margins, so the position is clamped again against it.
			transform.position =  GetClampedCameraPosition(transform.position, size);
		}
		return true;
	}		
	public bool Input_OnPinchEnd (Vector2 fingerPos1, Vector2 fingerPos2)
	{
		GotoState("idle");
		return true;
	}
	// END INPUT EVENT DELEGATES ===============================================
	
	// [ MOVE ]
	StateData_Move GetData_Move(StateMachine.State state)
	{
		return (StateData_Move)state.data;
	}
	protected bool Move_IsTransitionOutAllowed(StateMachine.State newState)
	{
		return true;
	}	
	protected void MoveBegin(StateMachine.State beginState, StateMachine.State endState)
	{		
	}			
	protected void MoveEnd(StateMachine.State beginState, StateMachine.State endState)
	{
	}			
	protected void MoveUpdate(StateMachine.State currentState)
	{		
	}	
	
	// [ ZOOM ]
	StateData_Zoom GetData_Zoom(StateMachine.State state)
	{
		return (StateData_Zoom)state.data;
	}
	protected bool Zoom_IsTransitionOutAllowed(StateMachine.State newState)
	{
		// The comparison is by state name, so it must match the string given to AddState.
		return (newState.Name == "idle");
	}		
	protected void ZoomBegin(StateMachine.State beginState, StateMachine.State endState)
	{
	}	
	protected void ZoomEnd(StateMachine.State beginState, StateMachine.State endState)
	{
	}	
	protected void ZoomUpdate(StateMachine.State currentState)
	{		
	}
}
