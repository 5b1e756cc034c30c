using System.Globalization;
using UnityEngine;

/// <summary>
/// An event inside a level. It carries the game time and the level's timing and identity.
/// </summary>
[AddComponentMenu("Brigade/Logging/LevelEvent")]
public class LevelEvent : LogMessage {
	public LevelEvent()
	{
	}

	public LevelEvent(float gameTime)
	{
		GameTime = gameTime;
	}

	public LevelEvent(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime)
	{
		GameTime = gameTime;
		LevelTime = levelTime;
		LevelName = levelName;
		LevelID = levelID;
		LevelInstanceID = levelInstanceID;
		GameplayTime = gameplayTime;
	}

	public override string MessageType
	{
		get { return "LevelEvent"; }
	}

	public float GameTime {
		get { return (float) message["gameTime"]; }
		set { message["gameTime"] = value; }
	}

	public float LevelTime {
		get { return (float) message["levelTime"]; }
		set { message["levelTime"] = value; }
	}

	public string LevelName {
		get { return (string) message["levelName"]; }
		set { message["levelName"] = value; }
	}

	public int LevelID {
		get { return (int) message["levelID"]; }
		set { message["levelID"] = value; }
	}

	public int LevelInstanceID {
		get { return (int) message["levelInstanceID"]; }
		set { message["levelInstanceID"] = value; }
	}

	public float GameplayTime {
		get { return (float) message["gameplayTime"]; }
		set { message["gameplayTime"] = value; }
	}

	/// <summary>
	/// Fills the level fields and the level's guess and walkout counters; returns this for chaining.
	/// </summary>
	public LevelEvent addLevelParams(float levelTime, int levelNum, string levelName, int levelInstance, int correct, int incorrect, int customersLeft)
	{
		LevelTime = levelTime;
		LevelID = levelNum;
		LevelName = levelName;
		LevelInstanceID = levelInstance;
		message["correctGuesses"] = correct;
		message["incorrectGuesses"] = incorrect;
		message["customersLeft"] = customersLeft;
		return this;
	}

	/// <summary>
	/// Reads back a Vector3 that a setter stored as its string form "(x, y, z)".
	/// </summary>
	protected static Vector3 ParseVector3(object value)
	{
		string[] parts = ((string) value).Trim('(', ')').Split(',');
		return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
	}
}
