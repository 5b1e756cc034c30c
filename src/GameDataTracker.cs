/*
 * Turns gameplay callbacks into logging events and queues them on the Logger found on the
 * StaticGlobals object, while keeping per-level counters. Each handler builds an event, adds its
 * own fields (and, for customer events, the customer snapshot), then stamps level data through
 * addLevelEventParams or addGameEventLevelParams before queueing. Start must run first, because it
 * sets logger and fills emotionStats. Customer handlers and onLevelEnd read gameController, which
 * onLevelStart sets and onLevelEnd clears.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameDataTracker : MonoBehaviour
{
	[NonSerialized]
	public DateTime gameStartDateTime;
	[NonSerialized]
	public float gameStartMS;
	/// <summary>
	/// Must hold integer text such as "2", because the stamping helpers pass it to Convert.ToInt32,
	/// which throws FormatException on non-numeric text.
	/// </summary>
	[NonSerialized]
	public string currentLevel = "0";
	[NonSerialized]
	public int correctGuessesThisLevel;
	[NonSerialized]
	public int incorrectGuessesThisLevel;
	/// <summary>
	/// Incremented by onCustomerFailed and sent with every level event.
	/// </summary>
	[NonSerialized]
	public int customersLeftThisLevel ;
	[NonSerialized]
	public int correctCustomersServed;
	/// <summary>
	/// Counted in onCustomerArrives, when a customer arrives rather than when one is served.
	/// </summary>
	[NonSerialized]
	public int totalCustomersServed;
	[NonSerialized]
	public int totalClicks;
	[NonSerialized]
	public int totalMisclicks;
	/// <summary>
	/// Incremented by both level and tutorial starts and never reset, so it spans the whole run.
	/// </summary>
	[NonSerialized]
	public int totalLevelsPlayed;
	/// <summary>
	/// Copied from GameInfo.CompletedGameCount at each level or tutorial start.
	/// </summary>
	[NonSerialized]
	public int currentLevelInstance;
	[NonSerialized]
	public GameController gameController;
	/// <summary>
	/// Passed as the totalTips argument of the level-end event.
	/// </summary>
	[NonSerialized]
	public float totalGameSatisfaction;
	
	/// <summary>
	/// Per-emotion running totals; onLevelEnd divides each total by totalServed to get the
	/// averages.
	/// </summary>
	public class EmotionStats
	{
		public int totalServed;
		public float totalTimeToSelectDrink;
		public float totalTimeToServeCustomer;
	}
	
	/// <summary>
	/// One slot per emotion value below MAX; the slots stay null until Start fills them.
	/// </summary>
	[NonSerialized]
	public EmotionStats[] emotionStats = new EmotionStats[(int)Customer.Emotion.MAX];
	protected Logger logger;
	
	/// <summary>
	/// Looks the object up by name on every call, so the scene needs a GameObject named
	/// StaticGlobals carrying this component.
	/// </summary>
	public static GameDataTracker Get()
	{
		return GameObject.Find("StaticGlobals").GetComponent<GameDataTracker>();
	}
	
	protected virtual void Start()
	{
		gameStartDateTime = System.DateTime.Now;
		gameStartMS = Time.time;
	
		logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
		onGameStart();
		for (int ii = 0; ii < (int)Customer.Emotion.MAX; ++ii)
		{
			emotionStats[ii] = new EmotionStats();
		}
	}
	
	public void onGameStart()
	{
		StartCoroutine(sendGameStartMessage());
	}
	
	/// <summary>
	/// Only runs for the game named WasabiWaiterMobile. It yields one frame at a time until the
	/// Logger has an active session, then queues the startup event stamped with the current level,
	/// which is "0" before any level has started.
	/// </summary>
	private IEnumerator sendGameStartMessage()
	{
		GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
		if(gameInfo.GameName == "WasabiWaiterMobile")
		{
			// The session might not have started yet, so we'll wait for it
			Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
			while(logger.ActiveSession == null)
			{
				yield return null;
			}
			// Ok, now we're ready to send some data!
			logger.QueueMessage(addGameEventLevelParams(new GameEvent_Startup(Time.time).addStartupParams()));
		}
	}
	
	/// <summary>
	/// Sends the level both as a number and as text. For example, currentLevel "2" gives 2 and "2",
	/// alongside the time since level load, the instance and the three per-level counters.
	/// </summary>
	protected LevelEvent addLevelEventParams(LevelEvent levelEvent)
	{
		levelEvent.
			addLevelParams(
				Time.timeSinceLevelLoad,
				Convert.ToInt32(currentLevel),
				currentLevel,
				currentLevelInstance,
				correctGuessesThisLevel,
				incorrectGuessesThisLevel,
				customersLeftThisLevel);
		return levelEvent;
	}
	
	/// <summary>
	/// Same stamping as addLevelEventParams but without the per-level guess and departure counters.
	/// </summary>
	protected GameEvent addGameEventLevelParams(GameEvent gameEvent)
	{
		gameEvent.
			addLevelParams(
				Time.timeSinceLevelLoad,
				Convert.ToInt32(currentLevel),
				currentLevel,
				currentLevelInstance);
		return gameEvent;
	}
	
	/// <summary>
	/// Keeps the controller for later customer events and for onLevelEnd. The null check skips the
	/// start event if Start has not yet assigned logger.
	/// </summary>
	public void onLevelStart(GameController levelGameController)
	{
		gameController = levelGameController;
		GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
		string levelName = gameController.CurrentLevel.name;

		gameStartDateTime = System.DateTime.Now;
		gameStartMS = Time.time;
		correctGuessesThisLevel = 0;
		incorrectGuessesThisLevel = 0;
		customersLeftThisLevel = 0;
		correctCustomersServed = 0;
		totalCustomersServed = 0;
		totalClicks = 0;
		totalMisclicks = 0;
		totalLevelsPlayed ++;
		currentLevel = levelName;
		currentLevelInstance = gameInfo.CompletedGameCount;
		
		if (logger != null)
		{
			logger.QueueMessage(addLevelEventParams(new LevelEvent_StartLevel(Time.time).addStartLevelParams()));
		}
	}

	/// <summary>
	/// Like onLevelStart, but the level is fixed at "0" and gameController is left as it was.
	/// </summary>
	public void onTutorialStart()
	{
		GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
		string levelName = "0";
		
		gameStartDateTime = System.DateTime.Now;
		gameStartMS = Time.time;
		correctGuessesThisLevel = 0;
		incorrectGuessesThisLevel = 0;
		customersLeftThisLevel = 0;
		correctCustomersServed = 0;
		totalCustomersServed = 0;
		totalClicks = 0;
		totalMisclicks = 0;
		totalLevelsPlayed ++;
		currentLevel = levelName;
		currentLevelInstance = gameInfo.CompletedGameCount;
		
		if (logger != null)
		{
			logger.QueueMessage(addLevelEventParams(new LevelEvent_StartLevel(Time.time).addStartLevelParams()));
		}
	}
	
	public void onLevelEnd()
	{
		Hashtable emotionTotals = new Hashtable();
		for (int ii = 0; ii < emotionStats.Length; ++ii)
		{
			Customer.Emotion emotion = (Customer.Emotion)ii;
			EmotionStats stats = emotionStats[ii];
			// The division is done in floating point, so an emotion with totalServed 0 yields NaN
			// or Infinity instead of throwing. For example, 12.5 seconds over 5 serves gives 2.5.
			float averageMakingDrinkTime = stats.totalTimeToSelectDrink/ stats.totalServed;
			float averageServingTime = stats.totalTimeToServeCustomer/stats.totalServed;
			// Each entry is a hand-built text value stored under the emotion's name, not a nested
			// table.
			string data = "{ averageTimeToServeCustomer : " + averageServingTime + ", averageTimeToSelectDrink : " + averageMakingDrinkTime + "} ";
			emotionTotals[emotion.ToString()] =  data;
		}
		// The service meter's total goes into gamePoints, and the controller's current state name
		// becomes the level outcome.
		logger.QueueMessage(addLevelEventParams(new LevelEvent_LevelEnd_WW(Time.time).addLevelEndParams(
			gameController.getServiceMeter().TotalSatisfaction,
			totalGameSatisfaction,
			correctCustomersServed,
			totalCustomersServed,
			gameController.GetCurrentStateName(),
			totalClicks,
			totalMisclicks,
			emotionTotals)));
		// Cleared after the event is queued, so customer handlers or a second onLevelEnd throw
		// until the next onLevelStart sets it.
		gameController = null;
	}
	
	public void onCustomerArrives(Customer customer)
	{
		logger.QueueMessage(addLevelEventParams(new CustomerEvent_CustomerArrives(Time.time)
			.addCustomerArrivesParams()
			.addCustomerParams(customer, gameController.Customers)
		));
		totalCustomersServed++;
	}		
	
	public void onCustomerTouched(Customer customer)
	{
		logger.QueueMessage(addLevelEventParams(new CustomerEvent_CustomerTouched(Time.time)
			.addCustomerTouchedParams()
			.addCustomerParams(customer, gameController.Customers)
		));
	}

	public void onCustomerEmotionDisplayed(Customer customer)
	{
		logger.QueueMessage(addLevelEventParams(new CustomerEvent_CustomerEmotionDisplayed(Time.time)
			.addCustomerEmotionDisplayedParams()
			.addCustomerParams(customer, gameController.Customers)
		));
	}
	
	public void onCustomerFailed(Customer customer)
	{
		logger.QueueMessage(addLevelEventParams(new CustomerEvent_CustomerFailed(Time.time)
			.addCustomerFailedParams()
			.addCustomerParams(customer, gameController.Customers)
		));
		// Incremented after the event is built, so the failed event carries the earlier count: the
		// first failure logs 0 and leaves the counter at 1.
		customersLeftThisLevel++;
	}
	
	public void onCustomerDishSelected(Customer customer, Station station)
	{
		string emotion = string.Empty;
		// A station whose emotion is MAX is logged as "Any"; onMakeDishBegin and onEmotionChosen
		// use the same mapping.
		if (station.emotion == Customer.Emotion.MAX)
		{
			emotion = "Any";
		}
		else
		{
			emotion = station.emotion.ToString();
		}
		logger.QueueMessage(addLevelEventParams(new CustomerEvent_CustomerDishSelected(Time.time)
			.addCustomerDishSelectedParams(emotion)
			.addCustomerParams(customer, gameController.Customers)
		));
	}

	public void onDishTouched()
	{
		logger.QueueMessage(addLevelEventParams(new LevelEvent_DishTouched(Time.time).addDishTouchedParams()));
	}
	
	public void onMakeDishBegin(Station station, Dish dish)
	{
		string emotion = string.Empty;
		if (station.emotion == Customer.Emotion.MAX)
		{
			emotion = "Any";
		}
		else
		{
			emotion = station.emotion.ToString();
		}
		logger.QueueMessage(addLevelEventParams(new LevelEvent_MakeDishBegin(Time.time)
			.addMakeDishBeginParams(dish.DishID, emotion)
		));
	}

	public void onMakeDishEnd(Station station, Dish dish)
	{
		logger.QueueMessage(addLevelEventParams(new LevelEvent_MakeDishEnd(Time.time)
			.addMakeDishEndParams(dish.DishID)
		));
	}
	
	public void onPickedUpFullDish(Waiter waiter, Dish dish)
	{
		logger.QueueMessage(addLevelEventParams(new LevelEvent_PickedUpFullDish(Time.time)
			.addPickedUpFullDishParams(dish.DishID)
		));
	}

	public void onPickedUpEmptyDish(Waiter waiter, Dish dish)
	{
		logger.QueueMessage(addLevelEventParams(new LevelEvent_PickedUpEmptyDish(Time.time)
			.addPickedUpEmptyDishParams(dish.DishID)
		));
	}

	public void onCustomerServed(Customer customer, Dish dish)
	{
		logger.QueueMessage(addLevelEventParams(new CustomerEvent_CustomerServed(Time.time)
			.addCustomerServedParams(dish.DishID)
			.addCustomerParams(customer, gameController.Customers)
		));
	}
	
	public void onSinkTouched(Sink sink)
	{
		logger.QueueMessage(addLevelEventParams(new LevelEvent_SinkTouched(Time.time).addSinkTouchedParams()));
	}

	public void onWashedDishes(Waiter waiter, Sink sink, List<Dish> dishes)
	{
		// Keys are 0-based list positions and the values are dish IDs. For example, dishes with
		// IDs 7 and 3 give {0:7, 1:3}, and an empty list gives an empty table.
		int index = 0;
		Hashtable washedDishes = new Hashtable();
		foreach (Dish dish in dishes)
		{
			washedDishes[index] = dish.DishID;
			index++;
		}
		logger.QueueMessage(addLevelEventParams(new LevelEvent_WashedDishes(Time.time)
			.addWashedDishesParams(washedDishes)
		));
	}
	
	public void onCustomerScored(Customer customer)
	{
		logger.QueueMessage(addLevelEventParams(new CustomerEvent_CustomerScored(Time.time)
			.addCustomerScoredParams()
			.addCustomerParams(customer, gameController.Customers)
		));
	}
	
	public void onDisplayedRedX()
	{
		logger.QueueMessage(addGameEventLevelParams(new GameEvent_DisplayedRedX(Time.time)));
	}
	public void onTouch(Vector2 touchPos)
	{
		// Every touch is counted before it is logged.
		totalClicks++;
		logger.QueueMessage(addGameEventLevelParams(new GameEvent_Touch(Time.time)
			.addTouchParams(touchPos)
		));
	}
	
	public void onEmotionChosen(Station station)
	{
		string emotion = string.Empty;
		if (station.emotion == Customer.Emotion.MAX)
		{
			emotion = "Any";
		}
		else
		{
			emotion = station.emotion.ToString();
		}
		logger.QueueMessage(addLevelEventParams(new LevelEvent_EmotionChosen(Time.time)
			.addEmotionChosenParams(emotion)
		));
	}
	
	public void onConfusionPopup(string confusionPopupType)
	{
		logger.QueueMessage(addLevelEventParams(new LevelEvent_ConfusionPopup(Time.time).
			addConfusionPopupParams().
			addConfusionPopupType(confusionPopupType)
		));
	}

	public void onTutorialInteraction(string tutorialStepNumber)
	{
		logger.QueueMessage(addLevelEventParams(new LevelEvent_TutorialInteraction(Time.time).
			addTutorialInteractionParams().
			addTutorialInteractionType(tutorialStepNumber)
		));
	}

	public void onLevelEndScreenTouched()
	{
		logger.QueueMessage(addGameEventLevelParams(new GameEvent_LevelEndScreenTouched(Time.time)));
	}
	
	/// <summary>
	/// The event carries only the game-level stamp, with no region data added here.
	/// </summary>
	public void reportClickRegions()
	{
		logger.QueueMessage(addGameEventLevelParams(new GameEvent_ClickRegions(Time.time)));
	}
}
