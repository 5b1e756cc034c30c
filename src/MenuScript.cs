/*
 * Drives the menu with two states, "init" and "dead". The "init" state does nothing. Entering
 * "dead" fades the screen to black through the CameraFader on the same GameObject. When the fade
 * finishes, CleanUp loads the SandyBeaches scene asynchronously.
 */
using UnityEngine;

public class MenuScript : StateMachineObject {

    private GameObject cameraObject;
    public CameraFader cameraFader;
    public const string STATE_INIT = "init";
    public const string STATE_DEAD = "dead";

    protected override void Awake()
    {
        // The fader comes from this GameObject and replaces any value that was set in the
        // Inspector.
        cameraFader = this.GetComponent<CameraFader>();
        base.Awake();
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
        
    }

    protected void Init_End(StateMachine.State beginState, StateMachine.State endState)
    {
      
    }

    protected void Init_Update(StateMachine.State currentState)
    {
        
    }

    private void BeginLoadingGame()
    {
    }

    protected void Dead_Begin(StateMachine.State beginState, StateMachine.State endState)
    {

        // The handler is attached before the fade starts, so it runs when the fade alpha reaches
        // 1.
        cameraFader.NotifyFadeComplete += this.CleanUp;
        cameraFader.fadeOut();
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
        // Removing the handler first stops a later fade on the same CameraFader from starting the
        // scene load again.
        cameraFader.NotifyFadeComplete -= this.CleanUp;
		// The AsyncOperation this returns is not kept, so nothing here follows the load's
		// progress.
		Application.LoadLevelAsync("SandyBeaches");
    }
}
