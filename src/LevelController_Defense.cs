/*
 * Decides win and loss for a defense level. Awake locates the castle gates and every
 * SpawnerController under the named spawner object. Start subscribes to the gates' destruction,
 * which sends the level to "defeat". Each gameplay frame drops destroyed spawners and declares
 * "victory" once none remain and no planted flower is burning. The gatesDead flag set on defeat
 * later picks the result string of the level-end message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelController_Defense : LevelController
{
	public float timeToLastWave = 0.0f;
	public string castleGatesObjectName;
	public string spawnerObjectName;
	
	private CastleGates gates;
	private bool gatesDead = false;
	private List<SpawnerController> spawnerControllers = new List<SpawnerController>();
	
	private int totalCreepsInLevel;
	private int numCreepsDestroyed = 0;

	protected override void Awake()
	{
		base.Awake();

		gatesDead = false;
		// The gates must be resolved here, before Start subscribes to their destruction event.
		GetGatesObjectHandle();

		GameObject Spawners = GameObject.Find(spawnerObjectName);
		if (Spawners != null)
		{
			// This replaces the empty default list; if the object is missing, the default stays
			// and the warning below still fires.
			spawnerControllers = new List<SpawnerController>(Spawners.GetComponentsInChildren<SpawnerController>());
		}
		else
		{
			Debug.LogError("LevelController cannot find an object name: " + spawnerObjectName);
		}
		if (spawnerControllers == null || spawnerControllers.Count == 0)
		{
			Debug.LogWarning("LevelController_Defense cannot find a wave spawner in the level");
		}
	}
	
	protected override void InitStates()
	{
		base.InitStates();
	}
	
    protected override void Start()
	{
		base.Start();

        if (gates)
		{
            gates.OnBuildingDestroyed += NotifyGatesDead;
		}
		else
		{
			Debug.LogError("LevelController_Defense has no reference to a Castle Gates object and thus doesn't know how to lose the level");
		}
	}
	
	public void NotifyGatesDead()
	{
		gatesDead = true;
		GotoState("defeat");
	}
	
	protected override void SendLevelEvent_LevelEndMessage()
	{
		// gatesDead is set true only by NotifyGatesDead, so any level end not caused by the gates,
		// including victory, reports "success".
		string result = gatesDead ? "failure" : "success";
		LevelEvent_LevelEnd eventObject = new LevelEvent_LevelEnd(Time.time, CurrentLevelTime, CurrentLevelName, CurrentLevelID, Score, result, CurrentLevelInstanceID, TimeInGameplay);
		logger.QueueMessage(eventObject);
	}

	protected override void GameplayBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		base.GameplayBegin(beginState, endState);
	}
	
	protected override void GameplayUpdate(StateMachine.State currentState)
	{
		base.GameplayUpdate(currentState);

		GameObject PlantersLayer = GameObject.Find(gameplayLayerName);
		// A missing gameplay layer leaves the array null, which counts as zero burning flowers.
		Character_FlowerPlantoid[] PlantedFlowers = PlantersLayer == null ? null : PlantersLayer.GetComponentsInChildren<Character_FlowerPlantoid>();

		int BurningPlantoidCount = 0;
		if (PlantedFlowers != null)
		{
			for (int i = 0; i < PlantedFlowers.Length; i++)
			{
				if (PlantedFlowers[i].IsInState("burning"))
				{
					BurningPlantoidCount++;
					// The loop stops at the first burning flower, so the count is only ever 0 or 1
					// and acts as a yes/no flag.
					break;
				}
			}
		}

		// remove any null items (items get set to null when their gameObject is destroyed)
		spawnerControllers.RemoveAll(delegate(SpawnerController item) {return item == null;});
		
		// With even one spawner still alive or one flower burning, the level stays in gameplay;
		// both must reach zero.
		if (spawnerControllers.Count == 0 && BurningPlantoidCount == 0)
		{
			GotoState("victory");
		}
	}

	protected override void VictoryBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		levelEndString = Localizer.GetText("You_win");
		base.VictoryBegin(beginState, endState);
	}
	
	protected override void DefeatBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		levelEndString = Localizer.GetText("You_lose");
		base.DefeatBegin(beginState, endState);
	}

	protected override ArrayList GetObjectiveTypeInfo()
	{
		// The result is a one-element list holding a table with the objective type and a list that
		// contains the gates' ObjectID.
		ArrayList RootArray = new ArrayList();
		Hashtable NewObjectiveType = new Hashtable();

		NewObjectiveType.Add("objectiveType", "Defense");
		// If the gates have not been found yet, the lookup is retried here before their ObjectID
		// is read.
		if (gates == null)
		{
			GetGatesObjectHandle();
		}
		ArrayList ObjectIDs = new ArrayList();
		ObjectIDs.Add(gates.ObjectID);
		NewObjectiveType.Add("objectIDs", ObjectIDs);

		RootArray.Add(NewObjectiveType);

		return RootArray;
	}

	private void GetGatesObjectHandle()
	{
		GameObject GatesObject = GameObject.Find(castleGatesObjectName);
		if (GatesObject != null)
		{
			gates = GatesObject.GetComponent<CastleGates>();
		}
		else
		{
			Debug.LogError("LevelController cannot find an object name: " + castleGatesObjectName);
		}

		if (gates == null)
		{
			Debug.LogError(castleGatesObjectName + " doesn't have a CastleGates component attached to it but LevelController_Defense is trying to use it as a CastleGates");
		}
	}
}
