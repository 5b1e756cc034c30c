/*
 * Converts water poured into the bucket into level score, multiplied by scoreMultiplier, and shows
 * a floating label and a cheer animation for each gain. At Start it finds its LevelController by
 * object name and writes the multiplier to a text mesh. Update goes through a delegate that pause
 * and resume swap. A countdown set on each gain returns the sprite to idle 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Building_ScoreBucket : Building
{
	
	//--------------------------
	//	Public
	//--------------------------		
	public int 					scoreMultiplier;
	public tk2dTextMesh			multiplierDisplay;
	// Use this for initialization
	protected override void Start()
	{		
		base.Start();

		sprite = transform.Find("AnimatedSprite").GetComponent<tk2dAnimatedSprite>();	
	
		if(sprite != null)	sprite.Play("idle");
		
		GameObject levelControllerObject = GameObject.Find(LevelControllerObjectName);

		if(levelControllerObject != null)
		{
			// Replaces the levelController set by the base class with the one found through
			// LevelControllerObjectName.
			levelController = levelControllerObject.GetComponent<LevelController>();
		}

		if(levelController == null)
		{
				Debug.LogError("ScoreBucket can't find a level controller to update score on, check the name given: " + LevelControllerObjectName);
		}


		if(multiplierDisplay != null)
		{
			multiplierDisplay.text = scoreMultiplier.ToString() + "x";
			multiplierDisplay.Commit();
		}

		//------------------------
		// Setup Player Update
		//------------------------
		ActiveUpdate = MainUpdate;

	}


	// Update is called once per frame
	protected override void Update()
	{
		ActiveUpdate();
	}

	protected override void handleWaterChanged(Attribute_Basic sender, int waterAmount, int waterDelta)
	{
		// The base water handler is not called, and only gains count. With multiplier 3, a gain of
		// 4 water adds 12 to the MISC score and shows a "+ 12" label parented to the bucket.
		if(waterDelta > 0 )
		{
			levelController.AddScore( scoreMultiplier*waterDelta, LevelController.ScoreType.MISC );

			if(scoreLabelTemplate)
			{
				ScoreLabel scoreLabel = Instantiate(scoreLabelTemplate, transform.position, transform.rotation);

				scoreLabel.gameObject.transform.parent = transform;

				scoreLabel.SetText( "+ " + scoreMultiplier*waterDelta);
			}
			// Each gain restarts the idle countdown, so repeated pours keep the cheer animation
			// playing.
			idleCountdown = idleDelay;
			if(sprite != null)
			{
				sprite.Play("cheer");

			}
		}
	}

	protected override ArrayList GetTypeInfo()
	{
		ArrayList info = new ArrayList();
		
		info.Add(GenerateJSON());
		
		return info;
	}
	
	private Hashtable GenerateJSON()
	{
		Hashtable json = new Hashtable();
		json.Add("objectType", "ScoreBucket");
		json.Add("multiplier", scoreMultiplier);
		return json;
	}
	
	public override void OnPause()
	{
		base.OnPause();
		
		//------------------------
		// Setup Player Update
		//------------------------
		ActiveUpdate = PausedUpdate;
	}

	public override void OnResume()
	{
		base.OnResume();
		
		//------------------------
		// Setup Player Update
		//------------------------
		ActiveUpdate = MainUpdate;
	}

	//--------------------------
	// Delegates
	//--------------------------
	delegate void UpdateDelegate();

	//--------------------------
	// Private Methods
	//--------------------------
	private void MainUpdate()
	{
		base.Update();
		
		// The countdown runs down while it is positive. Idle plays only once the countdown has
		// gone below zero; it is then set to 0 so idle is not replayed every frame.
		if(idleCountdown < 0f)
		{
			idleCountdown = 0;
			if(sprite != null)
			{
				sprite.Play("idle");
			}
		}
		else if(idleCountdown > 0)
		{
			idleCountdown -= Time.deltaTime;
		}
		

	}
	
	private void PausedUpdate()
	{
		base.Update();
	}
	
	//--------------------------
	// Private
	//--------------------------
	public string LevelControllerObjectName = "LevelController";
	
	/// <summary>
	/// Seconds from the last gain until the sprite returns to the idle animation.
	/// </summary>
	private	float	idleDelay = 1.5f;
	
	private	float	idleCountdown;
	
	private tk2dAnimatedSprite sprite;
	
	private UpdateDelegate 	ActiveUpdate;
}
