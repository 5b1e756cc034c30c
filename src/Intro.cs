/*
 * Runs the intro as a state machine with an "init" and an "exit" state. Entering "init" starts a
 * coroutine that waits for a mouse press or for up to ten seconds. It then asks SceneManager_BB to
 * load sceneOnExit and show its loading screen. When the load reports back, the coroutine's
 * callback activates the scene. Entering "exit" fades the camera out, and the fade's completion
 * callback sets finishedFade.
 */
using UnityEngine;
using System.Collections;

public class Intro : StateMachineObject {

	private GameObject cameraObject;
    public CameraFader cameraFader;
    public bool finishedFade = false;
    private bool touched = false;
    public string sceneOnExit = "000_01_MainMenu";

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        cameraObject = Camera.main.gameObject;
		// Once the tag is removed, Camera.main no longer returns this camera, because that lookup
		// goes by the MainCamera tag.
		cameraObject.tag = "Untagged";
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetMouseButtonDown(0))
        {
            // The press is latched because GetMouseButtonDown is true for one frame only; nothing
            // here clears the flag again.
            touched = true;
        }
    }

    protected override void InitStates()
    {
        base.InitStates();

        AddState(new StateMachine.State("init", null, Init_Update, Init_Begin, Init_End));
        AddState(new StateMachine.State("exit", null, Exit_Update, Exit_Begin, Exit_End));

        GotoState("init");
    }

    protected void Init_Begin(StateMachine.State beginState, StateMachine.State endState)
    {  
        StartCoroutine(LoadMenuScene());
    }

    protected void Init_End(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected void Init_Update(StateMachine.State currentState)
    {
    }

    private IEnumerator LoadMenuScene()
    {
		var minTimeInIntro = 10f;
		// Example: at 60 fps the countdown loses about 0.017 each frame, so without a press the
		// loop ends after roughly 600 frames.
		while(!touched && minTimeInIntro > 0) {
			minTimeInIntro -= Time.deltaTime;
			yield return null;
		}

		SceneManager_BB.Get().LoadScene(sceneOnExit, onMenuSceneLoad, false, false);
		SceneManager_BB.Get().ShowLoadingScreen(sceneOnExit);

        yield return null;
    }
    private void onMenuSceneLoad(string sceneName)
    {
        SceneManager_BB.Get().ActivateScene(sceneName);
    }

    protected void Exit_Begin(StateMachine.State beginState, StateMachine.State endState)
    {
        finishedFade = false;
        // The handler is attached before fadeOut, so finishedFade is set when CameraFader.OnGUI
        // raises the event as alpha reaches 1.
        cameraFader.NotifyFadeComplete += OnCameraFadeComplete;
        cameraFader.fadeOut();
    }

    protected void Exit_End(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected void Exit_Update(StateMachine.State currentState)
    {
    }

    public void OnCameraFadeComplete()
    {
        finishedFade = true;
    }
}
