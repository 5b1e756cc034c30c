using UnityEngine;
using System.Collections.Generic;
using State = StateMachine.State;

/// <summary>
/// The player's waiter.  He walks to a seat to take an order, then waits ("choosing") while the
/// player picks the station; he walks to dishes to carry them (one ready dish, or a stack of empty
/// ones), to a waiting customer to serve, and to the sink to wash what he holds.
/// </summary>
public class Waiter : StateMachineObject
{
	public enum Orientation
	{
		Left,
		Right,
		Up,
		Down
	}

	public float speed = 10.0f;
	public Vector3 carryOffset = new Vector3(0.0f, 0.6f, 0.0f);

	protected List<Dish> heldDishes = new List<Dish>();
	protected Customer choosingForCustomer;

	protected Vector3 walkTarget;
	protected System.Action walkDone;

	public Customer ChoosingForCustomer
	{
		get { return choosingForCustomer; }
	}

	protected override void Start()
	{
		base.Start();
		GotoState("idle");
	}

	protected override void InitStates()
	{
		base.InitStates();

		AddState(new State("idle"));
		AddState(new State("walk", null, WalkUpdate));
		AddState(new State("choosing", null, ChoosingUpdate));
	}

	public bool isBusy()
	{
		return !IsInState("idle");
	}

	public bool isHoldingDish()
	{
		return heldDishes.Count > 0;
	}

	public bool isHoldingReadyDish()
	{
		return heldDishes.Exists(dish => dish.IsInState("ready"));
	}

	/* Type: Rule
	 * Description: A ready dish is carried alone; empty dishes can be
	 * 				stacked, but not on top of a ready one.
	 */
	public bool canHoldDish(Dish dish)
	{
		if (heldDishes.Contains(dish))
		{
			return false;
		}
		if (dish.IsInState("ready"))
		{
			return !isHoldingDish();
		}
		return !isHoldingReadyDish();
	}

	public void collectOrder(Customer customer)
	{
		walkTo(customer.getSeat(), () =>
		{
			if (customer != null && customer.IsInState("menu"))
			{
				choosingForCustomer = customer;
				customer.GotoState("order");
				GotoState("choosing");
			}
		});
	}

	public void makeDish(Station station)
	{
		Customer customer = choosingForCustomer;
		choosingForCustomer = null;
		customer.ExpectedDish = station.makeDish();
		customer.GotoState("wait");
		GotoState("idle");
	}

	public void pickupDish(Dish dish)
	{
		GameDataTracker.Get().onDishTouched();
		walkTo(dish, () =>
		{
			if (dish == null || !canHoldDish(dish))
			{
				return;
			}
			if (dish.IsInState("ready"))
			{
				GameDataTracker.Get().onPickedUpFullDish(this, dish);
			}
			else
			{
				GameDataTracker.Get().onPickedUpEmptyDish(this, dish);
			}
			dish.removeFromSeat();
			dish.transform.parent = transform;
			dish.transform.localPosition = carryOffset * (heldDishes.Count + 1);
			heldDishes.Add(dish);
			playSound(SoundManager_WW.SoundType.DishPickup);
		});
	}

	public void serveCustomer(Customer customer)
	{
		walkTo(customer.getSeat(), () =>
		{
			Dish dish = heldDishes.Find(held => held.IsInState("ready"));
			if (customer == null || !customer.IsInState("wait") || dish == null)
			{
				return;
			}
			heldDishes.Remove(dish);
			dish.transform.parent = null;
			dish.actionWaypoint = customer.getSeat().actionWaypoint;
			customer.getSeat().placeDish(dish);
			customer.eatDish(dish);
		});
	}

	public void washDish(Sink sink)
	{
		walkTo(sink, () =>
		{
			List<Dish> washed = new List<Dish>(heldDishes);
			heldDishes.Clear();
			GameDataTracker.Get().onWashedDishes(this, sink, washed);
			foreach (Dish dish in washed)
			{
				Destroy(dish.gameObject);
			}
			playSound(SoundManager_WW.SoundType.DishWash);
		});
	}

	protected void walkTo(ActionTargetObject target, System.Action done)
	{
		Transform spot = (target.actionWaypoint != null) ? target.actionWaypoint.transform : target.transform;
		walkTarget = new Vector3(spot.position.x, spot.position.y, transform.position.z);
		walkDone = done;
		GotoState("walk");
	}

	protected virtual void WalkUpdate(State currentState)
	{
		Vector3 toTarget = walkTarget - transform.position;
		float step = speed * Time.deltaTime;
		if (toTarget.magnitude > step)
		{
			transform.position += toTarget.normalized * step;
			return;
		}
		transform.position = walkTarget;
		GotoState("idle");
		walkDone();
	}

	/* Type: Update Helper
	 * Description: Gives up the order when its customer stops ordering
	 * 				(walked out while the player was choosing).
	 */
	protected virtual void ChoosingUpdate(State currentState)
	{
		if (choosingForCustomer == null || !choosingForCustomer.IsInState("order"))
		{
			choosingForCustomer = null;
			GotoState("idle");
		}
	}

	protected void playSound(SoundManager_WW.SoundType type)
	{
		if (SoundManager_WW != null)
		{
			SoundManager_WW.PlaySound(type);
		}
	}
}
