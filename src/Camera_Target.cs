using UnityEngine;

[AddComponentMenu("2D Framework/Camera/Camera Target")]
public class Camera_Target : MonoBehaviour {

	// Targets the camera will focus towards
	public float orthographicSize = -1; //overrides the orthographicSize of the camera, for a hard Zoom. -1 means it is deactivated
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
