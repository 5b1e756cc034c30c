using UnityEngine;

/// <summary>
/// A LevelEvent that records when making a dish of the specified emoticon ends.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_MakeDishEnd")]
public class LevelEvent_MakeDishEnd : LevelEvent
{
	public LevelEvent_MakeDishEnd()
	{
	}

	public LevelEvent_MakeDishEnd(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_MakeDishEnd");
		}
	}

	/*
	 * Getters and setters
	 */
	public int DishID {
		get { return (int)message["dishID"]; }
		set { message["dishID"] = value; }
	}

	/// <summary>
	/// Stores the dish ID for pairing with the matching MakeDishBegin event, and returns this.
	/// </summary>
	public LevelEvent_MakeDishEnd addMakeDishEndParams(int dishID)
	{
		DishID = dishID;
		return this;
	}
}
