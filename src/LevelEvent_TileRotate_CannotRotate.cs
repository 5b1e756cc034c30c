using UnityEngine;

/// <summary>
/// A tap on a tile that cannot rotate; records whether the tile was set by a hint.
/// </summary>
public class LevelEvent_TileRotate_CannotRotate : LevelEvent_TileRotate {
	public LevelEvent_TileRotate_CannotRotate(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime, string tileID, int rotations, bool hint) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime, tileID, rotations)
	{
		Hint = hint;
	}

	public override string MessageType
	{
		get { return "LevelEvent_TileRotate_CannotRotate"; }
	}

	public bool Hint {
		get { return (bool) message["hint"]; }
		set { message["hint"] = value; }
	}
}
