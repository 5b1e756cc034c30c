/*
 * Entering "init" starts an additive load of the "Menu" scene, and the load is checked every
 * frame. When it finishes, the machine moves to "dead". That state uses HOTween to move the
 * BlackBG object to (-22, 18, 0) over half a second. When the tween completes, CleanUp destroys
 * BlackBG and this component, but the GameObject stays.
 */
using UnityEngine;
using Holoville.HOTween;

public class TransitionToMenu : StateMachineObject {

    public GameObject cam;
    public const string STATE_INIT = "init";
    public const string STATE_DEAD = "dead";
    protected AsyncOperation async;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void InitStates()
    {
        AddState(new StateMachine.State(STATE_INIT, null, Init_Update, Init_Begin, Init_End));
        AddState(new StateMachine.State(STATE_DEAD, null, Dead_Update, Dead_Begin, Dead_End));
        
        GotoState(STATE_INIT);
    }
    
    protected void Init_Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        if (cam == null) {
            // The camera on this GameObject is used only when nothing was assigned to cam in the
            // Inspector.
            cam = GetComponent<Camera>().gameObject;
        }
        BeginLoadingGame();
    }
    
    protected void Init_End(StateMachine.State beginState, StateMachine.State endState)
    {

    }
    
    protected void Init_Update(StateMachine.State currentState)
    {
		// async is null until BeginLoadingGame runs, and the switch to "dead" happens on the first
		// frame the additive load reports done.
		if (async != null && async.isDone)
			GotoState(STATE_DEAD);

    }

    private void BeginLoadingGame()
    {
        async = Application.LoadLevelAdditiveAsync("Menu");
    }

    protected void Dead_Begin(StateMachine.State beginState, StateMachine.State endState)
    {
		// GameObject.Find searches active objects by name, so the background can come from any
		// loaded scene, the additively loaded one included.
		var blackBG = GameObject.Find("BlackBG");
        HOTween.To(blackBG.transform, 0.5f, new TweenParms()
            .Prop("position", new Vector3(-22, 18, 0))
            .OnComplete(this.CleanUp));
    }

    protected void Dead_End(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected void Dead_Update(StateMachine.State currentState)
    {

    }

	/// <summary>
	/// Cleans up and destroys GameObjects
	/// </summary>
    public void CleanUp()
    {
		// Destroying this component rather than its GameObject removes the state machine and
		// leaves the camera object in place.
		Destroy(GameObject.Find("BlackBG"));
        Destroy(this);
    }
}
