/*
 * Logs a droplet's creation with its position and velocity, both stored as Vector3.ToString text
 * and parsed back with ParseVector3 when read.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/WaterEvent_Created")]
public class WaterEvent_Created : WaterEvent {
	public WaterEvent_Created()
	{
	}

	public WaterEvent_Created(float gameTime, float levelTime, string levelName, int levelID, int dropletID, int balloonID, Vector3 position, 
		Vector3 velocity, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, dropletID, balloonID, levelInstanceID, gameplayTime)
	{
		// The WaterEvent constructor has already set DropletID and BalloonID by this point.
		Position = position;
		Velocity = velocity;
	}

	public override string MessageType
	{
		get { return "WaterEvent_Created"; }
	}

	public Vector3 Position {
		get { return ParseVector3(message["position"]); }
		set { message["position"] = value.ToString(); }
	}	
	
	public Vector3 Velocity {
		get { return ParseVector3(message["velocity"]); }
		set { message["velocity"] = value.ToString(); }
	}
}
