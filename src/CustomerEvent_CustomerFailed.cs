using UnityEngine;

/// <summary>
/// A LevelEvent that records when a customer gets so upset that they storm out.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/CustomerEvent_CustomerFailed")]
public class CustomerEvent_CustomerFailed : CustomerEvent
{
	public CustomerEvent_CustomerFailed()
	{
	}

	public CustomerEvent_CustomerFailed(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("CustomerEvent_CustomerFailed");
		}
	}

	/*
	 * Copying functions.
	 */
	public CustomerEvent_CustomerFailed addCustomerFailedParams()
	{
		return this;
	}
}
