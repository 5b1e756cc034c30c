/*
 * Logs a flick on a balloon; its position and velocity go into the message as Vector3.ToString
 * text and are parsed back when read.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/BalloonEvent_Flick")]
public class BalloonEvent_Flick : BalloonEvent {

	public BalloonEvent_Flick()
	{
	}

	public BalloonEvent_Flick(float gameTime, float levelTime, string levelName, int levelID, int balloonID, Vector3 position, Vector3 velocity, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, balloonID, levelInstanceID, gameplayTime)
	{
		Position = position;
		Velocity = velocity;
	}

	// Class member variables
	public override string MessageType
	{
		get	{ return "BalloonEvent_Flick"; }
	}
	
	public Vector3 Position
	{
		// Reads back the text that the setter stored, through ParseVector3.
		get { return ParseVector3(message["position"]); }
		set { message["position"] = value.ToString(); }
	}
	
	public Vector3 Velocity
	{
		get { return ParseVector3(message["velocity"]); }
		set { message["velocity"] = value.ToString(); }
	}
}
