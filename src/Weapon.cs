/*
 * A weapon driven by a state machine with "idle" and "activated" states. Start gathers the
 * trigger, targeter and attributes components, works out which fraction of the track lies within
 * range, finds an optional cooldown text, and enters idle. Each frame Update runs MainUpdate, or
 * nothing while paused; MainUpdate clears the cached target, counts down the cooldown and moves
 * the targeting marker. Triggers switch the weapon to "activated", whose update calls Shoot every
 * frame, and Shoot itself enforces the water cost and the cooldown.
 */
using UnityEngine;
using State = StateMachine.State;

[AddComponentMenu("Brigade/Weapon/Weapon")]
public class Weapon : StateMachineObject 
{
	// inputs
	public class WeaponTargetingInfo
	{
		public TrackObject target = null;
		public Vector3 location = new Vector3(0, 0, 0);
		/// <summary>
		/// Triggers read valid; when target is null, UpdateTargetingIndicator uses location as the
		/// aim point instead.
		/// </summary>
		public bool valid = false;
	}
	
	private WeaponTrigger trigger = null;
	private WeaponTargeter targeter = null;
	private Attribute_Basic attributes = null;
	/// <summary>
	/// Cache that GetTargetingInfo returns; it is replaced by whatever the targeter hands back.
	/// </summary>
	private WeaponTargetingInfo targetInfo = new WeaponTargetingInfo();
	protected SpatialQueryManager spatialQueryManager = null;
	public GameObject fireEffect = null;

	private Transform targetingIndicator = null;
	public Transform targetingIndicatorPrefab = null;
	
	/// <summary>
	/// Seconds left before another shot; Shoot refuses while this is above zero, and between shots
	/// it keeps falling below zero.
	/// </summary>
	private float currentAttackDelay = 0;
	private tk2dTextMesh cooldownIndicator = null;
	
	public WeaponProjectile projectile = null;
	public Vector3 fireProjectileOffset = new Vector3(0,10,0);
	public int shotCost = 1;
	public int shotDamage = 1;
	public float attackCooldown = 0.3f;
	public float range = 20f;
	/// <summary>
	/// Fractions of the total track length bounding where targets may be; Start fills them, and the
	/// defaults 0 and 1 cover the whole track.
	/// </summary>
	private float minAlphaRange = 0f;
	private float maxAlphaRange =	1f;
	
	public float MinAlphaRange{get{return minAlphaRange;}}
	public float MaxAlphaRange{get{return maxAlphaRange;}}
	
	protected override void InitStates()
	{
		base.InitStates();
		
		// The idle handlers do nothing by default; subclasses override them.
		AddState(new State("idle", null, 
			new State.StateUpdate(IdleUpdate),
			new State.StateBegin(IdleBegin),
			new State.StateEnd(IdleEnd)));
		// "activated" also has an entry guard that rejects the change while the TrackObject is
		// "destroyed".
		AddState(new State("activated", null, 
			new State.StateUpdate(ActivatedUpdate),
			new State.StateBegin(ActivatedBegin),
			new State.StateEnd(ActivatedEnd),
			new State.TransitionInAllowed(Activated_IsTransitionInAllowed), null));
	}
	
	protected override void Start()
	{
		base.Start();
		
		trigger = GetComponent<WeaponTrigger>();
		targeter = GetComponent<WeaponTargeter>();
		attributes = GetComponent<Attribute_Basic>();
		
		if(trigger == null|| targeter == null ||attributes == null )
		{
			Debug.LogWarning("Weapon is missing a necessary component: (trigger = "+trigger+", targeter = "+targeter+", attributes = "+attributes+")");
		}
		
		currentAttackDelay = 0;
		
		// outer bounds of where targets can be at
		float axisValue = GetComponent<TrackObject>().GetTrackDataObject().GetComponent<SegmentedTrackData>().GetAxisIntersections(1, transform.position.x - range);
		// Crosses the track with the vertical line range units left of the weapon; for a weapon at
		// x 50 with range 20 that line is x 30, and with no crossing (NaN) the track start is
		// used.
		minAlphaRange = float.IsNaN(axisValue) ? 0f : axisValue;
		axisValue = GetComponent<TrackObject>().GetTrackDataObject().GetComponent<SegmentedTrackData>().GetAxisIntersections(1, transform.position.x + range);
		// Same for range units to the right; with no crossing the track end is used.
		maxAlphaRange = float.IsNaN(axisValue) ? 1f : axisValue;
		
		Transform cooldownIndicatorChild = transform.Find("WeaponCooldownIndicator");
		cooldownIndicator = cooldownIndicatorChild != null ? cooldownIndicatorChild.GetComponent<tk2dTextMesh>() : null;
		
		// Update calls ActiveUpdate without a null check, and Unity runs Start before the first
		// Update, so it is set in time.
		ActiveUpdate = new UpdateDelegate(MainUpdate);
		
		GotoState("idle");
	}
		
	protected override void Update()
	{
		// Routed through a delegate so that pausing swaps out the whole frame's work, including
		// base.Update inside MainUpdate.
		ActiveUpdate();
	}
	
	/// <summary>
	/// Called every frame while activated. It returns early without enough water, during cooldown,
	/// or when the projectile refuses, so attackCooldown caps the rate: 0.3 allows at most one shot
	/// per 0.3 seconds.
	/// </summary>
	public virtual void Shoot() 
	{
		// we have to have at least the amount of water needed for a shot
		if(attributes.Water < shotCost || currentAttackDelay > 0 || !projectile.CanBeFired(this)) return;
		
		// instantiate an effect if the prefab
		if(fireEffect)
		{
			Instantiate(fireEffect, transform.position, transform.rotation);
		}

		// and remove the water from the shooter
		attributes.Water -= shotCost;
		
		// Every shot creates a new projectile, placed at fireProjectileOffset from the weapon
		// before Launch.
		WeaponProjectile newProjectile = Instantiate(projectile);
		
		newProjectile.transform.position = transform.position + fireProjectileOffset;
		
		newProjectile.Launch(this);
		
		// ok, lets start the cooldown
		currentAttackDelay = attackCooldown;
	}

	/// <summary>
	/// Holds the targeter result until MainUpdate clears targetingUpdated, so several callers in
	/// one frame share a single targeting pass.
	/// </summary>
	public WeaponTargetingInfo GetTargetingInfo()
	{
		if(!targetingUpdated)
		{
			targetInfo = targeter.Target(this);
			targetingUpdated = true;
		}
		
		return targetInfo;
	}

	/// <summary>
	/// Creates the marker on the first valid target and moves it onto the target or the location.
	/// Once the target is invalid, or when there is no prefab, any existing marker is destroyed.
	/// </summary>
	private void UpdateTargetingIndicator()
	{
		if(targetInfo.valid && targetingIndicatorPrefab != null)
		{
			if(targetingIndicator == null)
			{
				targetingIndicator = Instantiate(targetingIndicatorPrefab);
				targetingIndicator.parent = transform;
			}
			targetingIndicator.position = targetInfo.target != null ? targetInfo.target.transform.position : targetInfo.location;
		}
		else if(targetingIndicator != null)
		{
			Destroy(targetingIndicator.gameObject);
			targetingIndicator = null;
		}
	}

	private void updateAttackDelay()
	{
		currentAttackDelay -= Time.deltaTime;
		
		if(cooldownIndicator == null)
		{
			return;
		}
		
		// Comparing against float.Epsilon counts a delay at or below zero as finished; the "0"
		// format rounds, so 0.3 shows as "0".
		if(currentAttackDelay > float.Epsilon)
		{
			cooldownIndicator.text = currentAttackDelay.ToString("0");
			cooldownIndicator.Commit();
		}
		else
		{
			// Clears the text once, so idle frames don't Commit again and again.
			if(cooldownIndicator.text != string.Empty)
			{
				cooldownIndicator.text = string.Empty;
				cooldownIndicator.Commit();
			}
		}
	}
	
	protected override void OnDestroy()
	{
		// The indicator objects are destroyed together with the weapon.
		if(cooldownIndicator != null)
		{
			Destroy(cooldownIndicator.gameObject);
		}

		if(targetingIndicator != null)
		{
			Destroy(targetingIndicator.gameObject);
		}

		base.OnDestroy();
	}
	
	protected virtual void IdleBegin(State beginState, State endState)
	{
		// by default do nothing
	}
	
	protected virtual void IdleEnd(State beginState, State endState)
	{
		// by default do nothing
	}
	
	protected virtual void IdleUpdate(State currentState)
	{
		// by default do nothing
	}
	
	protected virtual void ActivatedBegin(State beginState, State endState)
	{
		// by default do nothing
	}
	
	protected virtual void ActivatedEnd(State beginState, State endState)
	{
		// by default do nothing
	}
	
	protected virtual bool Activated_IsTransitionInAllowed(State newState)
	{
		// Keeps a destroyed unit from starting to fire.
		return (!GetComponent<TrackObject>().IsInState("destroyed"));
	}
	
	protected virtual void ActivatedUpdate(State currentState)
	{
		Shoot();
	}
	
	private delegate void UpdateDelegate();
	
	private UpdateDelegate ActiveUpdate;
	
	/// <summary>
	/// Reset at the start of every MainUpdate and set by GetTargetingInfo.
	/// </summary>
	private bool targetingUpdated = false;

    public override void OnPause()
    {
        base.OnPause();

        // The empty update stops the cooldown, the targeting refresh and the base update until
        // OnResume.
        ActiveUpdate = new UpdateDelegate(PausedUpdate);
    }

    public override void OnResume()
    {
        base.OnResume();

        ActiveUpdate = new UpdateDelegate(MainUpdate);
    }
	
	private void MainUpdate()
	{
		// base.Update runs here instead of in Update, so it is skipped while paused.
		base.Update();

		// Clear all prior target information
		targetingUpdated = false;

		// Update the weapon attack cooldown
		updateAttackDelay();

		// Update the weapon target visual indicator
		UpdateTargetingIndicator();
	}

    private void PausedUpdate()
    {
        // Do nothing.
    }
}
