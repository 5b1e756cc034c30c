using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using State = StateMachine.State;

/// <summary>
/// Central class that runs the main logic for the game.
/// </summary>
public class GameController : StateMachineObject 
{
		[System.Serializable]
		public class EmotionScore
		{
				/// <summary>
				/// Indexed first by the customer's emotion, then by the station's emotion; the
				/// value picks the feedback tier in calculatePointsForOrder (0 wrong, 1 ok, 2 good,
				/// 3 great, anything else scores nothing).
				/// </summary>
				public int[] scores = new int[8];
		}

		/// <summary>
		/// One row per customer emotion, so both dimensions must cover every emotion index a
		/// customer or station can carry, or the lookup throws.
		/// </summary>
		public EmotionScore[] emotionScores = new EmotionScore[8];

		public Customer customerPrefab;
		public LevelComplete levelCompletePrefab;
		public StationReveal stationRevealPrefab;
		public BonusFeedback bonusFeedbackPrefab;
		
		public List<BonusFeedback> bonuses = new List<BonusFeedback>();
		
		/* Type: Getter
		 * Description: Returns the current customers currently in the Restaurant.
		 */
		public List<Customer> Customers
		{ 
				get {return customers;}
		}
		
		/* Type: Getter
		 * Description: Returns the service meter.
		 */
		public ServiceMeter getServiceMeter() { return serviceMeter; }
		
		/* Type: Getter
		 * Description: Returns the current level that the game is running.
		 */
		public Level CurrentLevel
		{ 
				get { return levelManager.getCurrentLevel();}
		}
		
		protected List<Customer> customers = new List<Customer>();
		
		protected ConfusionDetector confusionDetector = new ConfusionDetector();
		
		private bool revealDismissed = false;
		
		protected List<Seat> availableSeats = new List<Seat>();
		
		protected Seat[] seats;
		protected Station[] stations;
		protected Sink sink;
		protected Waiter waiter;
		protected LevelManager levelManager;
		protected Timer timer;
		protected LevelDisplay levelDisplay;
		protected ServiceMeter serviceMeter;
		protected HelpPopup helpPopup;
		protected TextMesh timeUpText;

		protected Logger logger = null;
		
		protected GameDataTracker dataTracker = null;
		
		protected float finishTime = 3.5f;
		
		/* Protected Methods
		 * Description: Various protected methods for the main game logic,
		 * 				used for initialization, and update functionality.
		 * 				These are entry and exit functions for states, all which
		 * 				can be overriden by subclasses when adding functionality.
		 */
		protected override void Start () 
		{ 
				base.Start();

				logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
				dataTracker = GameObject.Find ("StaticGlobals").GetComponent<GameDataTracker>();

				// Make sure we aren't paused
				Time.timeScale = 1.0f;
					
				// Get references to all of the objects we need to run
				levelManager = GameObject.Find("StaticGlobals").GetComponent<LevelManager>();
				sink = GameObject.Find("Sink").GetComponent<Sink>();
				waiter = GameObject.Find("Waiter").GetComponent<Waiter>();
				stations = GameObject.Find("Stations").GetComponentsInChildren<Station>();
				timer = GameObject.Find("UI/Timer").GetComponent<Timer>();
				levelDisplay = GameObject.Find("UI/LevelDisplay").GetComponent<LevelDisplay>();
				serviceMeter = GameObject.Find("UI/ServiceMeter").GetComponent<ServiceMeter>();
				timeUpText = transform.Find("TimeUpText").GetComponent<TextMesh>();
				timeUpText.gameObject.SetActive(false);
				helpPopup = GameObject.Find("HelpPopup").GetComponent<HelpPopup>();
				helpPopup.init();
				serviceMeter.init();
			
				// Loop through all seats, order them, and add them to list
				Seat[] unorderedSeats = GameObject.Find("Seats").GetComponentsInChildren<Seat>();
				seats = new Seat[unorderedSeats.Length];
				for (int i = 0; i < unorderedSeats.Length; i++)
				{
						// Seats are named "1", "2", ... so seat "3" lands at index 2; a
						// non-numeric name throws, and a gap or duplicate number leaves a null
						// slot or an index error.
						seats[System.Convert.ToInt32(unorderedSeats[i].name) - 1] = unorderedSeats[i];
				}
				
				// Runs after every lookup above, because it finds the station, timer and level
				// texts by path itself.
				GameController.ChangeLanguage();
				
				dataTracker.onLevelStart(this);

				// Entered last so every reference gathered above exists before RevealBegin reads
				// stations and the level.
				GotoState("reveal");
		}
		
		/* Type: Initialization
		 * Description: Initializes all of the states, setting up the entry
		 * 				and exit points for each one, and calling the parent init.
		 */
		protected override void InitStates()
		{
				base.InitStates();
			
				AddState(new State("reveal", null, RevealUpdate, RevealBegin, RevealEnd));
				AddState(new State("play", null, PlayUpdate, PlayBegin, PlayEnd));
				AddState(new State("finish", null, FinishUpdate, FinishBegin, FinishEnd));
				AddState(new State("synopsis", null, SynopsisUpdate, SynopsisBegin, SynopsisEnd));
		}

		/* Type: Update
		 * Description: Runs the state machine and reports every touch
		 * 				on the screen to the data tracker.
		 */
		protected override void Update()
		{
				base.Update();
				if (Input.GetMouseButtonDown(0))
				{
						GameDataTracker.Get().onTouch(Input.mousePosition);
				}
		}
		
		/* Type: Initialization Helper
		 * Description: Performs the very first state on Start, which shows
		 * 				which emotion is special for this level.
		 */
		protected virtual void RevealBegin(State beginState, State endState)
		{
				/* Calculate Stations
				 * Description: Loops through all the stations and determines
				 * 				which ones to close off (due to the level not
				 * 				requiring as many emotions) and which ones to
				 * 				open up.
				 */
				Station revealStation = stations[0];
				foreach (Station station in stations)
				{
						// Stations whose emotion index is below the level's count are opened, plus
						// the MAX station, which is always opened; the last opened station in
						// array order becomes the one considered for reveal.
						if (((int)station.emotion < CurrentLevel.numAvailableEmotions) ||
								(station.emotion == Customer.Emotion.MAX))
						{
							station.GotoState("ready");
							revealStation = station;
						}
						else
						{
							station.GotoState("closed");
						}
				}

				/* Reveal Emotion
				 * Description: Reveals the station to be used, and the emotion
				 * 				it is possible to not reveal anything (ie, no
				 * 				station requires some extra explanation).
				 */
				if ((int)revealStation.emotion > 3)
				{
						StationReveal stationReveal = 
								GameObject.Instantiate(stationRevealPrefab) as StationReveal;
						stationReveal.pickStationToReveal((int)revealStation.emotion);
						stationReveal.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
				}
				else
				{
						revealDismissed = true;
				}
			
			  SoundManager_WW soundController = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
				if(soundController!=null)
			  		soundController.PlaySound(SoundManager_WW.SoundType.PopupAppear);

		}
		
		/* Type: Completion Helper
		 * Description: Exits the reveal state. Nothing needs to be done here.
		 */
		protected virtual void RevealEnd(State beginState, State endState)
		{
				
		}
		
		/* Type: Update Helper
		 * Description: Updates the reveal state.  Essentially just waits until
		 * 				the reveal popup has been dismissed.
		 */
		protected virtual void RevealUpdate(State currentState)
		{
				if (revealDismissed)
				{
						// Cleared before leaving so a later reveal waits for its own dismissal.
						revealDismissed = false;
						GotoState("play");
				}
		}
		
		/* Type: Initialization Helper
		 * Description: Performs the second state on start, which spawns in
		 * 				new customers and also sets up the timer and seats
		 * 				that will be used.  Essentially the main part of the
		 * 				game.
		 */
		protected virtual void PlayBegin(State beginState, State endState)
		{
				/* Start Background Music */
				GameObject.Find("SoundManager_WW").GetComponent<SoundManager_WW>().StartBackgroundMusic();
				
				/* Setup the Customer Spawning Loop
				 * Description: Turns on the customer spawning logic to
				 * 				include only the seats we are using.
				 */
				StartCoroutine("customerSpawnLoop");

				/* Setup the Timer
				 * Description: Setup the timer, defining what happens at the
				 * 				end of the playtime.
				 */
				timer.onTimerZero += handleTimerFinished;
				// Must be set after subscribing above, so a zero duration still reaches
				// handleTimerFinished.
				timer.CurrentTime = CurrentLevel.duration;

				levelDisplay.setLevel (CurrentLevel);
			
				/* Setup Seats
				 * Description: Loops through the level's available seats,
				 * 				and makes them available to have a customer
				 * 				spawn to fill them up.
				 */
				foreach (Seat seat in seats)
				{
						// Same naming rule as in Start: the seat's name is its 1-based number,
						// matched against the level's availableSeats list.
						int seatNumber = System.Convert.ToInt32(seat.name);
					
						if (System.Array.Exists(CurrentLevel.availableSeats, item => item == seatNumber))
						{
								seat.GotoState("available");
								// availableSeats is never cleared here, which relies on each level
								// reloading the scene rather than re-entering play.
								availableSeats.Add(seat);
						}
				}
		}
		
		/* Type: Completion Helper
		 * Description: Removes the customer spawning and the finish timer
		 * 				so we are ready to move onto the conclusion.
		 */
		protected virtual void PlayEnd(State beginState, State endState)
		{
				// Stopped by name, matching how it is started, so the self-restarting loop in
				// customerSpawnLoop ends too.
				StopCoroutine("customerSpawnLoop");
				// Unsubscribed so the timer reaching zero again cannot re-enter finish.
				timer.onTimerZero -= handleTimerFinished;
		}
		
		/* Type: Update Helper
		 * Description: Currently does nothing in this state, as most of the
		 * 				logic runs inside coroutines.  This is here for child
		 * 				classes who would like to change it.
		 */
		protected virtual void PlayUpdate(State currentState)
		{
				
		}
		
		/* Type: Initialization Helper
		 * Description: Performs the first step in finishing the level,
		 * 				which is to display the Time's Up sign and then
		 * 				transition to the synopsis state.
		 */
		protected virtual void FinishBegin(State beginState, State endState)
		{
				// Freezes scaled time for the rest of the level, so the tween below and
				// FinishUpdate both run on unscaled time.
				Time.timeScale = 0;
				Vector3 positionA = new Vector3(0.0f, -3.0f, 0.0f);
				Vector3 positionB = new Vector3(0.0f, 1.0f, 0.0f);
				timeUpText.gameObject.SetActive(true);
				timeUpText.transform.position = positionA;
				
				// Runs one second shorter than finishTime, so with the default 3.5 s the sign
				// settles after 2.5 s and stays for the last second before synopsis.
				iTween.MoveTo(timeUpText.gameObject, 
						iTween.Hash("position", positionB, "easetype",
								iTween.EaseType.easeOutBounce, "time", finishTime-1.0f,
								"ignoretimescale", true));
		}

		/* Type: Completion Helper
		 * Description: Removes the "Time's Up" sign.
		 */
		protected virtual void FinishEnd(State beginState, State endState)
		{
				timeUpText.gameObject.SetActive(false);
		}
		
		/* Type: Update Helper
		 * Description: Waits for a given amount of time before transitioning
		 * 				to the conclusion state, and showing the "Level Complete"
		 * 				popup.
		 */
		protected virtual void FinishUpdate(State currentState)
		{
				// finishTime is consumed and never restored, which is fine only because the next
				// level reloads the scene.
				finishTime -= Time.unscaledDeltaTime;
				if (finishTime < 0.0f)
				{
						GotoState("synopsis");
				}
		}
		
		/* Type: Initialization Helper
		 * Description: Sets up the "Level Complete" popup and transitions
		 * 				to the level complete screen.
		 */
		protected virtual void SynopsisBegin(State beginState, State endState)
		{
				LevelComplete levelComplete = 
						GameObject.Instantiate(levelCompletePrefab) as LevelComplete;
				levelComplete.transform.position = new Vector3(0,0,0);
				
				dataTracker.onLevelEnd();
		}
		
		/* Type: Completion Helper
		 * Does nothing, but if subclasses wish to add custom functionality,
		 * they can do so here.
		 */
		protected virtual void SynopsisEnd(State beginState, State endState)
		{
				
		}
		
		/* Type: Update Helper
		 * Does nothing, but if subclasses wish to add custom functionality,
		 * they can do so here.
		 */
		protected virtual void SynopsisUpdate(State currentState)
		{

		}
		
		/* Public Callbacks
		 * Description: The backend logic receives notifications from the
		 * 				different parts of the game via the following endpoints.
		 */
		
		/* Type: Triggered Callback
		 * Description: Triggered when the level is completed and the User
		 * 				clicks a button to advance.  Determines whether the
		 * 				User has completed all of the levels, and also
		 * 				handles the SFX.
		 */
		public void startNextLevel()
		{
				// A null return means no level is left, sending the player to the completion path
				// below.
				Level newLevel = levelManager.advanceLevel();
				
				SoundManager_WW soundController = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
				if(soundController!=null)
						soundController.PlaySound(SoundManager_WW.SoundType.GenClick_01);

				/* No more levels, go to Victory Screen */
				if (newLevel == null)
				{
						// Reset before leaving so a later play starts from the first level.
						levelManager.reset();
						GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
						UserAuthenticator auth = GameObject.Find("StaticGlobals").GetComponent<UserAuthenticator>();
						
						gameInfo.CompletedGameWW = true;
						gameInfo.CompletedGameCount++;
						// Unregistered sessions skip saving the completion flag; both paths then
						// go to the same front-end scene.
						if (auth.UnregisteredSession == true)
						{
							gameInfo.TransitionToScene = "Common_FrontEnd";
						}
						else
						{
							GameDataManager gdm = GameObject.Find ("StaticGlobals").GetComponent<GameDataManager>();
							gdm.Data.completedGameWW = gameInfo.CompletedGameWW;
							gdm.saveGame ();
							gameInfo.TransitionToScene = "Common_FrontEnd";
						}
						Application.LoadLevel("RotateToVertical");
				}
				/* Still More Levels, reload the game for the new level. */
				else
				{
						// Reloading the scene rebuilds every object, which resets this
						// controller's lists, timers and flags for the new level.
						Application.LoadLevel("Game");
				}
		}
		
		/* Type: Triggered Callback
		 * Description: Triggered when the reveal popup has been dismissed.
		 * 				The controller will decide what to do next: in this
		 * 				case, start the main playtime, show new customers, etc.
		 * 				Also handles the SFX.
		 */
		public void dismissReveal()
		{
		    revealDismissed = true;
				SoundManager_WW soundController = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
				if(soundController!=null)
			  		soundController.PlaySound(SoundManager_WW.SoundType.GenClick_01);
	
		}
		
		/* Type: Logic Generator
		 * Description: Determines what type, of customer to spawn, and where.
		 */
		protected Customer createCustomer()
		{
				int numAvailableSeats = 0;
				foreach (Seat seat in availableSeats)
				{
						if (seat.isAvailable())
						{
								numAvailableSeats++;
						}
				}

				/* Check if No Customers can Spawn
				 * Description: Either the bar is full, or there are no
				 * 				available seats, thus ending the loop.
				 */
				if ((customers.Count >= CurrentLevel.concurrentCustomers) || (numAvailableSeats == 0))
				{
						return null;
				}
				
				/* Pick Seat
				 * Description: Move through the available set in a loop, 
				 * 				wrapping at the end, but making sure we only
				 * 				pick seats that are actually empty.
				 */
				Seat newSeat = null;
				// Picks the n-th empty seat, counting from 0; with 3 empty seats, randomStart 1
				// skips the first empty one and takes the second.
				int randomStart = UnityEngine.Random.Range(0, numAvailableSeats);
				foreach (Seat seat in availableSeats)
				{
						if (seat.isEmpty())
						{
								if (--randomStart < 0)
								{
										newSeat = seat;
										break;
								}
						}
				}

				// Counting uses isAvailable while picking uses isEmpty, so nothing may match; then
				// no customer is made this frame.
				if (newSeat == null) { return null; }
				
				/* Pick Emotion
				 * Description: Picks an emotion to use for the customer based
				 * 				on the ranges specified in the Level, and a
				 * 				character that no other customer is using.
				 */
				Customer.Emotion emotion =
						(Customer.Emotion)(UnityEngine.Random.Range(0, CurrentLevel.numAvailableEmotions));
				int maxNumberOfCharacterModels = 13;
				// Draws from the first 13 character models; the collision loop below may step past
				// them up to MAX.
				Customer.Category character = (Customer.Category)(UnityEngine.Random.Range(0, maxNumberOfCharacterModels));
				bool nameCollision = false;
				// Steps to the next character, wrapping at MAX, until none of the seated customers
				// has that name. This ends only while there are fewer customers than characters.
				do
				{
					if(nameCollision)
					{
						character++;
						if(character == Customer.Category.MAX)
						{
							character = Customer.Category.AsianMale1;
						}
					}
					nameCollision = false;
					foreach(Customer cust in customers)
					{
						nameCollision |= (cust.name == character.ToString());
					}
				}while(nameCollision);
				
				/* Pick Intensity
				 * Description: Picks an intensity for the customers based on
				 * 				the ranges specified in the Level.
				 */
				float accumulator = UnityEngine.Random.Range(0.0f, 100.0f);
				int  intensity = 100;
				for (int i = 0; i < CurrentLevel.emotionIntensityProbabilities.Length; i++)
				{
						accumulator -= CurrentLevel.emotionIntensityProbabilities[i];
						if (accumulator <= 0)
						{
								break;
						}
						intensity -= 10;
				}
				
				/* Finalize Customer
				 * Description: Spawns in the actual game object, and initializes
				 * 				it.
				 */
				Customer newCustomer = 
						GameObject.Instantiate(customerPrefab) as Customer;
				newCustomer.transform.parent = null;
				// Added before init so the customer is already counted if init triggers anything
				// that reads the list.
				customers.Add(newCustomer);
				newCustomer.init(character, emotion, intensity, newSeat);
			
			  SoundManager_WW soundController = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
				if(soundController!=null)
			  		soundController.PlaySound(SoundManager_WW.SoundType.CustomerSit);

				
				return newCustomer;
		}
		
		/* Type: Triggered Callback
		 * Description: Triggered when a customer leaves the bar, either on
		 * 				his own accord or because he has been served.
		 */
		public void removeCustomer(Customer customer)
		{
				// The customer's state decides scoring: eating counts as served, leaving counts as
				// walking out and may prompt help. Any other state is only removed.
				if (customer.IsInState("eat"))
				{
						serviceMeter.notifyCustomerServed(customer);
						SoundManager_WW soundController = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
						if(soundController!=null)
								soundController.PlaySound(SoundManager_WW.SoundType.CustomerLeave);

				}
				else if (customer.IsInState("leave"))
				{
						/* Grab Confusion Info
						 * Description: Queries the confusion detector to see if
						 * 				this customer left because the User
						 * 				didn't serve him, which might invoke
						 * 				a help popup.
						 */
						string confusion = confusionDetector.ignoredCustomer();
						
						if ((confusion != string.Empty)
							&& (helpPopup.fillPopupText(confusion)))
						{
								GameDataTracker.Get().onConfusionPopup("IGNORING_CUSTOMERS");
						}
						
						serviceMeter.notifyCustomerLeft(customer);
						SoundManager_WW soundController = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
						if(soundController!=null)
								soundController.PlaySound(SoundManager_WW.SoundType.CustomerLeaveAngry);

				}

				// Removal frees capacity under the concurrentCustomers check in createCustomer.
				customers.Remove(customer);
		}
		
		/* Type: Triggered Callback
		 * Description: Triggered when the user clicks a drink station, which
		 * 				determines the correct order for the customer, and
		 * 				updates his meter accordingly.  If the user hasn't
		 * 				informed the waiter of the order, a message box pops
		 * 				up and he isn't notified.
		 */
		public void notifyStationTouched(Station station)
		{
				/* Verify Use Action
				 * Description: Checks to make sure the station is usable
				 * 				right now.  If not, determines which
				 * 				help popup to invoke.
				 */
				if (!IsInState("play") ||
					waiter.isHoldingDish() ||
				    !waiter.IsInState("choosing") ||
					!station.IsInState("ready"))
				{
						if (waiter.isHoldingDish())
						{
								if (waiter.isHoldingReadyDish())
								{
										string confusion = confusionDetector.fullDishMisclick();
										
										if ((confusion != string.Empty) && 
											(helpPopup.fillPopupText(confusion)))
										{
											GameDataTracker.Get().onConfusionPopup("HOLDING_FULL_DISH");
										}
								}
								else
								{
										string confusion = confusionDetector.emptyDishMisclick();
										
										if ((confusion != string.Empty) && 
											(helpPopup.fillPopupText(confusion)))
										{
											GameDataTracker.Get().onConfusionPopup("HOLDING_EMPTY_DISH");
										}
								}
						}
						return;
				}
				
				/* Observe Event
				 * Description: Because we have found a click that isn't
				 * 				confused or an error, we save it for
				 * 				the current level.
				 */
				GameDataTracker.Get().onEmotionChosen(station);
				
				/* Calculate Points
				 * Description: Grab the customer that we are sending food
				 * 				to, find the points from the level, and
				 * 				update the customer's meter accordingly.
				 * 				The customer's patience is extended, because
				 * 				he is now waiting for food and doesn't want
				 * 				to leave.
				 */
				Customer customer = waiter.ChoosingForCustomer;
				// The points depend on the customer's current emotion, which is read at click
				// time, not when the order was taken.
				float bonus = calculatePointsForOrder(customer, station);
				customer.Meter.addValue(bonus);
				// Extra grace time so a customer who is waiting for food does not leave at once.
				customer.Meter.addGraceTime(1.5f);
				
				/* Create Food
				 * Description: Makes the right food for the given customer, and
				 * 				informs the waiter of such.
				 */
				waiter.makeDish(station);
				
				/* Observe Event */
				GameDataTracker.Get().onCustomerDishSelected(customer, station);
				
				/* Grab Confusion Info
				 * Description: Asks the confusion detector if the user seems
				 * 				confused, in which case it sends back
				 * 				a help popup to fill in.  Also logs it 
				 * 				appropriately.
				 */
				string confusionString = confusionDetector.dishMade();
				if ((confusionString != string.Empty) &&
				    (helpPopup.fillPopupText(confusionString)))
				{
						GameDataTracker.Get().onConfusionPopup("NOT_PICKING_UP_FULL_DISHES");
				}
		}
		
		/* Type: Triggered Callback
		 * Description: Triggered when the user clicks a customer, which has
		 * 				various important backend logic functionality.  Explored
		 * 				below.
		 */
		public void notifyCustomerTouched(Customer customer)
		{
				/* Customer Touched */
				if (!IsInState("finish") && !IsInState("synopsis"))
				{
						GameDataTracker.Get().onCustomerTouched(customer);
				}
			
				/* Verify Use Action
				 * Description: Checks to make sure the customer is usable
				 * 				right now.  If not, bails out, because nothing
				 * 				can be done.
				 */
				if (!IsInState("play") ||
					waiter.isBusy() ||
				    customer.isBusy())
				{
						return;
				}
				
				/* Error for Holding Empty Dish
				 * Description: Notifies the confusion detector that the user
				 * 				has tried to serve a customer with an empty
				 * 				dish, for the appropriate popups and logging.
				 */
				if (waiter.isHoldingDish() && !waiter.isHoldingReadyDish())
				{
						string confusionString = confusionDetector.emptyDishMisclick();
						if ((confusionString != string.Empty) &&
						    (helpPopup.fillPopupText(confusionString)))
						{
								GameDataTracker.Get().onConfusionPopup("HOLDING_EMPTY_DISH");
						}
				}
			
				/* Error for Holding Full Dish */
				if (waiter.isHoldingReadyDish() && !customer.IsInState("wait"))
				{
						string confusionString = confusionDetector.fullDishMisclick();
						if ((confusionString != string.Empty) &&
						    (helpPopup.fillPopupText(confusionString)))
						{
								GameDataTracker.Get().onConfusionPopup("HOLDING_FULL_DISH");
						}
				}
				
				/* Serve Customer
				 * Description: If we have a full dish and we're clicking
				 * 				a customer that's waiting, serve him the dish.
				 */
				if (waiter.isHoldingReadyDish() && customer.IsInState("wait"))
				{
						string confusionString = confusionDetector.fullDishServed();
						if ((confusionString != string.Empty) &&
						    (helpPopup.emptyPopupText(confusionString)))
						{
								GameDataTracker.Get().onConfusionPopup("HOLDING_FULL_DISH");
						}
					
						waiter.serveCustomer(customer);
				
						SoundManager_WW soundController = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
						if(soundController!=null)
						    soundController.PlaySound(SoundManager_WW.SoundType.DishAppear);
					
				}
				
				/* Take Customer's Order 
				 * Description: If we are holding no dishes and we're clicking
				 * 				a customer that's in the menu state, take his
				 * 				order.
				 */
				else if (!waiter.isHoldingDish() && customer.IsInState("menu"))
				{
						string confusionString = confusionDetector.servedCustomer();
						if ((confusionString != string.Empty) &&
							(helpPopup.emptyPopupText(confusionString))){}

						customer.Meter.addValue(CurrentLevel.pointValues.customerAddressedBonus);
						waiter.collectOrder(customer);
				}
		}
		
		/* Type: Triggered Callback
		 * Description: Triggered when the user clicks a dish, which has various
		 * 				important backend logic functionality.  Explored below.
		 */
		public void notifyDishTouched(Dish dish)
		{
				/* Verify Use Action
				 * Description: Checks to make sure the dish is usable
				 * 				right now.  If not, determines which
				 * 				help popup to invoke.
				 */
				if (!IsInState("play") ||
					waiter.isBusy() ||
				    dish.IsInState("eat") ||
					!waiter.canHoldDish(dish))
				{
						if (waiter.isHoldingDish())
						{
								if(waiter.isHoldingReadyDish())
								{
										string confusion = confusionDetector.fullDishMisclick();
										
										if ((confusion != string.Empty) && 
											(helpPopup.fillPopupText(confusion)))
										{
											 GameDataTracker.Get().onConfusionPopup("HOLDING_FULL_DISH");
										}
								}
								else
								{
										string confusion = confusionDetector.emptyDishMisclick();
										
										if ((confusion != string.Empty) && 
											(helpPopup.fillPopupText(confusion)))
										{
											GameDataTracker.Get().onConfusionPopup("HOLDING_EMPTY_DISH");
										}
								}
						}
						return;
				}
				
				/* Grab Confusion Info
				 * Description: Queries the confusion detector to see if
				 * 				this User is trying to pick up a full
				 * 				dish, which might invoke a help popup.
				 */
				if (dish.IsInState("ready"))
				{
						string confusion = confusionDetector.pickedUpFullDish();
						if ((confusion != string.Empty) && 
							(helpPopup.emptyPopupText(confusion))) {}
				}
				
				/* Finalize Pickup */
				waiter.pickupDish(dish);
		}
		
		/* Type: Triggered Callback
		 * Description: Triggered when the user clicks the sink, which has
		 * 				various important backend logic functionality. Grab the waiter  and 
		 * call washDish
		 */
		public void notifySinkTouched(Sink sink)
		{	
			//log the touch
			GameDataTracker.Get().onSinkTouched(sink);
			
			/* Verify Use Action
			 * Description: Checks to make sure the Sink is usable
			 * 				right now.  If not, bails out.
			 */
			if (!IsInState("play") ||
				!waiter.isHoldingDish() ||
			    waiter.isBusy())
			{
					
					return;
			}
				
				/* Grab Confusion Info
				 * Description: Queries the confusion detector to see if
				 * 				this User is trying to wash a dish,
				 * 				which might dismiss a help popup.
				 */
				if (waiter.isHoldingDish())
				{
						if(waiter.isHoldingReadyDish())
						{
							string confusion = confusionDetector.fullDishWashed();
							if ((confusion != string.Empty) && 
								(helpPopup.emptyPopupText(confusion)))
							{
								GameDataTracker.Get().onConfusionPopup("HOLDING_FULL_DISH");
							}
						}
						else
						{
							string confusion = confusionDetector.emptyDishWashed();
							if ((confusion != string.Empty) && 
								(helpPopup.emptyPopupText(confusion)))
							{
								GameDataTracker.Get().onConfusionPopup("HOLDING_EMPTY_DISH");
							}
						}
				
				}
				
				/* Finalize Wash */
				waiter.washDish(sink);
		}
            
		/* Type: Logic Generator
		 * Description: Returns the correct bonus for the given emotion at
		 * 				the given station using the customer's current
		 * 				emotion.
		 */
		protected float calculatePointsForOrder(Customer customer, 
			Station station)
		{
				/* Get Relavent Info */
				Customer.Emotion customerEmotion = 
						customer.getCurrentEmotion();
				// Uses the two emotions as indices into emotionScores, so a MAX-valued emotion
				// must still fit inside the 8-by-8 table.
				int compatibility = 
						emotionScores[(int)customerEmotion].scores[(int)station.emotion];
				SoundManager_WW sound = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
				
				/* Calculate Feeling
				 * Description: Determines if he gave a great, a good, an okay,
				 * 				or a terrible dish.  Note that the Good dish
				 * 				has no localized text.
				 */
				float points = 0.0f;
				switch (compatibility)
				{
						case 0:
							points = CurrentLevel.pointValues.wrongDishBonus;
							generateBonusFeedback(points, Localizer.GetText("Not_Quite"), station.transform.position);
							if (sound != null) { sound.PlaySound(SoundManager_WW.SoundType.CustomerWrongDrink); }
							break;
						case 1:
							points = CurrentLevel.pointValues.okDishBonus;
							generateBonusFeedback(points, Localizer.GetText("Ok"), station.transform.position);
							if (sound != null) { sound.PlaySound(SoundManager_WW.SoundType.CustomerRightDrink); }
							break;
						case 2:
							points = CurrentLevel.pointValues.goodDishBonus;
							// The only tier label not run through Localizer.
							generateBonusFeedback(points, "Good", station.transform.position);
							if (sound != null) { sound.PlaySound(SoundManager_WW.SoundType.CustomerRightDrink); }
							break;
						case 3:
							points = CurrentLevel.pointValues.greatDishBonus;
							generateBonusFeedback(points, Localizer.GetText("Great"), station.transform.position);
							if (sound != null) { sound.PlaySound(SoundManager_WW.SoundType.CustomerRightDrink); }
							break;
						default:
							break;
				}

				return points;
		}
		
		public void generateBonusFeedback(float bonus, string feedbackText, Vector3 newPosition)
		{
				BonusFeedback feedback = 
						GameObject.Instantiate(bonusFeedbackPrefab) as BonusFeedback;
				// Kept in a public list; nothing in this class ever removes entries.
				bonuses.Add(feedback);
				feedback.showFeedback(bonus, feedbackText);
				feedback.transform.position = newPosition;
				
				SoundManager_WW soundController = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
				if(soundController!=null)
						soundController.PlaySound(SoundManager_WW.SoundType.PopupAppear);

		 
		}
		
		/* Type: TimerDelegate
		 * Description: When the playtime for the current level is over,
		 * 				we turn off our update loops, and fall through
		 * 				to the finish state, awaiting animation and such.
		 */
		protected void handleTimerFinished()
		{
				GotoState("finish");
				GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>().StartBackgroundEndLevelMusic();
		}
		
		/* Type: Coroutine
		 * Description: Spawns in new customers whenver it is necessary
		 * 				according to Level rules.  Recursively loops
		 * 				itself in case it must retry due to crowded
		 * 				seats.
		 */
		protected IEnumerator customerSpawnLoop()
		{
				// Tries every frame until a customer spawns, then waits the level's average
				// interval before a fresh copy of this coroutine starts.
				while (createCustomer() == null)
				{
						yield return null;
				}
				
				yield return new WaitForSeconds(CurrentLevel.averageTimeForNewCustomer);
				// Restarted by name so StopCoroutine("customerSpawnLoop") in PlayEnd can stop
				// every copy.
				StartCoroutine("customerSpawnLoop");
		}

		/// <summary>
		/// Static, so it finds everything by scene path; the All station's label is the guard for
		/// scenes without this layout.
		/// </summary>
		public static void ChangeLanguage ()
		{
			GameObject stations = GameObject.Find("Stations");
			Transform stationsT = stations != null ? stations.transform : null;
			
			// If we do not have stations at all, then it's probably not the game level, so bail.
			if(stationsT==null || stationsT.Find("All/Text")==null) { return; }
			
			TextMesh text = stationsT.Find("All/Text").GetComponent<TextMesh>();
			if(text!=null) text.text = Localizer.GetText("Any_Mood");
		
			text = stationsT.Find("Happy/Text").GetComponent<TextMesh>();
			if(text!=null) text.text = Localizer.GetText("Happy");
		
			text = stationsT.Find("Sad/Text").GetComponent<TextMesh>();
			if(text!=null) text.text = Localizer.GetText("Sad");
		
			text = stationsT.Find("Angry/Text").GetComponent<TextMesh>();
			if(text!=null) text.text = Localizer.GetText("Angry");
		
			text = stationsT.Find("Surprised/Text").GetComponent<TextMesh>();
			if(text!=null) text.text = Localizer.GetText("Surprise");
		
			text = stationsT.Find("Fearful/Text").GetComponent<TextMesh>();
			if(text!=null) text.text = Localizer.GetText("Fear");
		
			text = stationsT.Find("Disgusted/Text").GetComponent<TextMesh>();
			if(text!=null) text.text = Localizer.GetText("Disgust");
		
			text = stationsT.Find("Contemptuous/Text").GetComponent<TextMesh>();
			if(text!=null) text.text = Localizer.GetText("Contempt");
		
			Transform controllerT = GameObject.Find ("GameController").transform;
			text = controllerT.Find ("TimeUpText").GetComponent<TextMesh>();
			text.text = Localizer.GetText("Time_Up");

			Transform uiT = GameObject.Find("UI").transform;
			text = uiT.Find("LevelDisplay/Title").GetComponent<TextMesh>();
			// Fills the level number with an empty string, leaving only the title text;
			// LevelDisplay sets the real level later.
			text.text = string.Format(Localizer.GetText("Level_X"), "");

			text = uiT.Find("PickEmotionDisplay/Text").GetComponent<TextMesh>();
			text.text = Localizer.GetText("Pick_the_right_dish");
			// Localized text holds a literal backslash-n; this turns it into a real line break for
			// TextMesh.
			text.text = text.text.Replace("\\n", "\n");
		}
}
