/*
 * Logs a score change in a level with two integers, a delta and an overall score.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/LevelEvent_Open")]
public class LevelEvent_Score : LevelEvent {
	public LevelEvent_Score()
	{
	}

	public LevelEvent_Score(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, int scoreDelta, int scoreOverall, float gameplayTime) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		// Both values come from the caller and are stored as given; nothing here checks that the
		// overall score equals an earlier total plus the delta.
		ScoreDelta = scoreDelta;
		ScoreOverall = scoreOverall;
	}

	public override string MessageType
	{
		get { return "LevelEvent_Score"; }
	}

	public int ScoreDelta {
		get { return (int) message["scoreDelta"]; }
		set { message["scoreDelta"] = value; }
	}

	public int ScoreOverall {
		get { return (int) message["scoreOverall"]; }
		set { message["scoreOverall"] = value; }
	}
}
