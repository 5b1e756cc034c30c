/*
 * A plantoid that grows through stages as it gains water, with each stage setting its water
 * limits, regeneration and weapon. Water gains accumulate until they reach the current stage's
 * waterToGrow. updateGrowthStage then moves to the next stage, resets the counter, reapplies the
 * stage settings, removes the weapon components and queues the new stage's weapon prefab for
 * copying. Negative health sends it to a destroyed state that unregisters it from spatial queries,
 * strips its weapon, stops water regeneration, logs an event and turns off colliders.
 */
using UnityEngine;
using System;

public class Character_LeafyPlantoid : Character {
	
	[Serializable]
	public class StageData{
		public int waterToGrow = 10;
		public int waterMax = 10;
		public int waterInitial;
		public float waterRegenTimer = 1.0f;
		public int waterRegenAmount;
		public Weapon weaponPrefab;
	}
	
	/// <summary>
	/// Indexed by stage number; play starts at index 1, and the last index is the highest reachable
	/// stage because updateGrowthStage rejects any stage at or past the array length.
	/// </summary>
	public StageData[] growthStages = new StageData[5];
	
	private int growthStage = 1;
	public int GrowthStage{
		get{return growthStage;}
	}

	/// <summary>
	/// Water gained since the current stage began; losses are never subtracted.
	/// </summary>
	private int growthWater;
	
	private Weapon weaponPrefab;
	private ProgressBar progressBar;
	
	public delegate void GrowthStageUpdateDelegate(int newGrowthStage, int oldGrowthStage);
	public event GrowthStageUpdateDelegate NotifyGrowthStageUpdate;
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		AddState(new StateMachine.State("idle",
			null,
			IdleUpdate,
			IdleBegin, IdleEnd
		));
		
		AddState(new StateMachine.State("destroyed",
			null,
			DestroyedUpdate,
			DestroyedBegin, DestroyedEnd
		));
		
		
		// Stage settings are applied once here; updateGrowthStage reapplies them on each change.
		StageData stage = growthStages[growthStage];
		
		if(attr_character != null){ 
			attr_character.NotifyWaterUpdate += handleWaterUpdate;
			attr_character.waterMax = stage.waterMax;
			attr_character.Water = stage.waterInitial;
			attr_character.waterRegenAmount = stage.waterRegenAmount;
			attr_character.waterRegenTimer = stage.waterRegenTimer;
		}
		progressBar = transform.Find("ProgressBar").GetComponent<ProgressBar>();
		progressBar.Initialize(attr_character.waterMax);
		
		weaponPrefab = stage.weaponPrefab;
		
		GotoState("idle");
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
		// Whichever of Update or IdleBegin runs first copies the queued weapon's components, then
		// clears the prefab so the copy happens once.
		if(weaponPrefab != null){
			copyComponent<Weapon>(weaponPrefab.gameObject);
			copyComponent<WeaponTrigger>(weaponPrefab.gameObject);
			copyComponent<WeaponTargeter>(weaponPrefab.gameObject);
			weaponPrefab = null;
		}
	}
	
	protected void handleWaterUpdate(Attribute_Basic sender, int waterAmount, int waterDelta){
		if(progressBar != null){
			progressBar.CurrentValue = waterAmount;
		}
		if(waterDelta > 0){
			growthWater += waterDelta;
		}
		
		// With waterToGrow 10 and growthWater at 7, a gain of 4 gives 11 and moves to the next
		// stage, where counting restarts at 0.
		if(growthWater >= growthStages[growthStage].waterToGrow){
			updateGrowthStage(growthStage + 1);
		}
	}
	
	protected override void handleHealthChanged(Attribute_Basic sender, float health, float healthDelta){
		base.handleHealthChanged (sender, health, healthDelta);
		if(health < 0){
			GotoState("destroyed");
		}	
	}
	
	protected override void handleWaterAbsorbed(int waterAmount, Droplet droplet){
		base.handleWaterAbsorbed (waterAmount, droplet);
		// Absorbed water also heals by the same amount.
		attr_character.Health += waterAmount;
	}
	
	public void updateGrowthStage(int newGrowthStage){
		// Asking for the same stage or one past the array end does nothing, so at the last stage
		// water keeps accumulating without further growth.
		if(newGrowthStage != growthStage && newGrowthStage < growthStages.Length){
			int oldGrowthStage = growthStage;
			growthStage = newGrowthStage;
			growthWater = 0;
			// Listeners are told before the new stage's water settings are applied.
			if(NotifyGrowthStageUpdate != null){
				NotifyGrowthStageUpdate.Invoke(newGrowthStage, oldGrowthStage);
			}
			
			//handle growth
			StageData stage = growthStages[growthStage];
			attr_character.waterMax = stage.waterMax;
			attr_character.Water = stage.waterInitial;
			attr_character.waterRegenAmount = stage.waterRegenAmount;
			attr_character.waterRegenTimer = stage.waterRegenTimer;
			progressBar.Initialize(attr_character.waterMax, attr_character.Water);
			
			if(GetComponent<Weapon>() != null){
				Destroy(GetComponent<Weapon>());
			}
			if(GetComponent<WeaponTrigger>() != null){
				Destroy(GetComponent<WeaponTrigger>());
			}
			if(GetComponent<WeaponTargeter>() != null){
				Destroy(GetComponent<WeaponTargeter>());
			}
			
			weaponPrefab = stage.weaponPrefab;
		}
	}
	
	protected void IdleBegin(StateMachine.State beginState, StateMachine.State endState) {
		if(weaponPrefab != null){
			copyComponent<Weapon>(weaponPrefab.gameObject);
			copyComponent<WeaponTrigger>(weaponPrefab.gameObject);
			copyComponent<WeaponTargeter>(weaponPrefab.gameObject);
			weaponPrefab = null;
		}
	}
	
	protected void IdleEnd(StateMachine.State beginState, StateMachine.State endState) {
		
	}
	
	protected void IdleUpdate(StateMachine.State currentState) {
		
	}	
	
	
	/*******************************************************************************
	* Destroyed state
	*******************************************************************************/
	protected virtual void DestroyedBegin(StateMachine.State beginState, StateMachine.State endState) {
		spatialQueryManager.unregisterTrackObject(this);
		Destroy(GetComponent<Weapon>());
		Destroy(GetComponent<WeaponTrigger>());
		Destroy(GetComponent<WeaponTargeter>());
		attr_character.waterRegenAmount = 0;
		
		ObjectEvent_Destroyed destroyedEvent = new ObjectEvent_Destroyed(
			Time.time,
			ObjectID, 
			transform.position, 
			GetTrackAlpha(),
			
			levelController.CurrentLevelTime,
			levelController.CurrentLevelName,
			levelController.CurrentLevelID,
			levelController.CurrentLevelInstanceID,
			levelController.TimeInGameplay
		);
			
		logger.QueueMessage(destroyedEvent);
		
		EnableColliders(false);
	}
	
	protected void DestroyedEnd(StateMachine.State beginState, StateMachine.State endState) {
		// Leaving destroyed reverses the begin step: colliders come back on and the object is
		// registered for spatial queries again.
		EnableColliders(true);
		spatialQueryManager.registerTrackObject(this);
	}
	
	protected void DestroyedUpdate(StateMachine.State currentState) {
	}		
	
	
		
	public override void OnPause () {
		base.OnPause();
	}
	
	public override void OnResume () {
		base.OnResume();
	}
}
