/*
 * Logs a droplet evaporating at a given position, which is stored as Vector3.ToString text under
 * "position".
 */
using UnityEngine;

[AddComponentMenu("Brigade/Logging/WaterEvent_Evaporated")]
public class WaterEvent_Evaporated : WaterEvent {
	public WaterEvent_Evaporated()
	{
	}

	public WaterEvent_Evaporated(float gameTime, float levelTime, string levelName, int levelID, int dropletID, int balloonID, 
		Vector3 position, int levelInstanceID, float gameplayTime) : 
		base(gameTime, levelTime, levelName, levelID, dropletID, balloonID, levelInstanceID, gameplayTime)
	{
		// The droplet and balloon IDs come from WaterEvent; this event adds only the position.
		Position = position;
	}

	public override string MessageType
	{
		get { return "WaterEvent_Evaporated"; }
	}

	public Vector3 Position {
		get { return ParseVector3(message["position"]); }
		set { message["position"] = value.ToString(); }
	}	
}
