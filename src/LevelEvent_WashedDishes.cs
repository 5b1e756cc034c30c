using System.Collections;
using UnityEngine;

/// <summary>
/// A LevelEvent that records when dishes have been put into a sink to wash.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_WashedDishes")]
public class LevelEvent_WashedDishes : LevelEvent
{
	public LevelEvent_WashedDishes()
	{
	}

	public LevelEvent_WashedDishes(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_WashedDishes");
		}
	}

	/*
	 * Getters and setters
	 */
	public Hashtable DishesWashed {
		get { return (Hashtable)message["dishesWashed"]; }
		set { message["dishesWashed"] = value; }
	}

	/// <summary>
	/// Stores the caller's table by reference; the tracker builds a new one per call, so it is not
	/// shared between events.
	/// </summary>
	public LevelEvent_WashedDishes addWashedDishesParams(Hashtable dishes)
	{
		DishesWashed = dishes;
		return this;
	}
}
