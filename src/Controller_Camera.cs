/*
 * Zooms an orthographic camera from horizontal finger drags. Finger down records the position, and
 * each move turns the x change since the last event into a size change. The new size is clamped to
 * the min/max range and shown on an optional text mesh.
 */
using UnityEngine;

public class Controller_Camera : MonoBehaviour 
{

	//if assigned, displays the zoom size
	public tk2dTextMesh debugTextMesh = null;

	// Shouldn't inherit from Contoller, does not exist in the Game graph. 
	// Should a new super class of ObserverBase be created?

	// === Members ===
	Camera controlledCamera;
	Vector3 lastFingerPosition;
	
	// === Inspector Properties ===
	public float zoomSensitivity = 1;
	public float maxSize = 20;
	public float minSize = 5;

	// === MonoBehaviour Events ===		
	void Start () 
	{	
		controlledCamera = GetComponent<Camera>();
	}
	void Update () 
	{
		
	}

	// === Input Events ===		
	void OnEnable() 
	{
		FingerGestures.OnFingerDown += FingerGesture_OnFingerDown;
		FingerGestures.OnFingerMove += FingerGesture_OnFingerMove;
	}
	void OnDisable()
	{
		FingerGestures.OnFingerDown -= FingerGesture_OnFingerDown;
		FingerGestures.OnFingerMove -= FingerGesture_OnFingerMove;
	}	

	void FingerGesture_OnFingerDown (int fingerIndex, Vector2 fingerPos)
	{
		lastFingerPosition = fingerPos;
	}	
	void FingerGesture_OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		float scalar = 320;
		// With the defaults (sensitivity 1, sizes 5 to 20) zoomSpeed is 15/320, about 0.047.
		// Moving the finger 64 pixels left therefore grows the size by 3 and zooms out.
		float zoomSpeed = zoomSensitivity * ((maxSize - minSize) / scalar);
		
		float sizeDelta = (lastFingerPosition.x - fingerPos.x) * zoomSpeed;
		
		Debug.Log("Controller_Camera: zoomSpeed: "+zoomSpeed+" sizeDelta: "+sizeDelta+" orthographicSize: "+controlledCamera.orthographicSize);

		float desiredSize = controlledCamera.orthographicSize + sizeDelta;
		
		if(desiredSize <= minSize)
		{
			desiredSize = minSize;
		}		
		if(desiredSize >= maxSize)
		{
			desiredSize = maxSize;
		}

		controlledCamera.orthographicSize = desiredSize;

		// Storing the position makes the next move measure only the new motion.
		lastFingerPosition = fingerPos;

		if (debugTextMesh != null)
		{
			debugTextMesh.text = "Zoom: "+ desiredSize;
			debugTextMesh.Commit ();
		}
	
		
	}
}
