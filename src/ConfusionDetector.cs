/*
 * Tracks repeated player mistakes and returns a hint message when a counter passes its threshold,
 * or an empty string otherwise. Each public method records one game event, localizes the messages
 * on its first call, and bumps or resets the counters it shares with its paired method: misclicks
 * are counted until a matching success event such as serving, washing or picking up. A non-empty
 * return value is the hint for that event.
 */
using UnityEngine;

public class ConfusionDetector{
	
	/// <summary>
	/// Equals string.Empty, the value every event method returns when no hint is due.
	/// </summary>
	public const string SITUATION_NORMAL = "";
	public const string IGNORING_CUSTOMERS_TYPE = "IGNORING_CUSTOMERS";
	public const string STUCK_IN_MINIGAME_TYPE = "STUCK_IN_MINIGAME";
	public const string NOT_PICKING_UP_FULL_DISHES_TYPE = "NOT_PICKING_UP_FULL_DISHES";
	public const string HOLDING_FULL_DISH_TYPE = "HOLDING_FULL_DISH";
	public const string NOT_PICKING_UP_EMPTY_DISHES_TYPE = "NOT_PICKING_UP_EMPTY_DISHES";
	public const string HOLDING_EMPTY_DISH_TYPE = "HOLDING_EMPTY_DISH";

	/// <summary>
	/// English defaults, overwritten with localized text by Init before any event method returns
	/// them.
	/// </summary>
	public string IGNORING_CUSTOMERS = "Don't ignore your customers!\nTap them to take their order.";
	public string STUCK_IN_MINIGAME = "Choose one of the emotion stations\nto make a dish!";
	public string NOT_PICKING_UP_FULL_DISHES = "Don't forget to pick up\n and serve those dishes you're making!";
	public string HOLDING_FULL_DISH = "You're holding a dish.\nServe it or throw it in the sink!";
	public string NOT_PICKING_UP_EMPTY_DISHES = "Customers won't sit in front of a dirty dish.\nThrow it in the sink!";
	public string HOLDING_EMPTY_DISH = "You're holding an empty dish.\nThrow it in the sink!";

	/// <summary>
	/// Cleared on the first event call so Init runs once, from whichever event method is called
	/// first.
	/// </summary>
	bool firstUse = true;

	//IGNORING CUSTOMERS
	int ignoredCustomers = 0;
	bool customerActivated = false;
	/// <summary>
	/// Hints fire on the event after the threshold: with 2, the first two ignored customers return
	/// empty and the third returns the message.
	/// </summary>
	const int IGNORED_CUSTOMERS_THRESHOLD = 2;

	//STUCK_IN_MINIGAME
	int minigameMisclicks = 0;
	const int MINIGAME_MISCLICKS_THRESHOLD = 2;
	bool minigameCompleted = false;

	//NOT_PICKING_UP_FULL_DISHES
	int dishesMade = 0;
	const int DISHES_MADE_THRESHOLD = 2;
	bool fullDishPickedUp = false;

	//HOLDING_FULL_DISH
	int fullDishMisclicks = 0;
	const int FULL_DISH_MISCLICKS_THRESHOLD = 2;
	bool fullDishWashedSuccessfully = false;

	//NOT_PICKING_UP_EMPTY_DISHES
	int customersBlocked = 0;

	//HOLDING_EMPTY_DISH
	int emptyDishMisclicks = 0;
	const int EMPTY_DISH_MISCLICKS_THRESHOLD = 2;
	bool emptyDishWashedSuccessfully = false;

	public string ignoredCustomer(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		ignoredCustomers++;
		// Keeps returning the hint on every further ignored customer until a customer has been
		// served, since customerActivated is only ever set to true.
		if(ignoredCustomers > IGNORED_CUSTOMERS_THRESHOLD && !customerActivated){
			return IGNORING_CUSTOMERS;
		}
		return string.Empty;
	}

	public string servedCustomer(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		// Serving after the threshold was passed returns the hint one last time while setting
		// customerActivated, after which ignoredCustomer stops producing it.
		if(ignoredCustomers > IGNORED_CUSTOMERS_THRESHOLD && !customerActivated){
			customerActivated = true;
			return IGNORING_CUSTOMERS;
		}
		customerActivated = true;
		return string.Empty;
	}

	public string minigameMisclick(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		minigameMisclicks++;
		if(minigameMisclicks > MINIGAME_MISCLICKS_THRESHOLD && !minigameCompleted){
			return STUCK_IN_MINIGAME;
		}
		return string.Empty;
	}

	public string dishMade(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		dishesMade++;
		if(dishesMade > DISHES_MADE_THRESHOLD && !fullDishPickedUp){
			return NOT_PICKING_UP_FULL_DISHES;
		}
		return string.Empty;
	}

	public string pickedUpFullDish(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		// Same pattern as servedCustomer: the first pickup ends the full-dish hint for good,
		// returning it once if it had been triggered.
		if(dishesMade > DISHES_MADE_THRESHOLD && !fullDishPickedUp){
			fullDishPickedUp = true;
			return NOT_PICKING_UP_FULL_DISHES;
		}
		fullDishPickedUp = true;
		return string.Empty;
	}

	public string fullDishMisclick(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		fullDishMisclicks++;
		if(fullDishMisclicks > FULL_DISH_MISCLICKS_THRESHOLD && !fullDishWashedSuccessfully){
			return HOLDING_FULL_DISH;
		}
		return string.Empty;
	}

	public string fullDishWashed(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		if(fullDishMisclicks > FULL_DISH_MISCLICKS_THRESHOLD && !fullDishWashedSuccessfully){
			// Washing or serving resets the misclick count, so after a success it takes three more
			// misclicks to show the hint again; the message is still returned once if the count
			// was over the threshold.
			fullDishMisclicks = 0;
			return HOLDING_FULL_DISH;
		}
		fullDishMisclicks = 0;
		return string.Empty;
	}

	public string fullDishServed(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		if(fullDishMisclicks > FULL_DISH_MISCLICKS_THRESHOLD && !fullDishWashedSuccessfully){
			fullDishMisclicks = 0;
			return HOLDING_FULL_DISH;
		}
		fullDishMisclicks = 0;
		return string.Empty;
	}

	public string emptyDishMisclick(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		emptyDishMisclicks++;
		if(emptyDishMisclicks > EMPTY_DISH_MISCLICKS_THRESHOLD && !emptyDishWashedSuccessfully){
			return HOLDING_EMPTY_DISH;
		}
		return string.Empty;
	}

	public string emptyDishWashed(){
		if(firstUse){
			Init();
			firstUse = false;
		}
		if(emptyDishMisclicks > EMPTY_DISH_MISCLICKS_THRESHOLD && !emptyDishWashedSuccessfully){
			// Resets the empty-dish misclick count the same way, returning the hint if the count
			// was over the threshold.
			emptyDishMisclicks = 0;
			return HOLDING_EMPTY_DISH;
		}
		emptyDishMisclicks = 0;
		return string.Empty;
	}

	// Use this for initialization
	protected virtual void Start () {
		Init();
	}

	/// <summary>
	/// Replaces all six hint strings with Localizer lookups by key.
	/// </summary>
	void Init () {
		IGNORING_CUSTOMERS = Localizer.GetText("Dont_ignore_your_customers");
		STUCK_IN_MINIGAME = Localizer.GetText("Choose_one_of_the_emotion_stations");
		NOT_PICKING_UP_FULL_DISHES = Localizer.GetText("Dont_forget_to_pick_up");
		HOLDING_FULL_DISH = Localizer.GetText("Youre_holding_a_dish_Serve_it");
		NOT_PICKING_UP_EMPTY_DISHES = Localizer.GetText("Customers_wont_sit_in_front_of_a_dirty_dish");
		HOLDING_EMPTY_DISH = Localizer.GetText("Youre_holding_an_empty_dish");
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	
	}

}
