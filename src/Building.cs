/*
 * Gives a track object a water meter, an idle and a destroyed state driven by health, and scoring
 * at level victory. Start finds the water absorber and the child progress bar, sets up the meter
 * and enters idle. One frame later it hooks damage-state changes so that the configured props
 * spawn on each change. Health reaching zero moves the building to destroyed, which removes it
 * from spatial queries, disables colliders, notifies listeners and logs an event; health rising
 * from zero returns it to idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using State = StateMachine.State;


public class Building : TrackObject
{
	public delegate void DestroyNotificationDelegate();
	/// <summary>
	/// Raised from DestroyedBegin each time the building enters the destroyed state; handlers take
	/// no arguments.
	/// </summary>
	public event DestroyNotificationDelegate OnBuildingDestroyed;
	
	protected override void InitStates()
	{
		base.InitStates();
		
		// Each state passes null as its second argument and hooks update, begin and end callbacks;
		// these names must match the strings given to GotoState below.
		AddState(new State("idle"	, null, IdleUpdate, IdleBegin, IdleEnd));
		AddState(new State("destroyed"	, null, DestroyedUpdate, DestroyedBegin, DestroyedEnd));
	}

	[System.Serializable]
	public class ObjectLocationPair
	{
		public GameObject toSpawn;
		public Transform socket;
	}
	/// <summary>
	/// Each entry pairs a prefab with the socket whose position it is spawned at in
	/// handleDamageStateChange.
	/// </summary>
	public List<ObjectLocationPair>	spawnOnStateChangeList;

	protected WaterAbsorber	absorber 			= null;


	protected ProgressBar	waterMeter				= null;

	/// <summary>
	/// Bucket passed to IncreaseScore in handleVictory; it is set in Awake.
	/// </summary>
	protected LevelController.ScoreType victoryScoreBucket;

	public int maxPointsValue = 100;

	protected override void Awake()
	{
		base.Awake();

		victoryScoreBucket = LevelController.ScoreType.BUILDING_STATE;
	}
	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		absorber = GetComponent<WaterAbsorber>();
		
		waterMeter = GetComponentInChildren<ProgressBar>();

		SetupWaterMeter();
		
		GotoState("idle");

		StartCoroutine(PostStartInitialize());
	}
	
	IEnumerator PostStartInitialize()
	{
		// Resumes on the next frame, so the damage-state controller is looked up only after this
		// frame's Start calls have run.
		yield return null;

		AnimController_DamageStates animController = GetComponent<AnimController_DamageStates>();

		if ( animController != null)
		{
			animController.Register_OnStateBegan( new StateMachine.StateBegan(handleDamageStateChange) );
		}
	}
	protected virtual void SetupWaterMeter()
	{
		// The meter is initialised with waterMax and the current water, with no increment markers,
		// plus one event named "default" at waterMax.
		if(waterMeter)
		{
			
			waterMeter.Initialize( (float)attr_character.waterMax, (float)attr_character.Water, null );

			waterMeter.addEvent( attr_character.waterMax, "default" );
		}
	}
	protected override void Update()
	{	
		base.Update();

		if(waterMeter)
		{
			// Copies the current water into the meter every frame, so the meter needs no change
			// events.
			waterMeter.CurrentValue = attr_character.Water;
		}

	}

	protected override void handleHealthChanged(Attribute_Basic sender, float health, float healthDelta)
	{
		// Health below epsilon counts as zero. A hit leaving health at 0 goes to destroyed. A heal
		// of 10 that brings health to 10 means the previous health was 10 - 10 = 0, so the
		// building returns to idle. Base handling runs after the state change.
		if(health < float.Epsilon)
		{
			GotoState("destroyed");
		}
		else if(health - healthDelta <= float.Epsilon)
		{
			GotoState("idle");
		}

		base.handleHealthChanged(sender, health, healthDelta);

	}

	//--------------------------------------
	// INIT States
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
	
	protected virtual void DestroyedBegin(State beginState, State endState)
	{
		// Unregistered here and registered again in DestroyedEnd, so the destroyed building stays
		// out of spatial queries.
		spatialQueryManager.unregisterTrackObject( this );

		if(OnBuildingDestroyed != null)
		{
			//send notification that we've been destroyed
			foreach (DestroyNotificationDelegate handle in OnBuildingDestroyed.GetInvocationList())
			{
				handle();
			}
		}

		EnableColliders(false);

		// The logged event carries the time, object id, position, track alpha and the current
		// level's timing and identifiers.
		ObjectEvent_Destroyed destroyedEvent = new ObjectEvent_Destroyed( Time.time, ObjectID, transform.position, GetTrackAlpha(), levelController.CurrentLevelTime, 
                                                                          levelController.CurrentLevelName, levelController.CurrentLevelID, levelController.CurrentLevelInstanceID, 
                                                                          levelController.TimeInGameplay);
		logger.QueueMessage( destroyedEvent );
	}
	
	protected void DestroyedEnd(State beginState, State endState)
	{
		
		// This is the destroyed state's end handler. It undoes DestroyedBegin by re-enabling
		// colliders and registering the building for spatial queries again.
		EnableColliders(true);
		
		spatialQueryManager.registerTrackObject( this );
	}
	
	protected void DestroyedUpdate(State currentState)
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
						
	protected override ArrayList GetTypeInfo()
	{
		ArrayList info = new ArrayList();
		
		info.Add(GenerateJSON());
		
		return info;
	}
	
	
	private Hashtable GenerateJSON()
	{
		// GetTypeInfo returns this table as its only entry; team and size are formatted with the
		// "g" specifier.
		Hashtable json = new Hashtable();
		json.Add("objectType", "Building");
		json.Add("team", attr_character.team.ToString("g"));
		json.Add("size", attr_character.size.ToString("g"));
		json.Add ("objectName", gameObject.name );
		return json;
	}
	
	void handleDamageStateChange(State begin, State end)
	{
		// Runs on every damage-state begin, so each change adds another copy of every listed
		// prefab at its socket. Each copy has identity rotation and is parented to the building.
		if(spawnOnStateChangeList != null)
		{
			foreach(ObjectLocationPair pair in spawnOnStateChangeList)
			{
				GameObject spawned = Instantiate( pair.toSpawn, pair.socket.position, Quaternion.identity );

				spawned.transform.parent = transform;
			}		
		}
	}

	protected override void handleVictory()
	{
		// Health as a percentage: 30 of 60 gives 50. The damage state for that percentage sets the
		// score, and without an AnimController_DamageStates the score is 0.
		float healthPerc = attr_character.Health / attr_character.health_max * 100f;

		int scoreValue = 0;

		AnimController_DamageStates	animController = GetComponent<AnimController_DamageStates>();

		if(animController != null)
		{
			scoreValue = animController.GetDamageStateDataForHealthPerc(healthPerc).scoreValue;
		}

		IncreaseScore(scoreValue, victoryScoreBucket);
	}
}
