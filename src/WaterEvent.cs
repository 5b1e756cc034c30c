/*
 * Abstract base for events about one water droplet; it adds a droplet ID and a balloon ID to the
 * level message.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/WaterEvent")]
public abstract class WaterEvent : LevelEvent {
	/// <summary>
	/// Leaves both ID keys unset.
	/// </summary>
	public WaterEvent()
	{
	}

	public WaterEvent(float gameTime, float levelTime, string levelName, int levelID, int dropletID, int balloonID, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		DropletID = dropletID;
		BalloonID = balloonID;
	}

	public int DropletID {
		get { return (int) message["dropletID"]; }
		set { message["dropletID"] = value; }
	}

	public int BalloonID {
		get { return (int) message["balloonID"]; }
		set { message["balloonID"] = value; }
	}
}
