using UnityEngine;

/// <summary>
/// A level played against the clock: the level's progress bar shows the time left, and when the
/// countdown runs out during gameplay the level is lost. Subclasses decide how it is won.
/// </summary>
public abstract class LevelController_Countdown : LevelController
{
	public float countdownTime = 120f;

	private float timeLeft;

	public float TimeLeft
	{
		get { return timeLeft; }
	}

	protected override void Start()
	{
		base.Start();

		timeLeft = countdownTime;
		if (progressBar != null)
		{
			progressBar.Initialize(countdownTime, countdownTime);
		}
	}

	protected override void GameplayUpdate(StateMachine.State currentState)
	{
		base.GameplayUpdate(currentState);

		timeLeft -= Time.deltaTime;
		if (progressBar != null)
		{
			progressBar.CurrentValue = timeLeft;
		}

		if (timeLeft <= 0f)
		{
			levelEndString = Localizer.GetText("You_lose");
			GotoState("defeat");
		}
	}

	protected override System.Collections.ArrayList GetObjectiveTypeInfo()
	{
		System.Collections.ArrayList info = new System.Collections.ArrayList();
		System.Collections.Hashtable objective = new System.Collections.Hashtable();
		objective.Add("objectiveType", "Countdown");
		objective.Add("countdownTime", countdownTime);
		info.Add(objective);
		return info;
	}
}
