/*
 * Abstract base for events about one level object; it adds an integer object ID to the level
 * message under "objectID".
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/LevelEvent")]
public abstract class ObjectEvent : LevelEvent {
	public ObjectEvent()
	{
		// Defaults to -1 so the "objectID" key exists before a real ID is set.
		ObjectID = -1;
	}

	public ObjectEvent(float gameTime, int objectID, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		ObjectID = objectID;
	}

	public int ObjectID {
		get { return (int) message["objectID"]; }
		set { message["objectID"] = value; }
	}
}
