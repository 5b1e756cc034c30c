using UnityEngine;

/// <summary>
/// A GameEvent that records when the background is touched when the level 
/// end screen is congratulating the passing or failing of a game.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/GameEvent_LevelEndScreenTouched")]
public class GameEvent_LevelEndScreenTouched : GameEvent
{
	public GameEvent_LevelEndScreenTouched()
	{
	}

	public GameEvent_LevelEndScreenTouched(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("GameEvent_LevelEndScreenTouched");
		}
	}

	 /*
	  * Copying functions.
	  */
	public GameEvent_LevelEndScreenTouched addLevelEndScreenTouchedParams()
	{
		return this;
	}
}
