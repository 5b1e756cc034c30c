using UnityEngine;

/// <summary>
/// A LevelEvent that records when a customer has been fully served and subsequently
/// left the scene.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/CustomerEvent_CustomerScored")]
public class CustomerEvent_CustomerScored : CustomerEvent
{
	public CustomerEvent_CustomerScored()
	{
	}

	public CustomerEvent_CustomerScored(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("CustomerEvent_CustomerScored");
		}
	}

	/*
	 * Copying functions.
	 */
	public CustomerEvent_CustomerScored addCustomerScoredParams()
	{
		return this;
	}
}
