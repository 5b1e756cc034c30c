/*
 * Plays the flower plantoid's sprite animations in response to events raised by its
 * Character_FlowerPlantoid, and toggles a separate fire overlay sprite taken from the FireLayer
 * child. Start subscribes one handler per character event, and each handler plays one clip. The
 * burning handler shows the overlay, the water-added handler leaves it as it is, and every other
 * handler hides it. Pause and resume are forwarded to the overlay so it freezes along with the
 * main sprite.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

public class AnimController_FlowerPlantoid : AnimController {
	Character_FlowerPlantoid plantoid;
	tk2dAnimatedSprite fireSprite;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		plantoid = GetComponent<Character_FlowerPlantoid>();
		Transform fireLayer = this.transform.Find("FireLayer");
		fireSprite = (fireLayer != null) ? fireLayer.GetComponent<tk2dAnimatedSprite>() : null;
		
		if(plantoid == null){
			Debug.LogError("FlowerPlantoid AnimController attached to an object without a Character_FlowerPlantoid");
		}
		// Subscriptions happen in Start, so events the character raises before this Start runs are
		// not seen here.
		plantoid.NotifyIdle += HandleIdle;
		plantoid.NotifyWaterAdded += HandleWaterAdded;
		plantoid.NotifyGrowth += HandleGrowth;
		plantoid.NotifyRun += HandleRun;
		plantoid.NotifyBurning += HandleBurning;
		plantoid.NotifyDeath += HandleDeath;
		plantoid.NotifySaved += HandleSaved;
		plantoid.NotifyDance += HandleDance;
		
		Play ("idle");
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	protected virtual void HandleIdle(){
		Play ("idle");
		fireSprite.GetComponent<Renderer>().enabled = false;
	}
	
	protected virtual void HandleWaterAdded(){
		if(plantoid.IsInState("idle")){
			// Starts the cheer only when nothing is playing or a different clip is playing, so
			// repeated water hits during a cheer neither restart it nor replay the sound.
			if(!sprite.Playing || sprite.getClipId() != sprite.GetClipIdByName("cheer")){
				Play ("cheer", onCheerComplete);
				if(SoundManager_BB != null) SoundManager_BB.PlaySound(SoundManager_BB.SoundType.TF_Cheer);
			}
		}
		
	}
	
	protected virtual void HandleGrowth(){
		Play ("grow");
		fireSprite.GetComponent<Renderer>().enabled = false;
	}
	
	protected virtual void HandleRun(){
		Play ("run");
		fireSprite.GetComponent<Renderer>().enabled = false;
	}
	
	protected virtual void HandleBurning(){
		Play ("burning");
		fireSprite.GetComponent<Renderer>().enabled = true;
	}
	
	protected virtual void HandleDeath(){
		Play ("death");
		fireSprite.GetComponent<Renderer>().enabled = false;
	}
	
	protected virtual void HandleSaved(){
		Play ("cheer");
		fireSprite.GetComponent<Renderer>().enabled = false;
	}
	
	protected virtual void HandleDance(){
		Play ("dance");
		fireSprite.GetComponent<Renderer>().enabled = false;
	}

	
	protected void onCheerComplete(string animName){
		// The character may have left idle while the cheer played, in which case the newer state's
		// clip is kept.
		if(plantoid.IsInState("idle")){
			Play("idle");
		}
	}
	
	public override void OnPause () {
		base.OnPause();
		fireSprite.Pause();
	}
	
	public override void OnResume () {
		base.OnResume();
		fireSprite.Resume();
	}
}
