using UnityEngine;

/// <summary>
/// Records a tap on a tile: the tile's ID and its rotation count.
/// </summary>
public class LevelEvent_TileRotate : LevelEvent {
	public LevelEvent_TileRotate(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime, string tileID, int rotations) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		TileID = tileID;
		Rotations = rotations;
	}

	public override string MessageType
	{
		get { return "LevelEvent_TileRotate"; }
	}

	public string TileID {
		get { return (string) message["tileID"]; }
		set { message["tileID"] = value; }
	}

	public int Rotations {
		get { return (int) message["rotations"]; }
		set { message["rotations"] = value; }
	}
}
