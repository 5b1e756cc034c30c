/*
 * Logs an object's position as a world Vector3 in text form together with a float track location.
 */
using UnityEngine;

public class ObjectEvent_Location : ObjectEvent {
	public ObjectEvent_Location()
	{
	}

	public ObjectEvent_Location(float gameTime, int objectID, Vector3 location, float trackLocation, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, objectID, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		Location = location;
		TrackLocation = trackLocation;
	}

	public override string MessageType
	{
		get { return "ObjectEvent_Location"; }
	}

	public Vector3 Location {
		// Parses the "location" text written by the setter back into a Vector3.
		get { return ParseVector3(message["location"]); }
		set { message["location"] = value.ToString(); }
	}

	public float TrackLocation {
		get { return (float) message["trackLocation"]; }
		set { message["trackLocation"] = value; }
	}
}
