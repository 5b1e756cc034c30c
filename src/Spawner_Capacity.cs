/*
 * Spawns up to numSpawn copies of spawnType while Active, keeping at most maxActive alive and
 * waiting spawnPeriod seconds between spawns, then moves to Finished.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using State = StateMachine.State;

[AddComponentMenu("Brigade/Gameplay/Spawner_Capacity")]
public class Spawner_Capacity : Spawner
{
	
	
	public Character	spawnType;
	
	public int			numSpawn = 1;
	
	public int			maxActive = 1;
	
	public float		spawnPeriod = 1.0f;
	
	
	
	
	/// <summary>
	/// Starts at 0, so the first spawn happens on the first Active frame.
	/// </summary>
	private float								spawnTimer;
	
	private int									totalSpawned;
	
	private List<Character>						spawned = new List<Character>();
	
	public bool									done = false;
	
	
	protected override void Awake()
	{
		base.Awake();

	}


	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}
	

	
	//--------------------------------
	//	Spawn
	//--------------------------------

	
	public override int GetTotalCreepsToSpawn()
	{
		return numSpawn;
	}

	//--------------------------------
	//	States
	//--------------------------------

	protected override void ActiveUpdate(State currentState)
	{
		base.ActiveUpdate( currentState );
		
		spawnTimer -= Time.deltaTime;
		
		// Characters count as gone when they have been destroyed or their health is below zero; a
		// null added from a refused SpawnCreep is also removed here.
		spawned.RemoveAll(deadCharacter => 
		          	deadCharacter == null ||
		          	  deadCharacter.GetComponent<Attribute_Character>().Health < 0
		          	  );
		
		// Finished is checked before spawning, so the state changes on the frame after the last
		// spawn. With maxActive 2 and two characters alive, spawning waits until one is removed,
		// even after the timer has run out.
		if(totalSpawned >= numSpawn)
		{
			GotoState("Finished");
		}
		else if(spawnTimer <= 0 && spawned.Count < maxActive)
		{
			spawned.Add(SpawnCreep(spawnType));

			totalSpawned+=1;
			spawnTimer = spawnPeriod;
		}

	}
	
	
	
	public override void OnPause()
	{
		base.OnPause();
		
	}

	public override void OnResume()
	{
		base.OnResume();
	}

}
