using UnityEngine;

public class TutorialFingerOverlay_Timer : TutorialFingerOverlay {

	// Use this for initialization
	protected override void Start () {
		base.Start(); //should plug us into startAt and create our overlay sprite
		gates.GetComponentInChildren<Controller_StagedPump> ().Register_OnStateBegan(OnPumpStateChange);
		timeFromLastPump = 0.0f;
	}

	public float timeOutTime = 10.0f;
	// Update is called once per frame
	float timeFromLastPump;
	protected override void Update () {
		base.Update();
		// The hint shows only once no pump touch has begun for longer than timeOutTime seconds; at
		// the default 10, the finger appears on the first frame after 10 s idle.
		if(timeFromLastPump > timeOutTime)
		{ 
			sprite.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			sprite.GetComponent<Renderer>().enabled = false;
		}

		timeFromLastPump = timeFromLastPump + Time.deltaTime;
	}

	public void OnPumpStateChange(StateMachine.State newState, StateMachine.State oldState)
	{
		// Only entering the "touch" state restarts the idle clock; other pump state changes leave
		// it running.
		if (newState.Name == "touch") {
			timeFromLastPump = 0.0f;
		}
	}
}
