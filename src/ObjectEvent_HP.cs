/*
 * Logs a hit point change on an object, storing both a delta and a hit point value as floats.
 */
using UnityEngine;

public class ObjectEvent_HP : ObjectEvent {
	public ObjectEvent_HP()
	{
	}

	public ObjectEvent_HP(float gameTime, int objectID, float delta, float hitPoints, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, objectID, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		// Both are stored as given: a delta of -10 with hit points 40 is kept as those two
		// numbers, with no check against earlier events.
		Delta = delta;
		HitPoints = hitPoints;
	}

	public override string MessageType
	{
		get { return "ObjectEvent_HP"; }
	}

	public float Delta {
		get { return (float) message["delta"]; }
		set { message["delta"] = value; }
	}

	public float HitPoints {
		get { return (float) message["hitPoints"]; }
		set { message["hitPoints"] = value; }
	}
}
