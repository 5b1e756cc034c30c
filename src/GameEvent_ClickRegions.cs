using UnityEngine;

/// <summary>
/// A GameEvent that reports the click regions of the current level.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/GameEvent_ClickRegions")]
public class GameEvent_ClickRegions : GameEvent
{
	public GameEvent_ClickRegions()
	{
	}

	public GameEvent_ClickRegions(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("GameEvent_ClickRegions");
		}
	}

	 /*
	  * Copying functions.
	  */
	public GameEvent_ClickRegions addClickRegionsParams()
	{
		return this;
	}
}
