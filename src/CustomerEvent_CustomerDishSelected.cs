using UnityEngine;

/// <summary>
/// A LevelEvent that records when a customer selects a dish, such as 
/// when they reach their side of the counter during a bartender game.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/CustomerEvent_CustomerDishSelected")]
public class CustomerEvent_CustomerDishSelected : CustomerEvent
{
	public CustomerEvent_CustomerDishSelected()
	{
	}

	public CustomerEvent_CustomerDishSelected(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("CustomerEvent_CustomerDishSelected");
		}
	}

	/*
	 * Getters and setters
	 */
	public string DishEmotion {
		get { return (string)message["dishEmotion"]; }
		set { message["dishEmotion"] = value; }
	}

	/*
	 * Copying functions.
	 */
	public CustomerEvent_CustomerDishSelected addCustomerDishSelectedParams(string dishEmotion)
	{
		DishEmotion = dishEmotion;
		return this;
	}
}
