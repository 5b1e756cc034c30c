/*
 * Logs a droplet being absorbed by an object, recording the object's ID and the position as
 * Vector3.ToString text.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/WaterEvent_Absorbed")]
public class WaterEvent_Absorbed : WaterEvent {
	public WaterEvent_Absorbed()
	{
	}

	public WaterEvent_Absorbed(float gameTime, float levelTime, string levelName, int levelID, int dropletID, int balloonID, int objectID, 
		Vector3 position, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, dropletID, balloonID, levelInstanceID, gameplayTime)
	{
		ObjectID = objectID;
		Position = position;
	}

	public override string MessageType
	{
		get { return "WaterEvent_Absorbed"; }
	}

	/// <summary>
	/// Declared here rather than inherited, because WaterEvent derives from LevelEvent and not
	/// ObjectEvent; it uses the same "objectID" key.
	/// </summary>
	public int ObjectID {
		get { return (int) message["objectID"]; }
		set { message["objectID"] = value; }
	}
	
	public Vector3 Position {
		get { return ParseVector3(message["position"]); }
		set { message["position"] = value.ToString(); }
	}
}
