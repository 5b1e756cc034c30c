/*
 * Runs the tree half of a palm plantoid, which follows the stage of its roots: a
 * Character_PalmPlantoid found under the same parent. Each roots stage change sets growthStage,
 * toggles the canopy collider for that stage, swaps obstacle components from the stage prefab and
 * re-raises NotifyGrowthStageUpdate for the tree's animation controller. Health below zero sends
 * the tree to dead. Dead logs a destruction event, turns off the tree's colliders and sends the
 * roots to dead as well.
 */
using UnityEngine;

public class Character_PalmPlantoidTree : Character
{
    // A collection of parameters that modify this Plantoid at each growth stage
    [System.Serializable]
    public class StageData
    {
        public float maxHealth = 20.0f;
        /// <summary>
        /// Whether the BoxCollider on the CanopyCollision child is on at this stage.
        /// </summary>
        public bool canopyCollisionEnabled = false;
        public GameObject obstacleDataPrefab;
    }

    public delegate void GrowthStageUpdateDelegate(int newGrowthStage, int oldGrowthStage);
    public event GrowthStageUpdateDelegate NotifyGrowthStageUpdate;

    /// <summary>
    /// Indexed directly by the roots' stage number, so it needs at least as many entries as the
    /// roots' growthStages.
    /// </summary>
    public StageData[] growthStages = new StageData[5];

    /// <summary>
    /// Starts at 1 to match the roots; afterwards only HandleGrowth sets it.
    /// </summary>
    private int growthStage = 1;
    public int GrowthStage
    {
        get { return growthStage; }
    }

    private Character_PalmPlantoid roots;
    private BoxCollider canopyCollider;


    protected override void Awake()
    {
        // Copies stage-1 obstacle data before base.Awake runs, then finds the roots and the canopy
        // collider.
        UpdateComponents();

        base.Awake();

        // GetComponentInChildren on the parent searches the parent and all its descendants, this
        // tree included, so the roots are expected as a sibling.
        roots = transform.parent.gameObject.GetComponentInChildren<Character_PalmPlantoid>();
        if(roots == null)
        {
            Debug.LogError("Palm Plantoid Tree can't find it's roots (it isn't a sibling object?)");
        }

        // The CanopyCollision child must exist and carry a BoxCollider.
        canopyCollider = transform.Find("CanopyCollision").GetComponent<BoxCollider>();
        canopyCollider.enabled = growthStages[growthStage].canopyCollisionEnabled;

        // Subscribing in Awake lets the tree see every stage change the roots raise from their
        // Start onward.
        roots.NotifyGrowthStageUpdate += HandleGrowth;
    }

    protected override void Start()
    {
        base.Start();

        AddState(new StateMachine.State("idle",
                                        null,
                                        IdleUpdate,
                                        IdleBegin,
                                        IdleEnd));

        AddState(new StateMachine.State("dead",
                                        null,
                                        DeadUpdate,
                                        DeadBegin,
                                        DeadEnd,
                                        null,
                                        DeadTransitionOutAllowed));

        GotoState("idle");    
    }

    protected void HandleGrowth(int newGrowthStage, int oldGrowthStage)
    {
        // Takes the stage number from the roots' event instead of counting its own, so both sides
        // stay on the same index. For example, roots reaching stage 3 turns the canopy collider on
        // if stage 3 enables it.
        growthStage = newGrowthStage;
        canopyCollider.enabled = growthStages[growthStage].canopyCollisionEnabled;
        UpdateComponents();

        if(null != NotifyGrowthStageUpdate)
        {
            NotifyGrowthStageUpdate(newGrowthStage, oldGrowthStage);
        }
    }

    protected override void handleHealthChanged(Attribute_Basic sender, float health, float healthDelta)
    {
        base.handleHealthChanged(sender, health, healthDelta);

        // Only negative health kills the tree.
        if(health < 0)
        {
            GotoState("dead");
        }
    }

    /// <summary>
    /// Unity carries out Destroy later in the frame, so the old components still exist while the
    /// new copies are added.
    /// </summary>
    protected void UpdateComponents()
    {
        // Remove any obstacle components
        if(null != GetComponent<BalloonCollisionData>())
        {
            Destroy(GetComponent<BalloonCollisionData>());
        }

        if(null != GetComponent<TrackObstacleData>())
        {
            Destroy(GetComponent<TrackObstacleData>());
        }

        // Append new ones
        copyComponent<BalloonCollisionData>(growthStages[growthStage].obstacleDataPrefab.gameObject);
        copyComponent<TrackObstacleData>(growthStages[growthStage].obstacleDataPrefab.gameObject);
    }

    protected void IdleBegin(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected void IdleEnd(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected void IdleUpdate(StateMachine.State currentState)
    {
    }

    protected bool DeadTransitionOutAllowed(StateMachine.State newState)
    {
        return false;
    }

    /// <summary>
    /// Dead is final, since DeadTransitionOutAllowed refuses every exit.
    /// </summary>
    protected virtual void DeadBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        spatialQueryManager.unregisterTrackObject(this);

        // Register destruction event
        ObjectEvent_Destroyed evt = new ObjectEvent_Destroyed(Time.time,
                                                              ObjectID,
                                                              transform.position,
                                                              GetTrackAlpha(),
                                                              levelController.CurrentLevelTime,
                                                              levelController.CurrentLevelName,
                                                              levelController.CurrentLevelID,
                                                              levelController.CurrentLevelInstanceID,
                                                              levelController.TimeInGameplay);
        logger.QueueMessage(evt);

        EnableColliders(false);
        // Ends the roots too, so they also unregister and lose their colliders.
        roots.GotoState("dead");
    }

    protected void DeadEnd(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected void DeadUpdate(StateMachine.State currentState)
    {
    }


    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnResume()
    {
        base.OnResume();
    }
}
