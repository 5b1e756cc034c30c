using UnityEngine;

/// <summary>
/// Records a pause or a resume, told apart by the pause state ("Pause" or "Resume").
/// </summary>
[AddComponentMenu("Brigade/Logging/LevelEvent_Pause")]
public class LevelEvent_Pause : LevelEvent {
	public LevelEvent_Pause(float gameTime, float levelTime, string levelName, int levelID, int levelInstanceID, string pauseState, float gameplayTime) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		PauseState = pauseState;
	}

	public override string MessageType
	{
		get { return "LevelEvent_Pause"; }
	}

	public string PauseState {
		get { return (string) message["pauseState"]; }
		set { message["pauseState"] = value; }
	}
}
