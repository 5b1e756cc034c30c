using UnityEngine;

/// <summary>
/// A LevelEvent that records when a waiter has delivered a dish with the correct
/// emoticon to a customer.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/CustomerEvent_CustomerServed")]
public class CustomerEvent_CustomerServed : CustomerEvent
{
	
	public CustomerEvent_CustomerServed()
	{
	}

	public CustomerEvent_CustomerServed(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("CustomerEvent_CustomerServed");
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
	public CustomerEvent_CustomerServed addCustomerServedParams(int dishID)
	{
		DishID = dishID;
		return this;
	}
}
