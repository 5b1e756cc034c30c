/*
 * Logs a leak from a leaky bucket object, which ObjectEvent identifies by object ID, with an
 * integer volume stored under "volume".
 */
using UnityEngine;

public class BuildingEvent_LeakyBucket_Leak : ObjectEvent {
	public BuildingEvent_LeakyBucket_Leak()
	{
	}

	public BuildingEvent_LeakyBucket_Leak(float gameTime, int objectID, int volume, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, objectID, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		Volume = volume;
	}

	public override string MessageType
	{
		get { return "BuildingEvent_LeakyBucket_Leak"; }
	}

	public int Volume {
		get { return (int) message["volume"]; }
		set { message["volume"] = value; }
	}
}
