using UnityEngine;
using State = StateMachine.State;

/// <summary>
/// A seat at the bar, named by its number. The level opens its seats ("available"); a seated
/// customer makes it "occupied", and the dish left there keeps it from being empty until the
/// waiter takes it away.
/// </summary>
public class Seat : ActionTargetObject
{
	public Vector3 dishOffset = new Vector3(0.0f, 1.1f, 0.0f);

	protected Customer customer;
	protected Dish dish;

	protected override void InitStates()
	{
		base.InitStates();

		AddState(new State("available"));
		AddState(new State("occupied"));
	}

	public bool isAvailable()
	{
		return IsInState("available");
	}

	public bool isEmpty()
	{
		return IsInState("available") && dish == null;
	}

	public void occupy(Customer newCustomer)
	{
		customer = newCustomer;
		customer.transform.position = transform.position;
		GotoState("occupied");
	}

	public void leave()
	{
		customer = null;
		GotoState("available");
	}

	public void placeDish(Dish newDish)
	{
		dish = newDish;
		dish.transform.position = transform.position + dishOffset;
		dish.PlacedAtSeat = this;
	}

	public void removeDish()
	{
		dish = null;
	}
}
