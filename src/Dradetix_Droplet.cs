/*
 * Each frame takes the Rigidbody velocity in the x-y plane and picks a multiplier by speed band:
 * zero, slowMultiplier or fastMultiplier. It then scales the unit direction by that multiplier.
 */
using UnityEngine;

[AddComponentMenu("DradetixTest/Droplet")]
public class Dradetix_Droplet : MonoBehaviour {

	public float stationaryMaxThreshold = 100;
	public float slowMaxThreshold = 200;
	public float slowMultiplier = 1.1f;
	public float fastMultiplier = 1.2f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 velocity;
		velocity = transform.GetComponent<Rigidbody>().velocity;
		velocity.z = 0;
		float multiplier;
		// The bands compare squared speed, so a threshold of 100 means speed 10. A velocity of
		// (12, 0), at 144, counts as slow.
		if(velocity.sqrMagnitude < stationaryMaxThreshold)
		{
			//Stationary
			multiplier = 0;
		}
		else if(velocity.sqrMagnitude < slowMaxThreshold)
		{
			//Slow
			multiplier = slowMultiplier;
		}
		else
		{
			//Fast
			multiplier = fastMultiplier;
		}
		velocity = velocity.normalized;
		velocity *= multiplier;
	}
}
