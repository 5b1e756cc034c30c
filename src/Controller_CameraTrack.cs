using System;																				// Comparison<T>
using System.Collections;																	// IEnumerator
using System.Collections.Generic;															// IList<T>
using UnityEngine;																			// GameObject
using Holoville.HOTween;																	// HOTween
using Holoville.HOTween.Core;																// TweenDelegate (for form callbacks)
using Holoville.HOTween.Plugins;															// PlugVector3Path
using Holoville.HOTween.Plugins.Core;														// ABSTweenPlugin

using Random = UnityEngine.Random;															// disambiguate Unity.Random and System.Random

/*
 * This class controls moving the camera along a queue of camera target positions.
 * 
 * At this level this class is level independant, and only concerns a physically abstract representation of the world.
 * 
 * This camera is composed of two position interpolations: position and orthographicSize. These tweens are defined by
 * the camera target queue. The client system (like Controller_GamePlay) supplies a defualt queue path that is overridden
 * if a list of camera targets is supplied by the level transistion (see ControllerTransition_HOT_CC). It is possible for
 * the queue to still be empty when the game starts, as it may not be possible to know if a level transition will take place
 * on game start. In this case, a warning used to be given to inform the developer that they should provide a default so that 
 * the player doesn't wind up with a bad view.  This warning doesn't cause any change in game play, but most likely in level
 * play too.
 * 
 * Some degree on interactivity is present: the ability to scroll the view of the camera by moving a finger horizontal.  This
 * is done by iterating the Alpha value of the tweener, which is normally advanced through the tween by Time.deltaTime.
 * 
 * It is desireable for the camera to continue moving after a light touch, absent the player maintaining contact. To accomplish this the
 * controller must calculate an approximate speed of the camera when the player lifts their finger off the input surface.  During game play this is
 * done while the state machine is in state "drag".  The speed is an aggregate of the speed when the player lifts their finger and the average
 * of previous speeds.  The osccilation of the finger's speed causes unpleasant moments of stillness in the artificial view.  Artificial speed
 * helps reduce this.
 */
[AddComponentMenu("2D Framework/Camera/Track Camera")]
public class Controller_CameraTrack : Controller
{
	// Camera selected for tracking, will default to the Camera component on this game object
	public Camera						controlledCamera;
	// Path to camera's target objects in the hierarchy
	public string						controlPointContainerPath					= "CameraTrack";
	// Useful in analysis, can tell HOTween to keep the path around for displaying in the inspector. Useful for reviewing paths in real-time on a phone.
	public bool							bVisualizePath								= false; // for device deployment, not debugging in the editor. Defaults false for performance reasons.
	// In practice the Galaxy S5 is the widest device supported, (900*660) creating an approx. aspect value of 1.364234 for this ratio
	public float						targetAspect								= 1.77778f; // user intends 16:9
	// Distance required to be traveled to yield a complete pass over the track by dragging a finger. Smaller numbers define a shorter track.
	public float						input_distance								= 7f;
	// Causes touch response to be more or less reactive.  Higher weights cause more resistance
	public float						alpha_approxWeight		    				= 0.4f; // bounded 0 ... 1
	// If false, the camera position can overrun the track; let's us return the camera anywhere on the track in the development level
	public Boolean						alphaClamped								= true;
	// Friction modifier to gradually halt the camera
	public float						alpha_timeToRest							= 1f;
	// Artificial speed to supply additional friction to return the camera as the artificial speed of the camera in "settle" is low.
	public float						alpha_settleSpeedModifier					= 10f;
	// Lower number causes camera to have more motion after a fast throw, non zero cause indefinite motion, and not settling.
	public float						alpha_settleActivationThreshold				= 0.0001f;
	// User defined delay before the camera begins accelerated return to default game position
	public float						alpha_returnDelay							= 1;
	// Time it takes camera to return to default game position
	public float						alpha_returnTime                            = 1;
	// Settable to allow vertical movement of the device to scroll the camera side to side.
	public Boolean						input_invertX								= false;

	// Tweeners to control distance of camera to neighboring targets.
	private Tweener						tweener_position;
	/// <summary>
	/// Assigned nowhere in the code shown here.
	/// </summary>
	private Sequence					sequence_position;
	// Controller for camera distance tweening orthographicSize property was motivated out of the inability to get tweener_position to tween
	// between different orthographicSize value targets. 
	private Sequence					sequence_orthoSize;
	// Initial position of finger when welcomed into "drag mode"
	private Vector2						input_previousPosition;
	// Artificial speed to establish continual motion after "settle" fires; allows an easing effect to decorate the settle/return motion
	private float						alpha_approxSpeed;

	/*
	 * The camera's alpha value represents its normalized position on the track. Typically using the former values
	 * of the alpha value is undesireable because of inconsistent track lenghts, so normalizing the output is preferable.
	 * The setter also forces a calculation of approximate camera speed (artificial speed), which is normally used
	 * to create an easing on camera motion, after force has been removed.
	 */
	public float Alpha 
	{ 
		get { return _alpha; } 
		set
		{
			// With alphaClamped the track position stays in 0..1. Unclamped values make the path
			// tween scrub beyond its own ends.
			float newAlpha = alphaClamped ? Mathf.Clamp(value, 0f, 1f) : value;					// offset alpha to allow wiggle room
			float delta = newAlpha - _alpha;														// determine movement amount
			// The speed estimate is fed from the clamped delta, so pushing against either end
			// gives zero speed and no coasting.
			UpdateSpeedApproximation(delta);													// Calculate "artificial speed" by keeping both instantaneous and
																								// previous speeds.  Instantaneous speed is typically much more
																								// abnormal, and is mixed with sampled speeds.

			_alpha = newAlpha;																		// record previous alpha

			// Both tweens are created with duration 1 and AutoKill(false), so alpha scales into
			// their time and they stay alive for repeated GoTo calls.
			tweener_position.GoTo(_alpha * tweener_position.duration);							// NOTE: Tweener sets position on assignment of GoTo, adjusting alpha to a duration
			sequence_orthoSize.GoTo(_alpha * sequence_orthoSize.duration, true);				// NOTE: goTo method attempts to tween to location in spine, not ratio of spine
		}
	}
	// Private backing field for alpha property
	private float _alpha = 0f;



	/*
	 * "InitTrack" creates the tweener that controls position, as well as a sequence of tweens that operate on the orthographicSize property.  
	 * The position tweener is used to move off target to target, orthographicSize is interpolated with a discrete sequence.
	 * 
	 * Since the order of targets is important, we use Sequence for getting orthographicSize because it is composed of other Tweeners, which are
	 * editable via code during development if desireable.  
	 * 
	 * NOTE: There is true board level problem here.  If the user defines a track that is longer than would fit using the input distance as supplied in
	 * the player, then some frames will not be hit.  The Max value for input distance should be Track Length / FPS.  Only so much time can
	 * pass in each frame, so if there is an impossibly long time, frames will be missed.
	 * 
	 * The board level fix is to use the alpha property in some way to determine when the camera should complete the transition AND scroll with that spead.  this
	 * is non-trivial at the moment as it might require two tweening objects operating simultaneously, as opposed to the dual tween thing going on now.
	 */
	private void InitTrack()
	{
		// Find world landmarks, built by the creating level designer (preferrably for level)
		Transform controlPointParent = GameObject.Find(controlPointContainerPath).GetComponent<Transform>();
			
		// Get the camera landmarks from the named container, which is a series of GameObjects, each having a transform, (later a Camera_Target component).
		List<Transform> controlPoints = new List<Transform>(controlPointParent.GetComponentsInChildren<Transform>());
			// Control points are ordered by name with string.CompareTo, not by hierarchy order.
			// Names therefore decide the path order, and "10" sorts before "2".
			controlPoints.Sort((t1, t2) =>   
			{
				// Comparison delegate lamba expression, sorts the control points by name.
				return (t1.name.CompareTo(t2.name)); 
			}); 
			// GetComponentsInChildren also returns the parent itself. It is removed so only child
			// points become targets.
			controlPoints.Remove(controlPointParent);
		
		/*
		 * Note: This assumes that the supplied list of camera targets is a valid path. Please be careful when entering contents in the inspector!!!
		 */
		
		/*
		 * This next bit of code creates a sequence that operates on the orthographicSize two component. 
		 * 
		 * HOTween Sequences are composed of other objects.  The sequence is scrubbed by the Alpha property, so we keep it
		 * alive in the manager by injecting AutoKill(false) as one of the parameters.  The HOTween parameters structure
		 * supports a form of a chaining that allows the enumeration of many properties in one chained call.  The HOTween.To function returns a
		 * Tweener, which can be added to the Sequence to form a chain of tweens.  These calls are analogous to a composite design pattern.
		 */
		sequence_orthoSize = new Sequence(new SequenceParms().Id("sequence_orthoSize").Loops(1, LoopType.Restart).AutoKill(false));		

		// Dividing by the device aspect keeps the horizontal extent the same on every screen. For
		// example, 10 × (1.77778 / 1.33333) ≈ 13.3 on a 4:3 screen.
		float orthoSize = getAdjustedOrthoSize(controlledCamera.orthographicSize);
		
		// set it now for start of tweener
		controlledCamera.orthographicSize = (orthoSize);

		/*
		 * We generate the camera target coordinates now to save some work when we use HOTween.To later.
		 */

		// Note: we could fail this if controlPoints.Count is zero, but let's allow the intentional lack of camera tweeners as a means of turning off
		// the camera, perhaps to keep the level still during development
		Vector3[] arrayOfControlTargets = new Vector3[controlPoints.Count + 1];							// path's first element is the viewRect position, and the last element is the last target
		// put the first in...plus one offset
		arrayOfControlTargets[0] = controlledCamera.transform.position;

		int arrayPosIndex = 1;	// arrayOfControlTargets[0] is player
		foreach(Transform controlPointTransform in controlPoints)
		{
			// For some reason this is allowed in Unity
			if(controlPointTransform == null)
			{
				Debug.LogError("Controller_CameraTrack:Awake: Malformed level data.  Null control point.");
				// break leaves the rest of the array at zero vectors, and the path still includes
				// those slots.
				break;
			}

			// this is a track position
			arrayOfControlTargets[arrayPosIndex] = controlPointTransform.position;

			// this is a sequence parameters
			TweenParms tweenParms;

			// See if we can get a Camera_Target object...and Position object in one call!
			Camera_Target cameraTarget = controlPointTransform.GetComponent<Camera_Target>();
			if(cameraTarget != null)
			{
				float newOrthoSize = getAdjustedOrthoSize(cameraTarget.orthographicSize);			// where we start if nothing is found
				// Camera_Target sizes of zero or below mean "keep the current size".
				if (newOrthoSize <= 0f)
				{
					newOrthoSize = orthoSize;
				}

				// We have the view rect of the target, preset it to control the durations before tweening.
				tweenParms = new TweenParms().Prop("orthographicSize", newOrthoSize).Ease(EaseType.Linear).Pause().AutoKill(false);
				// keep it aroud, it becomes the starting point in the next loop
				orthoSize = newOrthoSize;	// keep live if no orthoSize is found for next loop
			}
			else
			{
				// We use this if we didn't find a Camera_Target, which makes us a camera segment.  Camera targets have information
				// about camera aspect and scaling that this segment doesn't.  
				tweenParms =
					new TweenParms().Prop("orthographicSize", orthoSize).Ease(EaseType.Linear).Pause().AutoKill(false);
			}
			
			// for all orthoSize camera control targets
			Tweener tweener = HOTween.To(controlledCamera, 1f, tweenParms);
			sequence_orthoSize.Append(tweener);
			++arrayPosIndex;			// next target in array
		}
		
		// Setup position tweener
		TweenParms tp = new TweenParms().Prop("position", new PlugVector3Path(arrayOfControlTargets, EaseType.Linear, false, PathType.Curved)).Pause().AutoKill(false);
		tweener_position = HOTween.To(controlledCamera.transform, 1f, tp); 					// once this tweener completes, it 'lands' on target
	}
	
	/*
	 * HOTween Notes: setup the controller's tween objects during Awake().  
	 * 
	 * Configure all injections before creating tweens during awake.  
	 * 
	 * Use a parameter structure to configure a tween.  Build the structure chaining
	 * Methods with dot notation, like this:
	 * 
	 *  parms.Loops(10).Ease(HOTween.EaseType.Linear).
	 *	IntProp("myIntProp", 10, true).
	 *	OnUpdate(OnStepCallback);
	 */
	protected override void Awake()
	{
		base.Awake();
		
		// Default the camera to self if not injected by the designer
		if(controlledCamera == null)
		{
			controlledCamera = GetComponent<Camera>();
		}
		
		// Build the tweeners that determine how the camera looks
		InitTrack();
		
		// This is enabled after InitTrack has built its tweens. Later tweens on Alpha, such as
		// settle and return, overwrite each other through the manager.
		HOTween.EnableOverwriteManager();										// creates the object that handles conflicting tweens
		HOTween.showPathGizmos |= bVisualizePath;								// create path objects (for visualization), default to the value of the input property visualizePath		
	}
	
	/*
	 * Mono Start
	 */
	protected override void Start()
	{	
		base.Start();
	}
	
	/*
	 * Mono Update
	 */
	protected override void Update()
	{
		base.Update();
	}

	/*
	 * Reasons for the adjusting of ortho size are multiple.  We want the camera to be wider than higher, but not all orientations or devices will
	 * support this format.  The rule is that we confine the camera to the target aspect ratio, and the widness is exposed when using a device that
	 * has the target aspect ratio or a narrower one. To accomplish this, we form the ratio of the targetAspect to the calculated aspect of the 
	 * controlled camera.
	 */
	protected float getAdjustedOrthoSize(float orthoSize)
	{
		// This divides by the camera's aspect, so controlledCamera must be set before use. Awake
		// defaults it to this object's Camera first.
		return (orthoSize) * (targetAspect/controlledCamera.aspect) ;
	}

	#region STATE METHODS

		/*
		 * Controller State Methods
		 * 
		 * Each of these variables are an action invoked by the state machine on a state change.  Initial States are created
		 * here, but subsequent states are created as the game progresses.
		 */
	
	protected override void InitStates()
	{
		// Initializes static states
		base.InitStates(); 

		// Implement explicit part of state machine.  Most states are activated by the player, here only idle is specified.
		AddState(new StateMachine.State("idle"));

		// Drag state, follows the player's finger
		AddState(new StateMachine.State("drag",
		                                new StateData_Drag(),
		                                new StateMachine.State.StateUpdate(DragUpdate),
		                                new StateMachine.State.StateBegin(DragBegin),
		                                new StateMachine.State.StateEnd(DragEnd),
		                                default(StateMachine.State.TransitionInAllowed),
		                                new StateMachine.State.TransitionOutAllowed(Drag_IsTransitionOutAllowed)));
		
		AddState(new StateMachine.State("settle",
		                                new StateData_Settle(),
		                                new StateMachine.State.StateUpdate(SettleUpdate),
		                                new StateMachine.State.StateBegin(SettleBegin),
		                                new StateMachine.State.StateEnd(SettleEnd),
                                        new StateMachine.State.TransitionInAllowed(Settle_IsTransitionInAllowed),
		                                new StateMachine.State.TransitionOutAllowed(Settle_IsTransitionOutAllowed)));
	
		AddState(new StateMachine.State("return",
	                                    new StateData_Return(),
	                                    new StateMachine.State.StateUpdate(ReturnUpdate),
	                                    new StateMachine.State.StateBegin(ReturnBegin),
	                                    new StateMachine.State.StateEnd(ReturnEnd),
	                                    new StateMachine.State.TransitionInAllowed(Return_IsTransitionInAllowed),
		                                new StateMachine.State.TransitionOutAllowed(Return_IsTransitionOutAllowed)));
	}
	#endregion
	
	/*
	 * These are the InputListener response methods. Listener monitors user input and fires off protocol methods
	 * when input should be disaptched to the Controller.
	 */
	#region LISTENERS AND DELEGATES
		
		/*
		 * RegisterInputEvents
		 */
		public override void RegisterInputEvents()
		{
			base.RegisterInputEvents();
			if(inputListener != null)
			{
				inputListener.OnFingerDown += Input_OnFingerDown;
				inputListener.OnFingerUp += Input_OnFingerUp;
				inputListener.OnFingerMoveBegin += Input_OnFingerMoveBegin;
				inputListener.OnFingerMove += Input_OnFingerMove;
				inputListener.OnFingerMoveEnd += Input_OnFingerMoveEnd;
				inputListener.OnFingerStationaryBegin += Input_OnFingerStationaryBegin;
				inputListener.OnFingerStationary += Input_OnFingerStationary;
				inputListener.OnFingerStationaryEnd += Input_OnFingerStationaryEnd;
				inputListener.OnFingerDragBegin += Input_OnFingerDragBegin;
				inputListener.OnFingerDragMove += Input_OnFingerDragMove;
				inputListener.OnFingerDragEnd += Input_OnFingerDragEnd;
			}			
		}
		
		
		/*
		 * UnRegisterInputEvents
		 */
		public override void UnRegisterInputEvents()
		{
			base.UnRegisterInputEvents();
			if(inputListener != null)
			{
				inputListener.OnFingerDown -= Input_OnFingerDown;
				inputListener.OnFingerUp -= Input_OnFingerUp;
				inputListener.OnFingerMoveBegin -= Input_OnFingerMoveBegin;
				inputListener.OnFingerMove -= Input_OnFingerMove;
				inputListener.OnFingerMoveEnd -= Input_OnFingerMoveEnd;
				inputListener.OnFingerStationaryBegin -= Input_OnFingerStationaryBegin;
				inputListener.OnFingerStationary -= Input_OnFingerStationary;
				inputListener.OnFingerStationaryEnd -= Input_OnFingerStationaryEnd;
				inputListener.OnFingerDragBegin -= Input_OnFingerDragBegin;
				inputListener.OnFingerDragMove -= Input_OnFingerDragMove;
				inputListener.OnFingerDragEnd -= Input_OnFingerDragEnd;
			}			
		}


		/*
		 * UpdateSpeedApproximation
		 */
		private void UpdateSpeedApproximation(float delta)
		{
			// Approximate camera speed with a weighted add
			alpha_approxSpeed = delta * (1 - alpha_approxWeight) + alpha_approxSpeed * alpha_approxWeight;

			// Clamp  the speed to zero if it's very close.
			alpha_approxSpeed = Math.Abs(alpha_approxSpeed) < 0.00001f ? 0.0f : alpha_approxSpeed;
		}

		/*
		 * INPUT
		 * 
		 * Description:	
		 * Input dispatcher on OnFingerDown.  Takes an action when OnFingerDown is dispatched. This is the start of tracking
		 * a finger and establishes a 'drag position' where the finger was initially placed.  Motions subsequent are
		 * dispatched when the InputListener senses 'movement' (per rules negotiated there).
		 * 
		 * Notes:
		 * NavigationListener tracks all input for this Controller's last call to RegisterEvents.  This controller sets up
		 * a FingerUp response to see if the finger is no longer tracked.  Currently if multiple fingers are identified,
		 * we only dispatch on the last finger tracked as it is currently assumed will end first.
		 */
		public bool Input_OnFingerDown(int fingerIndex, Vector2 fingerPos)
		{
			// Setting the previous position before entering drag keeps the first move from jumping
			// by a stale finger offset.
			input_previousPosition = fingerPos; GotoState("drag");
			return true;
		}


		/*
		 * INPUT
		 * 
		 * Finger lifted: settle, return or go idle
		 */
		public bool Input_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
		{
			input_previousPosition = fingerPos;
			// Fallback order on release: coast if there is enough speed, otherwise return if a
			// return time is set, otherwise idle.
			if( !GotoState("settle"))
			{
				if( !GotoState("return"))
				{
					// clear queue
					GotoState("idle");	
				}
			}

			return true;
		}
		

		/*
		 * INPUT
		 * 
		 * Records the finger position
		 */
		public bool Input_OnFingerStationaryBegin(int fingerIndex, Vector2 fingerPos)
		{
			input_previousPosition = fingerPos;
			return true;
		}

		/*
		 * INPUT
		 * 
		 * Records the finger position
		 */
		public bool Input_OnFingerStationary(int fingerIndex, Vector2 fingerPos, float elapsedTime)
		{
			input_previousPosition = fingerPos;
			return true;
		}

		/*
		 * INPUT
		 * 
		 * Records the finger position
		 */
		public bool Input_OnFingerStationaryEnd(int fingerIndex, Vector2 fingerPos, float elapsedTime)
		{
			input_previousPosition = fingerPos;
			return true;
		}
		
		/*
		 * INPUT
		 * 
		 * Records the finger position
		 */
		public bool Input_OnFingerMoveBegin(int fingerIndex, Vector2 fingerPos)
		{
			input_previousPosition = fingerPos;
			return true;
		}
		
		/*
		 * INPUT
		 * 
		 * Scrolls the camera along the track
		 */
		public bool Input_OnFingerMove(int fingerIndex, Vector2 fingerPos)
		{
			// Movement only scrolls when drag is the current state or entry into it is allowed.
			if (GotoState("drag"))	// allows for transition in this input invoked state method
			{
				// Compute difference in motion...this is across previous frames to achieve smooth camera motion
				// otherwise FixedUpdate asserts, and camera misses frames
				Vector2 diff = fingerPos - input_previousPosition;
				Vector3 deltaWorldSpace = ScreenToWorldVector( diff );
	
				// Note the the component is inverted to achieve proper scroll direction
				float x = deltaWorldSpace.x;
				x *= input_invertX ? -1f : 1f;
				
				// Divide by input distance to normalize it with continuous distance.  Ultimately the Alpha setter
				// will clamp this speed for the occassion when the players scrolls the world.  This is where the 
				// game functionally stops.
				float dx = x / input_distance;		// 7f is sensitivity of the code, smaller values make it more sensitive to player input
	
				// Each assignment goes through the setter, which clamps, updates speed and scrubs
				// both tweens.
				Alpha += dx;					// Changing alpha causes the camera to move (in tweener setter)	
				
				// Must maintain this datum!  Used between frames so the delta is small enough to keep FixedUpdate
				// from asserting and missing frames.
				input_previousPosition = fingerPos;
			}

			return true;
		}
		
		/*
		 * INPUT
		 * 
		 * Records the finger position
		 */
		public bool Input_OnFingerMoveEnd(int fingerIndex, Vector2 fingerPos)
		{
			input_previousPosition = fingerPos;
			return true;
		}
		
		/*
		 * INPUT
		 */
		public bool Input_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
		{
			return true;
		}
		
		/*
		 * INPUT
		 */
		public bool Input_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
		{
			return true;
		}
		
		/*
		 * INPUT
		 */
		public bool Input_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
		{
			return true;
		}

	#endregion

	/*
	 * Drag State Implementation
	 */
	#region DRAG STATE
	private class StateData_Drag : StateMachine.StateData
	{
	}
	// Strongly type the data container
	private StateData_Drag GetData_Drag(StateMachine.State state)
	{
		return (StateData_Drag)state.data;
	}
	
	// You can prohibit transitioning out of this state 
	protected bool Drag_IsTransitionOutAllowed(StateMachine.State newState)
	{
		// Always allow
		return true;
	}
	
	// Request a begining state to transition from, and a target state to transition to
	protected void DragBegin(StateMachine.State beginState,
	                        StateMachine.State endState)
	{
		// Take care of data.  Do this because the Update function is called in the next frame...if the alpha is recorded
		// it will influence the next frame
		alpha_approxSpeed = 0.0f;
	}
	
	// Leaving the state
	protected void DragEnd(StateMachine.State beginState, StateMachine.State endState)
	{	
	}
	
	/*
	 * Execute state logic on Update...a private level method.  Any mono action invoked by the state still exists
	 * in the controller scope.  This is where HOTween should compute frame based updates.
	 */
	protected void DragUpdate(StateMachine.State currentState)
	{
		// Nothing really necissary
	}
	#endregion
	
	/*
	 * Settle State Implementation
	 */
	#region SETTLE STATE
	private class StateData_Settle : StateMachine.StateData
	{
		public Tweener tweener_alpha;
	}
	// Strongly type the data container
	private StateData_Settle GetData_Settle(StateMachine.State state)
	{
		return (StateData_Settle)state.data;
	}
	
	// You can prohibit transitioning into this state 
	protected bool Settle_IsTransitionInAllowed(StateMachine.State oldState)
	{
		// Permit this transition in, only if our speed has been maintained...if too low, creates a strange effect of still motion
		return Math.Abs(alpha_approxSpeed) > alpha_settleActivationThreshold;
	}

	// You can prohibit transitioning out of this state 
	protected bool Settle_IsTransitionOutAllowed(StateMachine.State newState)
	{
		// Always allow
		return true;
	}
	
	// Request a begining state to transition from, and a target state to transition to
	protected void SettleBegin(StateMachine.State beginState, StateMachine.State endState)
	{

			// The coast target projects the smoothed speed forward. With speed 0.01, modifier 10
			// and a rest time of 1, that is Alpha + 0.1 before clamping.
			float settleTarget = Alpha + alpha_settleSpeedModifier * alpha_approxSpeed * alpha_timeToRest;			

		// modify the tween
		StateData_Settle data = GetData_Settle(beginState);
		if(data.tweener_alpha != null)
		{
			// Stop previous tweens
			data.tweener_alpha.Kill();
		}
		
		// Create the new one
		data.tweener_alpha = HOTween.To(this, alpha_timeToRest,
		                                new TweenParms() // must create a complete TweenParms in each tween, this is like initial state
		                                .Prop("Alpha", settleTarget, false)
		                                .Ease(EaseType.EaseOutCirc)
		                                .AutoKill(true)
		                                .OnComplete(SettleComplete));

	}
	
	// Leaving the state
	protected void SettleEnd(StateMachine.State beginState, StateMachine.State endState)
	{	
		// Cancel the old tween
		StateData_Settle data = GetData_Settle(endState);
		if(data.tweener_alpha != null) {
			data.tweener_alpha.Kill();
		}
	}
	
	/*
	 * Execute state logic on Update...a private level method.  Any mono action invoked by the state still exists
	 * in the controller scope.  This is where HOTween should compute frame based updates.
	 */
	protected void SettleUpdate(StateMachine.State currentState)
	{
		// Nothing...tweener controls settle
	}
	
	/*
	 * All cleanup has been handled in tween callback SetteComplete. OnComplete and OnUpdate are dispatched on demand
	 * so we don't have to stress performance on Update.
	 */
	protected void SettleComplete()
	{
		if ( !GotoState("return"))
		{
			// Clear state queue if the return state is not active
			GotoState("idle");
		}
	}
	
	#endregion
	
	/*
	 * Return State Implementation
	 */
	#region RETURN STATE
	private class StateData_Return : StateMachine.StateData
	{
		public Sequence sequence_return;
	}
	// Strongly type the data container
	private StateData_Return GetData_Return(StateMachine.State state)
	{
		return (StateData_Return)state.data;
	}
	
	// You can prohibit transitioning out of this state 
	protected bool Return_IsTransitionOutAllowed(StateMachine.State newState)
	{
		// Disable looping back into return state
		return ("return" != newState.Name);
	}
	
	// You can prohibit transitioning into this state 
	protected bool Return_IsTransitionInAllowed(StateMachine.State oldState)
	{
		// A zero return time makes return unavailable, so release and settle fall through to idle.
		return alpha_returnTime > 0;
	}
	
	// Request a begining state to transition from, and a target state to transition to
	protected void ReturnBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		// modify the tween
		StateData_Return data = GetData_Return(beginState);
		if(data.sequence_return != null)
		{
			// Stop previous tweens
			data.sequence_return.Kill();
		}

		data.sequence_return = new Sequence(new SequenceParms().Id("sequence_return").Loops(1, LoopType.Restart).AutoKill(true).OnComplete(ReturnComplete));
		// The camera holds in place for the delay before easing back to the start.
		data.sequence_return.AppendInterval(alpha_returnDelay);
		
		// The duration scales with distance from the start. Alpha 0.5 with a return time of 1
		// gives 0.5 s.
		float time = Math.Abs(alpha_returnTime*this.Alpha);
		data.sequence_return.Append(HOTween.To(this, time,
		                                               new TweenParms()
		                                       		   .Prop("Alpha", 0f, false)
		                                       		   .Ease(EaseType.EaseInOutSine)
		                                               ));
		data.sequence_return.Play();
	}
	
	// Leaving the state
	protected void ReturnEnd(StateMachine.State beginState, StateMachine.State endState)
	{		
		// Cancel the old tween
		StateData_Return data = GetData_Return(endState);
		if(data.sequence_return != null) {
			data.sequence_return.Kill();
		}
	}
	
	/*
	 * Execute state logic on Update...a private level method.  Any mono action invoked by the state still exists
	 * in the controller scope.  This is where HOTween should compute frame based updates.
	 */
	protected void ReturnUpdate(StateMachine.State currentState)
	{
		// Nothing...tweener controls return
	}
	
	/*
	 * OnComplete and OnUpdate are dispatched on demand so we don't have to stress performance on Update.
	 */
	protected void ReturnComplete()
	{
		// Clear state queue
		GotoState("idle");
	}
	#endregion
}
