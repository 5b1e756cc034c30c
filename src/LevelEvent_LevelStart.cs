/*
 * Logs the start of a level with only the level fields from LevelEvent and the message type
 * "LevelEvent_LevelStart".
 */
using UnityEngine;

public class LevelEvent_LevelStart : LevelEvent {
	public LevelEvent_LevelStart()
	{
	}

	public LevelEvent_LevelStart(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
	}

	public override string MessageType
	{
		get { return "LevelEvent_LevelStart"; }
	}
}
