/*
 * Logs a balloon exploding, with its position, its velocity and an integer count of droplets.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/BalloonEvent_Explode")]
public class BalloonEvent_Explode : BalloonEvent {

	public BalloonEvent_Explode()
	{
	}

	public BalloonEvent_Explode(float gameTime, float levelTime, string levelName, int levelID, int balloonID, Vector3 position, Vector3 velocity, int droplets, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, balloonID, levelInstanceID, gameplayTime) 
	{
		Position = position;
		Velocity = velocity;
		Droplets = droplets;
	}

	// Class member variables
	public override string MessageType
	{
		get	{ return "BalloonEvent_Explode"; }
	}
	
	public Vector3 Position
	{
		// Vectors are kept in the message as the text from Vector3.ToString, so this getter parses
		// that text back with ParseVector3 and gets only the precision the string held.
		get { return ParseVector3(message["position"]); }
		set { message["position"] = value.ToString(); }
	}
	
	public Vector3 Velocity
	{
		get { return ParseVector3(message["velocity"]); }
		set { message["velocity"] = value.ToString(); }
	}
	
	public int Droplets
	{
		get { return (int) message["droplets"]; }
		set { message["droplets"] = value; }
	}
}
