using UnityEngine;

/// <summary>
/// A tap on a linked tile; records the tiles linked to it.
/// </summary>
public class LevelEvent_TileRotate_LinkedTile : LevelEvent_TileRotate {
	public LevelEvent_TileRotate_LinkedTile(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime, string tileID, int rotations, string linkedTiles) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime, tileID, rotations)
	{
		LinkedTiles = linkedTiles;
	}

	public override string MessageType
	{
		get { return "LevelEvent_TileRotate_LinkedTile"; }
	}

	public string LinkedTiles {
		get { return (string) message["linkedTiles"]; }
		set { message["linkedTiles"] = value; }
	}
}
