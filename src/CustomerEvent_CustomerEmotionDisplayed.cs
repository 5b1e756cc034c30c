using UnityEngine;

/// <summary>
/// A LevelEvent that records when the emoticon of a customer is displayed to 
/// show what their current emotional state is. This event occurs only when an 
/// emoticon is displayed -- not when a customer enters or leaves an emotional 
/// state without showing an emoticon.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/CustomerEvent_CustomerEmotionDisplayed")]
public class CustomerEvent_CustomerEmotionDisplayed : CustomerEvent
{
	public CustomerEvent_CustomerEmotionDisplayed()
	{
	}

	public CustomerEvent_CustomerEmotionDisplayed(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("CustomerEvent_CustomerEmotionDisplayed");
		}
	}

	 /*
	  * Copying functions.
	  */
	public CustomerEvent_CustomerEmotionDisplayed addCustomerEmotionDisplayedParams()
	{
		return this;
	}
}
