/*
 * Runs a self-rescheduling timer: Awake queues Spawn_FireDude after one second, each call queues
 * the next at a random delay, and OnDestroy cancels whatever call is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("Brigade/Gameplay/Gameplay_Siege")]
public class Gameplay_Siege : Manager_GamePlay {
	
	public GameObject targetGates;
	public GameObject movementTrackObject;

	public List<Character_Fighter> fireDudePrefabs = new List<Character_Fighter>();
	private System.Random rand = new System.Random();

	// Use this for initialization
	protected override void Awake() 
	{
		Invoke("Spawn_FireDude", 1.0f);

	}
	
	protected override void OnDestroy() 
	{
		CancelInvoke("Spawn_FireDude");		
	}
	
	protected override void Start () 
	{	
	
	}
	
	// Update is called once per frame
	protected override void Update () 
	{	
	
	}

	protected void Spawn_FireDude()
	{	
		// About 30% of calls wait 3 to 5 seconds and the rest wait 0.5 to 1 second; the delay uses
		// a second draw, so a roll of 0.5 in the short branch gives 0.75.
		if (rand.NextDouble() < 0.3f)
		{
			Invoke("Spawn_FireDude", (float)(3f + rand.NextDouble() * 2f ));
		}
		else
		{ 
			Invoke("Spawn_FireDude", (float)(0.5f + rand.NextDouble() * 0.5f ));
		}
	}

}
