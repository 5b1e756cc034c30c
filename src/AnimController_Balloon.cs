/*
 * Drives a balloon sprite's look from events raised by a Balloon component on the same object.
 * Volume changes set a target scale, which is tweened, and resize both sphere colliders. Stage
 * changes move the state machine between one idle state per AnimationData entry, while burst,
 * explode and flight events go to fixed states. An idle state plays a transition clip and then the
 * idle clip, while the sprite root sways back and forth until the state ends. Hits snap a stretch
 * onto the scale and tween it back out, a child fx sprite plays optional effect clips, and pausing
 * disables the tweens.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class AnimController_Balloon : AnimController {
	
	[System.Serializable]
	public class AnimationData : IComparable<AnimationData> {
		public string name = "fillState";
		public string stageName = "balloonStage";
		public string idleAnim = "idle";
		public string fillAnim = "fill";
		public string explodeAnim = "explode";
		public string flightAnim = "flight";
		public string fxAnim = string.Empty;
		public string flightFxAnim = string.Empty;
		public string burstFxAnim = string.Empty;
		public string explodeFxAnim = string.Empty;
		public string transitionSuccessAnim = "transitionSuccess";
		public string transitionFailureAnim = "transitionFailure";
		
		/// <summary>
		/// A null other compares as smaller, so nulls sort ahead of real entries; otherwise entries
		/// are ordered by name.
		/// </summary>
		public int CompareTo(AnimationData other) {
			if (other == null) {
				return 1;
			}			
			return name.CompareTo(other.name);
		}
	}
	
	public List<AnimationData> animationData;
	
	public tk2dAnimatedSprite fxSpriteTemplate;
	
	/// <summary>
	/// While idle, this is added to the sprite and subtracted from the sprite root, so the sway
	/// pivots about a point offset from the sprite (1.25 units above it by default) while the
	/// sprite's own position stays where it was.
	/// </summary>
	public Vector3 idleOffset = new Vector3(0f, -1.25f, 0f);
	/// <summary>
	/// Volume maps linearly to scale between (scaleMinVolume, scaleMin) and (scaleMaxVolume,
	/// scaleMax). With the defaults both scales are 1, so every volume gives 1.
	/// </summary>
	public float scaleMin = 1f;
	public float scaleMinVolume = 3f;
	public float scaleMax = 1f;
	public float scaleMaxVolume = 27f;
	public float scaleInterpDuration = 0.1f;
	
	/// <summary>
	/// PlayFill jumps the whole object by this offset and tweens it back over pumpBounceDuration.
	/// </summary>
	public Vector3 pumpBounceOffset = new Vector3(0f, -0.25f, 0f);
	public float pumpBounceDuration = 0.1f;
	
	/// <summary>
	/// Base scale from volume, plus a per-axis stretch added on top. GetBalancedScale combines the
	/// two, and every setter writes z as 1.
	/// </summary>
	private Vector3 targetScale;
	private Vector3 targetStretch;
	
	private SphereCollider sphereCollider;	
	private SphereCollider triggerCollider;
	
	/// <summary>
	/// Seconds per swing and the current swing angle in degrees; ReverseTweenAngle flips the sign
	/// each time a swing ends.
	/// </summary>
	private float idleSwayDuration = 0.8f;	
	private float idleAngle = 4f;
	
	private Tweener bounceTweener;
	private Tweener idleAngleTweener;
	private Tweener scaleTweener;
	
	/// <summary>
	/// Stage data last entered or reported. Flight, explode and burst begins read it, and
	/// GetAnimationDataForStage uses it as a cache.
	/// </summary>
	private AnimationData currentAnimationData;
	
	/// <summary>
	/// Copy of fxSpriteTemplate made in Start and parented to the sprite; hidden whenever no fx
	/// clip plays.
	/// </summary>
	private tk2dAnimatedSprite fxSprite;
	private Transform spriteRoot;
	
	/// <summary>
	/// Reset, flight, explode and burst state data carry nothing; only the idle data holds an
	/// AnimationData.
	/// </summary>
	public class StateData_Reset : StateMachine.StateData {
		public StateData_Reset() {
		}
	}
	public class StateData_Idle : StateMachine.StateData {
		public AnimationData data;
		public StateData_Idle(AnimationData data) {
			this.data = data;
		}
	}
	
	public class StateData_Flight : StateMachine.StateData {
		public StateData_Flight() {
		}
	}
	
	public class StateData_Explode : StateMachine.StateData {
		public StateData_Explode() {
		}
	}
	public class StateData_Burst : StateMachine.StateData {
		public StateData_Burst() {
		}
	}
	
	/// <summary>
	/// Registers reset, then one idle state per stage entry, then flight, explode and burst.
	/// </summary>
	protected override void InitStates() {
		base.InitStates();
		
		AddState(new StateMachine.State("reset", new StateData_Reset(), ResetUpdate, ResetBegin, ResetEnd));
		
		InitAnimationStates();
		
		AddState(new StateMachine.State("flight", new StateData_Flight(), FlightUpdate, FlightBegin, FlightEnd, Flight_IsTransitionInAllowed, Flight_IsTransitionOutAllowed));
		AddState(new StateMachine.State("explode", new StateData_Explode(), ExplodeUpdate, ExplodeBegin, ExplodeEnd, Explode_IsTransitionInAllowed, Explode_IsTransitionOutAllowed));
		AddState(new StateMachine.State("burst", new StateData_Burst(), BurstUpdate, BurstBegin, BurstEnd, Burst_IsTransitionInAllowed, Burst_IsTransitionOutAllowed));
	}
	
	/// <summary>
	/// Sorts the serialized list in place by name, so stage states are added in name order; null
	/// entries are skipped.
	/// </summary>
	protected void InitAnimationStates() {
		animationData.Sort();
		
		foreach(AnimationData data in animationData) {
			if (data == null) {
				continue;
			}				
			StateData_Idle stateData = new StateData_Idle(data);
			AddState(new StateMachine.State(data.name, stateData, IdleUpdate, IdleBegin, IdleEnd, Idle_IsTransitionInAllowed, Idle_IsTransitionOutAllowed));
		}
	}
	
	/// <summary>
	/// base.Awake looks for a sprite on this object. That reference is replaced here by the one
	/// under SpriteRoot/Sprite, whose clip completion is then routed to OnAnimClipComplete.
	/// </summary>
	protected override void Awake() {		
		base.Awake();
		
		spriteRoot = transform.Find("SpriteRoot").GetComponent<Transform>();		
	
		sprite = spriteRoot.Find("Sprite").GetComponent<tk2dAnimatedSprite>();
				
		if (sprite == null) {
			Debug.Log("AnimController_Balloon: Missing animated sprite: " + this);
		}
		
		sprite.animationCompleteDelegate += OnAnimClipComplete;
		
		// The body collider is on the sprite object and the trigger is a separate child;
		// SetCollisionRadius gives both the same radius.
		sphereCollider = sprite.GetComponent<SphereCollider>();
		if (sphereCollider == null) {			
			Debug.Log("!! -- AnimController_Balloon: Unable to find SphereCollider.");
		}	
		
		triggerCollider = transform.Find("Balloon_Trigger").GetComponent<SphereCollider>();
		if (triggerCollider == null) {
			Debug.LogError("AnimController_Balloon: Unable to find trigger collider in child.");
		}	
		
		// Each Balloon event is routed to a Notify_ method below; without the component none of
		// them is subscribed.
		Balloon balloon = GetComponent<Balloon>();
		if (balloon != null) {
			balloon.OnVolumeUpdate += Notify_BalloonVolumeUpdate;
			balloon.OnStageUpdate += Notify_BalloonStageUpdate;
			balloon.OnBurst += Notify_Burst;
			balloon.OnExplode += Notify_Explode;
			balloon.OnFlight += Notify_Flight;
		}
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		// Scale starts at 1 with no stretch until the first volume update arrives.
		targetScale = new Vector3(1f, 1f, 1f);
		targetStretch = new Vector3(0f, 0f, 0f);
		
		fxSprite = Instantiate<tk2dAnimatedSprite>(fxSpriteTemplate);
		fxSprite.name = "fx";
		// Parented to the sprite, so it follows the sprite's sway and scale. It sits at local z -1
		// and stays hidden until PlayFXAnim shows it.
		fxSprite.transform.parent = sprite.transform;
		
		fxSprite.transform.localPosition = new Vector3(0, 0, -1);
		
		fxSprite.GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	/// <summary>
	/// An unfinished scale tween is completed, so the sprite jumps to that tween's end, and then
	/// killed. A new EaseOutBounce tween toward GetBalancedScale starts from wherever the sprite
	/// now is.
	/// </summary>
	public void UpdateScale_Interp(float duration = 0.4f) {
		Vector3 balancedScale = GetBalancedScale();
		if (scaleTweener != null) {
			scaleTweener.Complete();
			scaleTweener.Kill();						
		}
				
		scaleTweener = HOTween.To(sprite, duration, new TweenParms().Prop("scale", balancedScale).Ease(EaseType.EaseOutBounce));		
	}
	
	/// <summary>
	/// Kills the tween without completing it, so the sprite goes straight from its current scale to
	/// the balanced one.
	/// </summary>
	public void UpdateScale_Instant() {
		Vector3 balancedScale = GetBalancedScale();
		if (scaleTweener != null) {			
			scaleTweener.Kill();						
		}			
		sprite.scale = balancedScale;
	}
	
	public void SetCollisionRadius(float radius) {
		sphereCollider.radius = radius;
					
		triggerCollider.radius = radius;
	}
	
	/// <summary>
	/// Squashes the sprite along the axis facing the hit, then bounces back. direction points from
	/// the rigidbody's center of mass to the first contact. Its angle is compared with the z
	/// rotation: differences within 25 degrees of 0, 180 or 360 squash x, and all others squash y.
	/// Example: at a speed of 40, forceFactor is 0.5, so with scale x 1 the stretch is -0.2; speeds
	/// of 80 and up give the full -0.4 times the scale.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		Vector3 centerOfMass = GetComponent<Rigidbody>().worldCenterOfMass;
		Vector3 direction = collision.contacts[0].point - centerOfMass;
		direction.Normalize();
		
		double degrees = BBLayer.GetRotationFromDirection(direction);
		double diff = Math.Abs(transform.eulerAngles.z - degrees);

		float forceFactor = Mathf.Clamp(collision.relativeVelocity.magnitude / 80, 0, 1);

		if (diff < 25 || (diff > 155 && diff < 205) || diff > 335) {
			// The original stretch is restored right after the snap, so the tween eases from the
			// squashed scale back to the unstretched one.
			float orig_x = targetStretch.x;
			float stretch = sprite.scale.x * -0.4f * forceFactor;
			
			SetTargetStretchScale_X(stretch + orig_x);
			UpdateScale_Instant();

			SetTargetStretchScale_X(orig_x);
			UpdateScale_Interp();			
		} else {
			float orig_y = targetStretch.y;
			float stretch = (sprite.scale.y) * -0.4f * forceFactor;
			
			SetTargetStretchScale_Y(stretch + orig_y);
			UpdateScale_Instant();
						
			SetTargetStretchScale_Y(orig_y);
			UpdateScale_Interp();
		}		
	}
	
	/// <summary>
	/// The setters only store targets; nothing changes on screen until UpdateScale_Instant or
	/// UpdateScale_Interp runs.
	/// </summary>
	public void SetTargetScale(float target_x, float target_y) {
		Vector3 newScale = new Vector3(target_x, target_y, 1f);
		targetScale = newScale;
	}
	
	public void SetTargetScale_X(float target_x) {
		Vector3 newScale = new Vector3(target_x, targetScale.y, 1f);
		targetScale = newScale;
	}
	
	public void SetTargetScale_Y(float target_y) {
		Vector3 newScale = new Vector3(targetScale.x, target_y, 1f);
		targetScale = newScale;
	}
	
	public void SetTargetStretchScale(float target_x, float target_y) {
		Vector3 newScale = new Vector3(target_x, target_y, 1f);
		targetStretch = newScale;		
	}
	
	public void SetTargetStretchScale_X(float target_x) {
		Vector3 newScale = new Vector3(target_x, targetStretch.y, 1f);
		targetStretch = newScale;		
	}
	
	public void SetTargetStretchScale_Y(float target_y) {
		Vector3 newScale = new Vector3(targetStretch.x, target_y, 1f);
		targetStretch = newScale;		
	}

	/// <summary>
	/// Each axis is its base plus its own stretch, minus half the other axis's stretch, so
	/// squashing one axis widens the other; each axis is floored at 0.3. Example: scale 1 with
	/// stretch x -0.2 gives (0.8, 1.1); stretch x -2 gives x clamped to 0.3 and y 2.0.
	/// </summary>
	public Vector3 GetBalancedScale() {
		float finalXScale = targetScale.x + targetStretch.x;
		float finalYScale = targetScale.y + targetStretch.y;
				
		float finalX = (float)Math.Max(finalXScale - (targetStretch.y * 0.5f), 0.3);
		float finalY = (float)Math.Max(finalYScale - (targetStretch.x * 0.5f), 0.3);
		
		Vector3 balancedScale = new Vector3(finalX, finalY, 1f);
		return balancedScale;
	}
		
	/// <summary>
	/// Linear and unclamped, so volumes outside the range extrapolate. Equal scales or equal
	/// volumes return scaleMax, which also avoids dividing by zero. Example: scaleMin 1 at volume 3
	/// and scaleMax 2 at volume 27 give factor 0.5 and scale 1.5 for volume 15, and scale 2.5 for
	/// volume 39.
	/// </summary>
	protected float ScaleFromVolume(float inVolume) {
		if (scaleMax == scaleMin || scaleMaxVolume == scaleMinVolume) {
			return scaleMax;
		}
		
		float currentVolumeFactor = (inVolume - scaleMinVolume) / (scaleMaxVolume - scaleMinVolume);
		
		float scaleVal = scaleMin + ((scaleMax - scaleMin) * currentVolumeFactor);
		
		return scaleVal;
	}
	
	/// <summary>
	/// Returns the cached entry when its stage matches. Otherwise it returns the first list entry
	/// with that stageName, or null if none has it.
	/// </summary>
	public AnimationData GetAnimationDataForStage(string stageName) {
		// Matches the cached entry and the list entries by stageName; their name is the state name.
		if (currentAnimationData != null && stageName == currentAnimationData.stageName) {
			return currentAnimationData;
		}
		
		foreach(AnimationData data in animationData) {
			if (data.stageName.Equals(stageName)) {				
				return data;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Example: bounds extents (1.5, 2) give radius 2 on both colliders.
	/// </summary>
	public void UpdateCollision() {
		Bounds bounds = sprite.GetBounds();
	
		float radius = Math.Max(bounds.extents.x, bounds.extents.y);
					
		SetCollisionRadius(radius);
	}

	/// <summary>
	/// Switches only when the stage maps to an entry whose state isn't already current. The cache
	/// changes only when GotoState returns true, so a refused transition keeps the old data.
	/// </summary>
	protected void UpdateVisualState(string stageName) {
		AnimationData animData = GetAnimationDataForStage(stageName);
		
		if (animData != null && animData.name != this.GetCurrentStateName()) {
			if (GotoState(animData.name)) {
				currentAnimationData = animData;
			}
		}
	}
	
	/// <summary>
	/// The same factor is used for both axes; the scale tweens over scaleInterpDuration and the
	/// colliders are resized.
	/// </summary>
	public void Notify_BalloonVolumeUpdate(Balloon balloon, float newVolume, float oldVolume) {
		float newScaleFactor = ScaleFromVolume(newVolume);
		SetTargetScale(newScaleFactor, newScaleFactor);
		UpdateScale_Interp(scaleInterpDuration);
		UpdateCollision();		
	}
	
	/// <summary>
	/// Only the new stage name decides the state.
	/// </summary>
	public void Notify_BalloonStageUpdate(Balloon balloon, string newStage, string oldStage, bool bursting) {
		UpdateVisualState(newStage);
		
	}
	
	/// <summary>
	/// The data is cached before the state change because BurstBegin reads currentAnimationData. If
	/// no entry matches, the cache becomes null and BurstBegin plays nothing. Notify_Explode and
	/// Notify_Flight follow the same pattern.
	/// </summary>
	public void Notify_Burst(Balloon balloon, string stageName) {
		currentAnimationData = GetAnimationDataForStage(stageName);
		GotoState("burst");
	}
	
	public void Notify_Explode(Balloon balloon, string stageName) {
		currentAnimationData = GetAnimationDataForStage(stageName);
		GotoState("explode");
	}
	
	public void Notify_Flight(Balloon balloon, string stageName) {
		currentAnimationData = GetAnimationDataForStage(stageName);
		GotoState("flight");
	}
	
	/// <summary>
	/// Shows the fx sprite only for a non-empty name that matches a clip (GetClipIdByName not -1).
	/// Otherwise it stops and hides the sprite, so an empty or unknown name clears any running
	/// effect.
	/// </summary>
	protected void PlayFXAnim(string animName) {
		if(fxSprite == null) {
			return;
		}
					
		if (animName != string.Empty && fxSprite.GetClipIdByName(animName) != -1) {
			fxSprite.Play(animName);
			fxSprite.GetComponent<Renderer>().enabled = true;					
		} else {
			fxSprite.Stop();
			fxSprite.GetComponent<Renderer>().enabled = false;					
		}
	}
	
	/// <summary>
	/// A direct cast, so passing another state's data throws InvalidCastException; the other
	/// GetData_ methods behave the same way.
	/// </summary>
	public StateData_Reset GetData_Reset(StateMachine.State state) {
		return ((StateData_Reset)state.data);
	}
	
	protected bool Reset_IsTransitionOutAllowed(StateMachine.State newState) {
		return true;
	}
	
	protected void ResetBegin(StateMachine.State beginState, StateMachine.State endState) {
	}
	
	protected void ResetEnd(StateMachine.State beginState, StateMachine.State endState) {
	}
	
	protected void ResetUpdate(StateMachine.State currentState) {
	}
	
	public StateData_Idle GetData_Idle(StateMachine.State state) {
		return ((StateData_Idle)state.data);
	}
	
	protected bool Idle_IsTransitionInAllowed(StateMachine.State oldState) {
		return true;
	}
	
	protected bool Idle_IsTransitionOutAllowed(StateMachine.State newState) {
		return true;
	}
	
	/// <summary>
	/// Plays the stage's transition clip (then idle) and its fx clip, starts the sway and shifts
	/// the pivot. IdleEnd undoes each of these, so every IdleBegin must be paired with one IdleEnd
	/// or the offsets accumulate.
	/// </summary>
	protected void IdleBegin(StateMachine.State beginState, StateMachine.State endState) {
		StateData_Idle stateData = GetData_Idle(beginState);
		
		PlayTransitionSuccessAnim(stateData);
		
		if (stateData != null && stateData.data != null) {
			PlayFXAnim(stateData.data.fxAnim);
		}
		
		StartIdleTween(idleAngle);
			
		sprite.transform.localPosition += idleOffset;
		spriteRoot.transform.localPosition -= idleOffset;
	}
	
	/// <summary>
	/// Flips the sign and tweens by twice the angle, relative to the current rotation. With
	/// idleAngle 4, the first swing goes from 0 to +4, then -8 to reach -4, then +8 back to +4, and
	/// so on. idleAngle keeps its sign between idle states, so a later IdleBegin may first swing
	/// the other way.
	/// </summary>
	public void ReverseTweenAngle() {
		idleAngle = -idleAngle;
		StartIdleTween(idleAngle * 2);
	}
	
	/// <summary>
	/// Each swing's completion calls ReverseTweenAngle, so the sway keeps running until IdleEnd
	/// kills the tween.
	/// </summary>
	protected void StartIdleTween(float angle) {		
		idleAngleTweener = HOTween.To(spriteRoot, idleSwayDuration, new TweenParms().Prop("localEulerAngles", new Vector3(0, 0, angle), true).Ease(EaseType.EaseInOutQuad).OnComplete(ReverseTweenAngle));
	}
	
	/// <summary>
	/// The root rotation is zeroed after the offsets are undone, so the next sway starts from rest.
	/// </summary>
	protected void IdleEnd(StateMachine.State beginState, StateMachine.State endState) {
		idleAngleTweener.Kill();		
		
		fxSprite.GetComponent<Renderer>().enabled = false;			
		fxSprite.Stop();
		
		sprite.transform.localPosition -= idleOffset;
		spriteRoot.transform.localPosition += idleOffset;
		
		spriteRoot.transform.localEulerAngles = new Vector3(0, 0, 0);
	}
	
	protected void IdleUpdate(StateMachine.State currentState) {
	}
	
	/// <summary>
	/// GetStateData is cast with as, so outside an idle state PlayIdleAnim receives null and
	/// returns.
	/// </summary>
	public void TransitionSuccessComplete(string animName) {
		OnAnimComplete -= TransitionSuccessComplete;
		
		PlayIdleAnim(GetStateData() as StateData_Idle);
	}
	
	/// <summary>
	/// The idle clip plays with no completion callback, and the colliders are resized to the
	/// sprite's bounds.
	/// </summary>
	protected void PlayIdleAnim(StateData_Idle idleData) {
		if (idleData == null || idleData.data == null) {
			return;
		}
		
		if (idleData.data.idleAnim != string.Empty) {
			Play(idleData.data.idleAnim, null);
			
			UpdateCollision();
		}
	}
	
	/// <summary>
	/// The fill clip plays only in an idle state with a non-empty fillAnim, and it returns to idle
	/// through FillComplete; the bounce runs either way.
	/// </summary>
	public void PlayFill() {
		StateData_Idle idleData = GetStateData() as StateData_Idle;
		if (idleData != null && idleData.data.fillAnim != null && idleData.data.fillAnim != string.Empty) {
			Play(idleData.data.fillAnim, FillComplete);
		}
		
		StartCoroutine(playFillBounce());
	}
	
	private IEnumerator playFillBounce() {
		// An unfinished bounce is completed first, so the jump starts from its rest position; then
		// jumps by the offset and tweens back by the same amount.
		if (bounceTweener != null && !bounceTweener.isComplete) {
			bounceTweener.Complete();
		}
		
		// With the default offset (0, -0.25), the object drops 0.25 at once and eases back up over
		// 0.1 s with EaseInQuint.
		transform.localPosition = transform.localPosition + pumpBounceOffset;
			
		bounceTweener = HOTween.To(transform, pumpBounceDuration, new TweenParms().Prop("localPosition", transform.localPosition - pumpBounceOffset).Ease(EaseType.EaseInQuint));

		yield return StartCoroutine(bounceTweener.WaitForCompletion());		
	}
	
	
	public void FillComplete(string animName) {
		PlayIdleAnim(GetStateData() as StateData_Idle);
	}
	
	/// <summary>
	/// TransitionSuccessComplete, the callback, moves on to the idle clip; an empty
	/// transitionSuccessAnim goes straight to idle.
	/// </summary>
	protected void PlayTransitionSuccessAnim(StateData_Idle idleData) {		
		if (idleData == null || idleData.data == null) {
			Debug.LogError("AnimController_Balloon:PlayTransitionInAnim: idleData is null.");
		}
		
		if (idleData.data.transitionSuccessAnim != string.Empty) {
			Play(idleData.data.transitionSuccessAnim, TransitionSuccessComplete);
		} else {
			PlayIdleAnim(idleData);
		}
	}
	
	public StateData_Flight GetData_Flight(StateMachine.State state) {
		return ((StateData_Flight)state.data);
	}
	
	protected bool Flight_IsTransitionInAllowed(StateMachine.State oldState) {
		return true;
	}
	
	protected bool Flight_IsTransitionOutAllowed(StateMachine.State newState) {
		return true;
	}
	
	/// <summary>
	/// Nothing plays without cached data or with an empty flightAnim; the flight fx is tried only
	/// after a flight clip has started.
	/// </summary>
	protected void FlightBegin(StateMachine.State beginState, StateMachine.State endState) {
		if (currentAnimationData != null && currentAnimationData.flightAnim != string.Empty) {
			Play(currentAnimationData.flightAnim, null);
		
			UpdateCollision();
		
			if (currentAnimationData.flightFxAnim != string.Empty) {
				PlayFXAnim(currentAnimationData.flightFxAnim);
			}
		}
	}
	
	protected void FlightEnd(StateMachine.State beginState, StateMachine.State endState) {
	}
	
	protected void FlightUpdate(StateMachine.State currentState) {
	}
	
	public StateData_Explode GetData_Explode(StateMachine.State state) {
		return ((StateData_Explode)state.data);
	}
	
	protected bool Explode_IsTransitionInAllowed(StateMachine.State oldState) {
		return true;
	}
	
	/// <summary>
	/// Only a move to the state named reset passes this check; burst uses the same rule.
	/// </summary>
	protected bool Explode_IsTransitionOutAllowed(StateMachine.State newState) {
		return newState.Name == "reset";
	}
	
	protected void ExplodeBegin(StateMachine.State beginState, StateMachine.State endState) {
		if (currentAnimationData != null && currentAnimationData.explodeAnim != string.Empty) {
			Play(currentAnimationData.explodeAnim, null);
		}
	}
	
	protected void ExplodeEnd(StateMachine.State beginState, StateMachine.State endState) {
	}
	
	protected void ExplodeUpdate(StateMachine.State currentState) {
	}
	
	public StateData_Burst GetData_Burst(StateMachine.State state) {
		return ((StateData_Burst)state.data);
	}
	
	protected bool Burst_IsTransitionInAllowed(StateMachine.State oldState) {
		return true;
	}
	
	protected bool Burst_IsTransitionOutAllowed(StateMachine.State newState) {
		return newState.Name == "reset";
	}
	
	/// <summary>
	/// Burst plays the cached stage's transitionFailureAnim with no completion callback; with no
	/// cached data or an empty name it plays nothing.
	/// </summary>
	protected void BurstBegin(StateMachine.State beginState, StateMachine.State endState) {
		if (currentAnimationData != null && currentAnimationData.transitionFailureAnim != string.Empty) {
			Play (currentAnimationData.transitionFailureAnim, null);
		}
	}
	
	protected void BurstEnd(StateMachine.State beginState, StateMachine.State endState) {
	}
	
	protected void BurstUpdate(StateMachine.State currentState) {
	}
	
	/// <summary>
	/// Base pause pauses the sprite. Here each tween is disabled instead of killed, so OnResume
	/// re-enables the same tweeners.
	/// </summary>
	public override void OnPause() {
		base.OnPause();
		EnableTweener(idleAngleTweener, false);
		EnableTweener(bounceTweener, false);
		EnableTweener(scaleTweener, false);
	}
	
	public override void OnResume() {
		base.OnResume();
		EnableTweener(idleAngleTweener, true);
		EnableTweener(bounceTweener, true);
		EnableTweener(scaleTweener, true);
	}
	
	/// <summary>
	/// Tweeners that were never created are skipped.
	/// </summary>
	private void EnableTweener(Tweener tweener, bool toEnable) {
		if (tweener != null) {		
			tweener.enabled = toEnable;	
		}
	}	
}
