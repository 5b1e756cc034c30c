/*
 * A temporary blocker character that sits idle and destroys itself after lifetime seconds when
 * lifetime is positive, or as soon as its health drops below zero. On destruction it tells a
 * Character_BlockerPlantoid parent, so that parent can restart water absorption and begin its
 * cooldown.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Attribute_Basic))]
public class Character_Blocker : Character {
	public float lifetime = 10.0f;
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		
		AddState(new StateMachine.State("idle",
			null,
			IdleUpdate,
			IdleBegin, IdleEnd
		));
		
		GotoState("idle");
		
		// A lifetime of zero or less keeps the blocker until its health goes negative.
		if(lifetime > 0){
			StartCoroutine(delayDestroy());
		}
	}
	
	IEnumerator delayDestroy(){
		yield return new WaitForSeconds(lifetime);
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}
	
	protected override void OnDestroy() {
		base.OnDestroy ();
		
		Character_BlockerPlantoid parent = transform.parent.GetComponent<Character_BlockerPlantoid>();
		// The active check matters because Unity cannot start a coroutine on an inactive object,
		// and notifyBlockerDestroyed starts one.
		if(parent != null && parent.gameObject.activeInHierarchy){
			parent.notifyBlockerDestroyed();
		}
	}
	
	protected override void handleHealthChanged(Attribute_Basic sender, float health, float healthDelta){
		base.handleHealthChanged (sender, health, healthDelta);
		if(health < 0){
			Destroy(gameObject);
		}	
	}
	
	protected virtual void IdleBegin(StateMachine.State beginState, StateMachine.State endState) {
		
	}
	
	protected virtual void IdleEnd(StateMachine.State beginState, StateMachine.State endState) {
		
	}
	
	protected virtual void IdleUpdate(StateMachine.State currentState) {
		
	}	
}
