/*
 * Coordinates the Spawner components on one GameObject and a tree of controllers beneath it. A
 * controller with no parent controller starts its spawners at once and adds progress-bar events
 * for itself and its direct children, recursively. Child controllers wait for a parent's
 * StartChildSpawners. Characters are tracked in spawns and dropped when dead. Once all spawners
 * reach Finished, handleSpawnersFinished runs, which subclasses override.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnerController : MonoBehaviour
{
	protected Spawner[] spawners;
	protected List<Character> spawns = new List<Character>();
	
	public bool trackAllSpawns = false;
	
	public string progressBarEventName = "spawn";
	
	protected virtual void Start()
	{
		spawners = GetComponents<Spawner>();
		foreach(Spawner spawner in spawners)
		{
			spawner.Register_OnStateBegan(handleSpawnerStateBegan);
		}
		
		if(transform.parent == null || transform.parent.GetComponent<SpawnerController>() == null)
		{
			StartSpawners();
			addProgressBarEvents();
		}
		
		if(trackAllSpawns)
		{
			Character.OnCharacterCreate += handleCreateCharacter;
		}
	}

	protected void OnDestroy()
	{
		// Removing a handler that was never added does nothing, so this runs whatever
		// trackAllSpawns was.
		Character.OnCharacterCreate -= handleCreateCharacter;
	}
	
	//HANDLE PROGRESS BAR
	protected virtual float getProgressBarEventValue(float maxValue)
	{
		// Adds each spawner's total creep count to the given max. A max of 20 with spawners of 5
		// and 7 gives 32.
		float progressBarTime = maxValue;
		
		Spawner[] spawners = GetComponents<Spawner>();
		foreach(Spawner spawner in spawners)
		{
			progressBarTime += spawner.GetTotalCreepsToSpawn();
		}
		return progressBarTime;
	}
	
	protected virtual float getProgressBarIndicatorValue(float oldMax, float newMax)
	{
		return oldMax;
	}
	
	public void addProgressBarEvents()
	{
		GameObject levelObject = GameObject.Find("LevelController");
		LevelController_Defense controller = levelObject != null ? levelObject.GetComponent<LevelController_Defense>() : null;
		if(controller == null)
		{
			Debug.LogWarning("Spawner Controller could not find level controller defense");
			return;
		}
		
		ProgressBar progressBar = controller.GetProgressBar();
		// Read before the first addEvent so that overrides can compare it with MaxValue read
		// afterwards.
		float oldMax = progressBar.MaxValue;
		
		float progressBarEventTime = getProgressBarEventValue(progressBar.MaxValue);
		controller.GetProgressBar().addEvent(progressBarEventTime, "default");
		
		float indicatorValue = getProgressBarIndicatorValue(oldMax, progressBar.MaxValue);
		controller.GetProgressBar().addEvent(indicatorValue, progressBarEventName);
		
		// GetComponentsInChildren also returns this object's own controller and deeper ones; the
		// parent check keeps only direct children.
		SpawnerController[] spawnerControllers = GetComponentsInChildren<SpawnerController>();
		foreach(SpawnerController spawnerController in spawnerControllers)
		{
			if(spawnerController != null && spawnerController.transform.parent == transform)
				spawnerController.addProgressBarEvents();
		}
	}
	//\HANDLE PROGRESS BAR
	
	
	protected virtual void trackCharacter(Character character)
	{
		spawns.Add(character);
		character.Register_OnStateBegan(handleCharacterStateBegan);
	}
	
	protected void handleCreateCharacter(Character character)
	{
		if(character.GetComponent<Attribute_Character>().team == Attribute_Character.Team.Combustible)
		{
			trackCharacter(character);
		}
	}
	
	public void NotifySpawn(Character character)
	{
		if(!trackAllSpawns)
			trackCharacter(character);
	}
	
	//HANDLE CHARACTER EVENTS
	private void handleCharacterStateBegan(StateMachine.State beginState, StateMachine.State endState)
	{
		if(beginState.Name=="dead"){
			// Removes every tracked character now in dead, not only the one that raised the event.
			spawns.RemoveAll(delegate (Character item)
			{
				return item.IsInState("dead");
			});
		}
	}

	protected void handleSpawnerStateBegan(StateMachine.State beginState, StateMachine.State endState)
	{
		if(beginState.Name == "Finished")
		{
			Spawner[] spawners = GetComponents<Spawner>();
			foreach(Spawner spawner in spawners)
			{
				// Returns until the last spawner finishes, so the hook runs only when all of them
				// are Finished.
				if(!spawner.IsInState("Finished"))
					return;
			}
			
			handleSpawnersFinished();
		}
	}
	//\HANDLE CHARACTER EVENTS
	
	protected virtual void handleSpawnersFinished()
	{
		
	}
	
	public void StartSpawners()
	{
		foreach(Spawner spawner in spawners)
		{
			spawner.StartSpawning();
		}
	}
	
	public void StartChildSpawners()
	{
		SpawnerController[] childControllers = GetComponentsInChildren<SpawnerController>();
		foreach(SpawnerController childController in childControllers)
		{
			if(childController != null && childController.transform.parent == transform)
				childController.StartSpawners();
		}
		
		// Removes this controller component after handing off to its children.
		Destroy(this);
	}
}
