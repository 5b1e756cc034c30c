/*
 * Runs a balloon launcher as a state machine: reset sends it to reload, reload animates the claw
 * and then loads a balloon, loaded tweens that balloon to the launch socket and hands it to the
 * pump, and a flick moves it to fire while a burst moves it to burst, both ending back in reload.
 * The fields balloon_loaded, ammoCount, specialMeter, reloadDuration and the fire state's data
 * carry values between these states. Ammo is fractional and recharges every frame, and reload
 * waits until at least one whole unit is available. Pausing swaps the per-frame delegate to an
 * empty one and disables the running tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using System.Xml.Serialization;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using State = StateMachine.State;
using StateData = StateMachine.StateData;

// A weapon for controlling balloons.

public class Contraption : StateMachineObject
{
	public delegate void BalloonLaunchDelegate( Balloon balloon );

	// This is the Balloon game object that will be generated and added to the puzzle when the balloon is loaded
	public Balloon balloon_template;
	public Balloon special_balloon_template;

	public string contraptionLoadoutName = "ContraptionLoadout";
	public List<Balloon> balloons = new List<Balloon>();

	public Vector2 socket_launch;
	public float reloadCooldownFlick = 1f;
	public float reloadCooldownBurst = 4.0f;
	public int ammoMax = 3;
	public int ammoInitial = 3;
	public float ammoRechargeDuration = 5f;
	/// <summary>
	/// Float so it can recharge gradually; ResetBegin overwrites this starting value with
	/// ammoInitial.
	/// </summary>
	private float ammoCount = 1;
	public Pump pump;
	public tk2dTextMesh ammoLabel;
	public ScoreLabel rewardLabelTemplate;
	public Vector3 attach_offset = new Vector3( 0f, 4f, 0f);
	/// <summary>
	/// Zero or negative disables the auto-launch in UpdateLoadedPosition.
	/// </summary>
	public float retractDistance = -1;

	public int specialMeterMax = 10;

	public float angularAccelModifier = 0.4f;

	/// <summary>
	/// Local position the claw tweens back to at the end of each reload, where the next balloon is
	/// spawned.
	/// </summary>
	Vector3 loadPosition = new Vector3(0.8209715f, -2.241509f, -2f);

	public delegate void FlickAllowedDelegate( bool allowed, bool loaded );
	public event FlickAllowedDelegate NotifyFlickAllowedUpdate;

	public BalloonLaunchDelegate NotifyBalloonLaunch;

	public Balloon Balloon_loaded
	{
		get { return balloon_loaded; }
	}
	private Tweener reloadClawTweener;
	private Tweener reloadBalloonTweener;
	/// <summary>
	/// Cycles through balloons, for example 0, 1, 2, 0 for a list of three.
	/// </summary>
	private int spawnBalloonIndex;

	int specialMeter;

	public int SpecialMeter
	{
		// Only the upper bound is clamped, for example 13 with a max of 10 stores 10, and the
		// progress bar is kept in step.
		set {
			specialMeter = value;
			specialMeter = specialMeter > specialMeterMax ? specialMeterMax : specialMeter;
			if (fillProgressBar != null)
			{
				fillProgressBar.CurrentValue = specialMeter;
			}
		}
		get {
			return specialMeter;
		}
	}

	private Balloon balloon_loaded = null;
	private LevelController levelController;
	public ContraptionLoadout contraptionLoadout;
	ProgressBar fillProgressBar;

	float reloadDuration;

	public float flickLockout;
	float flickLockoutTimer;

	// helper stuff for ui
	private Transform tetherAnchor; // where tether is anchored upwards
	private Transform claw; // contains claw spout and tetherline
	private tk2dAnimatedSprite clawSprite;
	private Transform spout; // top of contraption
	private LineRenderer tetherLine; // visual connection between spout and claw



	protected override void Awake ()
	{
		base.Awake ();
		fillProgressBar = GetComponentInChildren<ProgressBar>();

		// Strips empty inspector slots so LoadBalloon never indexes a null template.
		balloons.RemoveAll((Balloon b) => (b == null));
	}
	
	protected override void Start()
	{
		base.Start();

		GameObject levelControllerObj = GameObject.Find("LevelController");
		if (levelControllerObj)
		{
			levelController = levelControllerObj.GetComponent<LevelController>();
		}
		if (levelController == null)
		{
			Debug.LogWarning("No level controller found in level! Contraption::Start()");
		}

		if (contraptionLoadoutName != string.Empty)
		{
			GameObject contraptionLoadoutObj = GameObject.Find(contraptionLoadoutName);
			if (contraptionLoadoutObj != null)
			{
				contraptionLoadout = contraptionLoadoutObj.GetComponent<ContraptionLoadout>();
				if (contraptionLoadout != null)
				{
					balloon_template = contraptionLoadout.balloon_template;
					special_balloon_template = contraptionLoadout.special_balloon_template;
					// The list reference is taken from the loadout, so the nulls stripped in Awake
					// are not stripped from this list.
					balloons = contraptionLoadout.balloons;
				}
			}
		}

		// init contraption ui helpers
		tetherAnchor = transform.Find("TetherAnchor").transform;
		// These lookups require children named TetherAnchor, Claw (with ClawSprite), Spout and
		// TetherLine; a missing one throws here.
		claw = transform.Find("Claw").transform;
		clawSprite = claw.Find("ClawSprite").GetComponent<tk2dAnimatedSprite>();
		spout = transform.Find("Spout").transform;
		tetherLine = transform.Find("TetherLine").GetComponent<LineRenderer>();

		// Set before Reset so Update always has a delegate to call.
		ActiveUpdate = MainUpdate;

		Reset();
	}

	/// <summary>
	/// Sets up the states and the transitions allowed between them.
	/// Can be overriden to allow authors more flexibility in deciding which state transitions are allowed
	/// or even what the states themselves are called.
	/// Should be the first thing called in Start() when a StateMachine is being initialized.
	/// </summary>
	protected override void InitStates()
	{
		base.InitStates();

		// Create the states.
		AddState(new State("reset", null, ResetUpdate, ResetBegin, ResetEnd));
		// State handlers receive (beginState, endState) as (state being entered, state being
		// left), which LoadedEnd and ReloadBegin rely on.
		AddState(new State("loaded", null, LoadedUpdate, LoadedBegin, LoadedEnd, null, Loaded_IsTransitionOutAllowed));
		AddState(new State("unloaded", null, UnloadedUpdate, UnloadedBegin, UnloadedEnd, null, Unloaded_IsTransitionOutAllowed));
		AddState(new State("fire", new StateData_Fire(), FireUpdate, FireBegin, FireEnd));
		// Reload may only be left for loaded, so reload always ends with LoadBalloon.
		AddState(new State("reload", null, ReloadUpdate, ReloadBegin, ReloadEnd, null, Reload_IsTransitionOutAllowed));
		AddState(new State("burst", null, BurstUpdate, BurstBegin, BurstEnd));
	}

	// Puts the contraption back in its initial state so that it can be reused
	// For now it simply resets the state machine and sets the state back to 
	// whatever the initial state is for this class
	protected virtual void Reset()
	{
		// The balloon object is destroyed, but balloon_loaded is not cleared here.
		if (balloon_loaded != null)
		{
			Destroy(balloon_loaded.gameObject);
		}
		GotoState("reset");
	}
	

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}


	private delegate void UpdateDelegate();
	private UpdateDelegate ActiveUpdate;


	// Applies the update logic for the current active state of the Catapult's State Machine
	protected override void Update ()
	{
		ActiveUpdate();
	}



    protected void FaceClawAndSpoutToBalloon(bool moveClaw = true, bool faceClaw = true, bool faceSpout = true)
    {
        // The direction is taken before the claw is snapped, so it uses the claw position from
        // before this call; z is zeroed to keep rotation in the 2D plane.
        Vector3 lookAtDir = this.spout.position + new Vector3( -0.1f, 0, 0) - this.claw.transform.position;
        lookAtDir.z = 0.0f;
        lookAtDir = lookAtDir.normalized;

        if (moveClaw && balloon_loaded != null && balloon_loaded.SpriteRoot != null)
        {
            // The claw sits one unit nearer the camera than the balloon's sprite root so it draws
            // on top.
            this.claw.transform.position = balloon_loaded.SpriteRoot.position + new Vector3(0f, 0f, -1f);
        }
        
        if (faceSpout)
        {
            // Looking along +z with lookAtDir as the up vector spins the sprite in-plane so its up
            // axis points from claw to spout.
            this.spout.LookAt ( this.spout.position + new Vector3 ( 0, 0, 1), lookAtDir);
        }
        
        if (faceClaw)
        {
            this.claw.transform.LookAt ( this.claw.transform.position + new Vector3 ( 0, 0, 1), lookAtDir );
        }
    }

    protected void UpdateTetherLine()
    {
        if ( this.tetherLine != null )
        {
			Vector3 spoutPosition = this.spout.transform.position + new Vector3(0.0f, -0.7f, 0.0f);
			spoutPosition.z = this.transform.position.z - 0.1f;

			Vector3 clawPosition = this.claw.transform.position + new Vector3(0.0f, 0.7f, 0.0f);
			clawPosition.z = this.transform.position.z - 0.1f;

            float tetherLineLength = (spoutPosition - clawPosition).magnitude;
            float tetherLinePercent = (spoutPosition - clawPosition).magnitude/1.0f;
            // Width shrinks as the line grows, for example a length of 0.4 gives width 0.3, drawn
            // 0.15 at the spout and 0.3 at the claw.
            float width = (1.0f - tetherLinePercent)*0.5f;
            
			// Below 0.01 the line keeps its previous width and endpoints.
			if (tetherLineLength >= 0.01f)
			{
				this.tetherLine.SetWidth(width/2, width);

				this.tetherLine.SetPosition(0, spoutPosition);
				this.tetherLine.SetPosition(1, clawPosition);
			}
            
        }
    }

    protected void UpdateAmmoCount()
    {
        // Recharge rate is one unit per ammoRechargeDuration seconds; with 5 s, an empty count
        // reaches 1.0 after 5 s.
        ammoCount += 1f/ammoRechargeDuration*Time.deltaTime;
        ammoCount = Mathf.Clamp(ammoCount,0, ammoMax);
        if (ammoLabel != null)
		{
			string newLabelText = ammoCount.ToString("f2");
			// Committing the text mesh only on change avoids rebuilding it every frame.
			if (newLabelText != ammoLabel.text)
			{
				ammoLabel.text = newLabelText;
				ammoLabel.Commit();
			}
		}
    }

    protected bool IsOutOfAmmo()
    {
        return ammoCount < 1f ? true : false;
    }

    protected void SpendAmmo()
    {
        ammoCount = ammoCount-1f;
        ammoCount = Mathf.Clamp(ammoCount,0, ammoMax);
    }

    public void IncreaseScore(int points)
    {
        if (points <= 0)
        {
            return;
        }
        // Needs levelController, which Start only warns about when missing.
        levelController.AddScore(points, LevelController.ScoreType.BALLOON);

        if (rewardLabelTemplate)
		{
			// The template's own position acts as an offset from the contraption.
			Vector3 labelPosition = rewardLabelTemplate.transform.position + transform.position;
			ScoreLabel label = Instantiate(rewardLabelTemplate, labelPosition, transform.rotation);
			label.gameObject.transform.parent = transform;
			label.SetText("+ " + points);
		}
    }

    public void Notify_BalloonVolumeUpdate(Balloon balloon, float newVolume, float oldVolume)
	{
		if (balloon != balloon_loaded)
		{
			Debug.LogWarning("Contraption:Notify_BalloonStageUpdate: Notifying balloon is not loaded. Should not happen!");
		}
	}

	public void Notify_BalloonStageUpdate(Balloon balloon, string newStage, string oldStage, bool bursting)
	{
		if (balloon != balloon_loaded)
		{
			Debug.LogWarning("Contraption:Notify_BalloonStageUpdate: Notifying balloon is not loaded. Should not happen!");
		}

	}

	public void Notify_Burst(Balloon balloon, string stageName)
	{
		// Reads the stage bonus before UnloadBalloon clears balloon_loaded; swapping these lines
		// would dereference null.
		SpecialMeter += balloon_loaded.CurrentStage.specialMeterBurstBonus;
        UnloadBalloon(true);
		reloadDuration = reloadCooldownBurst;
		GotoState("reload");
	}

	public void Notify_Explode(Balloon balloon, string stageName)
	{
	}

	public Vector3 GetLaunchPosition()
	{
		// Socket offset is applied in world space, one unit nearer the camera than the
		// contraption.
		return new Vector3(this.transform.position.x + socket_launch.x, this.transform.position.y + socket_launch.y, this.transform.position.z - 1);
	}

	///////////////////
	// Balloon LOAD AND UNLOAD LOGIC
	///////////////////
	public bool IsLoaded()
	{
		// A balloon that exists but is not grabbable counts as not loaded, which blocks dragging
		// and launching.
		if (this.balloon_loaded == null || !this.balloon_loaded.IsGrabbable())
		{
			return false;
		}

		return true;
	}

    protected void UnloadBalloon(bool balloonBurst = false)
	{
		if (this.balloon_loaded != null)
		{
            
            // Unsubscribes all handlers so a released or burst balloon no longer reports into this
            // contraption; the balloon object itself is left alive.
            balloon_loaded.Unregister_OnStateBegan(Balloon_StateBegan);

            balloon_loaded.OnVolumeUpdate -= Notify_BalloonVolumeUpdate;
			balloon_loaded.OnStageUpdate -= Notify_BalloonStageUpdate;
			balloon_loaded.OnBurst -= Notify_Burst;
			balloon_loaded.OnExplode -= Notify_Explode;
			
			this.balloon_loaded = null;
			
            
            
            // A burst goes through the burst state so ReloadBegin can pick the burst animation;
            // LoadedEnd also sees this to tell the pump.
            if (balloonBurst)
            {
                GotoState("burst");
            }
            else
            {
                GotoState("unloaded");
            }
            
		}
	}

	protected void LoadBalloon()
	{
		// Clears any previous balloon first; during reload balloon_loaded is normally already
		// null, so no state change happens here.
		this.UnloadBalloon(false);

        // A full special meter takes priority over the list and is spent entirely.
        if (specialMeter >= specialMeterMax && special_balloon_template != null)
        {
        	balloon_loaded = Instantiate(special_balloon_template, claw.position, special_balloon_template.transform.rotation);
			SpecialMeter = 0;
		}
        else if (balloons != null && balloons.Count > 0)
        {
			balloon_loaded = Instantiate(balloons[spawnBalloonIndex], claw.position, balloons[spawnBalloonIndex].transform.rotation);
			spawnBalloonIndex =  (spawnBalloonIndex + 1 < balloons.Count ? spawnBalloonIndex + 1 : 0);
		}
        else
        {
			balloon_loaded = Instantiate(balloon_template, claw.position, balloon_template.transform.rotation);
        }

		if (balloon_loaded != null)
		{
			// Attach the loaded balloon to the Catapult alone - intuitively, the launcher is solely responsible
			// for keeping the balloon off the ground, so it makes sense that the balloon is the child/grandchild
			// of the Catapult rather than say, the Launcher itself
			balloon_loaded.transform.parent = transform;

			balloon_loaded.OnVolumeUpdate += Notify_BalloonVolumeUpdate;
			balloon_loaded.OnStageUpdate += Notify_BalloonStageUpdate;
			balloon_loaded.OnBurst += Notify_Burst;
			balloon_loaded.OnExplode += Notify_Explode;

		    // Ammo is spent on loading, not on firing, and PlayReload has already checked at least
		    // one unit is available.
		    SpendAmmo();
			
			GotoState("loaded");
		}
		else
		{
			Debug.LogWarning("Contraption:LoadBalloon: Failed to instantiate balloon.");
		}
	}

	public void UpdateLoadedPosition(Vector2 newPosition)
	{
		if (IsLoaded())
		{
			// Only x and y follow the input; z keeps the balloon's depth.
			balloon_loaded.transform.position = new Vector3(newPosition.x, newPosition.y, balloon_loaded.transform.position.z);

			Vector2 tether = (Vector2)this.tetherAnchor.transform.position - newPosition;
			float tetherDistance = tether.magnitude;
			tether = tether.normalized;

			// Dragging past retractDistance from the tether anchor launches automatically through
			// Controller_Contraption.
			if (retractDistance > 0 && tetherDistance > retractDistance)
			{
				GetComponent<Controller_Contraption>().launch();
			}
		}
	}

	public Vector2 GetLoadedPosition()
	{
		return balloon_loaded.transform.position;
	}

	public bool LaunchProjectile(Vector3 trajectory, float accel)
    {
		if (!IsLoaded())
		{
			return false;
		}

		// Launch parameters travel to FireBegin through the fire state's data; angular
		// acceleration is 0.4 of accel by default.
		StateData_Fire stateDataFire = (StateData_Fire)GetStateData("fire");
		stateDataFire.trajectory = trajectory;
		stateDataFire.accel = accel;
		stateDataFire.angularAccel = accel * angularAccelModifier;
        
        //sound
        if (SoundManager_BB != null)
        {
            SoundManager_BB.PlaySound(global::SoundManager_BB.SoundType.CON_Flick);
        }
		
		// Returns whether the state machine accepted the move to fire.
		return GotoState("fire");
    }

	public void Balloon_StateBegan(State newState, State oldState)
	{
	}

	public bool isFlickAllowed()
	{
		// Counts down only in LoadedUpdate, so it is reset on entering and leaving loaded.
		return flickLockoutTimer <= 0f;
	}

	private class StateData_Fire : StateData
	{
		public Vector3 trajectory;
		public float accel;
		public float angularAccel;
	}

	///////////
	// Different State-related methods
	///////////

	// Reset
	protected void ResetBegin(State beginState, State endState)
	{
		// Ammo is refilled here, then the machine goes straight to reload, which loads the first
		// balloon.
		ammoCount = ammoInitial;
        
        if (fillProgressBar != null)
		{
			fillProgressBar.Initialize(specialMeterMax, 0f);
		}

        GotoState("reload");
	}

	protected void ResetEnd(State beginState, State endState)
	{
		
	}

	protected void ResetUpdate(State currentState)
	{
		FaceClawAndSpoutToBalloon();
	}


	// Loaded
	protected bool Loaded_IsTransitionOutAllowed(State newState)
	{
		return true;
	}

	protected void LoadedBegin(State beginState, State endState)
	{
		// Blocks flicks for flickLockout seconds after each load; listeners get (allowed=false,
		// loaded=true).
		flickLockoutTimer = flickLockout;

		if (NotifyFlickAllowedUpdate != null)
		{
			NotifyFlickAllowedUpdate(false, true);
		}

		PumpAttach();
		
		StartCoroutine( playBalloonLoad() );
	}

	protected void LoadedEnd(State beginState, State endState)
	{
		flickLockoutTimer = flickLockout;

		if (NotifyFlickAllowedUpdate != null)
		{
			NotifyFlickAllowedUpdate(false, false);
		}

		// Because beginState is the state being entered, this tells the pump whether the balloon
		// left by bursting.
		bool burst = beginState.Name == "burst" ? true : false;

		PumpDetach(burst);
	}

    protected void LoadedUpdate(State currentState)
    {
		if (flickLockoutTimer > 0f)
		{
			flickLockoutTimer -= Time.deltaTime;
			if (flickLockoutTimer <= 0f && NotifyFlickAllowedUpdate != null)
			{
				NotifyFlickAllowedUpdate(true, true);
			}
		}

        FaceClawAndSpoutToBalloon ();
    }

    IEnumerator playBalloonLoad()
    {
		// Moves the newly spawned balloon from the claw to the launch socket over 0.4 s, then
		// completes the pump attach.
		reloadBalloonTweener = HOTween.To(this.balloon_loaded.transform, 0.4f, new TweenParms().Prop("position", GetLaunchPosition()).Ease(EaseType.EaseOutBack));
        yield return StartCoroutine(reloadBalloonTweener.WaitForCompletion());
		reloadBalloonTweener = null;
		PumpFinishAttach();
    }
	
	///  Pump
	protected void PumpPrepare()
	{
		if (pump != null)
		{
			pump.PrepareAttach();
		}
	}
	
	protected void PumpDetach(bool balloonBurst)
	{
        if (pump != null)
        {
            pump.DetachBalloon(balloonBurst);
        }
	}
	
	protected void PumpAttach()
	{
		if(pump != null)
        {
            pump.AttachBalloon(balloon_loaded);
        }
	}
	
	protected void PumpFinishAttach()
	{
        if (pump != null)
        {
            pump.FinishAttach();
        }
	}


	// Unloaded
	protected bool Unloaded_IsTransitionOutAllowed(State newState)
	{
		return true;
	}

	protected void UnloadedBegin(State beginState, State endState)
	{
		
	}

	protected void UnloadedEnd(State beginState, State endState)
	{
		
	}

    protected void UnloadedUpdate(State currentState)
    {
        FaceClawAndSpoutToBalloon();
    }

	// Fire
	private StateData_Fire GetData_Fire(State state)
	{
		return (StateData_Fire)state.data;
	}

	protected void FireBegin(State beginState, State endState)
	{
		StateData_Fire data = GetData_Fire(beginState);

		// Random.value is 0..1, so the offset spans -0.2 to 0.8 of angularAccel; accel 10 gives
		// angularAccel 4 and an offset between -0.8 and 3.2.
		float randomAngularAccelOffset = data.angularAccel * (Random.value - 0.2f);

		// Score and launch bonus are granted before the launch result is known.
		IncreaseScore(balloon_loaded.PointValue);

		SpecialMeter += balloon_loaded.CurrentStage.specialMeterLaunchBonus;

		bool success = balloon_loaded.GetComponent<Projectile>().LaunchProjectile(data.trajectory, data.accel, randomAngularAccelOffset);
		if(success)
		{
			if (NotifyBalloonLaunch != null)
				NotifyBalloonLaunch(balloon_loaded);
		
		}

		// Reload follows even when the launch fails, so the balloon is not reused.
		reloadDuration = reloadCooldownFlick;
		GotoState("reload");
		if (!success)
		{
			Debug.LogWarning("Catapult:FireBegin: Failed to launch balloon.");
		}
	}

	protected void FireEnd(State beginState, State endState)
	{
		
	}

    protected void FireUpdate(State currentState)
    {
        FaceClawAndSpoutToBalloon();
    }


	// Reload
	protected bool Reload_IsTransitionOutAllowed(State newState)
	{
		return newState.Name == "loaded";
	}

	protected void ReloadBegin(State beginState, State endState)
	{
		// endState is the state being left, so a reload entered from burst uses the burst
		// animation.
		if (endState.Name == "burst")
		{
			StartCoroutine(PlayBurstReload());
		}
		else
		{
			StartCoroutine(PlayReload());
		}
	}

	protected void ReloadEnd(State beginState, State endState)
	{
		
	}

    protected void ReloadUpdate(State currentState)
    {
        // The claw is not snapped to a balloon during reload so the tweens control its position.
        FaceClawAndSpoutToBalloon(false, true, true);

    }

    protected IEnumerator PlayReload()
    {
		// Each tween step waits out a pause first so no new tween starts while the game is paused.
		while (paused)
		{
			yield return null;
		}

		PumpPrepare();

		clawSprite.Play("opening");
		StateData_Fire fireData = (StateData_Fire)GetStateData("fire");
		// Claw follows through 4 units along the last flick; before any fire the trajectory is
		// zero, whose normalized value is zero, so the claw stays put.
		reloadClawTweener = HOTween.To(claw.transform, 0.15f, new TweenParms().Prop("localPosition", claw.transform.localPosition + fireData.trajectory.normalized *4).Ease(EaseType.EaseOutQuad));
		yield return StartCoroutine(reloadClawTweener.WaitForCompletion());

		while (paused)
		{
			yield return null;
		}

		reloadClawTweener = HOTween.To(claw.transform, 0.15f, new TweenParms().Prop("localPosition", claw.transform.localPosition - fireData.trajectory.normalized*2).Ease(EaseType.EaseInBack));
		yield return StartCoroutine(reloadClawTweener.WaitForCompletion());

		while (paused)
		{
			yield return null;
		}

		// The two 0.15 s steps are subtracted so the whole reload lasts reloadDuration, for
		// example 1 s flick gives 0.15 + 0.15 + 0.7.
		reloadClawTweener = HOTween.To(claw.transform, reloadDuration-0.3f, new TweenParms().Prop("localPosition", loadPosition).Ease(EaseType.EaseOutQuint));
		yield return StartCoroutine(reloadClawTweener.WaitForCompletion());


		while (paused)
		{
			yield return null;
		}
		reloadClawTweener = null;
        // Out of ammo leaves the claw open and the machine in reload until the ammo recharges.
        while (IsOutOfAmmo())
        {
            yield return null;
        }
        //close claw
        clawSprite.Play("closing");
        LoadBalloon();
        

    }
	
	protected IEnumerator PlayBurstReload()
    {
		// Jitters the claw by up to 2 units in x and 1 in y to show the burst.
		reloadClawTweener = HOTween.To(claw.transform, 0.2f, new TweenParms().Prop("localPosition", claw.transform.localPosition + new Vector3( Random.Range(-2f, 2f), Random.Range(-1f, 1f), 0)).Ease(EaseType.EaseInOutCubic));
		yield return StartCoroutine(reloadClawTweener.WaitForCompletion());

		PumpPrepare();

		clawSprite.Play("opening");

		// The return duration here comes from reloadCooldownFlick, and this coroutine does not
		// wait on pause.
		reloadClawTweener = HOTween.To(claw.transform, reloadCooldownFlick, new TweenParms().Prop("localPosition", loadPosition).Ease(EaseType.EaseOutQuint));
		yield return StartCoroutine(reloadClawTweener.WaitForCompletion());



        reloadClawTweener = null;
        while (IsOutOfAmmo())
        {
            yield return null;
        }
        //close claw
        clawSprite.Play("closing");
        LoadBalloon();
    }
	
	protected void BurstBegin(State beginState, State endState)
	{

	}
	
	protected void BurstEnd(State beginState, State endState)
	{
		
	}
	
    protected void BurstUpdate(State currentState)
    {
        
    }
    
    
    //PAUSE
    
	public override void OnPause()
	{
		base.OnPause();
		// Tweens are disabled, not killed, so OnResume can continue them from where they stopped.
		if (reloadClawTweener != null)
			reloadClawTweener.enabled = false;
		if (reloadBalloonTweener != null)
			reloadBalloonTweener.enabled = false;

		ActiveUpdate = PausedUpdate;
	}
	
	public override void OnResume()
	{
		base.OnResume();
		if (reloadClawTweener != null)
			reloadClawTweener.enabled = true;
		if (reloadBalloonTweener != null)
			reloadBalloonTweener.enabled = true;

		ActiveUpdate = MainUpdate;
	}

	private void MainUpdate()
	{
		// The state machine's update and the ammo and tether updates run only while not paused.
		base.Update();

		UpdateAmmoCount();
		UpdateTetherLine();
	}

	private void PausedUpdate()
	{

	}
}
