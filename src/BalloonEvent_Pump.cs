/*
 * Logs a pump action on a balloon with two floats, a current volume and a volume delta, each under
 * its own message key.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/BalloonEvent_Pump")]
public class BalloonEvent_Pump : BalloonEvent {

	public BalloonEvent_Pump()
	{
	}

	public BalloonEvent_Pump(float gameTime, float levelTime, string levelName, int levelID, int balloonID, float volumeCurrent, float volumeDelta, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, balloonID, levelInstanceID, gameplayTime) 
	{
		// Both values go through the setters, so they land under "volumeCurrent" and
		// "volumeDelta", the keys the getters read.
		VolumeCurrent = volumeCurrent;
		VolumeDelta = volumeDelta;
	}

	// Class member variables
	public override string MessageType
	{
		get	{ return "BalloonEvent_Pump"; }
	}

	public float VolumeCurrent 
	{
		get { return (float) message["volumeCurrent"]; }
		set { message["volumeCurrent"] = value; }
	}

	public float VolumeDelta 
	{
		get { return (float) message["volumeDelta"]; }
		set { message["volumeDelta"] = value; }
	}

}
