/*
 * Runs the roots of a palm plantoid through growth stages. Each stage is one StageData entry that
 * sets water limits and regen, maximum health, resurrection health and the obstacle data copied
 * onto the object. While idle, water heals the roots; reaching waterMax advances growthStage. A
 * stage change reloads those values, swaps obstacle components and raises NotifyGrowthStageUpdate
 * for the animation controller and the tree. Health below zero moves to destroyed, where gained
 * water only counts toward waterRequiredToRez before idle resumes. Dead accepts no exit.
 */
using UnityEngine;

public class Character_PalmPlantoid : Character
{
    // A collection of parameters that modify this Plantoid at each growth stage
    [System.Serializable]
    public class StageData
    {
        /// <summary>
        /// Water the stage starts with when entered.
        /// </summary>
        public int waterInitial = 0;
        /// <summary>
        /// Water at which idle advances to the next stage.
        /// </summary>
        public int waterMax = 10;
        public int waterRegenAmount = 0;
        public float waterRegenTimer = 1.0f;
        public float healthMax = 20.0f;
        /// <summary>
        /// Fraction of health_max restored when leaving destroyed; for example, 20 * 0.5 gives 10
        /// health.
        /// </summary>
        public float ressurectionHealthMod = 0.5f;
        public GameObject obstacleDataPrefab;
    }

    public delegate void GrowthStageUpdateDelegate(int newGrowthStage, int oldGrowthStage);
    public event GrowthStageUpdateDelegate NotifyGrowthStageUpdate;

    /// <summary>
    /// Indexed by growthStage, which starts at 1. updateGrowthStage accepts only indices below
    /// Length, so with five entries the highest stage is 4, which isFullyGrown treats as final.
    /// </summary>
    public StageData[] growthStages = new StageData[5];
    /// <summary>
    /// Total positive water that must be gained while destroyed to return to idle.
    /// </summary>
    public int waterRequiredToRez = 10;

    /// <summary>
    /// Water gathered since entering destroyed; DestroyedBegin resets it to zero.
    /// </summary>
    private int deadWaterCounter = 0;
    private int growthStage = 1;
    public int GrowthStage
    {
        get { return growthStage; }
    }

    private ProgressBar progressBar = null;


    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // Copies stage-1 obstacle data before the states exist, so that stage's obstacleDataPrefab
        // must be set.
        UpdateComponents();

        AddState(new StateMachine.State("idle",
                                        null,
                                        IdleUpdate,
                                        IdleBegin,
                                        IdleEnd));

        AddState(new StateMachine.State("destroyed",
                                        null,
                                        DestroyedUpdate,
                                        DestroyedBegin,
                                        DestroyedEnd));

        AddState(new StateMachine.State("dead",
                                        null,
                                        DeadUpdate,
                                        DeadBegin,
                                        DeadEnd,
                                        null,
                                        DeadTransitionOutAllowed));

        if(attr_character != null)
        {
            // Loads stage values into the attributes. The progress bar set up below reads the
            // resulting waterMax and Water.
            StageData curStage = growthStages[growthStage];

            attr_character.waterMax = curStage.waterMax;
            attr_character.Water = curStage.waterInitial;
            attr_character.waterRegenAmount = curStage.waterRegenAmount;
            attr_character.waterRegenTimer = curStage.waterRegenTimer;
        }

        Transform temp = transform.Find("ProgressBar");
        if(temp != null)
        {
            progressBar = temp.GetComponent<ProgressBar>();
        }

        if(progressBar != null)
        {
            progressBar.Initialize(attr_character.waterMax, attr_character.Water, null);
        }

        GotoState("idle");
    }

    protected override void Update()
    {
        base.Update();
    }

    public void updateGrowthStage(int newGrowthStage)
    {
        // Ignores a request for the current stage or for one past the last entry; that check is
        // what stops growth at the final stage.
        if(newGrowthStage != growthStage && newGrowthStage < growthStages.Length)
        {
            int oldGrowthStage = growthStage;
            growthStage = newGrowthStage;

            StageData curStage = growthStages[growthStage];

            attr_character.waterMax = curStage.waterMax;
            attr_character.Water = curStage.waterInitial;
            attr_character.waterRegenAmount = curStage.waterRegenAmount;
            attr_character.waterRegenTimer = curStage.waterRegenTimer;

            // When we grow a new stage, we want to both preserve the current delta from
            // max health and preserve the delta in our current health amount
            float delta = curStage.healthMax - attr_character.health_max;
            // For example, health 15 of 20 moving to a stage with healthMax 30 gives delta 10, so
            // health_max becomes 30 and health 25, still 5 short of full.
            attr_character.health_max = curStage.healthMax;
            attr_character.Health += delta;

            // Re-initialises the bar for the new stage's water range.
            if(progressBar) progressBar.Initialize(attr_character.waterMax, attr_character.Water, null);

            UpdateComponents();

            // Raised last, once the attributes and components already match the new stage.
            if(null != NotifyGrowthStageUpdate)
            {
                NotifyGrowthStageUpdate(newGrowthStage, oldGrowthStage);
            }
        }
    }

    protected override void handleWaterChanged(Attribute_Basic sender, int water, int deltaWater)
    {
        base.handleWaterChanged(sender, water, deltaWater);

        // Routes water by state: destroyed counts toward resurrection, idle heals and grows, and
        // dead only updates the bar.
        if(IsInState("destroyed"))
        {
            handleWaterUpdateDestroyed(water, deltaWater);
        }
        else if(IsInState("idle"))
        {
            handleWaterUpdateIdle(water, deltaWater);
        }

        if(progressBar != null)
        {
            progressBar.CurrentValue = attr_character.Water;
        }
    }

    protected void handleWaterUpdateDestroyed(int waterAmount, int waterDelta)
    {
        // Only positive deltas count. For example, with waterRequiredToRez 10, gains of 4, 3 and 3
        // reach 10 and return the roots to idle.
        if(waterDelta > 0)
        {
            // We've gained water when our roots are destroyd - see if
            // it is enough to rez us
            deadWaterCounter += waterDelta;

            if(deadWaterCounter >= waterRequiredToRez)
            {
                GotoState("idle");
            }
        }
    }

    protected void handleWaterUpdateIdle(int waterAmount, int waterDelta)
    {
        if(waterDelta > 0)
        {
            // Each unit of water gained heals one point of health.
            attr_character.Health += waterDelta;
        }

        // Reaching waterMax requests the next stage; at the final stage that request is ignored.
        if(waterAmount >= attr_character.waterMax)
        {
            updateGrowthStage(growthStage + 1);
        }

        if(isFullyGrown())
        {
            // At the final stage every water change drops Water back to 0, so only the healing
            // effect of water remains.
            attr_character.Water = 0;
        }
    }

    protected override void handleHealthChanged(Attribute_Basic sender, float health, float healthDelta)
    {
        base.handleHealthChanged(sender, health, healthDelta);

        // Only strictly negative health destroys the roots; zero does not.
        if(health < 0.0f)
        {
            GotoState("destroyed");
        }
    }

    /// <summary>
    /// Destroys the current obstacle components and copies fresh ones from the current stage's
    /// prefab, which must be set.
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

    public bool isFullyGrown()
    {
        return GrowthStage >= growthStages.Length - 1;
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

    protected virtual void DestroyedBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        // Unregister with SpatialQueryManager so we can't be harmed anymore when destroyed
        spatialQueryManager.unregisterTrackObject(this);

        // Resurrection counting restarts from zero on each destruction, and the bar is
        // re-initialised against waterRequiredToRez.
        deadWaterCounter = 0;

        attr_character.Water = 0;
        if(progressBar) progressBar.Initialize(waterRequiredToRez, attr_character.Water, null);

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
    }

    /// <summary>
    /// Leaving destroyed restores health to health_max times the stage's ressurectionHealthMod (for
    /// example, 30 * 0.5 = 15) and empties water for idle.
    /// </summary>
    protected void DestroyedEnd(StateMachine.State beginState, StateMachine.State endState)
    {
        // Register with SpatialQueryManager because we can be damaged again
        spatialQueryManager.registerTrackObject(this);

        // Reset other state
        attr_character.Health = attr_character.health_max * growthStages[growthStage].ressurectionHealthMod;
        attr_character.Water = 0;

        if(progressBar) progressBar.Initialize(attr_character.waterMax, attr_character.Water, null);
    }

    protected void DestroyedUpdate(StateMachine.State currentState)
    {
    }


    protected bool DeadTransitionOutAllowed(StateMachine.State newState)
    {
        return false;
    }

    /// <summary>
    /// The tree's DeadBegin sends the roots here. Nothing can leave this state, and the roots stop
    /// being track objects and lose their colliders.
    /// </summary>
    protected virtual void DeadBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        // Stop registering with SpatialQueryManager so we cannot become growth targets
        spatialQueryManager.unregisterTrackObject(this);

        EnableColliders(false);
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
