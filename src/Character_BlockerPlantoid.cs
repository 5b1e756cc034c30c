/*
 * A plantoid that spends stored water to spawn a blocker when a finger goes down on it. A spawn
 * needs the blocker ready, enough water and a prefab. It then marks itself not ready and disables
 * its WaterAbsorber. The blocker reports its destruction through notifyBlockerDestroyed, which
 * re-enables absorption and starts the cooldown that allows the next spawn. A progress bar mirrors
 * the water level every frame.
 */
using UnityEngine;
using System.Collections;

public class Character_BlockerPlantoid : Character {
	private InputListener inputListener;
	public Character_Blocker blocker;
	public int blockerCost = 10;
	public float cooldown = 10.0f;
	private bool blockerReady = true;
	
	private ProgressBar progressBar;
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		AddState(new StateMachine.State("idle",
			null,
			IdleUpdate,
			IdleBegin, IdleEnd
		));
		
		if(inputListener == null){
			inputListener = GetComponent<InputListener>();
		}
		inputListener.OnFingerDown += Input_OnFingerDown;
		
		progressBar = transform.Find("ProgressBar").GetComponent<ProgressBar>();
		if(progressBar != null){
			progressBar.Initialize(attr_character.waterMax);
			progressBar.CurrentValue = attr_character.Water;
		}
		
		GotoState("idle");
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
		if(progressBar != null){
			progressBar.CurrentValue = attr_character.Water;
		}
	}
	
	public bool Input_OnFingerDown(int fingerIndex, Vector2 fingerPos) {
		if(blockerReady && attr_character.Water >= blockerCost && blocker != null){
			Character_Blocker newBlocker = Instantiate(blocker);
			// Parenting is what lets the blocker find this plantoid in its OnDestroy.
			newBlocker.transform.parent = transform;
			TrackObject.SpawnAttributes attrib = new TrackObject.SpawnAttributes();
			attrib.Copy(trackAttributes.spawnAttributes);
			// The blocker copies this plantoid's spawn settings but sits 0.01 lower in track
			// alpha, in lane 3.
			attrib.initialAlphaValue = GetTrackAlpha() - 0.01f;
			attrib.lane = 3;
			newBlocker.Init(attrib);
			
			attr_character.Water -= blockerCost;
			
			blockerReady = false;
			// Absorption stays off until the blocker is destroyed; readiness only returns cooldown
			// seconds after that.
			GetComponent<WaterAbsorber>().enabled = false;
			
			return true;
		}
		return false;
	}
	
	public void notifyBlockerDestroyed(){
		GetComponent<WaterAbsorber>().enabled = true;
		StartCoroutine(cooldownBlocker());
	}
	
	IEnumerator cooldownBlocker(){
		yield return new WaitForSeconds(cooldown);
		blockerReady = true;
	}
	
	
	
	protected virtual void IdleBegin(StateMachine.State beginState, StateMachine.State endState) {
		
	}
	
	protected virtual void IdleEnd(StateMachine.State beginState, StateMachine.State endState) {
		
	}
	
	protected virtual void IdleUpdate(StateMachine.State currentState) {
		
	}	
}
