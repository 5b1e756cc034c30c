/*
 * Logs a volume change on an object with two integers, a delta and a volume; unlike the balloon
 * events, these volumes are whole numbers.
 */
using UnityEngine;

public class ObjectEvent_Volume : ObjectEvent {
	public ObjectEvent_Volume()
	{
	}

	public ObjectEvent_Volume(float gameTime, int objectID, int delta, int volume, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, objectID, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		Delta = delta;
		Volume = volume;
	}

	public override string MessageType
	{
		get { return "ObjectEvent_Volume"; }
	}

	public int Delta {
		get { return (int) message["delta"]; }
		set { message["delta"] = value; }
	}

	public int Volume {
		get { return (int) message["volume"]; }
		set { message["volume"] = value; }
	}
}
