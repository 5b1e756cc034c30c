/*
 * A seated customer driven by a state machine: menu on arrival, order while its emotion is shown,
 * wait, then eat after being served or leave when its patience meter empties. Clicks on it are
 * forwarded to the GameController; eatDish and notifyMeterEmpty enter the eat and leave states,
 * both of which end in exit, which frees the seat, unregisters from the GameController and
 * destroys the object. Arrival, emotion display, serving and failure are reported to
 * GameDataTracker.
 */
using UnityEngine;
using System.Collections;

public class Customer : StateMachineObject {
	public enum Category {
		AsianMale1,
		AsianMale2,
		AsianMale3,
		AsianMale4,
		BlackMale1,
		HispanicFemale1,
		HispanicFemale2,
		HispanicFemale3,
		HispanicFemale4,
		WhiteFemale1,
		WhiteFemale2,
		WhiteFemale3,
		WhiteMale1,
		MAX
	};

	public enum Emotion {
		Happy,
		Sad,
		Angry,
		Surprised,
		Fearful,
		Disgusted,
		Contemptuous,
		MAX
	};

	protected Category category;
	protected Emotion currentEmotion;
	protected int currentIntensity = 100;
	protected Seat seat;

	protected Vector3 orderPosition;

	protected Dish servedDish;
	protected Dish expectedDish;

	/// <summary>
	/// Shared counter; each Customer's Start takes the current value and increments it, so IDs
	/// follow the order in which customers start.
	/// </summary>
	public static int nextCustomerID = 0;
	protected int customerID;

	protected CustomerAnimator animator;
	protected GameController gameController;
	protected Transform pickEmotionDisplay;

	public Category getCategory() {	return category; }
	public Emotion getCurrentEmotion() { return currentEmotion; }
	public int getCurrentIntensity() { return currentIntensity; }
	/// <summary>
	/// Looks the child up on each access rather than caching it.
	/// </summary>
	public CustomerMeter Meter { get { return transform.Find("Meter").GetComponent<CustomerMeter>(); } }
	public SpriteRenderer ShadowRenderer { get { return transform.Find("Shadow").GetComponent<SpriteRenderer>(); } }
	public Dish ExpectedDish
	{
		get { return expectedDish; }
		set { expectedDish = value; }
	}

	public int CustomerID
	{
		get { return customerID; }
	}

	protected override void Start () {
		base.Start ();

		customerID = nextCustomerID ++;

		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		pickEmotionDisplay = GameObject.Find("UI/PickEmotionDisplay").GetComponent<Transform>();

		// Uses the category set by init, so init must be called between instantiation and this
		// first-frame Start for the name to match.
		name = category.ToString();

		animator = GetComponent<CustomerAnimator>();
		animator.onAnimStart += handleAnimStart;
		animator.onAnimEnd += handleAnimEnd;

		// The meter starts at the level's initial point value with no grace time, so it begins
		// draining on the next frame.
		transform.Find("Meter").GetComponent<CustomerMeter>().init(this, gameController.CurrentLevel.pointValues.initial, 0.0f);

		GotoState("menu");
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();

		if(Input.GetMouseButtonDown(0)){
			if (!IsInState("eat") && !IsInState("leave")){
				Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Converts the mouse position to world space and tests it against this customer's
				// 2D collider, so every customer on screen checks the same click independently.
				if(GetComponent<BoxCollider2D>().OverlapPoint(touchPos)){
					gameController.notifyCustomerTouched(this);
				}
			}
		}
	}

	protected override void InitStates(){
		base.InitStates();
		
		AddState(new StateMachine.State("menu", null, MenuUpdate, MenuBegin, MenuEnd));
		AddState(new StateMachine.State("order", null, OrderUpdate, OrderBegin, OrderEnd));
		AddState(new StateMachine.State("wait", null, WaitUpdate, WaitBegin, WaitEnd));
		AddState(new StateMachine.State("eat", null, EatUpdate, EatBegin, EatEnd));
		AddState(new StateMachine.State("leave", null, LeaveUpdate, LeaveBegin, LeaveEnd));
	}

	public void init(Category category, Emotion emotion, int intensity, Seat seat){
		if (ShadowRenderer)
		{
			// The shadow is shown only while ordering; OrderBegin enables it and OrderEnd hides it
			// again.
			ShadowRenderer.enabled = false;
		}

		this.category = category;
		currentEmotion = emotion;
		currentIntensity = intensity;
		this.seat = seat;
		seat.occupy(this);
	}

	protected void handleAnimStart(string animName){

	}

	protected void handleAnimEnd(string animName){

	}

	public void notifyMeterEmpty(){
		GotoState("leave");
	}

	public void eatDish(Dish dish){
		servedDish = dish;
		servedDish.GotoState("eat");
		GotoState("eat");
	}

	/// <summary>
	/// Menu and wait count as free; ordering, eating and leaving do not.
	/// </summary>
	public bool isBusy(){
		return IsInState("order") || IsInState("eat") || IsInState("leave");
	}

	public Seat getSeat(){
		return seat;
	}

	public void exit(){
		seat.leave();
		gameController.removeCustomer(this);
		Destroy(gameObject);
	}

	//----------MENU------------
	
	protected virtual void MenuBegin(StateMachine.State beginState, StateMachine.State endState){
		animator.playAnim("menu");

		GameDataTracker.Get().onCustomerArrives(this);
	}
	
	protected virtual void MenuEnd(StateMachine.State beginState, StateMachine.State endState){
		
	}
	
	protected virtual void MenuUpdate(StateMachine.State currentState){
		
	}
	
	//----------ORDER------------
	
	protected virtual void OrderBegin(StateMachine.State beginState, StateMachine.State endState){
		animator.playAnim("emotion");

		GameDataTracker.Get().onCustomerEmotionDisplayed(this);

		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		if (sprite)
		{
			sprite.sortingLayerName = "UI";
			sprite.sortingOrder = 8;
		}

		if (ShadowRenderer)
		{
			ShadowRenderer.enabled = true;
		}

		// These offsets and the 2.1 scale enlarge the customer in place; OrderEnd reverses the
		// same amounts, using the same seat position test, to put it back.
		transform.position -= new Vector3(0, 0.4f, 0);
		if (seat.transform.position.x > 2.0f)
			transform.position -= new Vector3(1, 0, 0);
		transform.localScale = new Vector3(2.1f, 2.1f, 1);

		// Places the emotion picker 2 units right of customers on seats left of x = 0 and 2 units
		// left otherwise, then slides it down 2 units over 0.4 seconds.
		if (seat.transform.position.x < 0)
		{
			pickEmotionDisplay.transform.position = transform.position + new Vector3(2, 2.3f);
		}
		else
		{
			pickEmotionDisplay.transform.position = transform.position + new Vector3(-2, 2.3f);
		}
		Vector3 pos = pickEmotionDisplay.transform.position + new Vector3(0, -2.0f, 0);
		iTween.MoveTo(pickEmotionDisplay.gameObject, iTween.Hash("position", pos, "easetype", iTween.EaseType.linear, "time", 0.4f));

		// Pauses the meter drain for 1.5 seconds of ordering; CustomerMeter spends grace time
		// before it lowers the value.
		Meter.addGraceTime(1.5f);
	}
	
	protected virtual void OrderEnd(StateMachine.State beginState, StateMachine.State endState){
		transform.position += new Vector3(0, 0.4f, 0);
		if (seat.transform.position.x > 2.0f)
			transform.position += new Vector3(1, 0, 0);
		transform.localScale = new Vector3(1, 1, 1);

		// Slides the picker up 2.5 units, 0.5 more than it came down; OrderBegin sets its position
		// again before each use.
		Vector3 pos = pickEmotionDisplay.transform.position + new Vector3(0, 2.5f, 0);
		iTween.MoveTo(pickEmotionDisplay.gameObject, iTween.Hash("position", pos, "easetype", iTween.EaseType.linear, "time", 0.4f));

		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		if (sprite)
		{
			sprite.sortingLayerName = "Game";
			sprite.sortingOrder = 0;
		}

		if (ShadowRenderer)
		{
			ShadowRenderer.enabled = false;
		}
	}
	
	protected virtual void OrderUpdate(StateMachine.State currentState){

	}
	
	//----------WAIT------------
	
	protected virtual void WaitBegin(StateMachine.State beginState, StateMachine.State endState){
		animator.playAnim("wait");
	}
	
	protected virtual void WaitEnd(StateMachine.State beginState, StateMachine.State endState){
		
	}
	
	protected virtual void WaitUpdate(StateMachine.State currentState){
		
	}
	
	//----------EAT------------
	
	protected virtual void EatBegin(StateMachine.State beginState, StateMachine.State endState){
		animator.playAnim("eat");
		StartCoroutine("eatUntilExit");

		GameDataTracker.Get().onCustomerServed(this, servedDish);
	}
	
	protected virtual void EatEnd(StateMachine.State beginState, StateMachine.State endState){
		
	}
	
	protected virtual void EatUpdate(StateMachine.State currentState){
		
	}

	protected IEnumerator eatUntilExit() {
		// Disabling the meter stops its per-frame drain, so a customer being served can no longer
		// run out and leave.
		Meter.enabled = false;
		
		// Polls once per frame until the dish leaves its eat state, which Dish does when its eat
		// animation ends.
		while(servedDish.IsInState("eat")){
			yield return null;
		}

		exit();
	}
	
	//----------LEAVE------------
	
	protected virtual void LeaveBegin(StateMachine.State beginState, StateMachine.State endState){
		animator.playAnim("leave");
		StartCoroutine("waitToExit");

		GameDataTracker.Get().onCustomerFailed(this);
	}
	
	protected virtual void LeaveEnd(StateMachine.State beginState, StateMachine.State endState){
		
	}
	
	protected virtual void LeaveUpdate(StateMachine.State currentState){
		
	}
	
	protected IEnumerator waitToExit() {
		// Gives the leave animation 2 seconds before the customer is removed.
		yield return new WaitForSeconds(2.0f);
		exit();
	}
}
