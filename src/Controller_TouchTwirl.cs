/*
 * Spins the object while a finger is held and, on release, launches it along its current facing
 * with constant gravity, resetting it once it falls below y = -10. Finger events set the spin flag
 * and launch velocity, Update applies rotation and motion each frame, and touches are ignored
 * while in flight.
 */
using UnityEngine;

public class Controller_TouchTwirl : MonoBehaviour 
{
	private bool spinUp = false;
	private bool inFlight = false;
	private float speedX = 0;
	private float speedY = 0;
	private Vector3 initialPosition;
	private Vector3 initialRotation;
	public float initialSpeed = 2000;
	public float gravityY = -2500;
	
	void Start()
	{
		initialPosition = transform.position;
		initialRotation = transform.eulerAngles;
	}
	
	void Update () 
	{
		if(spinUp)
		{
			// One full turn per second about z, independent of frame rate.
			transform.Rotate(new Vector3(0, 0, 360) * Time.deltaTime);
		}
		
		if(inFlight)
		{
			// Resetting restores the pose saved in Start and clears both flags so the next touch
			// can spin again.
			if(transform.position.y < -10)
			{
				spinUp = false;
				inFlight = false;
				transform.position = initialPosition;
				transform.eulerAngles = initialRotation;
			}
			else
			{
				// Velocity is updated before position, so gravity affects this frame's step.
				speedY += gravityY * Time.deltaTime;
				
				Vector3 newPosition = new Vector3(transform.position.x + (speedX * Time.deltaTime),transform.position.y + (speedY * Time.deltaTime), transform.position.z);
				
				transform.position = newPosition;
			}
		}
	}
	
	private void OnEnable()
	{
		FingerGestures.OnFingerDown += FingerGesture_OnFingerDown;
		FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
	}

	private void OnDisable()
	{
		FingerGestures.OnFingerDown -= FingerGesture_OnFingerDown;
		FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
	}

	private void FingerGesture_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		Debug.Log("Touch detected at: " + fingerPos);
		
		if(inFlight)
		{
			return;
		}
		
		spinUp = true;
	}
	
	private void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		Debug.Log("Untouch detected at: " + fingerPos + " TimeHeld: " + timeHeldDown);
		
		Debug.Log("Rotation: " + transform.eulerAngles.z);
		
		if(inFlight)
		{
			return;
		}
		
		spinUp = false;
		
		double angle = (transform.eulerAngles.z + 65) * Mathf.Deg2Rad; //This is 65 so that when the guy faces up on the yoyo and you twirl clockwise he shoots up into the air instead of shooting low.
		
		// Example: z = 25 gives 90°, so speedX ≈ 0 and speedY = initialSpeed, straight up.
		speedY = (float)System.Math.Sin(angle) * initialSpeed;
		speedX = (float)System.Math.Cos(angle) * initialSpeed;
		
		Debug.Log("SpeedX: " + speedX + " SpeedY: " + speedY);
		
		inFlight = true;
	}
}
