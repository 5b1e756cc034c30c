/*
 * Stores a snapshot of one customer in the inherited message table under fixed keys, plus a table
 * of every other customer's satisfaction keyed by seat name. Each getter casts the stored object
 * back to the type its setter stores, so a key must be set before it is read. addCustomerParams
 * fills all these keys and returns the same instance so it can end a builder chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A subclass of LevelEvent that is a CustomerEvent. At the moment it 
/// differs from LevelEvent only in that it contains additional customer attributes.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/CustomerEvent")]
public abstract class CustomerEvent : LevelEvent
{
	public CustomerEvent()
	{
	}

	public CustomerEvent(float gameTime) : base(gameTime)
	{
	}

	/*
	 * Getters and setters
	 */
	public int CustomerID {
		get { return (int)message["customerID"]; }
		set { message["customerID"] = value; }
	}

	public string CustomerName {
		get { return (string)message["customerName"]; }
		set { message["customerName"] = value; }
	}

	public string CustomerPosition {
		get { return (string)message["customerPosition"]; }
		set { message["customerPosition"] = value; }
	}

	public int CustomerIntensity {
		get { return (int)message["customerIntensity"]; }
		set { message["customerIntensity"] = value; }
	}

	public string CustomerEmotion {
		get { return (string)message["customerEmotion"]; }
		set { message["customerEmotion"] = value; }
	}

	public float CustomerSatisfaction {
		get { return (float)message["customerSatisfaction"]; }
		set { message["customerSatisfaction"] = value; }
	}
	
	public Hashtable OtherCustomerSatisfaction {
		get { return (Hashtable)message["otherCustomerSatisfaction"]; }
	}

	/// <summary>
	/// Copies identity, position, intensity, emotion name and meter value from the customer, then
	/// walks the whole list to collect the others.
	/// </summary>
	public CustomerEvent addCustomerParams (Customer customer, List<Customer> customers) {
		CustomerID = customer.CustomerID;
		CustomerName = customer.name;
		// Assigning the transform position to a Vector2 drops its z value before it is turned into
		// text.
		Vector2 position = customer.transform.position;
		CustomerPosition = position.ToString();
		CustomerIntensity = customer.getCurrentIntensity();
		CustomerEmotion = customer.getCurrentEmotion().ToString();
		CustomerSatisfaction = customer.Meter.getValue();
		Hashtable otherSatisfaction = new Hashtable();
		foreach (Customer otherCustomer in customers)
		{
			// The customer being described is skipped, so the table only holds the other
			// customers.
			if (customer == otherCustomer)
			{
				continue;
			}
			// Two other customers whose seats share a name collapse into one entry, and the later
			// one in list order wins.
			otherSatisfaction[otherCustomer.getSeat().name] = otherCustomer.Meter.getValue();
		}
		message.Add("otherCustomerSatisfaction", otherSatisfaction);
		return this;
	}

}
