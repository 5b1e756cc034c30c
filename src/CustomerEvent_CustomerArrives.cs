using UnityEngine;

/// <summary>
/// A LevelEvent that records when a customer arrives at the bar and orders a drink
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/CustomerEvent_CustomerArrives")]
public class CustomerEvent_CustomerArrives : CustomerEvent
{
	/// <summary>
	/// Parameterless constructor kept alongside the timed one, matching every other event type.
	/// </summary>
	public CustomerEvent_CustomerArrives()
	{
	}

	public CustomerEvent_CustomerArrives(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("CustomerEvent_CustomerArrives");
		}
	}

	 /*
	  * Copying functions.
	  */
	public CustomerEvent_CustomerArrives addCustomerArrivesParams()
	{
		return this;
	}
}
