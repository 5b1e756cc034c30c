using UnityEngine;

/// <summary>
/// An event of the game as a whole. It carries the game time and, once added, the level's timing
/// and identity.
/// </summary>
[AddComponentMenu("Brigade/Logging/GameEvent")]
public class GameEvent : LogMessage {
	public GameEvent()
	{
	}

	public GameEvent(float gameTime)
	{
		GameTime = gameTime;
	}

	public override string MessageType
	{
		get { return "GameEvent"; }
	}

	public float GameTime {
		get { return (float) message["gameTime"]; }
		set { message["gameTime"] = value; }
	}

	/// <summary>
	/// Fills the level fields; returns this for chaining.
	/// </summary>
	public GameEvent addLevelParams(float levelTime, int levelNum, string levelName, int levelInstance)
	{
		message["levelTime"] = levelTime;
		message["levelID"] = levelNum;
		message["levelName"] = levelName;
		message["levelInstanceID"] = levelInstance;
		return this;
	}
}
