/*
 * Turns absorbed water into health and spends stored water on units from its Spawner_Points when
 * touched. The meter shows a marker at every spawn cost, each gain of water also raises health by
 * the same amount, and destruction empties the water store.
 */
using UnityEngine;
using System.Collections.Generic;
using State = StateMachine.State;

[RequireComponent(typeof(WaterAbsorber))]
[RequireComponent(typeof(Spawner_Points))]
[AddComponentMenu("Brigade/Objects/Building_Barracks")]
public class Building_Barracks : Building
{
	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		inputListener = GetComponent<InputListener>();
		
		if(inputListener != null)
		{
			// Touch input spends stored water through Input_OnFingerUp.
			inputListener.OnFingerDown += Input_OnFingerUp;
		}

		spawner = GetComponent<Spawner_Points>();
		
	}

	protected override void SetupWaterMeter()
	{
		if(waterMeter)
		{
			// Markers come from every Spawner_Points on the object: costs 10 and 25 give markers
			// at 10 and 25. Unlike the base version, no "default" event is added.
			List<float> incrementMarkers = null;

			//if there's a spawner_points we set up increment markers
			Spawner_Points[] spawners = GetComponents<Spawner_Points>(); 

			if( spawners != null)
			{
				incrementMarkers = new List<float>();

				foreach(Spawner_Points spawner in spawners)
				{
					foreach(Spawner_Points.PointsSpawnData spawnData in spawner.spawnList)
					{
						incrementMarkers.Add( (float)spawnData.cost );
					}
				}
			}

			waterMeter.Initialize( (float)attr_character.waterMax, (float)attr_character.Water, incrementMarkers ); 

		}
	}
	

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void handleWaterChanged(Attribute_Basic sender, int waterAmount, int waterDelta)
	{
		// A gain of 5 water adds 5 health; losses of water leave health unchanged.
		base.handleWaterChanged(sender,waterAmount, waterDelta);

		if(waterDelta <= 0) 	//fire only when we gain water
		{
			return;
		}

		//------------------------
		// Add water to health
		//------------------------
		attr_character.Health += waterDelta;

	}

	
	//--------------------------------------
	// INIT States
	//--------------------------------------

	protected override void DestroyedBegin(State beginState, State endState)
	{
		base.DestroyedBegin( beginState, endState );
		
		// Water is cleared after the base handler has notified listeners and logged the event.
		attr_character.Water = 0;
	}


	public bool Input_OnFingerUp(int fingerIndex, Vector2 fingerPos)
	{
		// Spawn spends what it can on one unit and returns the rest. For example, 30 water with
		// costs 25 and 10 spawns the 25-cost unit and leaves 5 water.
		attr_character.Water = spawner.Spawn( attr_character.Water );

		return true;
	}

	
	/// <summary>
	/// Both are set in Start; the RequireComponent attribute ensures a Spawner_Points is present.
	/// </summary>
	private Spawner_Points	spawner;
	private InputListener 	inputListener;


	public override void OnPause()
	{
		base.OnPause();
	}

	public override void OnResume()
	{
		base.OnResume();
	}



}
