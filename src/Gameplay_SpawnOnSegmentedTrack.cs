/*
 * Spawns copies of the toSpawn prefab at this object's position, parents them to it, and
 * initialises each with spawnAttributes. Awake schedules the first spawn after one second, and
 * every SpawnCreep call schedules the next one at a random delay.
 */
using UnityEngine;
using System;

public class Gameplay_SpawnOnSegmentedTrack : Manager_GamePlay
{
	public TrackObject toSpawn;
	
	// Values with which to init the object
	public TrackObject.SpawnAttributes spawnAttributes;
	
	System.Random rand = new System.Random(); 
	
	protected override void Awake()
	{
		Invoke("SpawnCreep", 1);
	}
	
	protected void SpawnCreep()
	{
		// With no prefab nothing spawns, but the rescheduling below still runs.
		if(toSpawn != null)
		{
			TrackObject inst = Instantiate(toSpawn, transform.position, toSpawn.transform.rotation);
			inst.transform.parent = transform;
			if(inst == null)
			{
				Debug.LogError("Gameplay_SpawnCreep:SpawnCreep: Failed to instantiate: "+toSpawn.name);
			}
			
			MovementController controller = inst.GetComponent<MovementController>();
			if(controller == null)
			{
				Debug.LogError("Character: " + inst.name + " does not have a movement controller attached.");
			}
			
			// Init runs even when the movement controller is missing; that case is only logged.
			inst.Init(spawnAttributes);
		}
		
		// rng time for their spawning
		if(rand.NextDouble() < 0.1f)
		{
			// Roughly one call in ten (NextDouble below 0.1) waits 2 to 4 seconds.
			Invoke("SpawnCreep", (float)(2+rand.NextDouble()*2));
		}
		else
		{
			// Otherwise waits 3 to 4 seconds; a draw of 0.5 gives 3.5 seconds.
			Invoke("SpawnCreep", (float)(3+rand.NextDouble()*1));
		}
	}
}
