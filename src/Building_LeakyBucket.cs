/*
 * A water container that loses waterLeakAmount every waterLeakFrequency seconds while unpaused and
 * raises NotifyBucketFull when it holds waterMax. Its meter is a ProgressBar found by name in the
 * scene rather than a child. Update goes through a delegate that OnPause and OnResume swap between
 * a leaking and a non-leaking update. The sprite cheers when water is gained and returns to idle
 * on a loss or a leak.
 */
using UnityEngine;
using System.Collections;

public class Building_LeakyBucket : Building
{
	
	//--------------------------
	//	Public
	//--------------------------		
	public float waterLeakFrequency;
	public int	waterLeakAmount;
	
	public delegate void BucketFullDelegate(Building_LeakyBucket sender);
	public event BucketFullDelegate NotifyBucketFull;

	// Use this for initialization
	protected override void Start()
	{		
		base.Start();
		
		// The first leak comes one full period after Start.
		waterLeakTimer = waterLeakFrequency;
		
		GameObject waterMeterObject = GameObject.Find(progressMeterName);

		sprite = transform.Find("AnimatedSprite").GetComponent<tk2dAnimatedSprite>();	
	
		if(sprite != null)	sprite.Play("idle");
		
		// The named meter replaces any child meter the base Start found, and SetupWaterMeter runs
		// again for it.
		if(waterMeterObject != null)
		{
			waterMeter = waterMeterObject.GetComponent<ProgressBar>();
		}
	
		if(waterMeter == null)
		{
				Debug.LogError("LeakyBucket isn't properly linked to a progress bar");
		}

		SetupWaterMeter();

		//------------------------
		// Setup Player Update
		//------------------------
		ActiveUpdate = MainUpdate;

	}


	// Update is called once per frame
	protected override void Update()
	{
		// ActiveUpdate is assigned in Start, and base.Update is called from inside both delegate
		// targets rather than here.
		ActiveUpdate();
	}

	protected override void handleWaterChanged(Attribute_Basic sender, int waterAmount, int waterDelta)
	{
		base.handleWaterChanged(sender,waterAmount, waterDelta);

				
		//------------------------
		// Update fuel meter
		//------------------------
		if(sprite != null)
		{
			// A zero delta is treated as a gain here.
			if(waterDelta >= 0 )
			{
				sprite.Play("cheer");
			}
			else
			{
				sprite.Play("idle");
			}
		}
		// This fires on every water change while the bucket is full, not just the first one. The
		// leak amount stays at zero for the rest of the bucket's life.
		if(attr_character.Water >= attr_character.waterMax)
		{
			waterLeakAmount = 0;		//fencepost error -- need to stop for one loop, this plugs that
			if(NotifyBucketFull != null)
			{
				NotifyBucketFull(this);
			}

		}
	}


	public bool IsFull()
	{
		return attr_character.Water >= attr_character.waterMax;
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
		json.Add("objectType", "LeakyBucket");
		// Reports the leak amount at the time of the call, which is 0 once the bucket has filled.
		json.Add("capacity", attr_character.waterMax);
		json.Add("leakFrequency", waterLeakFrequency);
		json.Add("leakAmount", waterLeakAmount);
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
		
		// Adding the period to the timer, rather than resetting it, keeps the overshoot. With
		// frequency 2 and the timer at -0.1, the next leak comes 1.9 seconds later.
		waterLeakTimer -= Time.deltaTime;
		
		if(waterLeakTimer <= 0 )
		{
			if(sprite != null)	sprite.Play("idle");
			
			attr_character.Water -= waterLeakAmount;
			waterLeakTimer += waterLeakFrequency;
		}
	}
	
	private void PausedUpdate()
	{
		// The base update keeps running, so the meter stays in sync, but no water leaks.
		base.Update();
	}
	
	//--------------------------
	// Private
	//--------------------------
	public string	progressMeterName;
	
	private	float	waterLeakTimer;
	
	
	private tk2dAnimatedSprite sprite;
	
	private UpdateDelegate 	ActiveUpdate;
}
