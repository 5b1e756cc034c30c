/*
 * Drives a linear, click-through tutorial scene as a set of named states on the inherited state
 * machine, with one state per canvas panel. Start looks up the panel transforms under the Canvas,
 * fills in localized text, enters tutorial1 and starts the menu music. From there each button
 * handler plays a click, reports an interaction id to GameDataTracker and moves to the next state,
 * whose Begin callback shows its own panel and hides the one before it. Steps 4 and 6 go straight
 * into an intermediate state and use a coroutine to advance again after a fixed delay. The last
 * panel either loads the Game scene or reloads the Tutorial scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using State = StateMachine.State;

// Handles state for the Tutorial screen.
// Functions/properties named with 'Button' are for the buttons,
// getting pushed states from the State Machine.

public class Controller_Tutorial : StateMachineObject
{
    // UI
    Transform UICanvas;

    // each panel has different instructions
    Transform tutorial1;
	/// <summary>
	/// Each field holds one panel under the Canvas. The _5 names are intermediate steps that sit
	/// between the whole-numbered panels.
	/// </summary>
	Transform tutorial1_5;
    Transform tutorial2;
    Transform tutorial3;
    Transform tutorial4;
	Transform tutorial4_5;
    Transform tutorial5;
    Transform tutorial6;
    Transform tutorial6_5;
	Transform tutorial7;
    Transform tutorial8;
	Transform tutorial8_5;
    Transform tutorial9;

    // Private members
    bool rememberMeState;
    bool shouldLogin = true;
    InputField emailField;
    InputField passwordField;

    InputField registerEmailField;
    InputField registerPasswordField;
    InputField registerFirstNameField;
    InputField registerLastNameField;
    InputField registerJobCodeField;

    InputField forgotPasswordEmailField;
    Text statusText;
    Text welcomeText;
    
    Text registerStatusText;
    
    Text labelLoginEmail;
    Text labelLoginPassword;
    Text labelRegisterEmail;
    Text labelRegisterPassword;
    Text labelRegisterFirstName;
    Text labelRegisterLastName;
    Text labelRegisterJobCode;
    Text labelForgotPasswordEmail;

    Text forgotPasswordStatusText;

    Toggle rememberMe;


    /////////////////////////////////////////////////////////////
    ///////////////////// STATE MACHINE STUFF  //////////////////
    /////////////////////////////////////////////////////////////

    // Intializes all states for the StateMachine.
    protected override void InitStates()
    {
        // The base setup runs first, then the twelve tutorial states are added by name. GotoState
        // and the button handlers refer to those names, so a renamed state must be renamed in both
        // places.
        base.InitStates();

        // USING INLINE FUNCTION POINTERS!
        // Note the use of the '=>' operator. That is the lambda
        // operator in C#, looks kinda weird but makes using
        // the StateMachine much nicer.
        AddState(new State("tutorial1",
			null,
			state => T1Update(state), 
			(begin, end) => T1Begin(begin, end),
			(begin, end) => T1End(begin, end)
        ));

		// Every state here passes null as its second argument and has an empty Update callback.
		// Only the Begin callbacks do any work.
		AddState(new State("tutorial1_5",
			null,
			state => T1_5Update(state), 
			(begin, end) => T1_5Begin(begin, end),
			(begin, end) => T1_5End(begin, end)
		));

		AddState(new State("tutorial2",
			null,
			state => T2Update(state), 
			(begin, end) => T2Begin(begin, end),
			(begin, end) => T2End(begin, end)
		));

		AddState(new State("tutorial3",
			null,
			state => T3Update(state), 
			(begin, end) => T3Begin(begin, end),
			(begin, end) => T3End(begin, end)
		));

		AddState(new State("tutorial4",
			null,
			state => T4Update(state), 
			(begin, end) => T4Begin(begin, end),
			(begin, end) => T4End(begin, end)
		));

		// tutorial4_5 and tutorial6_5 are left by a timed coroutine rather than by a button press.
		AddState(new State("tutorial4_5",
			null,
			state => T4_5Update(state), 
			(begin, end) => T4_5Begin(begin, end),
			(begin, end) => T4_5End(begin, end)
		));

		AddState(new State("tutorial5",
			null,
			state => T5Update(state), 
			(begin, end) => T5Begin(begin, end),
			(begin, end) => T5End(begin, end)
		));

		AddState(new State("tutorial6",
			null,
			state => T6Update(state), 
			(begin, end) => T6Begin(begin, end),
			(begin, end) => T6End(begin, end)
		));

		AddState(new State("tutorial6_5",
			null,
			state => T6_5Update(state), 
			(begin, end) => T6_5Begin(begin, end),
			(begin, end) => T6_5End(begin, end)
		));

		AddState(new State("tutorial7",
			null,
			state => T7Update(state), 
			(begin, end) => T7Begin(begin, end),
			(begin, end) => T7End(begin, end)
		));

		AddState(new State("tutorial8",
			null,
			state => T8Update(state), 
			(begin, end) => T8Begin(begin, end),
			(begin, end) => T8End(begin, end)
		));

		// tutorial9 is the final state. It is left by a scene load in Tut9ButtonClicked or
		// RestartButtonClicked, never by GotoState.
		AddState(new State("tutorial9",
			null,
			state => T9Update(state), 
			(begin, end) => T9Begin(begin, end),
			(begin, end) => T9End(begin, end)
		));
    }
    

    // Called at the start of the game, to make sure
    // it's running.
    protected override void Start()
    {
        base.Start();
        
        // set variables
        UICanvas = GameObject.Find("Canvas").transform;
		// Transform.Find returns null for a name it cannot find, so reading .transform here throws
		// at startup if a panel is renamed or missing. T1Begin reads all of these fields, so the
		// lookups must finish before the first GotoState.
		tutorial1 = UICanvas.Find("Tutorial_Panel_1").transform;
		tutorial1_5 = UICanvas.Find("Tutorial_Panel_1_5").transform;
		tutorial2 = UICanvas.Find("Tutorial_Panel_2").transform;
		tutorial3 = UICanvas.Find("Tutorial_Panel_3").transform;
		tutorial4 = UICanvas.Find("Tutorial_Panel_4").transform;
		tutorial4_5 = UICanvas.Find("Tutorial_Panel_4_5").transform;
		tutorial5 = UICanvas.Find("Tutorial_Panel_5").transform;
		tutorial6 = UICanvas.Find("Tutorial_Panel_6").transform;
		tutorial6_5 = UICanvas.Find("Tutorial_Panel_6_5").transform;
		tutorial7 = UICanvas.Find("Tutorial_Panel_7").transform;
		tutorial8 = UICanvas.Find("Tutorial_Panel_8").transform;
        tutorial9 = UICanvas.Find("Tutorial_Panel_9").transform;

		// ChangeLanguage is static and looks the Canvas up again on its own, so it does not use
		// the fields set above. Calling it before GotoState means panel 1 already shows translated
		// text when it becomes visible.
		ChangeLanguage ();

        // start on the first tutorial panel
		GotoState("tutorial1");
        // The tutorial start is reported once per scene load. A restart reloads the scene, so it
        // reports the start again.
        GameDataTracker.Get().onTutorialStart();

		GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW> ().StartMenuMusic ();
    }

    // Called every frame
    protected override void Update()
    {
        base.Update();
    }

    // Triggered by button
    public void Tut1ButtonClicked()
    {
        // Interaction ids follow the state numbering with dots in place of underscores: "1" here,
        // "1.5" for the next panel, and "0" for a restart.
        GameDataTracker.Get().onTutorialInteraction("1");
		GotoState ("tutorial1_5");
		// GameObject.Find returns null if the object is missing, and GetComponent would then
		// throw before the null check.
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
    }

	public void Tut1_5ButtonClicked ()
	{
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW> ();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
        // The click sound plays before the interaction is reported here, the reverse of
        // Tut1ButtonClicked; the two calls are independent, so the order has no effect.
        GameDataTracker.Get().onTutorialInteraction("1.5");
		GotoState ("tutorial2");
	}

    public void Tut2ButtonClicked()
    {
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
        GameDataTracker.Get().onTutorialInteraction("2");
        GotoState("tutorial3");
    }

    public void Tut3ButtonClicked()
    {
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
        GameDataTracker.Get().onTutorialInteraction("3");
        GotoState("tutorial4");
    }

    public void Tut4ButtonClicked()
	{
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
			if (soundManager != null) {
				// The second sound plays on top of the click and is guarded by a null check on the
				// same soundManager value.
				soundManager.PlaySound(SoundManager_WW.SoundType.SushiPrep);
			}
        GameDataTracker.Get().onTutorialInteraction("4");
			// StartCoroutine runs pauseForChefAnim synchronously up to its first yield, so "4.5"
			// is reported before the GotoState below. GotoState then shows panel 4_5, and about 2
			// seconds later the coroutine moves on to tutorial5.
			StartCoroutine (pauseForChefAnim ());
		GotoState ("tutorial4_5");
    }

	/// <summary>
	/// Reports the intermediate step, waits, then advances on its own. WaitForSeconds counts scaled
	/// time, so with Time.timeScale at 0 the tutorial would stay on this panel. The coroutine
	/// belongs to this component, so a scene load ends it along with the component.
	/// </summary>
	public IEnumerator pauseForChefAnim()
	{
        GameDataTracker.Get().onTutorialInteraction("4.5");
		yield return new WaitForSeconds(2);
		GotoState ("tutorial5");
	}

    public void Tut5ButtonClicked()
    {
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
        GameDataTracker.Get().onTutorialInteraction("5");
        GotoState("tutorial6");
    }

    public void Tut6ButtonClicked()
	{
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
			if (soundManager != null) {
				soundManager.PlaySound(SoundManager_WW.SoundType.CustomerEat);
			}
        GameDataTracker.Get().onTutorialInteraction("6");
			// This follows the same sequence as Tut4ButtonClicked: "6.5" is reported inside the
			// coroutine first, panel 6_5 is shown next, and tutorial7 follows after the wait.
			StartCoroutine (pauseForEatAnim ());
		GotoState ("tutorial6_5");
    }

	/// <summary>
	/// This works like pauseForChefAnim but waits 4 seconds instead of 2 and ends in tutorial7.
	/// </summary>
	public IEnumerator pauseForEatAnim()
	{
        GameDataTracker.Get().onTutorialInteraction("6.5");
		yield return new WaitForSeconds(4);
		GotoState ("tutorial7");
	}

    public void Tut7ButtonClicked()
    {
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
        GameDataTracker.Get().onTutorialInteraction("7");
        GotoState("tutorial8");
    }

    public void Tut8ButtonClicked()
    {
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
        GameDataTracker.Get().onTutorialInteraction("8");
        // T9Begin hides panel 8, so reaching tutorial9 from here leaves only panel 9 showing.
        GotoState("tutorial9");
    }

	public void Tut8_5ButtonClicked()
	{
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
        // This reports its own id "8.5" but lands in the same tutorial9 state as
        // Tut8ButtonClicked.
        GameDataTracker.Get().onTutorialInteraction("8.5");
		GotoState ("tutorial9");
	}

    public void Tut9ButtonClicked()
    {
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
        GameDataTracker.Get().onTutorialInteraction("9");

        // Logger is a component on the StaticGlobals object. forceBatch is called before
        // LoadLevel, while this scene is still the one loaded.
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        if (logger != null)
        {
          logger.forceBatch();
        }
        // Loads the main game scene by name, so "Game" must match a scene in the build's scene
        // list.
        Application.LoadLevel("Game");
    }

    public void RestartButtonClicked()
    {
		SoundManager_WW soundManager = GameObject.Find ("SoundManager_WW").GetComponent<SoundManager_WW>();
		if (soundManager != null) {
			soundManager.PlaySound(SoundManager_WW.SoundType.GenClick_01);
		}
        GameDataTracker.Get().onTutorialInteraction("0");
        // Reloading the scene, rather than calling GotoState("tutorial1"), runs Start again. That
        // resets every panel through T1Begin, re-applies the localized text and reports
        // onTutorialStart again.
        Application.LoadLevel("Tutorial");
    }

    // Utilities for toggling visibility.
    public void toggleVisibility(GameObject gameObject)
    {
        // Flips only the object's own active flag. Because activeSelf ignores parents, a child
        // under an inactive parent stays hidden even after it is turned on.
        gameObject.SetActive(!gameObject.activeSelf);
    }

    /////////////////////////////////////////////////////////////
    ///////////////////// STATES/TRANSITIONS ////////////////////
    /////////////////////////////////////////////////////////////
    protected virtual void T1Begin(State beginState, State endState)
    {
		// Entering tutorial1 sets every panel explicitly and shows only panel 1, whatever state
		// the scene was authored in. The later Begin methods hide only the panel before them and
		// rely on this reset.
		tutorial1.gameObject.SetActive (true);
		tutorial1_5.gameObject.SetActive (false);
		tutorial2.gameObject.SetActive(false);
		tutorial3.gameObject.SetActive(false);
        tutorial4.gameObject.SetActive(false);
		tutorial4_5.gameObject.SetActive(false);
        tutorial5.gameObject.SetActive(false);
        tutorial6.gameObject.SetActive(false);
		tutorial6_5.gameObject.SetActive(false);
		tutorial7.gameObject.SetActive(false);
		tutorial8.gameObject.SetActive(false);
        tutorial9.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every End and Update callback is empty. Panels are switched only in the Begin callbacks.
    /// </summary>
    protected virtual void T1End(State beginState, State endState)
    {

    }

    protected virtual void T1Update(State currentState) { }

	/////////////////////////////////////////////////////////////

	protected virtual void T1_5Begin(State beginState, State endState)
	{
		// tutorial1_5 is entered only from Tut1ButtonClicked, so turning off panel 1 is enough
		// here.
		tutorial1.gameObject.SetActive (false);
		tutorial1_5.gameObject.SetActive (true);
	}

	protected virtual void T1_5End(State beginState, State endState)
	{

	}

	protected virtual void T1_5Update(State currentState) { }

	/////////////////////////////////////////////////////////////

	protected virtual void T2Begin(State beginState, State endState)
	{
		// Both earlier panels are turned off here, so this state shows only panel 2 whether it is
		// entered from 1 or 1_5.
		tutorial1.gameObject.SetActive (false);
		tutorial1_5.gameObject.SetActive (false);
		tutorial2.gameObject.SetActive(true);
	}

	protected virtual void T2End(State beginState, State endState)
	{
        
	}

	protected virtual void T2Update(State currentState) { }

	/////////////////////////////////////////////////////////////
	
	protected virtual void T3Begin(State beginState, State endState)
	{
		// From here on each Begin hides only the previous panel in the chain 2, 3, 4, 4_5, 5, 6,
		// 6_5, 7, 8, 9. Entering a state out of that order would leave an earlier panel showing
		// alongside the new one.
		tutorial2.gameObject.SetActive(false);
		tutorial3.gameObject.SetActive(true);
	}

	protected virtual void T3End(State beginState, State endState)
	{
		
	}

	protected virtual void T3Update(State currentState) { }

	/////////////////////////////////////////////////////////////
	
	protected virtual void T4Begin(State beginState, State endState)
	{
		tutorial3.gameObject.SetActive(false);
		tutorial4.gameObject.SetActive(true);
	}

	protected virtual void T4End(State beginState, State endState)
	{
		
	}

	protected virtual void T4Update(State currentState) { }

	/////////////////////////////////////////////////////////////
	
	protected virtual void T4_5Begin(State beginState, State endState)
	{
		// Panel 4 is turned off as soon as the button is pressed, while the coroutine's 2 second
		// wait is still running.
		tutorial4.gameObject.SetActive(false);
		tutorial4_5.gameObject.SetActive(true);
	}

	protected virtual void T4_5End(State beginState, State endState)
	{
		
	}

	protected virtual void T4_5Update(State currentState) { }

	/////////////////////////////////////////////////////////////
	
	protected virtual void T5Begin(State beginState, State endState)
	{
		// This is reached from pauseForChefAnim after the wait, not from a button.
		tutorial4_5.gameObject.SetActive(false);
		tutorial5.gameObject.SetActive(true);
	}

	protected virtual void T5End(State beginState, State endState)
	{
		
	}

	protected virtual void T5Update(State currentState) { }

	/////////////////////////////////////////////////////////////
	
	protected virtual void T6Begin(State beginState, State endState)
	{
		tutorial5.gameObject.SetActive(false);
		tutorial6.gameObject.SetActive(true);
	}

	protected virtual void T6End(State beginState, State endState)
	{
		
	}

	protected virtual void T6Update(State currentState) { }

	/////////////////////////////////////////////////////////////
	
	protected virtual void T6_5Begin(State beginState, State endState)
	{
		tutorial6.gameObject.SetActive(false);
		tutorial6_5.gameObject.SetActive(true);
	}

	protected virtual void T6_5End(State beginState, State endState)
	{
		
	}

	protected virtual void T6_5Update(State currentState) { }

	/////////////////////////////////////////////////////////////
	
	protected virtual void T7Begin(State beginState, State endState)
	{
		// This is reached from pauseForEatAnim after the 4 second wait, replacing panel 6_5.
		tutorial6_5.gameObject.SetActive(false);
		tutorial7.gameObject.SetActive(true);
	}

	protected virtual void T7End(State beginState, State endState)
	{
		
	}

	protected virtual void T7Update(State currentState) { }

	/////////////////////////////////////////////////////////////
	
	protected virtual void T8Begin(State beginState, State endState)
	{
		tutorial7.gameObject.SetActive(false);
		tutorial8.gameObject.SetActive(true);
	}

	protected virtual void T8End(State beginState, State endState)
	{
		
	}

	protected virtual void T8Update(State currentState) { }

	/////////////////////////////////////////////////////////////

	protected virtual void T8_5Begin(State beginState, State endState)
	{
		tutorial8.gameObject.SetActive(false);
		tutorial8_5.gameObject.SetActive(true);
	}

	protected virtual void T8_5End(State beginState, State endState)
	{

	}

	protected virtual void T8_5Update(State currentState) { }

	/////////////////////////////////////////////////////////////
	
	protected virtual void T9Begin(State beginState, State endState)
	{
		// Hides panel 8, which comes directly before this state when it is reached through
		// Tut8ButtonClicked.
		tutorial8.gameObject.SetActive(false);
		tutorial9.gameObject.SetActive(true);
	}

	protected virtual void T9End(State beginState, State endState)
	{
		
	}

	protected virtual void T9Update(State currentState) { }

	/// <summary>
	/// Writes Localizer.GetText results into the tutorial panels' Text components, finding each one
	/// by its hierarchy path under the Canvas. Because it is static, it can be called to refresh
	/// the labels without an instance of this controller.
	/// </summary>
	public static void ChangeLanguage(){
		// A local lookup is used because a static method cannot read the instance field of the
		// same name. If there is no object named Canvas, the .transform access throws.
		Transform UICanvas = GameObject.Find("Canvas").transform;
		// Only panel 1's popup path is checked, so this returns early in a scene without the
		// tutorial panels. Any other missing path below makes GetComponent throw on the null
		// Transform.
		if (UICanvas.Find ("Tutorial_Panel_1/Popup_Text") == null)
			return;
		Text txt;

		txt = UICanvas.Find ("Tutorial_Panel_1/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Read_your_customers_emotions");

		txt = UICanvas.Find ("Tutorial_Panel_1/Button_Next/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Next");

		txt = UICanvas.Find ("Tutorial_Panel_1/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Click_thes_to_explore_the_scene");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Button/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Begin_Tutorial");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Info_Waiter/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Youre_the_waiter_Tap_the_screen");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Info_Sink/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("This_is_the_sink_where_the_empty");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Info_LevelTimer/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Each_level_is_about_2_minutes");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Info_Stations/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("These_are_the_dishes_youll_be_serving");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Info_AnyMood/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("The_Any_Mood_dish_works_for_all_emotions");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Info_Customer/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Your_customer_read_her_mood_to_pick_the_right_dish");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Info_CustomerSatisfaction/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("The_customer_timer_if_it_runs_out");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/AnyMoodStation/Text_AnyMood").GetComponent<Text>();
		txt.text = Localizer.GetText("Any_Mood");

		txt = UICanvas.Find ("Tutorial_Panel_1_5/Text_Served").GetComponent<Text>();
		// X_served is a format string with one placeholder. "0" is passed for panels 1_5 through
		// 6, before the scripted customer has been served.
		txt.text = string.Format( Localizer.GetText("X_served"), "0");

		txt = UICanvas.Find ("Tutorial_Panel_2/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Youre_the_waiter_Read_your_customers_emotions");

		txt = UICanvas.Find ("Tutorial_Panel_2/Button/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Ok_Button");

		txt = UICanvas.Find ("Tutorial_Panel_2/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_2/AnyMoodStation/Text_AnyMood").GetComponent<Text>();
		txt.text = Localizer.GetText("Any_Mood");

		txt = UICanvas.Find ("Tutorial_Panel_2/Text_Served").GetComponent<Text>();
		txt.text = string.Format( Localizer.GetText("X_served"), "0");

		txt = UICanvas.Find ("Tutorial_Panel_3/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Tap_on_the_customer_to_take_her_order");

		txt = UICanvas.Find ("Tutorial_Panel_3/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_3/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_3/AnyMoodStation/Text_AnyMood").GetComponent<Text>();
		txt.text = Localizer.GetText("Any_Mood");

		txt = UICanvas.Find ("Tutorial_Panel_3/Text_Served").GetComponent<Text>();
		txt.text = string.Format( Localizer.GetText("X_served"), "0");

		txt = UICanvas.Find ("Tutorial_Panel_4/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("The_customer_is_happy_Tap_on_the_Happy_dish");

		txt = UICanvas.Find ("Tutorial_Panel_4/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_4/Text_PickTheDish").GetComponent<Text>();
		txt.text = Localizer.GetText("Pick_the_right_dish");
		// The localized text may hold a backslash followed by n as two literal characters. This
		// turns each such pair into a real line break.
		txt.text = txt.text.Replace("\\n", "\n");

		txt = UICanvas.Find ("Tutorial_Panel_4/Text_Served").GetComponent<Text>();
		txt.text = string.Format( Localizer.GetText("X_served"), "0");

		txt = UICanvas.Find ("Tutorial_Panel_4_5/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Wait_while_the_chef_makes_a_Happy_dish");

		txt = UICanvas.Find ("Tutorial_Panel_4_5/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_4_5/AnyMoodStation/Text_AnyMood").GetComponent<Text>();
		txt.text = Localizer.GetText("Any_Mood");

		txt = UICanvas.Find ("Tutorial_Panel_4_5/Text_Served").GetComponent<Text>();
		txt.text = string.Format( Localizer.GetText("X_served"), "0");

		txt = UICanvas.Find ("Tutorial_Panel_5/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Great_the_dish_is_ready");

		txt = UICanvas.Find ("Tutorial_Panel_5/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_5/Text_Served").GetComponent<Text>();
		txt.text = string.Format( Localizer.GetText("X_served"), "0");

		txt = UICanvas.Find ("Tutorial_Panel_6/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Tap_on_the_customer_again");

		txt = UICanvas.Find ("Tutorial_Panel_6/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_6/Text_Served").GetComponent<Text>();
		txt.text = string.Format( Localizer.GetText("X_served"), "0");

		txt = UICanvas.Find ("Tutorial_Panel_6_5/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Wait_for_her_to_finish_her_meal");

		txt = UICanvas.Find ("Tutorial_Panel_6_5/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_6_5/Text_Served").GetComponent<Text>();
		// From panel 6_5 onward the served count reads 1, since the dish has been served by this
		// point in the script.
		txt.text = string.Format( Localizer.GetText("X_served"), "1");

		txt = UICanvas.Find ("Tutorial_Panel_7/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Pick_up_the_empty_dish");

		txt = UICanvas.Find ("Tutorial_Panel_7/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_7/Text_Served").GetComponent<Text>();
		txt.text = string.Format( Localizer.GetText("X_served"), "1");

		txt = UICanvas.Find ("Tutorial_Panel_8/Popup_Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Empty_dishes_go_in_the_sink");

		txt = UICanvas.Find ("Tutorial_Panel_8/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_8/Text_Served").GetComponent<Text>();
		txt.text = string.Format( Localizer.GetText("X_served"), "1");

		txt = UICanvas.Find ("Tutorial_Panel_9/Popup_Text").GetComponent<Text>();
		// Two localized sentences are joined with a newline to fill one popup.
		txt.text = Localizer.GetText("Remember_you_have_a_few_Any_Mood_dishes")+"\n" +
			Localizer.GetText("Dont_worry_if_you_dont_get_it_right_away");

		txt = UICanvas.Find ("Tutorial_Panel_9/Button_Play/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Play_now");

		txt = UICanvas.Find ("Tutorial_Panel_9/HappyStation/Text_Happy").GetComponent<Text>();
		txt.text = Localizer.GetText("Happy");

		txt = UICanvas.Find ("Tutorial_Panel_9/Button_Restart/Text").GetComponent<Text>();
		// The labels for both final buttons are set here: Play_now for the Tut9ButtonClicked path
		// and Restart_Tutorial for the RestartButtonClicked path.
		txt.text = Localizer.GetText("Restart_Tutorial");

		txt = UICanvas.Find ("Tutorial_Panel_9/Text_Served").GetComponent<Text>();
		txt.text = string.Format( Localizer.GetText("X_served"), "1");
	}
}
