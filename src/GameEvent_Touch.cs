using UnityEngine;

/// <summary>
/// A GameEvent that records the screen position of a touch.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/GameEvent_Touch")]
public class GameEvent_Touch : GameEvent
{
	public GameEvent_Touch()
	{
	}

	public GameEvent_Touch(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("GameEvent_Touch");
		}
	}

	/*
	 * Getters and setters
	 */
	public string TouchPosition {
		get { return (string)message["touchPosition"]; }
		set { message["touchPosition"] = value; }
	}
	
	public GameEvent_Touch addTouchParams(Vector2 touchPos)
	{
		TouchPosition = touchPos.ToString();
		return this;
	}
}
