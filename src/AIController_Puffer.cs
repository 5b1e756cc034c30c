/*
 * Drives a puffer enemy through four AI states: advance, idle, spit and dive. Each state's Begin
 * handler sends the character into its own state, with advance mapped to "fly". Start finds the
 * SpatialQueryManager on a "StaticGlobals" object and builds the filters. It also subscribes to a
 * Character_Puffer's hit-react completion, which sends the AI to idle. Each AIUpdate queries the
 * track region between the character's two edges with the attack filter. It then picks dive once
 * the character's track alpha reaches 0.99, and advance otherwise.
 */
using UnityEngine;

public class AIController_Puffer : AIController {
    /// <summary>
    /// Set in Start from GetIdleFilter, so it is null here unless a subclass overrides that method.
    /// </summary>
    protected Filter idleFilter;
    /// <summary>
    /// Set in Start from GetAttackFilter and passed to the track-region query on every AIUpdate.
    /// </summary>
    protected Filter attackFilter;
    /// <summary>
    /// Looked up once in Start. It stays null when no "StaticGlobals" object exists in the scene.
    /// </summary>
    private SpatialQueryManager spatialQueryManager;
    
    
    
    // ---------
    // InitStates
    protected override void InitStates() {
        // Base states are registered first. Each delegate is bound to a virtual handler, so a
        // subclass override of AdvanceBegin and the other handlers is what actually runs.
        base.InitStates();
        AddState( new StateMachine.State("advance", null, new StateMachine.State.StateUpdate(AdvanceUpdate), new StateMachine.State.StateBegin(AdvanceBegin), new StateMachine.State.StateEnd(AdvanceEnd) ) );
        AddState( new StateMachine.State("idle", null, new StateMachine.State.StateUpdate(IdleUpdate), new StateMachine.State.StateBegin(IdleBegin), new StateMachine.State.StateEnd(IdleEnd) ) );
        AddState( new StateMachine.State("spit", null, new StateMachine.State.StateUpdate(SpitUpdate), new StateMachine.State.StateBegin(SpitBegin), new StateMachine.State.StateEnd(SpitEnd) ) );
        AddState( new StateMachine.State("dive", null, new StateMachine.State.StateUpdate(DiveUpdate), new StateMachine.State.StateBegin(DiveBegin), new StateMachine.State.StateEnd(DiveEnd) ) );
    }

    protected override void Awake()
    {
        base.Awake();
    }


    /// <summary>
    /// Wraps this character with ShouldAttack as the comparison. A subclass can override this to
    /// change what the AIUpdate query matches.
    /// </summary>
    protected virtual Filter GetAttackFilter()    
    {
        return new Filter( character, ShouldAttack );
    }    

    /// <summary>
    /// Returning null leaves idleFilter empty. A subclass supplies a real filter by overriding.
    /// </summary>
    protected virtual Filter GetIdleFilter()    
    {
        return null;
    }    
    
    
    
    // -----------
    // Start
    protected override void Start () {
        base.Start();

        // A name lookup at Start. If the object is absent, an error is logged and the query
        // manager stays null.
        GameObject staticGlobals = GameObject.Find( "StaticGlobals" );
        if( staticGlobals != null ) {
            spatialQueryManager = staticGlobals.GetComponent<SpatialQueryManager>();
        }
        else {
            Debug.LogError( "No SpatialQueryManager object found" );
        }
        
        idleFilter = GetIdleFilter();
        attackFilter = GetAttackFilter();
        
        // The "as" cast yields null for any other character type. In that case no subscription is
        // made, and RespondToHitReactComplete is never called.
        Character_Puffer puffer = character as Character_Puffer;
        if( puffer ) {
            puffer.NotifyHitReactComplete += new Character_Puffer.HitReactCompleteDelegate( RespondToHitReactComplete );
        }
    }
    
    
    
    protected override void Update () {
        base.Update();
    }



    // ---------
    // AIUpdate
    protected override void AIUpdate () {
        // The calls with true and false give the two edges of the character on its track, which
        // bound the query below.
        float startT = spatialQueryManager.getTrackObjectEdge( character, true );
        float endT = spatialQueryManager.getTrackObjectEdge( character, false );
        
        SpatialQueryManager.SpatialQueryResult queryResult = 
            spatialQueryManager.findObjectsInTrackRegion( 
                character.GetTrackDataObject(),
                startT, 
                endT,
                attackFilter 
            );
        
        // The choice is remade on every AIUpdate, so an idle entered from
        // RespondToHitReactComplete is replaced on the next one unless the state machine refuses
        // the change. Example: alpha 0.995 gives dive, and alpha 0.98 gives advance.
        if( character.GetTrackAlpha() >= 0.99f ) {
            GotoState("dive");
        }
        else {
            GotoState( "advance" );
        }
    }
    
    
    
    // -------------------------
    // RespondToHitReactComplete
   protected virtual void RespondToHitReactComplete( Character sender ) {
       // Called through the NotifyHitReactComplete subscription made in Start.
       GotoState( "idle" );
   }
   
   
   
   // ------------
   // AdvanceBegin
   protected virtual void AdvanceBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // The AI's advance state is shown as the character's "fly" state.
       character.GotoState( "fly" );
   }
   
    
   
   // ----------
   // AdvanceEnd
   protected virtual void AdvanceEnd( StateMachine.State beginState, StateMachine.State endState ) {
   }
   
   
   
   // --------------
   // AdvanceUpdate
   protected virtual void AdvanceUpdate( StateMachine.State currentState ) {
   }
   
   
   
   // ---------
   // IdleBegin
   protected virtual void IdleBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // Puts the character into its own idle state.
       character.GotoState( "idle" );
   }
   
    
   
   // -------
   // IdleEnd
   protected virtual void IdleEnd( StateMachine.State beginState, StateMachine.State endState ) {
   }
   
   
   
   // -----------
   // IdleUpdate
   protected virtual void IdleUpdate( StateMachine.State currentState ) {
   }
   
   
   
   // ---------
   // SpitBegin
   protected virtual void SpitBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // Puts the character into its own spit state.
       character.GotoState( "spit" );
   }
   
    
   
   // -------
   // SpitEnd
   protected virtual void SpitEnd( StateMachine.State beginState, StateMachine.State endState ) {
   }
   
   
   
   // -----------
   // SpitUpdate
   protected virtual void SpitUpdate( StateMachine.State currentState ) {
   }



   // ----------
   // DiveBegin
   protected virtual void DiveBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // Puts the character into its own dive state.
       character.GotoState( "dive" );
   }



   // --------
   // DiveEnd
   protected virtual void DiveEnd( StateMachine.State beginState, StateMachine.State endState ) {
   }



   // ------------
   // DiveUpdate
   protected virtual void DiveUpdate( StateMachine.State currentState ) {
   }
   
   
   
   // -------------
   // ShouldAttack
   public static bool ShouldAttack( TrackObject attacker, TrackObject attacked ) {
       // Static with a two-TrackObject signature so it can serve as a Filter comparison. An
       // attacked object without TrackObstacleData never matches; one with it matches only if its
       // FilterOnTrackObject accepts the attacker.
       TrackObstacleData obstacle = attacked.GetComponent<TrackObstacleData>();
       return obstacle != null && obstacle.FilterOnTrackObject( attacker );
   }
}
