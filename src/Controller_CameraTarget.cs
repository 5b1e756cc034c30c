using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Camera that follows one target inside the stage rectangle. Start plays the Intro tween, Update
/// runs a small state machine, and the Track states ease position and orthographicSize toward the
/// target each frame.
/// </summary>
public class Controller_CameraTarget : MonoBehaviour {

	/*
	 * General Camera Controller
	 */
	public enum CameraTargetState
	{
		Init,
		Intro,
		Idle,
		TrackFar,	// zoomed out
		TrackClose,	// zooming in
		Reset		// zooming out
	};
	private CameraTargetState cameraState;
	private GameObject cameraTarget;

	public float	maxCameraSize = 25.0f;
	public float	minCameraSize = 10.0f;
	public Vector2	cameraBound_LowerLeft;
	public Vector2	cameraBound_UpperRight;
	private float 	zoomTarget;
	private bool	bZooming;

	// Transition
	private float cooldownStartTime;
	private bool bCooldown;

	private Tweener tweener_position;
	private Tweener tweener_zoom;

	// Use this for initialization
	void Awake() 
	{
	}

	// State Machine
	void InterpToTarget(float time_position, float time_zoom)
	{
		// With no target the camera tweens to the origin, keeping its own z. A set target is
		// clamped using minCameraSize, the zoom this method always ends on.
		Vector3 toPosition = new Vector3 ( 0.0f, 0.0f, this.transform.position.z );
		// Override?
		if (this.cameraTarget != null) {
			toPosition.x = this.cameraTarget.transform.position.x;
			toPosition.y = this.cameraTarget.transform.position.y;

			// NOTE: this is a repeat code block because UpdateTrackingPosition doesn't interp
			// Clamp to stage?
			toPosition = GetClampedCameraPosition ( toPosition, this.minCameraSize );
		}

		// Position and zoom tweens run separately with their own durations, so Update waits for
		// both isComplete flags before it leaves Intro or Reset. Those of an earlier Intro or
		// Reset stop first, so they don't fight the new ones.
		if (tweener_position != null) {
			tweener_position.Kill();
			tweener_zoom.Kill();
		}
		tweener_position = HOTween.To( this.transform, time_position, new TweenParms()
			                              	 .Prop( "position", toPosition ).Ease(EaseType.EaseInOutCubic) );

		// The zoom always ends at minCameraSize, whatever zoomTarget holds.
		tweener_zoom = HOTween.To( this.GetComponent<Camera>(), time_zoom, new TweenParms()
			                          .Prop( "orthographicSize", this.minCameraSize ).Ease(EaseType.EaseInCubic) );
	}


	public bool GotoState( CameraTargetState newState )
	{
		switch (newState) {

		case CameraTargetState.Intro:
			InterpToTarget( 6.0f, 7.0f );
			break;

		case CameraTargetState.Reset:
			// Reset cannot interrupt the intro. It returns false before cameraState changes, so
			// the intro tweens keep running.
			if (cameraState == CameraTargetState.Intro)
			{
				return false;
			}
			InterpToTarget( 2.0f, 2.0f );
			break;

		case CameraTargetState.TrackFar:
		case CameraTargetState.TrackClose:
			// Tracking takes over position and size from an Intro or Reset tween still running.
			if (tweener_position != null) {
				tweener_position.Kill();
				tweener_zoom.Kill();
			}
			break;

		case CameraTargetState.Idle:
			break;
		}

		// The state is recorded after the tweens are started, so a refused Reset leaves both the
		// state and the tweens untouched.
		cameraState = newState;

		// New state
		switch (cameraState) {

		case CameraTargetState.Idle:
			zoomTarget = minCameraSize;
			break;

		case CameraTargetState.TrackFar:
			zoomTarget = maxCameraSize;
			break;
		
		case CameraTargetState.TrackClose:
			zoomTarget = minCameraSize;
			break;
		}

		return true;
	}


	public bool IsInState( CameraTargetState desiredState )
	{
		return desiredState == cameraState;
	}


	// Use this for initialization
	void Start() 
	{
		// Set initial values
		this.zoomTarget = minCameraSize;
		// Start sets zoomTarget before entering Intro. The Update case for Intro reads both
		// tweeners, and this call is what creates them.
		GotoState(CameraTargetState.Intro);
	}

	// Update is called once per frame
	void Update()
	{
		switch (cameraState)
		{
		case CameraTargetState.Intro:
		case CameraTargetState.Reset:

			// Wait for interp to end
			if ( tweener_position.isComplete && tweener_zoom.isComplete )
			{
				GotoState( CameraTargetState.Idle );
			}
			break;

		case CameraTargetState.Idle:
			break;

		case CameraTargetState.TrackFar:
			UpdateTrackingPosition();
			UpdateZoom();
			break;

		case CameraTargetState.TrackClose:
			UpdateTrackingPosition();
			UpdateZoom();
			// bZooming is only updated inside UpdateZoom, so this check must follow that call.
			// Once within 0.9 of minCameraSize the camera snaps and goes back to Idle.
			if (this.bZooming == false)
			{
				GotoState( CameraTargetState.Idle );	// After we zoom in, drop back to idle mode
			}
			break;

		default:
			break;
		}
	}

	// Move towards / track target
	void UpdateTrackingPosition()
	{
		// Make sure it's within the stage bounds
		Vector3 desiredPosition = GetClampedCameraPosition ( GetTargetPosition(), this.GetComponent<Camera>().orthographicSize );
		// Move towards desired
		Vector3 delta = desiredPosition - this.transform.position;
		Vector3 newPosition;
		 // Both tests compare a length, which is never negative, so only the 0.01 limit matters.
		 // Inside it the camera snaps to avoid an endless approach.
		 if (delta.magnitude <= 0.01f && delta.magnitude >= -0.01f)
		{
			newPosition = desiredPosition;
		}
		else
		{
			// Framerate-scaled exponential approach. At 60 fps each frame covers about 5/60,
			// roughly 8%, of the remaining gap, and never overshoots while deltaTime is below 0.2
			// s.
			Vector3 tweenAmount = (delta) * 5.0f * Time.deltaTime;
			newPosition = this.transform.position + tweenAmount;
		}
		this.transform.position = newPosition;
	}


	// Clamp to visible stage
	Vector3 GetClampedCameraPosition( Vector3 desiredPosition, float orthoSize )
	{
		Vector3 clampedPosition = new Vector3();
		// Clamp to this size
		float LowerLeftX = this.cameraBound_LowerLeft.x + orthoSize * this.GetComponent<Camera>().aspect;
		float UpperRightX = this.cameraBound_UpperRight.x - orthoSize * this.GetComponent<Camera>().aspect;
		float LowerLeftY = this.cameraBound_LowerLeft.y + orthoSize;
		float UpperRightY = this.cameraBound_UpperRight.y - orthoSize;

		// Put it on the level
		clampedPosition.x = Mathf.Clamp(desiredPosition.x, LowerLeftX, UpperRightX);
		clampedPosition.y = Mathf.Clamp(desiredPosition.y, LowerLeftY, UpperRightY);
		clampedPosition.z = desiredPosition.z;

		return clampedPosition;
	}


	// Move towards / track target
	public bool UpdateZoom()
	{		
		// Zoom
		if (zoomTarget != this.GetComponent<Camera>().orthographicSize)
		{
			float zoomDelta = zoomTarget - this.GetComponent<Camera>().orthographicSize;
			// Don't use magnitude (scalar?)
			if (zoomDelta <= 0.9f && zoomDelta >= -0.9f)
			{
				this.GetComponent<Camera>().orthographicSize = zoomTarget;
				this.bZooming = false;
			}
			else
			{
				// The same 5-per-second exponential approach as position. A size of 10 aiming for
				// 25 gains about 1.25 on the first 60 fps frame.
				this.GetComponent<Camera>().orthographicSize += (zoomDelta) * 5.0f * Time.deltaTime;
				this.bZooming = true;
			}
		}

		return this.bZooming;
	}

	public bool IsZooming()
	{
		return this.bZooming;
	}

	public float GetZoomRemaining()
	{
		// A positive result means the camera is still zooming out, a negative one means it is
		// zooming in.
		return zoomTarget - this.GetComponent<Camera>().orthographicSize;
	}


	Vector3 GetTargetPosition()
	{
		Vector3 targetPosition; // Final position, choose target pos or self pos

		if (cameraTarget == null) {
			targetPosition = this.gameObject.transform.position;
		}
		else if (cameraTarget.GetComponent<Rigidbody>() != null) {
			// A target with a Rigidbody is followed by its centre of mass, with z kept at the
			// camera's own.
			targetPosition = new Vector3 (cameraTarget.GetComponent<Rigidbody> ().worldCenterOfMass.x,           // track CoM for more pleasant tracking
				                        cameraTarget.GetComponent<Rigidbody> ().worldCenterOfMass.y, this.transform.position.z);
		}
		else {
			targetPosition = new Vector3(cameraTarget.transform.position.x, cameraTarget.transform.position.y, this.transform.position.z);
		}
		return targetPosition;
	}


	/*
	 * Public functions
	 */
	public void TrackObject( GameObject trackTarget )
	{
		cameraTarget = trackTarget;
	}


	public void TrackFar()
	{
		GotoState ( CameraTargetState.TrackFar );
	}

	public void FocusThenStop()
	{
		// Zoom in on player and make sure it lands in the middle (before zooming)
		GotoState ( CameraTargetState.TrackClose );
	}


	public void StopTracking()
	{
		// Stop tracking
		GotoState ( CameraTargetState.Idle );
	}

}
