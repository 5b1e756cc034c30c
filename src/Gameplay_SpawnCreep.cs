/*
 * Spawns creeps on a timer tied to the level's state machine. Awake subscribes to the
 * LevelController's state changes, and entering "gameplay" starts a SpawnCreep chain. Each
 * SpawnCreep instantiates one random prefab under this spawner, then queues the next call.
 * Pausing, victory or defeat cancel the pending call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("Brigade/Gameplay/Gameplay_SpawnCreep")]
public class Gameplay_SpawnCreep : Manager_GamePlay
{
	public TrackObject.SpawnAttributes spawnAttributes;
	public List<Character> characterPrefabs = new List<Character>();
	private System.Random rand = new System.Random();

	// Use this for initialization
	protected override void Awake()
	{
		LevelController levelController = GameObject.Find("LevelController").GetComponent<LevelController>();
		levelController.Register_OnStateBegan(OnLevelStateChange);
	}

	protected void SpawnCreep()
	{
		// With no prefabs the method returns before rescheduling, so the chain ends until
		// "gameplay" is entered again.
		if (characterPrefabs.Count <= 0)
		{
			return;
		}
		// Next's upper bound is exclusive, so the index runs from 0 to Count-1.
		int randomIndex = rand.Next(0, characterPrefabs.Count);
		if (characterPrefabs[randomIndex] != null)
		{
			Character character = Instantiate(characterPrefabs[randomIndex], transform.position, characterPrefabs[randomIndex].transform.rotation) as Character;
			character.transform.parent = transform;

			if (character == null)
			{
				Debug.LogError("Gameplay_SpawnCreep:SpawnCreep: Failed to instantiate: " + characterPrefabs[randomIndex].name);
			}

			// Verify that the component is present
			MovementController mc = character.GetComponent<MovementController>();
			if (mc == null)
			{
				Debug.LogError("Character: " + character.name + " does not have a movement controller attached.");
			}

			// Every creep from this spawner receives the same spawnAttributes.
			character.Init(spawnAttributes);


		}
		// About 10% of calls wait 10 to 12 seconds and the rest wait 10 to 11.
		if (rand.NextDouble() < 0.1f)
		{
			Invoke("SpawnCreep", (float)(10f + rand.NextDouble() * 2f));
		}
		else
		{ 
			Invoke("SpawnCreep", (float)(10f + rand.NextDouble() * 1f));
		}
	}
	
	public void OnLevelStateChange(StateMachine.State newState, StateMachine.State oldState)
	{
		if (newState.Name == "gameplay")
		{
			Invoke("SpawnCreep", 0.500f);			
		}
		if (newState.Name == "paused")
		{
			CancelInvoke("SpawnCreep");
		}
		if (newState.Name == "victory" || newState.Name == "defeat")
		{
			CancelInvoke("SpawnCreep");
		}
	}
}
