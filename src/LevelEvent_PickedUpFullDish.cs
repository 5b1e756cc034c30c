using UnityEngine;

/// <summary>
/// A LevelEvent that records when a waiter picks up a dish that has a drink 
/// in it.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_PickedUpFullDish")]
public class LevelEvent_PickedUpFullDish : LevelEvent
{
	public LevelEvent_PickedUpFullDish()
	{
	}

	public LevelEvent_PickedUpFullDish(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_PickedUpFullDish");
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
	/// Stores the ID of the full dish picked up and returns this.
	/// </summary>
	public LevelEvent_PickedUpFullDish addPickedUpFullDishParams(int dishID)
	{
		DishID = dishID;
		return this;
	}
}
