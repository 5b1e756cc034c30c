/*
 * Logs a batch of object locations for a level as one list in the message, so many positions go
 * out in a single event.
 */
using System.Collections;
using UnityEngine;

public class LevelEvent_ObjectLocations : LevelEvent {
	public LevelEvent_ObjectLocations()
	{
	}

	public LevelEvent_ObjectLocations(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime, System.Collections.ArrayList objectLocationBatch) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		// A null batch becomes an empty list, so ObjectLocationBatch is not null for events made
		// by this constructor.
		if (objectLocationBatch != null)
			message.Add("objectLocationBatch", objectLocationBatch);
		else
			message.Add("objectLocationBatch", new System.Collections.ArrayList());
	}

	public override string MessageType
	{
		get { return "LevelEvent_ObjectLocations"; }
	}

	public System.Collections.ArrayList ObjectLocationBatch
	{
		get { return (ArrayList) message["objectLocationBatch"]; }
	}
}
