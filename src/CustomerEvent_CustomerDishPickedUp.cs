using UnityEngine;

/// <summary>
/// A LevelEvent that records when a customer picks up a dish that was served
/// to them.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/CustomerEvent_CustomerDishPickedUp")]
public class CustomerEvent_CustomerDishPickedUp : CustomerEvent
{
	public CustomerEvent_CustomerDishPickedUp()
	{
	}

	public CustomerEvent_CustomerDishPickedUp(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("CustomerEvent_CustomerDishPickedUp");
		}
	}

	/*
	 * Getters and setters
	 */
	public int DishID {
		get { return (int)message["dishID"]; }
		set { message["dishID"] = value; }
	}

	/*
	 * Copying functions.
	 */
	public CustomerEvent_CustomerDishPickedUp addCustomerDishPickedUpParams(int dishID)
	{
		DishID = dishID;
		return this;
	}
}
