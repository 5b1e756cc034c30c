/*
 * Logs a balloon bursting, recording the volume at the burst under "volumeBurst" next to the
 * balloon and level fields.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/BalloonEvent_Burst")]
public class BalloonEvent_Burst : BalloonEvent {

	public BalloonEvent_Burst()
	{
	}

	public BalloonEvent_Burst(float gameTime, float levelTime, string levelName, int levelID, int balloonID, float volumeBurst, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, balloonID, levelInstanceID, gameplayTime)
	{
		// The base constructors have already put the level fields and balloonID into the message
		// by this point.
		VolumeBurst = volumeBurst;
	}

	// Class member variables
	public override string MessageType
	{
		get	{ return "BalloonEvent_Burst"; }
	}
	
	public float VolumeBurst 
	{
		get { return (float) message["volumeBurst"]; }
		set { message["volumeBurst"] = value; }
	}
}
