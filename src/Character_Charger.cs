/*
 * Runs the charger through a state machine. Spawn plays its clip and then idles; idle and drive
 * hand control to the AI; explode, hit_react and dying each switch the AI off and hold the unit
 * still. Animation-complete callbacks move it on: explode leads to dying, dying to dead, and dead
 * destroys the object. The health and water overrides feed the same states, with water damage
 * ending in hit_react and zero health in dying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A track unit that drives at its targets and blows itself up on them instead of fighting. Water
/// it absorbs hurts it and makes it flinch; the AI hears when the flinch is over.
/// </summary>
public class Character_Charger : Character
{
    public delegate void HitReactCompleteDelegate( Character sender );
    /// <summary>
    /// OnHitReactComplete leaves the state unchanged, so the listeners choose what follows the
    /// flinch.
    /// </summary>
    public event HitReactCompleteDelegate NotifyHitReactComplete;

    public class StateData_Explode : StateMachine.StateData
    {
        /// <summary>
        /// OnExplodeComplete reads and clears this list; nothing in this class adds to it.
        /// </summary>
        public List<GameObject> targets = new List<GameObject>();
    }

    protected AnimController_Imp_ala animController;

    protected override void Awake ()
    {
        base.Awake();
        animController = GetComponent<AnimController_Imp_ala>();
    }

    protected override void Start ()
    {
        base.Start();

        // Health starts at health_initial, while the damaged look is measured against health_max.
        attr_character.Health = attr_character.health_initial;

        // Units spawned on a descending track are flipped to face the other way.
        if ( !trackAttributes.spawnAttributes.bAscending )
        {
            animController.FlipX();
        }
    }

    protected override void InitStates ()
    {
        base.InitStates();

        AddState( new StateMachine.State( "spawn", null, null, SpawnBegin, null ) );
        AddState( new StateMachine.State( "idle", null, null, IdleBegin, null ) );
        AddState( new StateMachine.State( "drive", null, null, DriveBegin, null ) );
        // Each guard receives the requested next state and accepts only dying, only dead, or
        // nothing, so explode can only end in dying, dying only in dead, and dead never leaves.
        AddState( new StateMachine.State( "explode", new StateData_Explode(), null, ExplodeBegin, null, null, OnlyToDying ) );
        AddState( new StateMachine.State( "hit_react", null, null, HitReactBegin, null ) );
        AddState( new StateMachine.State( "dying", null, null, DyingBegin, null, null, OnlyToDead ) );
        AddState( new StateMachine.State( "dead", null, null, DeadBegin, null, null, Never ) );
    }

    protected override ArrayList GetTypeInfo ()
    {
        ArrayList info = new ArrayList();
        Hashtable json = new Hashtable();
        json.Add( "objectType", "Character" );
        // The "g" format writes the enum values by name.
        json.Add( "team", attr_character.team.ToString( "g" ) );
        json.Add( "size", attr_character.size.ToString( "g" ) );
        json.Add( "objectName", gameObject.name );
        info.Add( json );
        return info;
    }

    protected override void handleHealthChanged ( Attribute_Basic sender, float health, float healthDelta )
    {
        base.handleHealthChanged( sender, health, healthDelta );

        // With health_max 10 the damaged look shows once health is below 5. The float.Epsilon test
        // below catches zero and any negative health.
        animController.IsDamaged = health < attr_character.health_max / 2f;
        if ( health < float.Epsilon )
        {
            GotoState( "dying" );
        }
    }

    protected override void handleWaterAbsorbed ( int waterAmount, Droplet droplet )
    {
        base.handleWaterAbsorbed( waterAmount, droplet );

        // All the water held, times waterDamageModifier, is the damage. For example, water 3 with
        // a modifier of 2 deals 6, so at health 5 the droplet's object becomes the killer and
        // health drops to -1.
        if ( attr_character.Water * waterDamageModifier >= attr_character.Health )
        {
            killer = droplet != null ? droplet.gameObject : null;
        }
        attr_character.Health -= attr_character.Water * waterDamageModifier;
        // Cleared so the same water is not charged again on the next absorption.
        attr_character.Water = 0;

        // Every absorption asks for hit_react, even a lethal one; while exploding, dying or dead,
        // the guards above decide whether it is taken.
        GotoState( "hit_react" );
    }

    protected bool OnlyToDying ( StateMachine.State newState )
    {
        return newState.Name == "dying";
    }

    protected bool OnlyToDead ( StateMachine.State newState )
    {
        return newState.Name == "dead";
    }

    protected bool Never ( StateMachine.State newState )
    {
        return false;
    }

    protected void SpawnBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = false;
        movementController.HoldGround();
        animController.Play( AnimController_Imp_ala.AnimType.ANIM_SPAWN, OnSpawnComplete );
    }

    protected void OnSpawnComplete ( string animName )
    {
        GotoState( "idle" );
    }

    protected void IdleBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = true;
        movementController.HoldGround();
        animController.Play( AnimController_Imp_ala.AnimType.ANIM_IDLE, null );
    }

    protected void DriveBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = true;
        movementController.MoveForward();
        animController.Play( AnimController_Imp_ala.AnimType.ANIM_DRIVE, null );
    }

    /// <summary>
    /// Blows up on every gathered target: each takes the charger's attack damage when the
    /// explosion clip ends, and the charger is done for.
    /// </summary>
    protected void ExplodeBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = false;
        movementController.HoldGround();
        animController.Play( AnimController_Imp_ala.AnimType.ANIM_EXPLODE, OnExplodeComplete );
    }

    protected void OnExplodeComplete ( string animName )
    {
        // A target destroyed in the meantime, or one without a TrackObject, is skipped.
        StateData_Explode data = ( StateData_Explode ) GetStateData( "explode" );
        foreach ( GameObject target in data.targets )
        {
            TrackObject trackObj = target != null ? target.GetComponent<TrackObject>() : null;
            if ( trackObj != null )
            {
                trackObj.ProcessHit( gameObject, AttackDamage );
            }
        }
        // Cleared so the list starts empty if the explode state's data is used again.
        data.targets.Clear();
        GotoState( "dying" );
    }

    protected void HitReactBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        AIEnabled = false;
        movementController.HoldGround();
        animController.Play( AnimController_Imp_ala.AnimType.ANIM_HIT_REACT, OnHitReactComplete );
    }

    protected void OnHitReactComplete ( string animName )
    {
        if ( NotifyHitReactComplete != null )
        {
            NotifyHitReactComplete( this );
        }
    }

    protected void DyingBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        SendDeathEvent();
        movementController.HoldGround();
        AIEnabled = false;

        // Looked up by name each time; with no StaticGlobals object or no manager on it, this step
        // is skipped.
        GameObject staticGlobals = GameObject.Find( "StaticGlobals" );
        SpatialQueryManager spatialQueryMgr = ( staticGlobals != null ) ? staticGlobals.GetComponent<SpatialQueryManager>() : null;
        if ( spatialQueryMgr != null )
        {
            spatialQueryMgr.unregisterTrackObject( this );
        }

        if ( OnDeath != null )
            OnDeath( this );

        // Without the absorber, droplets that touch the wreck find no WaterAbsorber here and are
        // not used up on it.
        if ( GetComponent<WaterAbsorber>() != null )
        {
            Destroy( GetComponent<WaterAbsorber>() );
        }

        // The layer and colliders change before the destroyed clip starts; the object itself stays
        // until the dead state.
        gameObject.layer = 13;
        EnableColliders( false );

        IncreaseScore( pointValue, LevelController.ScoreType.UNIT_KILL );

        animController.Play( AnimController_Imp_ala.AnimType.ANIM_DESTROYED, OnDyingComplete );
    }

    protected void OnDyingComplete ( string animName )
    {
        GotoState( "dead" );
    }

    protected void DeadBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        Destroy( gameObject );
    }
}
