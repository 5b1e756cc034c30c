/*
 * A plate of food tied to one emotion, driven by a state machine from ready to eat to empty.
 * Customer.eatDish moves it into eat, and the end of its eat animation moves it to empty. Clicks
 * on it are forwarded to the GameController in every state, and it keeps a reference to the seat
 * it was placed at.
 */
using UnityEngine;

public class Dish : ActionTargetObject {
	
	public static int nextDishID = 0;

	protected GameController gameController;
	protected DishAnimator animator;
	protected Customer.Emotion emotion;

	protected Seat placedAtSeat;

	protected int dishID;

	public Customer.Emotion getEmotion(){ return emotion; }

	public Seat PlacedAtSeat
	{
		get { return placedAtSeat; }
		set { placedAtSeat = value; }
	}

	public int DishID
	{
		get { return dishID; }
	}

	protected override void Awake()
	{
		base.Awake();

		// Assigned in Awake, which runs during instantiation, so the ID is set before the first
		// frame, unlike Customer IDs, which are assigned in Start.
		dishID = nextDishID++;
	}

	protected override void Start () {
		base.Start();
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		animator =  GetComponent<DishAnimator>();

		GotoState("ready");
	}
	
	protected override void InitStates(){
		base.InitStates();
		
		AddState(new StateMachine.State("ready", null, ReadyUpdate, ReadyBegin, ReadyEnd));
		AddState(new StateMachine.State("eat", null, EatUpdate, EatBegin, EatEnd));
		AddState(new StateMachine.State("empty", null, EmptyUpdate, EmptyBegin, EmptyEnd));
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();

		if(Input.GetMouseButtonDown(0)){
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if(GetComponent<BoxCollider2D>().OverlapPoint(touchPos)){
				gameController.notifyDishTouched(this);
			}
		}
	}

	public void removeFromSeat()
	{
		// Tolerates a dish that was never placed; either way the seat reference is cleared
		// afterwards.
		if (placedAtSeat != null)
		{
			placedAtSeat.removeDish();
		}

		placedAtSeat = null;
	}

	public void init(Customer.Emotion initEmotion, Waypoint initWaypoint){
		emotion = initEmotion;
		// actionWaypoint is inherited from ActionTargetObject.
		actionWaypoint = initWaypoint;
	}

	//----------READY------------
	
	protected virtual void ReadyBegin(StateMachine.State beginState, StateMachine.State endState){
		animator.playAnim("ready");
	}
	
	protected virtual void ReadyEnd(StateMachine.State beginState, StateMachine.State endState){
		
	}
	
	protected virtual void ReadyUpdate(StateMachine.State currentState){
		
	}
	
	//----------EAT------------
	
	protected virtual void EatBegin(StateMachine.State beginState, StateMachine.State endState){
		animator.playAnim("eat");
		// The handler is added only for the eat state and removed in EatEnd, so an animation
		// ending in ready or empty does not change state.
		animator.onAnimEnd += handleEatAnimEnd;
	}
	
	protected virtual void EatEnd(StateMachine.State beginState, StateMachine.State endState){
		animator.onAnimEnd -= handleEatAnimEnd;
	}
	
	protected virtual void EatUpdate(StateMachine.State currentState){
		
	}
	
	protected void handleEatAnimEnd(string animName){
		GotoState("empty");
	}
	
	//----------EMPTY------------
	
	protected virtual void EmptyBegin(StateMachine.State beginState, StateMachine.State endState){
		animator.playAnim("empty");
	}
	
	protected virtual void EmptyEnd(StateMachine.State beginState, StateMachine.State endState){
		
	}
	
	protected virtual void EmptyUpdate(StateMachine.State currentState){
		
	}
}
