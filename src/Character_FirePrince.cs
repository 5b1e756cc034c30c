/*
 * A growing enemy whose growth stage rises on a timer, raising max health and sprite scale until
 * it passes the last stage and explodes. Start sums the stage times into a HUD growth bar, sets up
 * a damage bar and enters spawn. When the spawn clip ends the character moves to stage 1. Each
 * stage change enters grow, which at stages above 1 sets other-team characters on the track
 * burning, and grow's clip end returns to idle. Water delays growth and becomes damage, large
 * balloons force a hit reaction, and health at zero enters dying. Explode and dying refuse every
 * outgoing transition.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character_FirePrince : Character
{
    /// <summary>
    /// Settings for one growth stage: the health bonus, the seconds added to the growth timer, and
    /// the sprite scale.
    /// </summary>
    [System.Serializable]
    public class StageData {
        public float        maxHPBonus;
        public float        time = 1;
        public Vector3      scale = new Vector3( 1, 1, 1 );
    }

    /// <summary>
    /// Six stages by default, with index 0 being the state before spawn ends. Asking for a stage at
    /// or past Length makes the character explode.
    /// </summary>
    public StageData[] growthStages = new StageData[6];

    /// <summary>
    /// Balloons whose stage index is at or above this value force a hit reaction.
    /// </summary>
    public int minBalloonStageForHitReact = 3;

    /// <summary>
    /// Seconds of growth delay per unit of water gained.
    /// </summary>
    public float            waterGrowthDamageRatio = .1f;

    private AnimController_FirePrince    animController;

    public delegate void GrowthStageUpdateDelegate( int newGrowthStage, int oldGrowthStage );
    public event GrowthStageUpdateDelegate NotifyGrowthStageUpdate;
    
    public int GrowthStage { get { return growthStage; } }
    /// <summary>
    /// Starts at 0 and changes only through updateGrowthStage.
    /// </summary>
    private int             growthStage;
    /// <summary>
    /// Counted down in UpdateGrowth. Each new stage adds its own time.
    /// </summary>
    private float           growthTimer;

    private ProgressBar     growthProgressBar;
    private float           totalGrowthTime;
    private ProgressBar     damageProgressBar;
    
    /// <summary>
    /// A template whose Condition_Burning is copied onto each character hit by attack.
    /// </summary>
    public Condition_Burning        attackBurning;

    
    
    
    // -----
    // Start
    protected override void Start () {
        base.Start();
        animController = GetComponent<AnimController_FirePrince>();
        growthProgressBar = GameObject.Find( "GUICamera/HUD/ProgressBar" ).GetComponent<ProgressBar>();
        
        // Example: stage times 2, 0 and 3 give a bar with maximum 5 and "spawn" events at 2 and 5.
        // The zero stage adds nothing.
        foreach( StageData stageData in growthStages ) {
            if( stageData.time < float.Epsilon ) {
                continue;
            }
            
            totalGrowthTime += stageData.time;
            growthProgressBar.addEvent( totalGrowthTime, "spawn" );
        }
        growthProgressBar.Initialize( totalGrowthTime, 0 );
        
        // The damage bar's value is the damage taken, so it starts at 0 with the current health as
        // its range.
        damageProgressBar = transform.Find( "DamageProgressBar" ).GetComponent<ProgressBar>();
        damageProgressBar.Initialize( attr_character.Health, 0, null );
        
        // Growth is frozen in spawn and only starts when the spawn clip finishes.
        GotoState( "spawn" );
    }
    
    
    
    // ------
    // Update
    protected override void Update () {
        base.Update();
        UpdateGrowth();    
    }
    
    
    
    // -------------
    // UpdateGrowth
    protected void UpdateGrowth() {
        // The timer and the growth bar both stop while spawning or reacting to a hit, so they stay
        // in step.
        if( !IsInState( "hitreact" ) && !IsInState( "spawn" ) ) {
            growthTimer -= Time.deltaTime;
            // Fires only on the frame the timer crosses from positive to zero or below. Example:
            // timer 0.01 and delta 0.02 give -0.01, and -0.01 + 0.02 = 0.01 > 0, so the stage
            // advances. On the next frame both values are negative, so it does not fire again.
            if( growthTimer <= 0 && (growthTimer+Time.deltaTime) > 0 ) {
                updateGrowthStage( growthStage + 1 );
            }
            growthProgressBar.CurrentValue += Time.deltaTime;
        }
    }
    
    
    // ---------
    // InitStates
    protected override void InitStates() {
        base.InitStates();
        AddState( new StateMachine.State("spawn", null, new StateMachine.State.StateUpdate(SpawnUpdate), new StateMachine.State.StateBegin(SpawnBegin), new StateMachine.State.StateEnd(SpawnEnd) ) );
        AddState( new StateMachine.State("idle", null, new StateMachine.State.StateUpdate(IdleUpdate), new StateMachine.State.StateBegin(IdleBegin), new StateMachine.State.StateEnd(IdleEnd) ) );
        AddState( new StateMachine.State("grow", null, new StateMachine.State.StateUpdate(GrowUpdate), new StateMachine.State.StateBegin(GrowBegin), new StateMachine.State.StateEnd(GrowEnd) ) );
        AddState( new StateMachine.State("hitreact", null, new StateMachine.State.StateUpdate(HitReactUpdate), new StateMachine.State.StateBegin(HitReactBegin), new StateMachine.State.StateEnd(HitReactEnd) ) );
        // Explode and dying take an extra null and a TransitionOutAllowed delegate. Both delegates
        // return false.
        AddState( new StateMachine.State("explode", null, new StateMachine.State.StateUpdate(ExplodeUpdate), new StateMachine.State.StateBegin(ExplodeBegin), new StateMachine.State.StateEnd(ExplodeEnd), null, new StateMachine.State.TransitionOutAllowed(ExplodeTransitionOutAllowed) ) );
        AddState( new StateMachine.State("dying", null, new StateMachine.State.StateUpdate(DyingUpdate), new StateMachine.State.StateBegin(DyingBegin), new StateMachine.State.StateEnd(DyingEnd), null, new StateMachine.State.TransitionOutAllowed(DyingTransitionOutAllowed) ) );
    }
    
    
    
    // --------------------
    // handleBalloonImpact
    protected override void handleBalloonImpact( Balloon balloon ) {
        // Small balloons still hurt; only stages at or above the threshold interrupt with a hit
        // reaction, and never the spawn, whose end starts growth.
        attr_character.Health -= balloon.GetDamage();
        if( balloon.GetCurrentStageIndex() >= minBalloonStageForHitReact && !IsInState( "spawn" ) ) {
            GotoState( "hitreact" );
        }
    }
    
    
    
    // -------------------
    // updateGrowthStage
    public void updateGrowthStage( int newGrowthStage ) {
        // A request for the current stage does nothing. A valid new index applies that stage, and
        // any index at or past Length explodes instead. With six stages, going from 5 to 6
        // explodes.
        if( newGrowthStage != growthStage && newGrowthStage < growthStages.Length ) {
          
            if( NotifyGrowthStageUpdate != null ) {
                // Listeners get the new and the old stage before the field changes, so GrowthStage
                // still returns the old stage during the callback.
                NotifyGrowthStageUpdate( newGrowthStage, growthStage );
            }
          
            growthStage = newGrowthStage;
            
            StageData stageData = growthStages[ growthStage ];
            // The bonus raises both max and current health, so the damage taken is kept. Example:
            // 30/50 health with a bonus of 20 becomes 50/70, and the bar is re-initialized at max
            // 70 with value 20.
            attr_character.health_max += stageData.maxHPBonus;
            attr_character.Health += stageData.maxHPBonus;
            GetComponent<tk2dSprite>().scale = stageData.scale;
            damageProgressBar.Initialize( attr_character.health_max, attr_character.health_max-attr_character.Health, null );

            // The time is added rather than assigned, so an overshoot carries over: a timer at
            // -0.01 plus a stage time of 5 becomes 4.99.
            growthTimer += stageData.time;
            // Entering grow plays the grow clip and, past stage 1, attacks.
            GotoState( "grow" );
        }
        else if( newGrowthStage >= growthStages.Length ) {
            GotoState( "explode" );
        }
    }
    
    
    
    // -------------------
    // handleWaterChanged
    protected override void handleWaterChanged( Attribute_Basic sender, int water, int waterDelta ) {
        base.handleWaterChanged( sender, water, waterDelta );
        // Only gains of water matter. Zero and negative deltas stop after the base handler.
        if( waterDelta <= 0 ) {
            return;
        }
        
        // All stored water is taken from health and then cleared.
        attr_character.Health -= attr_character.Water;
        attr_character.Water = 0;

        // Example: gaining 10 water at ratio 0.1 adds 1 second to the timer and moves the growth
        // bar back by 1.
        float growthDelay = waterDelta * waterGrowthDamageRatio;
        growthTimer += growthDelay;
        growthProgressBar.CurrentValue -= growthDelay;
    }
    
    
    
    // --------------------
    // handleHealthChanged
    protected override void handleHealthChanged( Attribute_Basic sender, float health, float healthDelta ) {
        base.handleHealthChanged( sender, health, healthDelta );
        // The bar shows damage taken, which is max health minus current health.
        damageProgressBar.CurrentValue = (attr_character.health_max-health);
        
        // Health below float.Epsilon counts as dead. The state check keeps dying from being
        // re-entered.
        if( health < float.Epsilon && !IsInState( "dying" ) ) {
            GotoState( "dying" );
        }
    }
    
    
    
    // ----------
    // SpawnBegin
   protected void SpawnBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // Plays the spawn clip directly instead of through an anim state. The handler subscribed
       // here is removed in SpawnEnd.
       animController.Play( "0 spawn", null );
       animController.OnAnimComplete += new AnimController.AnimCompleteDelegate( handleSpawnAnimComplete );
   }
   
   
   
   // ----------
   // SpawnEnd
   protected void SpawnEnd( StateMachine.State beginState, StateMachine.State endState ) {
       // Removal with a new delegate instance works because delegates compare equal by target and
       // method.
       animController.OnAnimComplete -= new AnimController.AnimCompleteDelegate( handleSpawnAnimComplete );
   }
   
   
   
   // ------------
   // SpawnUpdate
   protected void SpawnUpdate( StateMachine.State currentState ) {
   }
   
   
   
   // -------------------------
   // handleSpawnAnimComplete
   protected void handleSpawnAnimComplete( string animName ) {
       // Moving to stage 1 enters grow, which ends spawn and so removes this handler.
       updateGrowthStage( 1 );
   }
   
   
   
   // ---------
   // IdleBegin
   protected void IdleBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // The anim controller's idle state runs the idle and idle-break cycle.
       animController.GotoState( "idle" );
   }
   
   
   
   // -------
   // IdleEnd
   protected void IdleEnd( StateMachine.State beginState, StateMachine.State endState ) {
       
   }
   
   
   
   // -----------
   // IdleUpdate
   protected void IdleUpdate( StateMachine.State currentState ) {
   }
   
   
   
   // ---------
   // GrowBegin
   protected void GrowBegin( StateMachine.State beginState, StateMachine.State endState ) {
        animController.GotoState( "grow" );
       animController.OnAnimComplete += new AnimController.AnimCompleteDelegate( handleGrowAnimComplete );
       // The first grow after spawn is stage 1 and does not attack.
       if( growthStage > 1 ) {
           attack();
       }
   }
   
   
   
   // -------
   // GrowEnd
   protected void GrowEnd( StateMachine.State beginState, StateMachine.State endState ) {
       // Pairs with the subscription in GrowBegin, so a clip end in a later state does not return
       // to idle.
       animController.OnAnimComplete -= new AnimController.AnimCompleteDelegate( handleGrowAnimComplete );
   }
   
   
   
   // -----------
   // GrowUpdate
   protected void GrowUpdate( StateMachine.State currentState ) {
   }
   
   
   
   // -------------------------
   // handleGrowAnimComplete
   protected void handleGrowAnimComplete( string animName ) {
       // Returns to idle after the grow clip finishes.
       GotoState( "idle" );
   }
   
   
   
   // -------
   // attack
   protected void attack() {
       // Queries the track range 0 to 1 on this object's track data, using
       // TrackObject.DifferentTeamCompare as the filter.
       Filter filter = new Filter( this, TrackObject.DifferentTeamCompare );
       SpatialQueryManager.SpatialQueryResult result = spatialQueryManager.findObjectsInTrackRegion( GetTrackDataObject(), 0, 1, filter );
       foreach( KeyValuePair<float,TrackObject> obj in result.objects ) {
           // Results that are not Characters are skipped.
           Character character = obj.Value as Character;
           if( character == null ) {
               continue;
           }
           
           // Each matched character gets a copy of the Condition_Burning on attackBurning's
           // GameObject.
           character.copyComponent<Condition_Burning>( attackBurning.gameObject );
       }
   }
   
   
   
   // -------------
   // HitReactBegin
   protected void HitReactBegin( StateMachine.State beginState, StateMachine.State endState ) {
       animController.GotoState( "hitreact" );
       // Pairs with the removal in HitReactEnd.
       animController.OnAnimComplete += new AnimController.AnimCompleteDelegate( handleHitReactAnimComplete );
   }
   
   
   
   // -----------
   // HitReactEnd
   protected void HitReactEnd( StateMachine.State beginState, StateMachine.State endState ) {
       // Stops a clip end after the hit reaction from sending the character to idle.
       animController.OnAnimComplete -= new AnimController.AnimCompleteDelegate( handleHitReactAnimComplete );
   }
   
   
   
   // ---------------
   // HitReactUpdate
   protected void HitReactUpdate( StateMachine.State currentState ) {
   }
   
   
   
   // ---------------------------
   // handleHitReactAnimComplete
   protected void handleHitReactAnimComplete( string animName ) {
       // Returns to idle after the hit reaction, which also resumes growth.
       GotoState( "idle" );
   }
   
   
   
   // --------------
   // ExplodeBegin
   protected void ExplodeBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // The explode clip has no stage prefix in the anim controller.
       animController.GotoState( "explode" );
   }
   
   
   
   // ------------
   // ExplodeEnd
   protected void ExplodeEnd( StateMachine.State beginState, StateMachine.State endState ) {
       
   }
   
   
   
   // ----------------
   // ExplodeUpdate
   protected void ExplodeUpdate( StateMachine.State currentState ) {
   }
   
   
   
   // ----------------------------
   // ExplodeTransitionOutAllowed
   protected bool ExplodeTransitionOutAllowed( StateMachine.State newState ) {
       // Returning false blocks every transition out, so explode is final.
       return false;
   }
   
   
   
   // ------------
   // DyingBegin
   protected void DyingBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // Plays the current stage's dying clip.
       animController.GotoState( "dying" );
   }
   
   
   
   // ----------
   // DyingEnd
   protected void DyingEnd( StateMachine.State beginState, StateMachine.State endState ) {
       
   }
   
   
   
   // --------------
   // DyingUpdate
   protected void DyingUpdate( StateMachine.State currentState ) {
   }
   
   
   
   // ------------------------
   // DyingTransitionOutAllowed
   protected bool DyingTransitionOutAllowed( StateMachine.State newState ) {
       // Returning false blocks every transition out, so dying is final.
       return false;
   }
}
