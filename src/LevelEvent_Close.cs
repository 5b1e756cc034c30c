/*
 * Logs a level closing; it adds no fields of its own, only the level fields set by LevelEvent and
 * its own message type name.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/LevelEvent_Close")]
public class LevelEvent_Close : LevelEvent {
	public LevelEvent_Close()
	{
	}

	public LevelEvent_Close(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
	}

	public override string MessageType
	{
		get { return "LevelEvent_Close"; }
	}
}
