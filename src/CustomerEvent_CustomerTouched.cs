using UnityEngine;

/// <summary>
/// A LevelEvent that records when a customer is clicked on.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/CustomerEvent_CustomerTouched")]
public class CustomerEvent_CustomerTouched : CustomerEvent
{
	public CustomerEvent_CustomerTouched()
	{
	}

	public CustomerEvent_CustomerTouched(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("CustomerEvent_CustomerTouched");
		}
	}

	 /*
	  * Copying functions.
	  */
	public CustomerEvent_CustomerTouched addCustomerTouchedParams()
	{
		return this;
	}
}
