using UnityEngine;


/// <summary>
/// A LevelEvent that records when a waiter has picked up an empty dish, such as after
/// it has been served to a customer or is ready to be washed.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_PickedUpEmptyDish")]
public class LevelEvent_PickedUpEmptyDish : LevelEvent
{
	public LevelEvent_PickedUpEmptyDish()
	{
	}

	public LevelEvent_PickedUpEmptyDish(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_PickedUpEmptyDish");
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
	/// Stores the ID of the empty dish picked up and returns this for chaining.
	/// </summary>
	public LevelEvent_PickedUpEmptyDish addPickedUpEmptyDishParams(int dishID)
	{
		DishID = dishID;
		return this;
	}
}
