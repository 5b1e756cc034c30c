/*
 * Logs a tile tap with the same tile ID and rotation fields as LevelEvent_TileRotate; only the
 * message type string tells it apart.
 */
using UnityEngine;

public class LevelEvent_TileRotate_HiddenTimerTile : LevelEvent_TileRotate {
	public LevelEvent_TileRotate_HiddenTimerTile(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime, string tileID, int rotations) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime, tileID, rotations)
	{
	}

	public override string MessageType
	{
		get { return "LevelEvent_TileRotate_HiddenTimerTile"; }
	}
}
