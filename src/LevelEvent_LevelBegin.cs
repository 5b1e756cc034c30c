/*
 * Logs the start of a level as a LevelEvent whose message table also holds the grid string and
 * both flip flags; ToTable sends them under the keys shown, with the type LevelEvent_LevelBegin.
 */
using UnityEngine;

/// <summary>
/// Records the start of a tile level with the grid's layout and flips.
/// </summary>
public class LevelEvent_LevelBegin : LevelEvent {
	/// <summary>
	/// The constructor sets all three fields, so the bool getters always find a value; unboxing a
	/// key that was never set would throw.
	/// </summary>
	public LevelEvent_LevelBegin(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime, string gridString, bool horizontalFlip, bool verticalFlip) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		GridString = gridString;
		HorizontalFlip = horizontalFlip;
		VerticalFlip = verticalFlip;
	}

	public override string MessageType
	{
		get { return "LevelEvent_LevelBegin"; }
	}

	public string GridString {
		get { return (string) message["gridString"]; }
		set { message["gridString"] = value; }
	}

	public bool HorizontalFlip {
		get { return (bool) message["horizontalFlip"]; }
		set { message["horizontalFlip"] = value; }
	}

	public bool VerticalFlip {
		get { return (bool) message["verticalFlip"]; }
		set { message["verticalFlip"] = value; }
	}
}
