using UnityEngine;

/// <summary>
/// The level's service tally: customers served and walked out, and the satisfaction the served
/// customers left with (their meter values added up). Its child "Text" shows the served count.
/// </summary>
public class ServiceMeter : MonoBehaviour
{
	protected int customersServed;
	protected int customersLeft;
	protected float totalSatisfaction;

	public float TotalSatisfaction
	{
		get { return totalSatisfaction; }
	}

	public int CustomersServed
	{
		get { return customersServed; }
	}

	public void init()
	{
		customersServed = 0;
		customersLeft = 0;
		totalSatisfaction = 0.0f;
		display();
	}

	public void notifyCustomerServed(Customer customer)
	{
		customersServed++;
		totalSatisfaction += customer.Meter.getValue();
		GameDataTracker.Get().onCustomerScored(customer);
		display();
	}

	public void notifyCustomerLeft(Customer customer)
	{
		customersLeft++;
		display();
	}

	protected void display()
	{
		transform.Find("Text").GetComponent<TextMesh>().text =
			string.Format(Localizer.GetText("X_served"), customersServed);
	}
}
