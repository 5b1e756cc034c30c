/*
 * Starts direct child controllers once, after at least numDead tracked characters have died and
 * delayTime seconds have passed since Start. Deaths and the timer both call checkReady, and
 * started stops it from repeating.
 */
using UnityEngine;
using System.Collections;

public class SpawnerController_NumDead : SpawnerController
{
	public int numDead = 0;
	public float delayTime = 0f;
	
	private int deadCounter = 0;
	private bool timeReady = false;
	private bool started = false;
	
	protected override void Start()
	{
		base.Start();
		
		// A zero delay counts as ready at once.
		if(delayTime>0f)
			StartCoroutine(waitForDelayTime());
		else
			timeReady = true;
	}
	
	IEnumerator waitForDelayTime()
	{
		yield return new WaitForSeconds(delayTime);
		
		timeReady = true;
		checkReady();
	}
	
	protected override void trackCharacter(Character character)
	{
		base.trackCharacter(character);
		character.Register_OnStateBegan(handleCharacterStateBegan);
	}
	
	private void handleCharacterStateBegan(StateMachine.State beginState, StateMachine.State endState)
	{
		if(beginState.Name=="dead"){
			deadCounter++;
			checkReady();
		}
	}
	
	private void checkReady()
	{
		if(timeReady && deadCounter >= numDead && !started)
		{
			started = true;
			StartChildSpawners();
		}
	}
}
