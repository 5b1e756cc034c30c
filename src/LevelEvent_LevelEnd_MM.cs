/*
 * Logs a level end with exactly LevelEvent_LevelEnd's fields and constructor, under its own
 * message type.
 */
using UnityEngine;

public class LevelEvent_LevelEnd_MM : LevelEvent_LevelEnd {
	public LevelEvent_LevelEnd_MM(float gameTime, float levelTime, string levelName, int levelID, int score, string outcome, int levelInstanceID, float gameplayTime) : base(gameTime, levelTime, levelName, levelID, score, outcome, levelInstanceID, gameplayTime)
	{
	}

	public override string MessageType
	{
		get { return "LevelEvent_LevelEnd_MM"; }
	}
}
