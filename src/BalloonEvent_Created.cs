/*
 * Logs a balloon's creation with its type, default volume and a list of stages; both constructors
 * put a stages list into the message, so Stages does not return null for events built here.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Brigade/Logging/BalloonEvent_Created")]
public class BalloonEvent_Created : BalloonEvent {

	public BalloonEvent_Created()
	{
		// An empty list is added so callers can fill Stages in place, since the property has no
		// setter.
		message.Add("stages", new ArrayList());
	}

	public BalloonEvent_Created(float gameTime, float levelTime, string levelName, int levelID, int balloonID, string balloonType, float defaultVolume, ArrayList stages, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, balloonID, levelInstanceID, gameplayTime)
	{
		BalloonType = balloonType;
		DefaultVolume = defaultVolume;

		// A null stages argument is replaced by an empty list.
		if (stages != null)
			message.Add("stages", stages);
		else
			message.Add("stages", new ArrayList());
	}

	// Class member variables
	public override string MessageType
	{
		get	{ return "BalloonEvent_Created"; }
	}
	
	public float DefaultVolume
	{
		get { return (float) message["defaultVolume"]; }
		set { message["defaultVolume"] = value; }
	}
	
	public string BalloonType
	{
		get { return (string) message["balloonType"]; }
		set { message["balloonType"] = value; }
	}
	
	public ArrayList Stages
	{
		get { return (ArrayList) message["stages"]; }
	}
}
