/*
 * Logs an object's creation with its world position, a float track location, its hit points and a
 * list of type information.
 */
using System.Collections;
using UnityEngine;

public class ObjectEvent_Created : ObjectEvent {
	public ObjectEvent_Created()
	{
	}

	public ObjectEvent_Created(float gameTime, int objectID, Vector3 location, float trackLocation, float hitPoints, ArrayList typeInfo, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, objectID, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		// Location is stored as Vector3.ToString text and read back through ParseVector3.
		Location = location;
		TrackLocation = trackLocation;
		HitPoints = hitPoints;

		// A null typeInfo becomes an empty list, so TypeInfo is not null for events built here;
		// the property has no setter, so entries are added to the list itself.
		if (typeInfo != null)
			message.Add("typeInfo", typeInfo);
		else
			message.Add("typeInfo", new ArrayList());
	}

	public override string MessageType
	{
		get { return "ObjectEvent_Created"; }
	}

	public Vector3 Location {
		get { return ParseVector3(message["location"]); }
		set { message["location"] = value.ToString(); }
	}

	public float TrackLocation {
		get { return (float) message["trackLocation"]; }
		set { message["trackLocation"] = value; }
	}

	public float HitPoints {
		get { return (float) message["hitPoints"]; }
		set { message["hitPoints"] = value; }
	}

	public ArrayList TypeInfo {
		get { return (ArrayList) message["typeInfo"]; }
	}
}
