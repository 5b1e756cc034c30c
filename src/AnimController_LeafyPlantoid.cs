/*
 * Plays the leafy plantoid's clips, named by stage number and action: "0 spawn", then "1 idle",
 * then on each growth-stage change the old stage's grow clip followed by the current stage's idle
 * clip.
 */
using UnityEngine;

public class AnimController_LeafyPlantoid : AnimController {
	private Character_LeafyPlantoid plantoid;
	
	protected override void Awake() {
		base.Awake();
	} 
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		
		plantoid = GetComponent<Character_LeafyPlantoid>();
		plantoid.NotifyGrowthStageUpdate += handleGrowthStageUpdate;
		
		Play ("0 spawn", handleSpawnAnimComplete);
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	protected void handleSpawnAnimComplete(string animName){
		Play("1 idle");
	}
	
	protected void handleGrowthStageUpdate(int newGrowthStage, int oldGrowthStage){
		// Going from stage 2 to 3 plays "2 grow", then "3 idle".
		Play(""+oldGrowthStage+" grow", handleGrowAnimComplete);
	}
	
	protected void handleGrowAnimComplete(string animName){
		Play(""+plantoid.GrowthStage+" idle");
	}
}
