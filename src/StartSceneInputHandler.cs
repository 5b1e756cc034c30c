using UnityEngine;

public class StartSceneInputHandler : MonoBehaviour {
	public string sceneToLoad;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// subscribe to input events
	void OnEnable()
	{
		// Subscribed in OnEnable and removed in OnDisable so a disabled or destroyed handler is no
		// longer called.
		FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
	}
	void OnDisable()
	{
		FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
	}
	void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		Debug.Log("Untouch detected at: "+fingerPos+" TimeHeld: "+timeHeldDown);
		// Any finger lift anywhere loads the scene, whatever was touched.
		Application.LoadLevel(sceneToLoad);
	}
}
