/*
 * Logs the end of a level as a LevelEvent plus a score and an outcome string.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/LevelEvent_LevelEnd")]
public class LevelEvent_LevelEnd : LevelEvent {
	/// <summary>
	/// This constructor and the next leave score and outcome unset, so reading Score before it is
	/// assigned throws when null is unboxed.
	/// </summary>
	public LevelEvent_LevelEnd()
	{
	}

	public LevelEvent_LevelEnd(float gameTime) : base(gameTime)
	{
	}

	public LevelEvent_LevelEnd(float gameTime, float levelTime, string levelName, int levelID, int score, string outcome, int levelInstanceID, float gameplayTime) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		Score = score;
		Outcome = outcome;
	}

	public override string MessageType
	{
		get { return "LevelEvent_LevelEnd"; }
	}

	public int Score {
		get { return (int) message["score"]; }
		set { message["score"] = value; }
	}

	/// <summary>
	/// Stored under "levelOutcome", the key the WW subclass uses too.
	/// </summary>
	public string Outcome {
		get { return (string) message["levelOutcome"]; }
		set { message["levelOutcome"] = value; }
	}
}
