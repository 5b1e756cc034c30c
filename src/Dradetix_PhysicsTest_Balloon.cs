/*
 * On its first collision, spawns numBallsSpawn clones of ballPrefab at its position with random
 * upward forces. It then adds 10 to the count on the GameObject named FPSLogger and destroys
 * itself.
 */
using UnityEngine;

[AddComponentMenu("DradetixTest/Dradetix_PhysicsTest_Balloon")] 

public class Dradetix_PhysicsTest_Balloon : MonoBehaviour {
	public Transform ballPrefab;
	public int numBallsSpawn;
	bool popped;

	void OnCollisionEnter (Collision collision) {
		// Destroy takes effect at the end of the frame, so this flag stops further collisions in
		// the same frame from spawning again.
		if (popped) return;
		for(int i=0;i<numBallsSpawn;i++)
		{
			Vector3 spawnLoc;
			spawnLoc = transform.position;

			Transform clone;
			clone = Instantiate(ballPrefab, spawnLoc, ballPrefab.rotation);

			clone.GetComponent<Rigidbody>().AddForce(Random.Range(-10f, 10f), Random.Range(125f, 140f), 0);

		}	
		FPSLogger fpslogger;
		fpslogger = GameObject.Find("FPSLogger").GetComponent<FPSLogger>();
		fpslogger.numParticles += 10;

		
		
		Debug.Log("popped: "+fpslogger.numParticles);
		popped = true;
		Destroy(this.gameObject);
		
		
	}

	// Use this for initialization
	void Start () {
		popped = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
