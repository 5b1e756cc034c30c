using UnityEngine;
using System.Collections;

/// <summary>
/// Starts the child wave once every spawner has finished and at most numAlive tracked enemies are
/// still alive.
/// </summary>
public class SpawnerController_NumAlive : SpawnerController
{
	public int numAlive = 0;
	
	protected override void handleSpawnersFinished()
	{
		StartCoroutine(checkNumAlive());
	}
	
	//Make sure before spawning children that you haven't killed too many already
	protected override float getProgressBarIndicatorValue(float oldMax, float newMax)
	{
		return newMax-numAlive;
	}
	
	//UPDATE
	protected IEnumerator checkNumAlive()
	{
		// Polls once per frame; spawns only shrinks as deaths are handled.
		while(spawns.Count > numAlive)
		{
			yield return null;
		}
		
		StartChildSpawners();
	}
	//\UPDATE
	
	public static bool CombustibleTeamCompare(TrackObject a, TrackObject b)
	{
		return (b.Attr_character.team == Attribute_Character.Team.Combustible);
	}
}
