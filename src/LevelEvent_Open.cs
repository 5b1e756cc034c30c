/*
 * Logs a level opening, carrying just the level fields from LevelEvent under the message type
 * "LevelEvent_Open".
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/LevelEvent_Open")]
public class LevelEvent_Open : LevelEvent {
	public LevelEvent_Open()
	{
	}

	public LevelEvent_Open(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
	}

	public override string MessageType
	{
		get { return "LevelEvent_Open"; }
	}
}
