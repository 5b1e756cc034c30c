/*
 * Logs a balloon hitting an object; the object's ID comes from ObjectEvent and the balloon's ID is
 * stored under "balloonID", the same key BalloonEvent uses.
 */
using UnityEngine;

public class ObjectEvent_BalloonImpact : ObjectEvent {
	public ObjectEvent_BalloonImpact()
	{
	}

	public ObjectEvent_BalloonImpact(float gameTime, int objectID, int balloonID, float levelTime, string levelName, int levelID, int levelInstanceID, float gameplayTime) : base(gameTime, objectID, levelTime, levelName, levelID, levelInstanceID, gameplayTime)
	{
		BalloonID = balloonID;
	}

	public override string MessageType
	{
		get { return "ObjectEvent_BalloonImpact"; }
	}

	public int BalloonID {
		get { return (int) message["balloonID"]; }
		set { message["balloonID"] = value; }
	}
}
