/*
 * Drives a contraption without player input on a repeating timer that ticks every tickFrequency
 * seconds. The first five ticks top up any loaded balloon, and the sixth attempts a throw. A throw
 * enters the "flick" state, hides the trajectory arrow, copies fixed presets into flickAttributes
 * through SetupThrow, and then calls launch.
 */
using UnityEngine;

public class AutoThrower : Controller_Contraption
{
	private float timer = 0;
	
	public float tickFrequency = 1f;// in seconds
	public float fillAmount = 40;
	
	private int counter = 0;
	
	Vector2 tetherPosition = new Vector2(213f,-1.5f);
	Vector2 startPosition = new Vector2(218.8f,-4f);
	bool bUseVelocityApproximation = true;
	Vector2 vel_approx = new Vector2(-39.1f,17.4f);
	float retractVelocityThreshold = 20f;
	float dragThreshold = -1;
	
	protected override void Start()
	{
		base.Start();
		timer = tickFrequency;
	}
	
	protected override void Update()
	{
		base.Update();
		
		timer -= Time.deltaTime;
		
		if(timer <= 0)
		{
			// Adding rather than resetting keeps the carry-over from a long frame, so ticks stay
			// on a steady period.
			timer += tickFrequency;
			if(counter >= 5)
			{
				if(contraption.IsLoaded())
				{
					if(GotoState("flick"))
					{
						trajectoryArrow.gameObject.SetActive(false);
						
						SetupThrow();
						launch();
					}
				}
				// Resets even when nothing was loaded or the state change was refused, so a failed
				// attempt still costs five more filling ticks; with tickFrequency 1 a throw is
				// attempted every six seconds.
				counter = 0;
			}
			else
			{
				if(contraption.Balloon_loaded != null)
					contraption.Balloon_loaded.FillBalloon(fillAmount, 0.05f);
				counter++;
			}
		}
	}

	/// <summary>
	/// Update calls this after entering "flick" and before launch.
	/// </summary>
	protected void SetupThrow()
	{
		flickAttributes.flick_TetherPosition = tetherPosition;
		flickAttributes.flick_StartPosition = startPosition;
		flickAttributes.bUseVelocityApproximation = bUseVelocityApproximation;
		flickAttributes.vel_approx = vel_approx;
		flickAttributes.retractVelocityThreshold = retractVelocityThreshold;
		flickAttributes.dragThreshold = dragThreshold;
	}
}
