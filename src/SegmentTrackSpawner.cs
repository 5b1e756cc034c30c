using UnityEngine;

/// <summary>
/// Has no state or behaviour.
/// </summary>
public class SegmentTrackSpawner : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
