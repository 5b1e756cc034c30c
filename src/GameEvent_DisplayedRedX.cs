using UnityEngine;

/// <summary>
/// A GameEvent that records when the red X is displayed, meaning that the 
/// player guessed wrong and must try again.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/GameEvent_DisplayedRedX")]
public class GameEvent_DisplayedRedX : GameEvent
{
	public GameEvent_DisplayedRedX()
	{
	}

	public GameEvent_DisplayedRedX(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("GameEvent_DisplayedRedX");
		}
	}

	 /*
	  * Copying functions.
	  */
	public GameEvent_DisplayedRedX addDisplayedRedXParams()
	{
		return this;
	}
}
