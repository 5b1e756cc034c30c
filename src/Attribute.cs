using UnityEngine;

/// <summary>
/// Empty component with no fields or behaviour of its own.
/// </summary>
public class Attribute : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
