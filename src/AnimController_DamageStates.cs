/*
 * Chooses one of several damage states from the health percentage reported by an Attribute_Basic
 * component and enters it on the state machine. Entries sort by healthPerc ascending, and the
 * first threshold at or above the current percentage wins. Entering a state plays its transition
 * clip and then its damage clip. It also starts the state's particle systems, moves the Collision
 * and Trigger children to its offset and plays its entry sound.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Brigade/Animation/AnimController_DamageStates")]
public class AnimController_DamageStates : AnimController {

	private Attribute_Basic attributes;

	[System.Serializable]
	public class DamageStateData : IComparable<DamageStateData> {
		public string name = "healthy";		
		public float healthPerc = 100f;
		
		public string damageStateAnim = "healthy";
		public string transitionInAnim = "transition";
		public List<ParticleSystem> effects;			
		public SoundManager_BB.SoundType stateEntrySound;
		public Vector3 collisionOffset = new Vector3(0f,0f,0f);
		public int scoreValue = 0;
		
		/// <summary>
		/// Ascending by healthPerc; a null other counts as smaller.
		/// </summary>
		public int CompareTo(DamageStateData other) {
			if (other == null) {
				return 1;
			}			
			return healthPerc.CompareTo(other.healthPerc);
		}
	}
	
	public List<DamageStateData> damageStateData;
	
	public class StateData_DamageState : StateMachine.StateData {
		public DamageStateData data;		
		public StateData_DamageState(DamageStateData data) {
			this.data = data;
		}
	}
	
	protected override void InitStates() {
		base.InitStates();
		
		damageStateData.Sort();
		
		foreach(DamageStateData data in damageStateData) {
			if (data == null) {
				continue;
			}
			
			StateData_DamageState stateData = new StateData_DamageState(data);
			AddState(new StateMachine.State(data.name, stateData, DamageStateUpdate, DamageStateBegin, DamageStateEnd));
		}
	}
	
	protected override void Awake() {		
		base.Awake();
	}
	
	protected override void Start() {
		base.Start();
		
		attributes = GetComponent<Attribute_Basic>();
		attributes.NotifyHealthUpdate += handleHealthChanged;
		
		// The initial state is chosen here after base.Start; later changes arrive through
		// NotifyHealthUpdate.
		float healthPerc = attributes.Health / attributes.health_max * 100f;
		UpdateVisualState(healthPerc);
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	/// <summary>
	/// Depends on the ascending sort done in InitStates. With thresholds 25, 50 and 100, 40% health
	/// picks the 50 entry and 0% picks 25. Above every threshold, it warns and returns the lowest
	/// entry.
	/// </summary>
	public DamageStateData GetDamageStateDataForHealthPerc(float healthPerc) {				
		foreach(DamageStateData data in damageStateData) {						
			if (healthPerc <= data.healthPerc) {
				return data;
			}
		}
		Debug.LogWarning(transform.name + ": AnimController_DamageStates no damage state found for healthPerc: " + healthPerc);
		
		return damageStateData[0];
	}
	
	/// <summary>
	/// Enters a state only when its name differs from the current one, so repeated updates within
	/// one band don't replay the transition.
	/// </summary>
	protected void UpdateVisualState(float healthPerc) {		
		DamageStateData healthData = GetDamageStateDataForHealthPerc(healthPerc);
	
		if (healthData.name != GetCurrentStateName()) {
			GotoState(healthData.name);
		}
	}
	
	/// <summary>
	/// Example: health 30 with health_max 120 gives 25%.
	/// </summary>
	private void handleHealthChanged(Attribute_Basic sender, float health, float healthDelta) {
		float healthPerc = health / sender.health_max * 100f;
		UpdateVisualState(healthPerc);
	}
	
	public StateData_DamageState GetData_DamageState(StateMachine.State state) {
		return ((StateData_DamageState)state.data);
	}
	
	/// <summary>
	/// The transition clip starts first. The effects, collision offset and entry sound all sit
	/// inside the effects null check, so a state with a null effects list applies none of them.
	/// </summary>
	protected void DamageStateBegin(StateMachine.State beginState, StateMachine.State endState) {
		StateData_DamageState stateData = GetData_DamageState(beginState);
		
		PlayTransitionInAnim(stateData);				
		
		if (stateData.data.effects != null) {
			foreach(ParticleSystem ps in stateData.data.effects) {
				if (ps != null) {
					ps.Play();
				}
			}
			
			Transform col = transform.Find("Collision");
			if (col != null) {
				col.localPosition = stateData.data.collisionOffset;
			} else {
				Debug.LogWarning("AnimController_DamageStates:DamageStateBegin: Failed to find child object named Collision. Cannot apply collision offset.");
			}
			
			Transform trig = transform.Find("Trigger");
			if (trig != null) {
				trig.localPosition = stateData.data.collisionOffset;
			} else {
				Debug.LogWarning("AnimController_DamageStates:DamageStateBegin: Failed to find child object named Trigger. Cannot apply collision offset.");
			}
					
			if(this.SoundManager_BB != null) {
				this.SoundManager_BB.PlaySound(stateData.data.stateEntrySound);
			}			
		}
	}
	
	protected void DamageStateEnd(StateMachine.State beginState, StateMachine.State endState) {
	}
	
	protected void DamageStateUpdate(StateMachine.State currentState) {
	}
	
	/// <summary>
	/// Unsubscribes itself, then casts the current state data directly, so it expects to run while
	/// a damage state is current.
	/// </summary>
	public void TransitionInComplete(string animName) {
		OnAnimComplete -= TransitionInComplete;		
		
		StateData_DamageState stateData = (StateData_DamageState)GetStateData();
		
		PlayDamageStateAnim(stateData);
	}
		
	protected void PlayDamageStateAnim(StateData_DamageState damageStateData) {
		if (damageStateData == null || damageStateData.data == null) {
			Debug.LogError("AnimController_DamageStates:PlayDamageStateAnim: damageStateData is null.");
		}
		if (damageStateData.data.damageStateAnim != string.Empty) {
			Play(damageStateData.data.damageStateAnim, null);
		} else {
			Debug.LogWarning("AnimController_DamageState:TransitionInComplete: State missing damageStateAnim: " + damageStateData.data.name);
		}
	}
	
	/// <summary>
	/// A non-empty transitionInAnim plays with TransitionInComplete, which then plays
	/// damageStateAnim; an empty one goes straight to damageStateAnim.
	/// </summary>
	protected void PlayTransitionInAnim(StateData_DamageState damageStateData) {
		if (damageStateData == null || damageStateData.data == null) {
			Debug.LogError("AnimController_DamageState:PlayTransitionInAnim: damageStateData is null.");
		}
		if (damageStateData.data.transitionInAnim != string.Empty) {
			Play(damageStateData.data.transitionInAnim, TransitionInComplete);
		} else {
			PlayDamageStateAnim(damageStateData);
		}
	}
}
