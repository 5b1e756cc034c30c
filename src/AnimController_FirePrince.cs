/*
 * An animation state machine for the fire prince. Each state's Begin plays a clip named by the
 * character's growth stage, a space and the action: stage 2 idle plays "2 idle", while explode
 * plays plain "explode". Entering idle starts a coroutine that waits 3 to 7 random seconds and
 * then plays an idle-break clip. That clip's completion restarts the idle loop and the wait, but
 * only if the controller is still idle. Leaving idle stops the pending wait. The
 * Character_FirePrince on the same object supplies the stage and is fetched in Start.
 */
using UnityEngine;
using System.Collections;

public class AnimController_FirePrince : AnimController {
    
    /// <summary>
    /// Found on the same GameObject in Start. Every Begin handler reads its GrowthStage to build
    /// clip names.
    /// </summary>
    Character_FirePrince      firePrince;
    
    
    
    
    // ---------
    // InitStates
    protected override void InitStates() {
        // The six states are added after the base states. Each delegate is bound to this
        // instance's handlers.
        base.InitStates();
        AddState( new StateMachine.State("idle", null, new StateMachine.State.StateUpdate(IdleUpdate), new StateMachine.State.StateBegin(IdleBegin), new StateMachine.State.StateEnd(IdleEnd) ) );
        AddState( new StateMachine.State("grow", null, new StateMachine.State.StateUpdate(GrowUpdate), new StateMachine.State.StateBegin(GrowBegin), new StateMachine.State.StateEnd(GrowEnd) ) );
        AddState( new StateMachine.State("spawn", null, new StateMachine.State.StateUpdate(SpawnUpdate), new StateMachine.State.StateBegin(SpawnBegin), new StateMachine.State.StateEnd(SpawnEnd) ) );
        AddState( new StateMachine.State("explode", null, new StateMachine.State.StateUpdate(ExplodeUpdate), new StateMachine.State.StateBegin(ExplodeBegin), new StateMachine.State.StateEnd(ExplodeEnd) ) );
        AddState( new StateMachine.State("hitreact", null, new StateMachine.State.StateUpdate(HitReactUpdate), new StateMachine.State.StateBegin(HitReactBegin), new StateMachine.State.StateEnd(HitReactEnd) ) );
        AddState( new StateMachine.State("dying", null, new StateMachine.State.StateUpdate(DyingUpdate), new StateMachine.State.StateBegin(DyingBegin), new StateMachine.State.StateEnd(DyingEnd) ) );
    }
    
    
    
    // -----
    // Start
    protected override void Start () {
        base.Start();
        firePrince = GetComponent<Character_FirePrince>();
    }
        
    
    
    // ------
    // Update
    protected override void Update () {
        base.Update();
   }
   
   
   
   // ----------
   // SpawnBegin
   protected void SpawnBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // The int stage joins the text, so stage 0 plays "0 spawn".
       Play( firePrince.GrowthStage+" spawn", null );
   }



   // --------
   // SpawnEnd
   protected void SpawnEnd( StateMachine.State beginState, StateMachine.State endState ) {
       
   }


   // ------------
   // SpawnUpdate
   protected void SpawnUpdate( StateMachine.State currentState ) {
   }

   
   
   // ---------
   // IdleBegin
   protected void IdleBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // Plays the stage's looping idle clip, for example "3 idle".
       Play( firePrince.GrowthStage+" idle", null );
       // Started by name so that IdleEnd can stop it by the same string. Unity's
       // StopCoroutine(string) only stops coroutines started by name.
       StartCoroutine( "waitForIdleBreakout" );
   }



   // -------
   // IdleEnd
   protected void IdleEnd( StateMachine.State beginState, StateMachine.State endState ) {
       // Cancels a pending wait so an idle-break clip cannot start on top of the next state's
       // clip.
       StopCoroutine( "waitForIdleBreakout" );
   }


   // -----------
   // IdleUpdate
   protected void IdleUpdate( StateMachine.State currentState ) {
   }
   
   // ---------------------
   // waitForIdleBreakout
   protected IEnumerator waitForIdleBreakout() {
       // The float overload of Random.Range, so the wait is any time from 3 to 7 seconds.
       yield return new WaitForSeconds( Random.Range( 3f, 7f ) );
       // The completion delegate is what continues the idle cycle after the break clip.
       Play( firePrince.GrowthStage+" idlebreak", handleIdleBreakAnimComplete );
   }

   
   
   // -------------------------
   // handleIdleBreakAnimComplete
   protected void handleIdleBreakAnimComplete( string animName ) {
       // The state may have changed while the break clip played. This check keeps the handler from
       // replacing that state's clip with idle.
       if( IsInState( "idle" ) ) {
           Play( firePrince.GrowthStage+" idle", null );
           StartCoroutine( "waitForIdleBreakout" );
       }
   }
   
   
   
   // --------
   // GrowBegin
   protected void GrowBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // Plays this stage's grow clip. The stage has already been raised by the character before
       // it enters grow.
       Play( firePrince.GrowthStage+" grow", null );
   }



   // ------
   // GrowEnd
   protected void GrowEnd( StateMachine.State beginState, StateMachine.State endState ) {
       
   }


   // ----------
   // GrowUpdate
   protected void GrowUpdate( StateMachine.State currentState ) {
   }
   

   // -------------
   // HitReactBegin
   protected void HitReactBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // Plays the hit-react clip of the current stage.
       Play( firePrince.GrowthStage+" hitreact", null );
   }



   // -----------
   // HitReactEnd
   protected void HitReactEnd( StateMachine.State beginState, StateMachine.State endState ) {
       
   }


   // ---------------
   // HitReactUpdate
   protected void HitReactUpdate( StateMachine.State currentState ) {
   }
   

   // ----------
   // DyingBegin
   protected void DyingBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // Plays the dying clip of the current stage.
       Play( firePrince.GrowthStage+" dying", null );
   }



   // --------
   // DyingEnd
   protected void DyingEnd( StateMachine.State beginState, StateMachine.State endState ) {
       
   }


   // ------------
   // DyingUpdate
   protected void DyingUpdate( StateMachine.State currentState ) {
   }
   

   // ------------
   // ExplodeBegin
   protected void ExplodeBegin( StateMachine.State beginState, StateMachine.State endState ) {
       // The only clip here without a stage prefix.
       Play( "explode", null );
   }



   // ----------
   // ExplodeEnd
   protected void ExplodeEnd( StateMachine.State beginState, StateMachine.State endState ) {
       
   }


   // --------------
   // ExplodeUpdate
   protected void ExplodeUpdate( StateMachine.State currentState ) {
   }
}
