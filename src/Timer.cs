using UnityEngine;

/// <summary>
/// The level clock: counts the time set down in scaled time, shows it as m:ss in its TextMesh and
/// tells onTimerZero once when it reaches zero (at once for a time of zero or less).
/// </summary>
public class Timer : MonoBehaviour
{
	public delegate void TimerDelegate();

	public event TimerDelegate onTimerZero;

	protected float currentTime;
	protected bool running;

	public float CurrentTime
	{
		set
		{
			currentTime = value;
			running = true;
			if (currentTime <= 0.0f)
			{
				reachZero();
			}
			display();
		}
	}

	protected virtual void Update()
	{
		if (running)
		{
			currentTime -= Time.deltaTime;
			if (currentTime <= 0.0f)
			{
				reachZero();
			}
			display();
		}
	}

	protected void reachZero()
	{
		currentTime = 0.0f;
		running = false;
		if (onTimerZero != null)
		{
			onTimerZero();
		}
	}

	protected void display()
	{
		int seconds = Mathf.CeilToInt(currentTime);
		GetComponent<TextMesh>().text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
	}
}
