/*
 * Tracks an object's health and water, clamping each in its property setter and raising an update
 * event with the change. Start hooks the optional WaterAbsorber and sets ActiveUpdate to
 * MainUpdate, which runs timed water regeneration and health regeneration each frame. OnPause
 * swaps in an empty update and OnResume restores it. Any drop in health restarts a timeout during
 * which health does not regenerate.
 */
using UnityEngine;
using System;

[AddComponentMenu("Brigade/Attributes/Basic")]
public class Attribute_Basic : Attribute {
	public float	health_max 	= 100;
	public float	health_initial = 100;
	public float	health_regen = 0;
	public float	healthRegenTimeoutAfterDamage = 0;
	
	private      bool 	healthRegenEnabled = true;
	
	public int 		waterMax 	= 10;
	public int 		waterInitial 	= 0;
	public int 		waterRegenAmount = 0;
	public float    waterRegenTimer = 1;
	private float 	waterRegenDelay;
	private      bool 	waterRegenEnabled = true;

	public delegate void HealthUpdateDelegate(Attribute_Basic sender, float health, float healthDelta);
	public delegate void WaterUpdateDelegate(Attribute_Basic sender, int water, int waterDelta);
	public delegate void WaterAbsorbedDelegate(int waterAmount, Droplet droplet);

	public event HealthUpdateDelegate NotifyHealthUpdate;
	public event WaterUpdateDelegate NotifyWaterUpdate;
	public event WaterAbsorbedDelegate NotifyWaterAbsorbed;
	
	private delegate void UpdateDelegate();
	
	private UpdateDelegate ActiveUpdate;
	private float 	    healthRegenTimeoutTimer = 0;
	
	public bool HealthRegenEnabled { 
		get { return healthRegenEnabled; }
		set { healthRegenEnabled = value; }
	}

	public bool WaterRegenEnabled { 
		get { return waterRegenEnabled; }
		set { waterRegenEnabled = value; }
	}
	
	private int water;
	public int Water {
		get { return water; }
		set {
			int oldWater = water;
			// Clamped to 0..waterMax and reported only when the stored value changes: with
			// waterMax 10 and water 8, setting 13 stores 10 and reports a delta of 2.
			water = Mathf.Clamp(value, 0, waterMax);
			
			int deltaWater = water - oldWater;
			if(deltaWater != 0 && NotifyWaterUpdate != null) {
				NotifyWaterUpdate(this, water, deltaWater);
			}
		}
	}
	
	private float _health;
	public float Health {
		get { return _health; }
		set {
			float oldHealth = _health;
			// Capped only above, at health_max, so health can go negative.
			_health = Mathf.Clamp(value, float.NegativeInfinity, health_max);
			
			float deltaHealth = Health - oldHealth;
			if(NotifyHealthUpdate != null && Math.Abs(deltaHealth) > Single.Epsilon) {
				NotifyHealthUpdate(this, Health, deltaHealth);
			}
						
			// Any loss of health, however small, restarts the regen timeout.
			if(deltaHealth < 0) {
				healthRegenTimeoutTimer = healthRegenTimeoutAfterDamage;
			}
		}
	}
	
	protected virtual void Awake() {
		// Set through the properties so the initial values are clamped like any later change.
		Health = health_initial;		
		Water = waterInitial;
	}
	
	protected virtual void Start() {
		WaterAbsorber absorber = GetComponent< WaterAbsorber >();
		
		if(absorber) {
			absorber.OnAbsorbWater += handleAbsorbWater;
		}
		
		waterRegenDelay = waterRegenTimer;	
		
		ActiveUpdate = MainUpdate;
	}
	
	protected void updateWaterRegen() {
		if(waterRegenAmount == 0 || waterRegenEnabled == false) {
			return;
		}
		
		waterRegenDelay -= Time.deltaTime;
		// With waterRegenTimer 1 and waterRegenAmount 2, water rises by 2 about once per second
		// until the setter clamps it at waterMax.
		if(waterRegenDelay <= 0) {
			Water += waterRegenAmount;	
			waterRegenDelay = waterRegenTimer;
		}
	}
	
	protected void updateHealthRegen() {
		// While the timeout runs, health does not regenerate; after it, health_regen acts as a
		// per-second rate scaled by frame time, and the setter caps the result at health_max.
		if(healthRegenTimeoutTimer > 0) {
			healthRegenTimeoutTimer -= Time.deltaTime;
		}else if(healthRegenEnabled && Health < health_max) {
			Health += health_regen * Time.deltaTime;
		}
	}
	
	protected virtual void Update() {
		ActiveUpdate();
	}
	
	protected bool handleAbsorbWater(int waterAmount, Droplet droplet) 
	{
		// Require that we have room to absorb water
		if(Water < waterMax) {
			// The whole amount is added and reported even if only part fits: at 9 of 10, absorbing
			// 3 stores 10, yet NotifyWaterAbsorbed still receives 3.
			Water += waterAmount;
			
			if(NotifyWaterAbsorbed != null) {
				NotifyWaterAbsorbed(waterAmount, droplet);
			}
			
			return true;
		}else{
			return false;
		}
	}
	
	public virtual void OnPause() {
		ActiveUpdate = PausedUpdate;
	}
	
	public virtual void OnResume() {
		ActiveUpdate = MainUpdate;
	}	
	
	private void MainUpdate() {
		updateWaterRegen();
		updateHealthRegen();
	}
	
	private void PausedUpdate() {
	}
	
}
