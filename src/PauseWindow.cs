/*
 * A pause menu driven by a two-state machine, "hidden" and "shown". The HUD pause button toggles
 * between them: a press while hidden raises NotifyPaused and then enters "shown", which tweens the
 * window to its open position and subscribes the restart, exit and continue buttons. Leaving
 * "shown" unsubscribes them again. Entering "hidden" tweens the window back and raises
 * NotifyUnpaused. Restart and exit only raise their events and leave the state as it is.
 */
using UnityEngine;

using Holoville.HOTween;


public class PauseWindow : StateMachineObject
{
	private tk2dButton pauseButton;
	protected tk2dButton restartButton;
	protected tk2dButton exitButton;
	protected tk2dButton continueButton;
	/// <summary>
	/// Hierarchy path passed to GameObject.Find in Awake, so it must be changed before Awake runs,
	/// for example in the Inspector.
	/// </summary>
	public string pauseButtonName = "/GUICamera/HUD/PauseButton";
	
	public delegate void PauseWindowPauseDelegate();
	/// <summary>
	/// Each event is null when nobody listens, which is why every raise checks for null first.
	/// </summary>
	public event PauseWindowPauseDelegate NotifyPaused;

	public delegate void PauseWindowUnpauseDelegate();
	public event PauseWindowUnpauseDelegate NotifyUnpaused;

	public delegate void PauseWindowRestartDelegate();
	public event PauseWindowRestartDelegate NotifyRestart;

	public delegate void PauseWindowExitDelegate();
	public event PauseWindowExitDelegate NotifyExit;
	
	
	protected override void Awake()
	{
		base.Awake();
		// Each child button is optional: a missing child leaves its field null, and EnableButtons
		// and DisableButtons skip null fields.
		this.restartButton = this.transform.Find("RestartButton") ? this.transform.Find("RestartButton").GetComponent<tk2dButton>() : null;
		this.exitButton = (this.transform.Find("ExitButton") != null) ? this.transform.Find("ExitButton").GetComponent<tk2dButton>() : null;
		this.continueButton = this.transform.Find("ContinueButton") ? this.transform.Find("ContinueButton").GetComponent<tk2dButton>() : null;
		pauseButton = GameObject.Find(pauseButtonName).GetComponent<tk2dButton>();
		if(pauseButton != null) pauseButton.ButtonPressedEvent += HandlePause;
	}
	
	protected override void Update()
	{
		base.Update();
	}

	protected override void InitStates()
	{
		base.InitStates();
		AddState(new StateMachine.State("shown", null, Shown_Update, Shown_Begin, Shown_End));
		AddState(new StateMachine.State("hidden", null, Hidden_Update, Hidden_Begin, Hidden_End));

		// The window starts hidden, so the first pause press takes the pausing branch of
		// HandlePause.
		this.GotoState("hidden");	
	}
	
	public virtual void HandleRestart(tk2dButton source)
	{
		if (NotifyRestart != null)
		{
			NotifyRestart();
		}
	}
	
	public virtual void HandleContinue(tk2dButton source)
	{
		// Entering "hidden" raises NotifyUnpaused through Hidden_Begin.
		this.GotoState("hidden");
	}
	
	public virtual void HandleExit(tk2dButton source)
	{
		if (NotifyExit != null)
		{
			NotifyExit();
		}
	}
	
	public virtual void HandlePause(tk2dButton source)
	{
		// NotifyPaused fires before the state change, so listeners run before the menu opens; a
		// press while shown just hides it again.
		if (this.IsInState("hidden"))
		{
			//Notify we are pausing
			if (NotifyPaused != null)
			{
				NotifyPaused();
			}
			//Go into our shown state
			this.GotoState("shown");
		}
		else
		{
			//Go into our hidden state
			this.GotoState("hidden");
		}
	}
	
	protected virtual void EnableButtons()
	{
		// Paired with DisableButtons in Shown_End, so the handlers are attached only while the
		// menu is shown.
		if (restartButton) restartButton.ButtonPressedEvent += HandleRestart;
		if (exitButton) exitButton.ButtonPressedEvent += HandleExit;
		if (continueButton) continueButton.ButtonPressedEvent += HandleContinue;
	}
	
	protected virtual void DisableButtons()
	{
		if (restartButton) restartButton.ButtonPressedEvent -= HandleRestart;
		if (exitButton) exitButton.ButtonPressedEvent -= HandleExit;
		if (continueButton) continueButton.ButtonPressedEvent -= HandleContinue;
	}
	
	protected void Shown_Begin(StateMachine.State beginState, StateMachine.State endState)
	{	
		// Slides to y 204 over 0.5 seconds; Hidden_Begin uses y 222, so the two positions differ
		// by 18 units vertically.
		HOTween.To(this.transform, 0.5f, new TweenParms().Prop("position", new Vector3(-1, 204, 0)));
		Debug.Log("shown");
		//Listen for the buttons of our menu
		EnableButtons();
	}
	
	protected void Shown_End(StateMachine.State beginState, StateMachine.State endState)
	{	
		DisableButtons();
	}
	
	protected void Shown_Update(StateMachine.State currentState)
	{

	}
	
	protected void Hidden_Begin(StateMachine.State beginState, StateMachine.State endState)
	{	
		HOTween.To(this.transform, 0.5f, new TweenParms().Prop("position", new Vector3(-1, 222, 0)));
		if (NotifyUnpaused != null)
		{
			NotifyUnpaused();
		}
	}
	
	protected void Hidden_End(StateMachine.State beginState, StateMachine.State endState)
	{	
	}
	
	protected void Hidden_Update(StateMachine.State currentState)
	{
	}
}
