/*
 * Base for logged events tied to one balloon: it passes the level fields up to LevelEvent and adds
 * a balloon ID to the shared message under the "balloonID" key.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/BalloonEvent")]
public abstract class BalloonEvent : LevelEvent {

	public BalloonEvent()
	{
	}

	public BalloonEvent(float gameTime, float levelTime, string levelName, int levelID, int balloonID, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime) 
	{
		message["balloonID"] = balloonID;
	}

	public int BalloonID 
	{
		get { return (int) message["balloonID"]; }
		set { message["balloonID"] = value; }
	}
}
