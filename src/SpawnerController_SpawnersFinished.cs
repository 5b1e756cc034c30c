/*
 * Starts direct child controllers when all spawners here finish.
 */
using UnityEngine;

public class SpawnerController_SpawnersFinished : SpawnerController
{
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void handleSpawnersFinished()
	{
		StartChildSpawners();
	}
}
