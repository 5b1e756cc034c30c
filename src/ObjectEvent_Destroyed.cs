/*
 * Logs an object being destroyed, with its position stored as text and its track location as a
 * float.
 */
using UnityEngine;

public class ObjectEvent_Destroyed : ObjectEvent {
	public ObjectEvent_Destroyed()
	{
	}

	public ObjectEvent_Destroyed(float gameTime, int objectID, Vector3 location, float trackLocation, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, objectID, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		// Uses the same "location" and "trackLocation" keys as ObjectEvent_Created and
		// ObjectEvent_Location.
		Location = location;
		TrackLocation = trackLocation;
	}

	public override string MessageType
	{
		get { return "ObjectEvent_Destroyed"; }
	}

	public Vector3 Location {
		get { return ParseVector3(message["location"]); }
		set { message["location"] = value.ToString(); }
	}

	public float TrackLocation {
		get { return (float) message["trackLocation"]; }
		set { message["trackLocation"] = value; }
	}
}
