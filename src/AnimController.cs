/*
 * Plays named clips on a tk2dAnimatedSprite for a state-machine object and relays each clip's end
 * as OnAnimComplete. Play drops every earlier subscriber before adding its own callback, so only
 * the latest caller hears the end. Pause and resume reach the sprite too.
 */
using UnityEngine;
using Holoville.HOTween;

public class AnimController : StateMachineObject {

	protected tk2dAnimatedSprite sprite;

	protected override void Awake () {
		base.Awake();
		sprite = GetComponent<tk2dAnimatedSprite>();
		
		if (sprite == null) {
			return;
		}
		
		sprite.animationCompleteDelegate += OnAnimClipComplete;
	}

	public delegate void AnimCompleteDelegate(string animName);
	public event AnimCompleteDelegate OnAnimComplete;
	
	protected void OnAnimClipComplete(tk2dAnimatedSprite sprite, int clipId) {
		// The name passed on is taken from CurrentClip, the clip that just ended.
		if (OnAnimComplete != null)
			OnAnimComplete(sprite.CurrentClip.name);
	}
	
	public virtual void Play(string animName, AnimCompleteDelegate completionDelegate = null) {
		OnAnimComplete = null;
		
		if (completionDelegate != null)
			OnAnimComplete += completionDelegate;
		
		sprite.Play(animName);
	}
	
	public virtual void FlipX() {
		sprite.FlipX = !sprite.FlipX;
	}
	
	public override void OnPause() {
		base.OnPause();
		sprite.Pause();
	}
	
	public override void OnResume() {
		base.OnResume();
		sprite.Resume();
	}
}
