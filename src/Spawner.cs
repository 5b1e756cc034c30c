/*
 * Base spawner that instantiates Character prefabs at its own position, parents them under a named
 * scene object and initialises them with track spawn attributes and a lane. It counts spawns
 * against an optional limit and notifies a SpawnerController on the same object of each one. Four
 * states are registered. StartSpawning enters Active, whose per-frame hook subclasses override to
 * decide when to call SpawnCreep.
 */
using UnityEngine;
using State = StateMachine.State;

[AddComponentMenu("Brigade/Gameplay/Spawner")]
public class Spawner : StateMachineObject 
{

	/// <summary>
	/// Looked up by name on every spawn; when no object has this name, spawned characters are
	/// parented to the spawner itself.
	/// </summary>
	public string			parentObjectName		= "100_GameplayLayer";

	public	TrackObject.SpawnAttributes	spawnAttributes;


	private int numSpawned;
	/// <summary>
	/// A value of -1 means no limit; otherwise SpawnCreep returns null once numSpawned reaches this
	/// value.
	/// </summary>
	public int spawnLimit = -1;


	protected override void Awake()
	{
		base.Awake();

		numSpawned = 0;

		// When no data object is set in the inspector, the TrackObject on the same object supplies
		// one; if neither exists, an error is logged.
		if(spawnAttributes.TrackDataObject == null)
		{
			TrackObject trackObject = GetComponent<TrackObject>();

			if(trackObject != null)
			{
				spawnAttributes.TrackDataObject = trackObject.GetTrackDataObject();
			}
			else
			{
				Debug.LogError("" + gameObject.name + " has no TrackDataObject set in it's spawner and also has no TrackObject component to fallback on" );
			}
		}
	}

	public virtual void StartSpawning()
	{

		GotoState("Active");
	}

	protected override void Start()
	{
		base.Start();

	}

	protected override void Update()
	{
		base.Update();
	}

	//-----------------------------
	// Spawn interface
	//-----------------------------
	private bool canSpawn()
	{
		// With spawnLimit 3, the first three calls pass and the fourth is refused.
		return ( spawnLimit == -1 || numSpawned < spawnLimit );
	}
	
	/// <summary>
	/// Base spawners report zero; subclasses return their own planned totals.
	/// </summary>
	public virtual int GetTotalCreepsToSpawn()
	{
		return 0;
	}

	/// <summary>
	/// An alphaLocation of NaN means the track position in spawnAttributes is used. A lane of -1,
	/// or any lane of 5 or more, means a random lane is picked.
	/// </summary>
	public Character SpawnCreep(Character spawnCharacter, float alphaLocation = float.NaN, int lane = -1 )
	{
		if(spawnCharacter != null && canSpawn())
		{
			// The character is placed at the spawner's position but keeps the prefab's own
			// rotation.
			Character character = Instantiate( spawnCharacter, transform.position, spawnCharacter.transform.rotation );

			GameObject parentObject = GameObject.Find(parentObjectName);

			if(parentObject == null )
			{
				parentObject = this.gameObject;
			}
			character.transform.parent = parentObject.transform;
		
			if(character == null)
			{
				Debug.LogError("SpawnerPoints:SpawnCreep: Failed to instantiate: " + spawnCharacter.name );
			}
			
			MovementController mc = character.GetComponent<MovementController>();

			if( mc == null)
			{
				Debug.LogError("Character: " + character.name + " does not have a movement controller attached.");
			}
			

			if(!float.IsNaN(alphaLocation))
			{
				// A copy is used so the per-call alpha and lane do not change the shared
				// spawnAttributes.
				TrackObject.SpawnAttributes localSpawnAttributes = new TrackObject.SpawnAttributes();
				localSpawnAttributes.Copy(spawnAttributes);

				localSpawnAttributes.initialAlphaValue = alphaLocation;

				if(lane == -1 || lane >= 5)
				{
					// Unity's integer Random.Range excludes its upper bound, so this picks a lane
					// from 0 to 3.
					localSpawnAttributes.lane = UnityEngine.Random.Range(0,4);
				}
				else
				{
					localSpawnAttributes.lane = lane;
				}

				character.Init(localSpawnAttributes);
			}
			else
			{
				// Without an explicit alpha, the shared spawnAttributes is changed in place, so
				// the lane chosen here stays in it for later calls.
				if(lane == -1 || lane >= 5)
				{
					spawnAttributes.lane = UnityEngine.Random.Range(0,4);
				}
				else
				{
					spawnAttributes.lane = lane;
				}

				character.Init(spawnAttributes);
			}
			
			// Only calls that pass the check above are counted; a null prefab or a reached limit
			// leads to the null return below.
			numSpawned++;

			if( GetComponent<SpawnerController>() != null)
			{
				GetComponent<SpawnerController>().NotifySpawn( character );
			}

			return character;
		}

		return null;
	}


	protected override void InitStates()
	{
		base.InitStates();
		
		// State names are matched by string in GotoState calls, both here and in subclasses.
		AddState(new State("Active"		, null, ActiveUpdate, ActiveBegin	, ActiveEnd));
		AddState(new State("Finished"	, null, FinishedUpdate, FinishedBegin, FinishedEnd));
		AddState(new State("Idle"		, null, IdleUpdate, IdleBegin	, IdleEnd));
		AddState(new State("Paused"		, null, PausedUpdate, PausedBegin	, PausedEnd));
	}
	
	//--------------------------------------
	// Active
	//--------------------------------------
	protected void ActiveBegin(State beginState, State endState)
	{
		
	}
	
	protected void ActiveEnd(State beginState, State endState)
	{

	}
	/// <summary>
	/// Called each frame while the spawner is Active; this is the only state hook that subclasses
	/// override.
	/// </summary>
	protected virtual void ActiveUpdate(State currentState)
	{

	}
	
	//--------------------------------------
	// Finished
	//--------------------------------------
	protected void FinishedBegin(State beginState, State endState)
	{
		
	}
	
	protected void FinishedEnd(State beginState, State endState)
	{

	}
	protected void FinishedUpdate(State currentState)
	{

	}
	
	
	//--------------------------------------
	// Idle
	//--------------------------------------
	protected void IdleBegin(State beginState, State endState)
	{
		
	}
	
	protected void IdleEnd(State beginState, State endState)
	{
		
	}

	protected void IdleUpdate(State currentState)
	{

	}
	
	//--------------------------------------
	// Paused
	//--------------------------------------
	protected void PausedBegin(State beginState, State endState)
	{
		
	}
	
	protected void PausedEnd(State beginState, State endState)
	{
		
	}
	protected void PausedUpdate(State currentState)
	{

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
