/*
 * Melee fighter character driven by a named state machine with the states spawn, idle, walk,
 * fight, hit_react, dying and dead. Spawn plays its animation and asks the AI for a decision when
 * the animation finishes. Idle holds for a random time and then requests another decision, and
 * fight strikes the stored target partway through the attack before returning to idle. Balloons,
 * explosions and absorbed water lower Health or trigger hit reactions, and a Health change down to
 * zero moves to dying. Dying disables AI and colliders, awards points and after two seconds goes
 * to dead, which destroys the object.
 */
using UnityEngine;

using AnimationOrTween;

[AddComponentMenu("Brigade/Character/FireDude")]
public class Character_Fighter : Character
{
    /// <summary>
    /// Update calls through this delegate, so it must be set (Start does so) before the first
    /// Update; OnPause and OnResume swap it.
    /// </summary>
    delegate void UpdateDelegate();
    UpdateDelegate ActiveUpdate;

    public delegate void CharacterEvent ( Character sender );
    /// <summary>
    /// Raised from HitReactEnd whenever the hit_react state is left.
    /// </summary>
    public event CharacterEvent NotifyHitReactComplete;
    /// <summary>
    /// Raised when the spawn animation finishes and when an idle hold expires, asking a listener to
    /// choose the next state.
    /// </summary>
    public event CharacterEvent RequestAIDecision;

	public SoundManager_BB.SoundType	spawnSound;
	public SoundManager_BB.SoundType	attackSound;
	public SoundManager_BB.SoundType	hitReactSound;
	public SoundManager_BB.SoundType	dyingSound;

    protected AnimController animController;
    /// <summary>
    /// Balloon stage index thresholds: an index at or above heavy gives a heavy reaction, at or
    /// above light but below heavy a medium one, and below light none.
    /// </summary>
    public int hitReactionLightThreshold;
    public int hitReactionHeavyThreshold = 5;
    /// <summary>
    /// The idle hold time is drawn between idleLockMin and idleLockMax, in seconds.
    /// </summary>
    public float idleLockMin;
    public float idleLockMax = 0.5f;

    /// <summary>
    /// Seconds after fight begins when the hit lands and when the attack ends; with the defaults
    /// the strike comes at 0.75 s and idle follows at 1 s.
    /// </summary>
    public float attackTriggerTime = 0.75f;
    public float attackTime = 1f;

    //  attack
    float attackTriggerTimer;
    float attackTimer;

    //  dying
    float dyingTimer;
    /// <summary>
    /// Seconds spent in dying before moving to dead.
    /// </summary>
    const float dyingTime = 2.0f;

    //  Classes

    public class StateData_Idle : StateMachine.StateData
    {
        /// <summary>
        /// Seconds left before idle may be left freely; IdleUpdate counts it down.
        /// </summary>
        public float duration = 0f;
        public bool exitAllowed = false;
    };

    public class StateData_Fight : StateMachine.StateData
    {
        /// <summary>
        /// When null, OnHitTrigger does nothing.
        /// </summary>
        public GameObject target = null;
    };

    class StateData_HitReact : StateMachine.StateData
    {
        /// <summary>
        /// Set before entering hit_react to choose the heavy or medium animation.
        /// </summary>
        public bool heavyReaction = false;
    }

    protected override void Awake ()
    {
        base.Awake();
        animController = GetComponent<AnimController>();
    }
    protected override void Start ()
    {
        base.Start();

        // Health is reset to its initial value on each Start, before the spawn state begins.
        attr_character.Health = attr_character.health_initial;

        // Characters not spawned ascending are mirrored horizontally.
        if ( !trackAttributes.spawnAttributes.bAscending )
        {
            animController.FlipX();
        }

        ActiveUpdate = new UpdateDelegate( MainUpdate );

        GotoState("spawn");
    }

    protected override void Update ()
    {
        // Routes to MainUpdate or PausedUpdate, and both of them run the base update.
        ActiveUpdate.Invoke();
    }
    
    protected override void InitStates ()
    {
        // Seven states are added after the base ones; idle, hit_react, dying and dead carry
        // transition-out guards, and since dying only leaves for dead and dead never leaves, a
        // death cannot be undone.
        base.InitStates();

        //  SPAWN ---------------------------------------------------------------------
        this.AddState( new StateMachine.State( "spawn", null, SpawnUpdate, SpawnBegin, SpawnEnd ) );

        //  IDLE ----------------------------------------------------------------------- 
        //  
        this.AddState( new StateMachine.State( "idle", new StateData_Idle(),
                            IdleUpdate, IdleBegin, IdleEnd, null,
                            IdleTransitionOutAllowed ) );
        
        //  WALK -----------------------------------------------------------------------

        this.AddState( new StateMachine.State( "walk", null, WalkUpdate, WalkBegin, WalkEnd ) );
        
        //  FIGHT ----------------------------------------------------------------------

        this.AddState( new StateMachine.State( "fight", new StateData_Fight(),
                            FightUpdate, FightBegin, FightEnd ) );

        //  HIT_REACT ------------------------------------------------------------------
        this.AddState( new StateMachine.State( "hit_react", new StateData_HitReact(),
                            HitReactUpdate, HitReactBegin, HitReactEnd, null,
                            HitReactTransitionOutAllowed ) );
        
        //  DYING ----------------------------------------------------------------------
        
        this.AddState( new StateMachine.State( "dying", null,
                            DyingUpdate, DyingBegin, DyingEnd, null,
                            DyingTransitionOutAllowed ) );
        
        //  DEAD -----------------------------------------------------------------------
        
        this.AddState( new StateMachine.State( "dead", null,
                            DeadUpdate, DeadBegin, DeadEnd, null,
                            DeadTransitionOutAllowed ) );
    }

    /// <summary>
    /// Every impact is treated as damage only; no hit reaction is chosen here.
    /// </summary>
    protected override void handleBalloonImpact ( Balloon balloon )
    {
        TakeDamageFromBalloon( balloon );
    }

    protected override void TakeDamageFromBalloon ( Balloon balloon )
    {
        // Log this hit event
        ObjectEvent_BalloonImpact impactEvent = new ObjectEvent_BalloonImpact(Time.time, ObjectID, balloon.BalloonID, levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, levelController.CurrentLevelInstanceID, levelController.TimeInGameplay);
        // The impact is queued for logging before damage is applied, so it is recorded even when
        // this hit kills.
        logger.QueueMessage(impactEvent);

        // Generate Event Log
		if ( locLogTracker != null )
		{
			locLogTracker.SendLog ();	
		}

        // Counts the characters this balloon has struck.
        balloon.NumCharactersStruck += 1;

        // Health drops by the balloon's damage before its hit conditions are copied on.
        attr_character.Health -= balloon.GetDamage();

        //apply hit conditions
        ApplyHitConditionsFromBalloon(balloon);
    }

    protected override void handleWaterChanged ( Attribute_Basic sender, int water, int waterDelta )
    {
        base.handleWaterChanged( sender, water, waterDelta );
    }

    protected override void handleWaterAbsorbed( int waterAmount, Droplet droplet )
    {
        // Water that arrives while dying or dead is ignored, so neither Health nor the recorded
        // killer changes after death has begun.
        if ( IsInState( "dying" ) ||
             IsInState( "dead" ) )
        {
            return;
        }

        base.handleWaterAbsorbed( waterAmount, droplet );

        // The droplet is recorded as killer only when this water brings Health to zero or below;
        // e.g. Water 3 with modifier 2 against Health 6 records it, but against Health 7 it does
        // not.
        if ( attr_character.Water * waterDamageModifier >= attr_character.Health )
        {
            killer = droplet.gameObject;
        }

        // All stored water is turned into damage at once and the water pool is emptied.
        attr_character.Health -= attr_character.Water * waterDamageModifier;
        attr_character.Water = 0;

    }

    protected override void handleHealthChanged( Attribute_Basic sender, float health, float healthDelta )
    {
        base.handleHealthChanged( sender, health, healthDelta );

        // Health below float.Epsilon, which in practice means zero or negative, starts dying.
        if ( health < float.Epsilon )
        {
            GotoState( "dying" );
        }
    }

    public override void ProcessDropletAOE ( Droplet_AOEStage droplet )
    {
        base.ProcessDropletAOE( droplet );
        // AOE droplets give a hit reaction only when they came from a balloon.
        if ( droplet.SourceBalloon != null )
        {
            handleBalloonExplosion( droplet.SourceBalloon );
        }
    }
    
    public override void ProcessExplosion ( Explosion explosion )
    {
        base.ProcessExplosion( explosion );
        if (explosion.Creator != null)
        {
            // Explosions created by a balloon use the stage-based reaction; any other explosion
            // always gives a medium hit reaction.
            Balloon balloon = explosion.Creator.GetComponent<Balloon>();
            if ( balloon != null )
            {
                handleBalloonExplosion( balloon );
                return;
            }
        }

        // The flag is stored in the state's own data before the change, and HitReactBegin reads it
        // to pick the animation.
        StateData_HitReact hitReactData = GetStateData( "hit_react" ) as StateData_HitReact;
        hitReactData.heavyReaction = false;
        GotoState("hit_react");
    }

    protected virtual void handleBalloonExplosion ( Balloon balloon )
    {
        balloon.NumCharactersStruck += 1;

        StateData_HitReact hitReactData = GetStateData( "hit_react" ) as StateData_HitReact;

        // With the defaults (light 0, heavy 5), a stage index of 5 or more gives a heavy reaction
        // and 0 to 4 a medium one.
        if (balloon.GetCurrentStageIndex() >= hitReactionHeavyThreshold)
        {
            hitReactData.heavyReaction = true;
            GotoState("hit_react");
        }
        else if (balloon.GetCurrentStageIndex() >= hitReactionLightThreshold)
        {
            hitReactData.heavyReaction = false;
            GotoState("hit_react");
        }
    }

    //  IDLE -----------------------------------------------------------------------------
    protected virtual bool IdleTransitionOutAllowed ( StateMachine.State newState )
    {
        StateData_Idle data = ( StateData_Idle ) GetStateData ( "idle" );

        // Other requests are refused until IdleUpdate sets exitAllowed, but dying and hit_react
        // always get through.
        return data.exitAllowed || ( newState.Name == "dying" ) || ( newState.Name == "hit_react" );
    }

    protected virtual void IdleBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = true;
        attr_character.HealthRegenEnabled = true;
        animController.Play("idle");

        // Each entry to idle draws a fresh hold time and locks exits again.
        StateData_Idle idleData = ( StateData_Idle ) GetStateData ( "idle" );

        // Float Random.Range includes both ends, so with the defaults the hold time is between 0
        // and 0.5 seconds.
        idleData.duration = Random.Range ( idleLockMin, idleLockMax );
        idleData.exitAllowed = false;

        if ( movementController != null )
            movementController.HoldGround();
    }

    protected virtual void IdleEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = false;
    }
    
    protected virtual void IdleUpdate ( StateMachine.State currentState )
    {
        StateData_Idle idleData = ( StateData_Idle ) GetStateData ( "idle" );

        if ( !idleData.exitAllowed )
        {
            idleData.duration -= Time.deltaTime;
            // The second test is true only on the frame the countdown crosses from positive to
            // zero or below; e.g. 0.1 left and a 0.3 s frame gives -0.2, and -0.2 + 0.3 > 0.
            if ( idleData.duration <= 0f && idleData.duration + Time.deltaTime > 0 )
            {
                idleData.exitAllowed = true;

                if ( RequestAIDecision != null )
                    RequestAIDecision( this );
            }
        }
    }

    //  WALK -----------------------------------------------------------------------------

    protected void WalkBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        // Walking hands control to the AI and starts forward movement once; WalkUpdate does
        // nothing, so the movement continues until another state takes over.
        AIEnabled = true;
        attr_character.HealthRegenEnabled = true;
        animController.Play("walk");

        if ( movementController != null )
            movementController.MoveForward();
    }

    protected void WalkEnd ( StateMachine.State beginState, StateMachine.State endState  )
    {
        AIEnabled = false;
    }

    protected void WalkUpdate ( StateMachine.State currentState )
    {

    }

    //  FIGHT  ---------------------------------------------------------------------------

    protected virtual void FightBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        // AI stays off for the whole attack, and FightEnd turns it back on.
        AIEnabled = false;
        attr_character.HealthRegenEnabled = true;

        if (SoundManager_BB != null)
		{
			SoundManager_BB.PlaySound( attackSound );
		}

        animController.Play("attack");

        // Both timers restart on every entry to fight.
        attackTriggerTimer = attackTriggerTime;
        attackTimer = attackTime;

         if ( movementController != null )
            movementController.HoldGround();
    }

    public virtual void OnHitTrigger ()
    {
        StateData_Fight fightData = ( StateData_Fight ) GetStateData( "fight" );
        if ( fightData.target != null )
        {
            TrackObject trackObj = fightData.target.GetComponent<TrackObject>();
            // ProcessHit receives this object as the attacker and AttackDamage as the amount.
            trackObj.ProcessHit ( gameObject, AttackDamage );
        }
    }

    protected void FightEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = true;
    }

    protected void FightUpdate ( StateMachine.State currentState )
    {
        attackTriggerTimer -= Time.deltaTime;

        // Fires only on the frame the timer crosses zero, so there is one strike per attack; the
        // same crossing test ends the attack below.
        if ( attackTriggerTimer <= 0 && attackTriggerTimer + Time.deltaTime > 0 )
        {
            OnHitTrigger();
        }

        attackTimer -= Time.deltaTime;
        if ( attackTimer <= 0 && attackTimer + Time.deltaTime > 0 )
        {
            GotoState("idle");
        }
    }

    //  HIT REACT ----------------------------------------------------------------------
    private StateData_HitReact GetData_HitReact ( StateMachine.State state )
    {
        // The cast is valid only for the hit_react state's data.
        return ( StateData_HitReact ) state.data;
    }

    protected bool HitReactTransitionOutAllowed ( StateMachine.State newState )
    {
        // Only idle and dying are accepted as the next state.
        return ( newState.Name == "idle" ) || ( newState.Name == "dying" );
    }

    protected virtual void HitReactBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = false;

        if ( movementController != null )
            movementController.HoldGround();

        // Reads the heavy flag that ProcessExplosion or handleBalloonExplosion set.
        StateData_HitReact data = GetStateData() as StateData_HitReact;
        if ( data.heavyReaction )
        {
            animController.Play("hit heavy", OnReactComplete);
        }
        else
        {
            animController.Play("hit med", OnReactComplete);
        }
		if ( SoundManager_BB != null )
		{
			SoundManager_BB.PlaySound( hitReactSound );
		}
    }

    /// <summary>
    /// Callback for the end of the hit animation; returning to idle also restarts the idle hold.
    /// </summary>
    public virtual void OnReactComplete ( string animName )
    {
        GotoState("idle");
    }

    protected void HitReactEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
        // Listeners are told whenever hit_react exits, including when it exits into dying.
        if ( NotifyHitReactComplete != null )
            NotifyHitReactComplete( this );

        AIEnabled = true;
    }

    protected void HitReactUpdate ( StateMachine.State currentState )
    {

    }

     //  DYING -----------------------------------------------------------------------------
    protected bool DyingTransitionOutAllowed ( StateMachine.State newState )
    {
        return ( newState.Name == "dead" ) ? true : false;
    }

    protected virtual void DyingBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        // The death event goes out first, carrying the droplet recorded in handleWaterAbsorbed, or
        // null if none was recorded.
        SendDeathEvent();

        if ( movementController != null )
            movementController.HoldGround();

        AIEnabled = false;
        attr_character.HealthRegenEnabled = false;

        animController.Play("dying");

		if ( SoundManager_BB != null )
		{
			SoundManager_BB.PlaySound( dyingSound );
		}

        GameObject staticGlobals = GameObject.Find ( "StaticGlobals" );
        SpatialQueryManager spatialQueryMgr = ( staticGlobals != null ) ? staticGlobals.GetComponent<SpatialQueryManager>() : null;
        // Unregistered only when both the StaticGlobals object and its SpatialQueryManager exist.
        if ( spatialQueryMgr != null )
        {
            spatialQueryMgr.unregisterTrackObject( this );
        }

        if ( OnDeath != null )
            OnDeath( this );

        // Destroy the WaterAbsorber script
        if ( GetComponent<WaterAbsorber>() != null )
        {
            // Unity's Destroy removes the component at the end of the frame.
            Destroy( GetComponent<WaterAbsorber>() );
        }

        gameObject.layer = 13;
        EnableColliders( false );
        
        // DyingUpdate counts this down, and dead follows about dyingTime seconds later.
        dyingTimer = dyingTime;

        // The pointValue is awarded as a unit kill when dying begins, not when the object is
        // destroyed.
        IncreaseScore ( pointValue, LevelController.ScoreType.UNIT_KILL );
    }

    protected void DyingEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
        EnableColliders( false );
    }
    
    protected void DyingUpdate ( StateMachine.State currentState )
    {
        dyingTimer -= Time.deltaTime;
        // Unlike the other timers this checks only for <= 0, so DyingComplete is called on every
        // frame until the state actually changes.
        if ( dyingTimer <= 0 )
        {
            DyingComplete();
        }
    }

    protected void DyingComplete()
    {
        GotoState( "dead" );
    }

    //  DEAD -----------------------------------------------------------------------------
    protected bool DeadTransitionOutAllowed ( StateMachine.State newState )
    {
        // Dead is final; no state may follow it.
        return false;
    }

    protected void DeadBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
		// Entering dead removes the whole character at the end of the frame.
		Destroy( gameObject );
    }

    protected void DeadEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
    }
    
    protected void DeadUpdate ( StateMachine.State currentState )
    {
    }

    //  SPAWN ----------------------------------------------------------------------
    
    protected void SpawnBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = false;
        // Unlike the other states, movementController is not null-checked here, so the spawn state
        // needs a MovementController on the object.
        movementController.HoldGround();
        // OnSpawnComplete runs when the spawn animation ends; spawn has no exit of its own, so the
        // next state is left to a RequestAIDecision listener.
        animController.Play("spawn", OnSpawnComplete); 

		if ( SoundManager_BB != null )
		{
			SoundManager_BB.PlaySound( spawnSound );
		}
    }

    protected void SpawnEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
        // AI is also switched on in OnSpawnComplete.
        AIEnabled = true;
    }
    
    protected virtual void SpawnUpdate ( StateMachine.State currentState )
    {
    }

    public void OnSpawnComplete ( string animName )
    {
        AIEnabled = true;
        if ( RequestAIDecision != null )
            RequestAIDecision( this );
    }

    public override void OnPause ()
    {
        base.OnPause();

        // Update now goes through PausedUpdate until OnResume swaps the delegate back.
        ActiveUpdate = new UpdateDelegate( PausedUpdate );

    }

    public override void OnResume ()
    {
        base.OnResume ();

        ActiveUpdate = new UpdateDelegate( MainUpdate );

    }

    /// <summary>
    /// MainUpdate and PausedUpdate both run the same base update.
    /// </summary>
    public void MainUpdate ()
    {
        base.Update ();
    }

    public void PausedUpdate ()
    {
        base.Update();
    }
}
