/*
 * Base class for game characters built on TrackObject. In Awake it finds its MovementController
 * and subscribes to balloon impacts from a child BalloonCollisionData. In Start it looks up the
 * LevelController and raises the static creation event. Movement and AI calls are forwarded to the
 * MovementController and to the AIController that possessed the character, with null checks so a
 * character missing either still runs. Balloon damage, hit reactions and impact handling are empty
 * hooks for subclasses, while ApplyHitConditionsFromBalloon copies a balloon's Condition
 * components onto this object. Logging data is a single Hashtable giving type, team, size and
 * name.
 */
using UnityEngine;
using System.Collections;

public class Character : TrackObject
{

    static public event CreateDelegate OnCharacterCreate; // OLD should send as local event.. use AttributeData in GameManager
    public delegate void CreateDelegate(Character createdCharacter); // OLD

    static public event KilledDelegate OnCharacterDeath; // OLD
    public delegate void KilledDelegate(Character killedCharacter, GameObject killer); // OLD

    public delegate void DeathDelegate( Character deadCharacter ); // OLD
    public DeathDelegate OnDeath; // OLD

    public float AttackDamage = 5f;
    public int waterDamageModifier = 1;
    public int pointValue;

    protected AIController AIController;
    protected MovementController movementController;
    protected GameObject killer;

    /// <summary>
    /// Reads false and ignores writes until OnPossess has supplied an AIController.
    /// </summary>
    public bool AIEnabled
    {
        set
        {
            if ( AIController != null )
                AIController.AIEnabled = value;
        }
        get
        {
            if ( AIController != null )
            {
                return AIController.AIEnabled;
            }
            else
            {
                return false;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        movementController = GetComponent<MovementController>();
        // Impacts reach handleBalloonImpact, which is empty here, so only subclasses that override
        // it react to them.
        BalloonCollisionData balloonData = GetComponentInChildren<BalloonCollisionData>();
        if ( balloonData != null )
        {
            balloonData.NotifyBalloonImpact += handleBalloonImpact;
        }
    }

    protected override void Start()
    {
        base.Start();

        var levelObject = GameObject.Find( "LevelController" );
        if ( levelObject != null )
            levelController = levelObject.GetComponent<LevelController>();
        else
            Debug.LogWarning( "No Level Controller Object Found! Character::Start()" );

        if ( OnCharacterCreate != null ) OnCharacterCreate( this ); // OLD for log
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Sends whatever the killer field last held; it stays null if nothing assigned it.
    /// </summary>
    protected void SendDeathEvent()
    {
        if ( OnCharacterDeath != null )
            OnCharacterDeath( this, killer );
    }

    public override void Init ( SpawnAttributes spawnData )
    {
        base.Init( spawnData );

        // Movement is initialized after the base Init, in both Init overloads, and only when a
        // MovementController was found in Awake.
        if ( movementController != null )
            movementController.Initialize( this );
    }

    public override void Init()
    {
        base.Init();

        if ( movementController != null )
            movementController.Initialize( this );
    }

    public bool GetFriendlyBlockedForward()
    {
        if ( movementController != null )
            return movementController.GetFriendlyBlockedForward();
        else
        {
            Debug.LogWarning( name + ":Character:GetFriendlyBlockedForward: MovementController is null" );
            return false;
        }
    }

    /// <summary>
    /// Always accepts the controller and replaces any earlier one; the result is always true.
    /// </summary>
    public bool OnPossess( AIController controller )
    {
        AIController = controller;
        return true;
    }

    public virtual void MoveForward()
    {
        if ( movementController != null )
            movementController.MoveForward();
    }

    protected virtual void TakeDamageFromBalloon( Balloon balloon )
    { }

    protected virtual void HitReactFromBalloon( Balloon balloon )
    { }

    protected void ApplyHitConditionsFromBalloon( Balloon balloon )
    {
        Condition hitCondition = balloon.GetHitConditions();
        if ( hitCondition == null )
        {
            return;
        }

        // Every Condition on the hit-condition's GameObject is copied, not just the one returned,
        // so a balloon can carry several conditions at once.
        Condition[] conditions = hitCondition.GetComponents<Condition>();
        foreach( Condition c in conditions )
        {
            copyComponent( c );
        }
    }

	public override void OnPause()
	{
		base.OnPause ();
	}

	public override void OnResume()
	{
		base.OnResume ();
	}

    protected override ArrayList GetTypeInfo ()
    {
        return new ArrayList {GenerateJSON()};
    }

    /// <summary>
    /// Team and size are written with the "g" enum format, which gives the member name.
    /// </summary>
    private Hashtable GenerateJSON ()
    {
        return new Hashtable{
            {"objectType", "Character"},
            {"team", attr_character.team.ToString("g")},
            {"size", attr_character.size.ToString("g")},
            {"objectName", gameObject.name}
        };
    }

    protected virtual void handleBalloonImpact ( Balloon balloon )
    { }
}
