/*
 * Spawns a clone of ballPrefab every spawnDelay seconds and gives it a random upward push through
 * its Rigidbody. The spawn x steps from startX toward endX and wraps back to startX. Start must
 * run first to set the step and the timer.
 */
using UnityEngine;

/// <summary>
/// Ball generator. Spawns ball prefabs across a horizontal range
/// </summary>
[AddComponentMenu("DradetixTest/BallGenerator")] 
public class BallGenerator : MonoBehaviour {

	public float spawnDelay;
	private float nextX;
	public float startX;
	public float endX;
	public int numSteps;
	private float deltaX;
	private float nextSpawn;
	public Transform ballPrefab;
	private int numSpawned = 0;

	// Use this for initialization
	void Start () {
		nextX = startX;
		nextSpawn = spawnDelay;
		deltaX = (endX - startX)/(numSteps);
	}
	
	// Update is called once per frame
	void Update () {
		nextSpawn -= Time.deltaTime;
		if (nextSpawn < 0) {
			Vector3 spawnLoc;
			spawnLoc = transform.position;
			spawnLoc.x = nextX;
			// With startX 0, endX 10 and numSteps 5 the step is 2, and each step is jittered by up
			// to 0.1. The jitter accumulates until x passes 10 and resets to 0.
			nextX += deltaX + Random.Range(-0.1f, 0.1f);
			if(nextX > endX)
			{
				nextX = startX;
			}
			
			Transform clone;
			clone = Instantiate(ballPrefab, spawnLoc, ballPrefab.rotation);
			
			clone.GetComponent<Rigidbody>().AddForce(Random.Range(-1.0f, 1.0f), Random.Range(1.0f, 10.0f), 0);
			
			// The timer is reset rather than carried over, so at most one ball spawns per frame.
			nextSpawn = spawnDelay;
			numSpawned++;
			if(numSpawned % 50 == 0)
			{
				Debug.Log("Num Spawned = "+numSpawned);
			}
		}
	}
}
