/*
 * Logs a change in a balloon's volume by keeping both the current and the previous value; the
 * change can be worked out from the pair, for example current 3.5 and previous 2.0 give 1.5.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/BalloonEvent_VolumeUpdated")]
public class BalloonEvent_VolumeUpdated : BalloonEvent {

	public BalloonEvent_VolumeUpdated()
	{
	}

	public BalloonEvent_VolumeUpdated(float gameTime, float levelTime, string levelName, int levelID, int balloonID, float volumeCurrent, float volumePrevious, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, balloonID, levelInstanceID, gameplayTime)
	{
		// Uses the same "volumeCurrent" key as BalloonEvent_Pump.
		VolumeCurrent = volumeCurrent;
		VolumePrevious = volumePrevious;
	}

	// Class member variables
	public override string MessageType
	{
		get	{ return "BalloonEvent_VolumeUpdated"; }
	}
	
	public float VolumeCurrent 
	{
		get { return (float) message["volumeCurrent"]; }
		set { message["volumeCurrent"] = value; }
	}
	
	public float VolumePrevious 
	{
		get { return (float) message["volumePrevious"]; }
		set { message["volumePrevious"] = value; }
	}
}
