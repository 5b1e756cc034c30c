/*
 * Drives a balloon through a state machine made of a reset state, one state per configured stage,
 * and final burst and explode states. Volume is the central value, and every change to it goes
 * through UpdateVolume. That method clamps the volume, enters the stage whose band contains it,
 * updates the rigidbody mass, raises OnVolumeUpdate and may roll for a random burst. Pumping,
 * filling, evaporating and the per-stage bonus all feed that path. When the projectile component
 * enters flight, the trigger collider is enabled so later hits can explode the balloon. Burst and
 * explode spawn droplets and prefabs, log events and destroy the object after a timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using State = StateMachine.State;
using StateData = StateMachine.StateData;

/// <summary>
/// Awake fetches both required components, and pumping, grabbing, impact and flight handling then
/// use them.
/// </summary>
[RequireComponent(typeof(AnimController_Balloon))]
[RequireComponent(typeof(Projectile))]
public class Balloon : StateMachineObject
{
    #region Balloon Data Definitions
    /// <summary>
    /// One entry per stage, edited in the inspector. The same instance is held by the stage list
    /// and by its stage state's data, so runtime changes such as the resilience decrement land on
    /// the shared object.
    /// </summary>
    [System.Serializable]
    public class StageData : System.IComparable<StageData>
    {
        public string name = "stageState"; // State name

        /// <summary>
        /// Added to volume once each time this stage is entered, on the stage state's first update.
        /// </summary>
        public float volumeBonus;

        /// <summary>
        /// Width of this stage's volume band. It is computed in InitStageData and is not
        /// serialized.
        /// </summary>
        internal float stageVolume; // When to transition into this state.
        /// <summary>
        /// Exclusive upper bound of the band: a volume equal to it already belongs to the next
        /// stage. A negative value marks the open-ended last stage.
        /// </summary>
        public float volumeMaximum = -1f; // When to transition into this state.

        /// <summary>
        /// Compared against Random.value in ShouldBurst, where 0 never bursts and 1 always does.
        /// </summary>
        public float burstChance;

        /// <summary>
        /// Inclusive range for the number of pumps that fill this stage. InitStageData raises the
        /// minimum to at least 1 and the maximum to at least the minimum.
        /// </summary>
        public int pumpNumMin = 3;
        public int pumpNumMax = 5;
        /// <summary>
        /// Chosen once per balloon in InitStageData, and pumpVolume is the stage span divided by
        /// it.
        /// </summary>
        internal int pumpNum;
        internal float pumpVolume = 1f;

        /// <summary>
        /// Copied into currentDamage on each stage entry and handed out once by GetDamage.
        /// </summary>
        public float impactDamage = 5f;

        public Condition hitConditions;

        /// <summary>
        /// Radius given to the trigger collider when the balloon explodes.
        /// </summary>
        public float explosionRadius = 3f;

        /// <summary>
        /// Passed to the droplet generator on both burst and explode.
        /// </summary>
        public float explosionDamage = 3f;
        
        /// <summary>
        /// Added to the volume-scaled part of PointValue.
        /// </summary>
        public int pointValue;

        public int specialMeterLaunchBonus = 1;

        public int specialMeterBurstBonus = 1;

        /// <summary>
        /// Passed through Localizer.GetText before being shown in the burst label.
        /// </summary>
        public string burstEncouragementText = "Keep trying!";

        /// <summary>
        /// Spawned and parented to the balloon on explode. It needs an Explosion component, because
        /// its Creator is set right after spawning.
        /// </summary>
        public GameObject explosionPrefab;

        /// <summary>
        /// Spawned and parented to the balloon on burst, with the same Explosion requirement.
        /// </summary>
        public GameObject burstPrefab;

        /// <summary>
        /// Multiplier when on this stage.
        /// </summary>
        public float pumpCycleMultiplier = 1.0f;

        /// <summary>
        /// Active pump strength required to pump this up while on this stage (10 = instantly, 0 = never).
        /// </summary>
        public float resilience = 1f;

        /// <summary>
        /// Orders stages by volumeMaximum so List.Sort produces ascending bands. A null entry sorts
        /// before any stage.
        /// </summary>
        public int CompareTo(StageData other)
        {
            if (other == null)
            {
                return 1;
            }

            // A negative volumeMaximum means an open-ended final stage, which sorts after any
            // other and level with another open-ended one.
            if (volumeMaximum < 0f)
            {
                return (other.volumeMaximum < 0f) ? 0 : 1;
            }
            if (other.volumeMaximum < 0f)
            {
                return -1;
            }

            return volumeMaximum.CompareTo(other.volumeMaximum);
        }

        #region JSON
        /// <summary>
        /// Generates JSON representation of a balloon's stage data.
        /// </summary>
        /// <returns>JSON hash table for inserting these stages into a balloon_created log.</returns>
        public Hashtable GenerateJSON()
        {
            // Only the name, maximum and burst chance go into the log entry. The computed span and
            // pump values are left out.
            Hashtable stage = new Hashtable()
            {
                {"stageName", name},
                {"volumeMaximum", volumeMaximum},
                {"burstChance", burstChance},
            };

            return stage;
        }
        #endregion
    }

    /// <summary>
    /// Links a stage state to its StageData and tracks whether the entry bonus is still pending.
    /// </summary>
    public class StateData_Stage : StateData
    {
        public StageData data;

        /// <summary>
        /// Set true on every stage entry and cleared by the first StageUpdate, so the volume bonus
        /// applies once per entry.
        /// </summary>
        public bool bApplyBonusVolume = true;

        public StateData_Stage(StageData data)
        {
            this.data = data;
        }
    }

    public class StateData_Burst : StateData
    {
        /// <summary>
        /// Seconds between entering burst and destruction. BurstBegin sets destroy_time from it.
        /// </summary>
        public float destroy_cooldown = 0.9f;
        public float destroy_time;
    }
    private class StateData_Explode : StateData
    {
        /// <summary>
        /// Seconds the balloon must spend below 5 units per second before the longer-delay destroy
        /// is issued.
        /// </summary>
        public float settled_cooldown = 2f;
        public float destroy_cooldown = 0.3f;

        public float settled_time;
        public float destroy_time;
    }
    #endregion

    #region Events
    public delegate void VolumeUpdateDelegate(Balloon balloon, float newVolume, float oldVolume);
    /// <summary>
    /// bursting tells listeners that this stage entry rolled a burst and the burst state is about
    /// to begin.
    /// </summary>
    public delegate void StageUpdateDelegate(Balloon balloon, string newStage, string oldStage, bool bursting);
    public delegate void BurstDelegate(Balloon balloon, string stageName);
    public delegate void ExplodeDelegate(Balloon balloon, string stageName);
    public delegate void FlightDelegate(Balloon balloon, string stageName);

    public event VolumeUpdateDelegate OnVolumeUpdate;
    public event StageUpdateDelegate OnStageUpdate;
    public event BurstDelegate OnBurst;
    public event ExplodeDelegate OnExplode;
    public event FlightDelegate OnFlight;



    public delegate void NotifyDestructionDelegate(Balloon balloon);
    /// <summary>
    /// Raised from OnDestroy before the base cleanup runs.
    /// </summary>
    public event NotifyDestructionDelegate NotifyDestruction;
    #endregion

    #region Fields
    public string balloonType = "balloon";

    public ScoreLabel burstEncouragementLabelTemplate;

    /// <summary>
    /// The list of stage data objects used to decide the state of the balloon as volume increases.
    /// </summary>
    public List<StageData> balloonStageData;

    /// <summary>
    /// Chooses when the burst chance is rolled. True rolls once on each stage entry in StageBegin,
    /// and false rolls on every volume change in UpdateVolume.
    /// </summary>
    public bool bBurstOnStageTransition;

    /// <summary>
    /// A measure of velocity to associate with burst energy.
    /// </summary>
    private Vector3 velocityHistory;

    public Vector2 centerOfMass;

    private Transform spriteRoot;

    private int numCharactersStruck;

    /// <summary>
    /// Counter shared by all balloons, which hands each one the next ID in Awake, starting at 0.
    /// </summary>
    private static int nextBalloonID = 0;

    /// <summary>
    /// Returns the sprite root of the balloon. Useful for Surface effects that depend on rotation.
    /// </summary>
    public Transform SpriteRoot
    {
        get { return spriteRoot; }
    }

    LocationLogTracker locLogTracker;

    private int _balloonid;

    public int BalloonID
    {
        get { return _balloonid; }
        set { _balloonid = value; }
    }

    #region Volume
    /// <summary>
    /// A value corresponding to how many needles to shoot in the world to burst a balloon.
    /// </summary>
    private float volume;

    /// <summary>
    /// The maximum speed of a balloon. Utilized to cap speed when bounced.
    /// </summary>
    public float maxSpeed = 100;

    /// <summary>
    /// Rigidbody mass is density times volume, recomputed on every volume change.
    /// </summary>
    public float density = 1f;

	public float defaultVolume = 3f;

	/// <summary>
	/// Droplet counts are volume times these modifiers, truncated: volume 12 gives 6 droplets on
	/// burst and 12 on explode.
	/// </summary>
	public float burstVolumeModifier = 0.5f;
	public float explodeVolumeModifier = 1f;
	public float pointValueVolumeModifier = 0.1f;

    /// <summary>
    /// Modifies a balloon's volume, prodicing a write accessor for everything else.
    /// </summary>
    public float Volume
    {
        get
        {
            return volume;
        }

        private set
        {
            UpdateVolume(value);
        }
    }

    /// <summary>
    /// Single path for volume changes. It does nothing once the balloon is burst or exploded,
    /// floors volume at 1 (0.4 is stored as 1), switches stage if a band boundary is crossed, then
    /// sets mass and notifies listeners. The stage switch runs before the burst roll, so the roll
    /// uses the new stage's chance. Passing bTestBurst false skips the roll, as reset does.
    /// </summary>
    protected void UpdateVolume(float value, bool bTestBurst = true)
    {
        if(IsExploded())
        {
            return;
        }

        float oldVolume = Volume;

        volume = Mathf.Max(value, 1.0f);

        GotoStageForVolume(Volume);

        if(GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().mass = density * Volume;
        }

        if (OnVolumeUpdate != null)
        {
            OnVolumeUpdate(this, Volume, oldVolume);
        }

        // Looks the level controller up again when it is not cached yet.
        if(levelController == null)
        {
            Debug.LogWarning("Updated Balloon Volume without a Level Controller initialized");
            GameObject temp = GameObject.Find("LevelController");
            levelController = (temp != null) ? temp.GetComponent<LevelController>() : null;
        }

        if (bTestBurst && !bBurstOnStageTransition && ShouldBurst(currentStage.burstChance))
        {
            Burst();
        }
    }

    protected override void OnDestroy()
    {
        if(NotifyDestruction != null)
        {
            NotifyDestruction(this);
        }
        base.OnDestroy();
    }

    #endregion Volume

    /// <summary>
    /// Helper class to manage the anim state of balloons.
    /// </summary>
    private AnimController_Balloon animController;

    /// <summary>
    /// Progress bar used to indicate progress toward next stage in the level.
    /// </summary>
    private ProgressBar progressBar = null;

    /// <summary>
    /// Returns the balloon's score value based on its current size and stage.
    /// </summary>
    public int PointValue
    {
        get
        {
            // Truncated to int: volume 25 with modifier 0.1 and a stage pointValue of 10 gives 12.
            return (int)(volume * pointValueVolumeModifier + currentStage.pointValue);
        }
    }

    public int NumCharactersStruck
    {
        get { return numCharactersStruck; }
        set { numCharactersStruck = value; }
    }

    public StageData CurrentStage
    {
        get { return currentStage; }
    }
    #endregion Fields

    #region Init and Update
    private Projectile projectile;

    private DropletGenerator dropletGenerator;

    private LevelController levelController;

    private Logger logger;

    private Vector3 initialPosition;

    /// <summary>
    /// Registers reset first, then the stage states in sorted order, then burst and explode. Stage
    /// states are later entered by name through GotoStageForVolume.
    /// </summary>
    protected override void InitStates()
    {
        base.InitStates();

        AddState(new State("reset", null, ResetUpdate, ResetBegin, ResetEnd));

        InitStageStates();

        AddState(new State("burst", new StateData_Burst(), BurstUpdate, BurstBegin, BurstEnd, Burst_IsTransitionInAllowed, Burst_IsTransitionOutAllowed));
        AddState(new State("explode", new StateData_Explode(), ExplodeUpdate, ExplodeBegin, ExplodeEnd, Explode_IsTransitionInAllowed, Explode_IsTransitionOutAllowed));
    }

    /// <summary>
    /// Adds one state per stage, sorted by maximum volume.
    /// </summary>
    protected void InitStageStates()
    {
        // Sorting reorders balloonStageData itself, and GetStageForVolume and GetCurrentStageIndex
        // rely on that ascending order.
        balloonStageData.Sort();

        foreach (StageData stage in balloonStageData)
        {
            if (stage == null)
            {
                continue;
            }

            StateData_Stage stateData = new StateData_Stage(stage);
            AddState(new State(stage.name, stateData, StageUpdate, StageBegin, StageEnd, Stage_IsTransitionInAllowed, Stage_IsTransitionOutAllowed));
        }
    }

    /// <summary>
    /// Computes each stage's volume span and pump volume.
    /// </summary>
    protected void InitStageData()
    {
        // Walks the list in order and measures each span from the previous entry, so the list must
        // already be ascending for the spans to come out positive.
        StageData previousStage = null;

        foreach (StageData stage in balloonStageData)
        {
            if (stage == null)
            {
                continue;
            }

            float previousMaximum = (previousStage == null) ? 0f : previousStage.volumeMaximum;
            // Stage volume is the width of this stage's band: its maximum minus the previous
            // stage's maximum. With maxima 10 and 25, the second stage spans 15. An open-ended
            // final stage spans as much as the stage before it, or the default volume when alone.
            stage.stageVolume = (stage.volumeMaximum >= 0f) ? stage.volumeMaximum - previousMaximum : (previousStage != null) ? previousStage.stageVolume : defaultVolume;

            // Example: a minimum and maximum of 0 become 1 and 1, so the stage takes exactly one
            // pump.
            stage.pumpNumMin = (stage.pumpNumMin > 0) ? stage.pumpNumMin : 1;
            stage.pumpNumMax = (stage.pumpNumMax >= stage.pumpNumMin) ? stage.pumpNumMax : stage.pumpNumMin;
            // The integer overload excludes its upper argument, hence the +1: a range of 3 to 5
            // yields 3, 4 or 5. A span of 15 with 4 pumps gives a pumpVolume of 3.75.
            stage.pumpNum = Random.Range(stage.pumpNumMin, stage.pumpNumMax + 1);
            stage.pumpVolume = stage.stageVolume / stage.pumpNum;

            previousStage = stage;
        }
    }

    /// <summary>
    /// Awake to initialize balloon.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Post-increment: the first balloon gets 0 and the next gets 1.
        BalloonID = nextBalloonID++;

        animController = GetComponent<AnimController_Balloon>();
        projectile = GetComponent<Projectile>();

        InitStageData();
    }

    /// <summary>
    /// Start to complete balloon initialization
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // The level controller, logger and location tracker are resolved here, and every later
        // event log uses them, so Start must run before pumping or bursting is logged.
        GameObject levelCont = GameObject.Find("LevelController");
        if(levelCont != null)
        {
            levelController = levelCont.GetComponent<LevelController>();
        }
        else
        {
            Debug.LogWarning("No Level Controller Object Found! Balloon::Start()");
        }

        if (levelController == null)
        {
            Debug.LogWarning("No Level Controller Found! Balloon::Start()");
        }
        locLogTracker = levelController.GetComponent<LocationLogTracker>();

        initialPosition = transform.position;

        dropletGenerator = GetComponent<DropletGenerator>();

        GameObject globalsGO = GameObject.Find("StaticGlobals");
        if (globalsGO != null)
        {
            logger = globalsGO.GetComponent<Logger>();

            // Logs the creation with the default volume and the name, maximum and burst chance of
            // every non-null stage.
            BalloonEvent_Created balloonCreatedEvent = new BalloonEvent_Created(Time.time, levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, BalloonID, balloonType, defaultVolume, GenerateJSONForStages(), levelController.CurrentLevelInstanceID, levelController.TimeInGameplay);
            if (logger != null)
            {
                logger.QueueMessage(balloonCreatedEvent);


                if(locLogTracker != null)
                {
                    locLogTracker.SendLog();
                }
            }
        }
        else
        {
            Debug.LogError("Balloon:Start: globals is null.");
        }

        // Init to reset state -- Hide and await volume/stage initialization.
        GotoState("reset");

        // Watches the projectile's state changes so the first entry into flight can be handled.
        // The handler then unregisters itself.
        projectile.Register_OnStateBegan(Projectile_Notify_StateBegan);

        GetComponent<Rigidbody>().centerOfMass = centerOfMass;

        spriteRoot = transform.Find("SpriteRoot").transform;

        // The trigger stays disabled until flight begins, so overlaps before a throw never reach
        // OnTriggerEnter.
        triggerCollider = transform.Find("Balloon_Trigger").GetComponent<SphereCollider>();
        if (triggerCollider != null)
        {
            triggerCollider.enabled = false;
        }
    }

    /// <summary>
    /// Update should call parent update if not overridden. For general update functionality.
    /// </summary>
    protected override void Update()
    {
        base.Update();
    }
    #endregion

    #region Helper Methods
    protected void FixedUpdate()
    {
        // Cached each physics step so burst and explode can use the last recorded velocity after
        // they change the rigidbody themselves.
        velocityHistory = GetComponent<Rigidbody>().velocity;
    }

    public void BurstEncouragement()
    {
        if (burstEncouragementLabelTemplate)
        {
            ScoreLabel newLabel;
            // The template's position is used as an offset from the balloon, not as a world
            // position.
            Vector3 position = burstEncouragementLabelTemplate.transform.position + transform.position;

            newLabel = Instantiate(burstEncouragementLabelTemplate, position, transform.rotation) as ScoreLabel;
            newLabel.gameObject.transform.parent = transform;

            // A literal backslash followed by n in the localized text is turned into a real line
            // break.
            string labelText = Localizer.GetText(currentStage.burstEncouragementText).Replace(@"\n", "\n");
            newLabel.SetText(labelText);
        }
    }

    /// <summary>
    /// Generates a percentile with a value between 0 and 1 and compares it to the value passed in.
    /// </summary>
    /// <param name="burstChance">Percentile with a value betwenn 0 and 1.</param>
    public bool ShouldBurst(float burstChance)
    {
        // Random.value lies in 0 to 1 inclusive. A chance of 1 therefore always bursts, 0.25
        // bursts about one roll in four, and 0 or a negative chance never does.
        float diceValue = Random.value;

        return (burstChance != 0f && diceValue <= burstChance);
    }

    public void Burst()
    {
        // Prevents re-entering burst, or leaving explode, once the balloon is already gone.
        if(IsExploded())
        {
            return;
        }

        GotoState("burst");
    }

    /// <summary>
    /// Returns the first stage in list order whose maximum is above the volume, or that is
    /// open-ended. With maxima 10, 25 and -1, volume 9.9 maps to the first, 10 to the second and 40
    /// to the last. If every maximum is finite and has been reached, the last entry is returned,
    /// and an empty list gives null.
    /// </summary>
    public StageData GetStageForVolume(float volume)
    {
        foreach (StageData stage in balloonStageData)
        {
            if (stage == null)
            {
                continue;
            }

            if (stage.volumeMaximum > volume || stage.volumeMaximum < 0)
            {
                return stage;
            }
        }

        // Return the final one as default.
        if (balloonStageData.Count > 0)
        {
            return balloonStageData[balloonStageData.Count - 1];
        }

        Debug.LogWarning("Balloon:GetStageForVolume: Invalid volume: " + volume);

        return null;
    }

    public bool GotoStageForVolume(float volume)
    {
        if(IsExploded())
        {
            Debug.LogWarning("Balloon:GotoStageForVolume: Already Exploded.");
            return false;
        }

        StageData stage = GetStageForVolume(volume);
        if (stage == null)
        {
            Debug.LogWarning("Balloon:GotoStageForVolume: New stage is null.");
            return false;
        }

        // Stages are told apart by name. Asking for the current stage again returns false without
        // a transition, so StageBegin and its bonus run only on real changes.
        if (currentStage == null || stage.name != currentStage.name)
        {
            return GotoState(stage.name);
        }

        return false;
    }

    /// <summary>
    /// Falls back to 1 when no stage has the name, the same neutral span GetCurrentStageVolume uses
    /// when there is no stage.
    /// </summary>
    public float GetStageVolume(string stageName)
    {
        if(stageName == currentStage.name)
        {
            return currentStage.stageVolume;
        }

        foreach(StageData stage in balloonStageData)
        {
            if (stage == null)
            {
                continue;
            }

            if(stage.name == stageName)
            {
                return stage.stageVolume;
            }
        }

        return 1f;
    }

    public float GetCurrentStageVolume()
    {
        if (currentStage == null)
        {
            return 1f;
        }
        return currentStage.stageVolume;
    }

    public float GetCurrentStageProgress()
    {
        if (currentStage == null)
        {
            return 0f;
        }

        // For a finite stage the band starts at the maximum minus the span. With maxima 10 and 25
        // the second stage starts at 10, so volume 13 is progress 3.
        float volumeMin = currentStage.volumeMaximum - currentStage.stageVolume;
        return Volume - volumeMin;
    }

    public int GetCurrentStageIndex()
    {
        if (currentStage == null)
        {
            return -1;
        }

        // Position in the sorted list, or -1 if the stage is not in it.
        return balloonStageData.IndexOf(currentStage);
    }

    public void PumpBalloon(float strength)
    {
        if(IsExploded())
        {
            return;
        }

        animController.PlayFill();

        float pumpVolume = currentStage.pumpVolume;
        // Remaining room in the stage is its span minus progress past the stage's lower bound. A
        // pump is clamped to that room so one pump cannot skip past the next stage's boundary. The
        // next pump then crosses it, because the upper bound is exclusive. An open-ended stage has
        // no boundary to clamp to.
        float stageVolumeRemaining = GetCurrentStageVolume() - GetCurrentStageProgress();

        // Worked case for a band of 10 to 25 with pumpVolume 3: at volume 23 the remaining room is
        // 2, so the pump adds 2. The resulting volume of 25 already maps to the next stage in
        // GetStageForVolume.
        if(currentStage.volumeMaximum >= 0f && stageVolumeRemaining < pumpVolume)
        {
            pumpVolume = stageVolumeRemaining;
        }

        // Goes through the Volume setter, so the stage switch and the per-change burst roll happen
        // before the pump is logged.
        Volume += pumpVolume;


        // Logs the volume after the update and the amount actually added after clamping.
        BalloonEvent_Pump pumpEvent = new BalloonEvent_Pump(Time.time, levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, BalloonID, Volume, pumpVolume, levelController.CurrentLevelInstanceID, levelController.TimeInGameplay);
        if (logger != null)
        {
            logger.QueueMessage(pumpEvent);
        }
    }

    public void FillBalloon(float rate, float deltaTime)
    {
        // Continuous fill of rate times frame time with no stage clamp. One call can jump straight
        // into a much later band, so the stages in between are never entered.
        float pumpVolume = rate * deltaTime;
        Volume += pumpVolume;

        animController.UpdateScale_Instant();
    }

    public bool IsGrabbable()
    {
        // A balloon in flight, burst or exploded cannot be picked up.
        if (projectile.IsInFlight() || IsInState("explode") || IsInState("burst"))
            return false;

        return !projectile.IsInFlight();
    }

    public bool IsExploded()
    {
        return IsInState("explode") || IsInState("burst");
    }

    public T GetColliderObject<T>(Collider collider) where T : Component
    {
        T colliderObject = collider.GetComponent<T>();

        // Looks only one level up, at the direct parent.
        if (colliderObject == null && collider.transform.parent != null)
        {
            colliderObject = collider.transform.parent.GetComponent<T>();
        }
        return colliderObject;
    }

    public bool IsImpact(Collider collider)
    {
        BalloonCollisionData collisionData = collider.GetComponent<BalloonCollisionData>();

        // Counts only while the projectile is in flight and the collider itself carries
        // BalloonCollisionData. Each such contact subtracts the handler's return value from the
        // current stage's resilience, and the reduction stays on the shared StageData. With
        // resilience 1 and contacts returning 0.5, the second contact is the impact. Because of
        // the && order, resilience is untouched when an earlier test fails.
        if (projectile != null && projectile.IsInFlight() && collisionData != null && ((currentStage.resilience -= collisionData.handleCollisionWithBalloon(this)) <= 0))
        {
            return true;
        }

        return false;
    }

    public bool IsImpact(Collision collision)
    {
        return IsImpact(collision.collider);
    }

    /// <summary>
    /// Trigger contacts only arrive after flight has enabled the trigger collider.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (IsImpact(collider))
        {
            Explode(true);
        }
    }
    
    /// <summary>
    /// Solid collisions use the same impact rule as trigger contacts.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (IsImpact(collision))
        {
            Explode(true);
        }
    }

    public float GetDamage()
    {
        // Hands out the stage's impact damage once. The first caller gets it, and later callers
        // get 0 until the next stage entry reloads it.
        float damage = currentDamage;

        currentDamage = 0.0f;

        return damage;
    }

    public Condition GetHitConditions()
    {
        return currentHitConditions;
    }

	#region Burst/Explode
	public void Explode(bool causedByImpact = false)
	{
		// Leaving explode is only allowed back to reset, so repeated impacts keep the balloon in
		// explode.
		GotoState("explode");
	}

	public void Evaporate(float volume)
	{
		// Can drop the balloon into an earlier stage and rolls the burst chance like any volume
		// change, and volume never goes below 1.
		Volume -= volume;
	}
	#endregion Burst/Explode


	private Balloon.StageData currentStage;
	private float currentDamage;

	private Condition currentHitConditions;

	private SphereCollider triggerCollider;

	#region JSON
	/// <summary>
	/// Generates JSON representation of a balloon's stage data to be inserted into the balloon data from some events.
	/// </summary>
	/// <returns>An array of hashes, each hash corresponds to a balloons's stage data.</returns>
	public ArrayList GenerateJSONForStages()
	{
		// A null list gives null rather than an empty list, and null stages are skipped.
		if (balloonStageData == null)
		{
			return null;
		}
        
		ArrayList listOfStageData = new ArrayList();

		foreach (StageData stage in balloonStageData)
		{
			if (stage == null)
			{
				continue;
			}

			listOfStageData.Add(stage.GenerateJSON());
		}

		return listOfStageData;
	}
	#endregion
    #endregion Helper Methods

    #region Flight and Explosion
    private void Projectile_Notify_StateBegan(StateMachine.State newState, StateMachine.State oldState)
    {
        // Only the first entry into flight is handled, because the handler unregisters itself
        // here.
        if (newState.Name == "flight")
        {
            StartCoroutine(sendFlickEvent());
            projectile.Unregister_OnStateBegan(Projectile_Notify_StateBegan);
            // Enabling the trigger lets OnTriggerEnter report impacts from now on.
            triggerCollider.enabled = true;

            OnFlight(this, currentStage.name);

            levelController.notifyBalloonFlicked(this);
        }
    }

    IEnumerator sendFlickEvent()
    {
        // Waiting for the next fixed step lets physics apply the launch before the position and
        // velocity are read for the log.
        yield return new WaitForFixedUpdate();

        BalloonEvent_Flick flickEvent = new BalloonEvent_Flick(Time.time, levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, BalloonID, GetComponent<Rigidbody>().position, GetComponent<Rigidbody>().velocity, levelController.CurrentLevelInstanceID, levelController.TimeInGameplay);
        if (logger != null)
        {
            logger.QueueMessage(flickEvent);
            if (locLogTracker != null)
            {
                locLogTracker.SendLog();
            }
        }
    }
    #endregion Flight

    #region State Methods
    #region Reset
    protected void ResetBegin(State beginState, State endState)
    {
        // Kinematic while waiting to be pumped, and moved back to the spawn position recorded in
        // Start.
        GetComponent<Rigidbody>().isKinematic = true;

        transform.position = initialPosition;
        // Setting the default volume enters the matching stage without rolling a burst, and a
        // default below 1 is stored as 1.
        UpdateVolume(defaultVolume, false);
    }

    protected void ResetEnd(State beginState, State endState) { }

    protected void ResetUpdate(State currentState) { }
    #endregion


    #region Stage
    public StateData_Stage GetData_Stage(State state)
    {
        return (StateData_Stage)state.data;
    }

    protected bool Stage_IsTransitionInAllowed(State oldState)
    {
        return true;
    }

    protected bool Stage_IsTransitionOutAllowed(State newState)
    {
        return true;
    }

    protected void StageBegin(State beginState, State endState)
    {
        // Allow balloon to be thrown.
        GetComponent<Rigidbody>().isKinematic = true;

        StateData_Stage stateData = GetData_Stage(beginState);
        if (stateData == null || stateData.data == null)
        {
            Debug.LogError("Balloon:StageBegin: stateData or stateData.data is null. FIX THIS.");
        }
        
        // Re-arms the volume bonus on every entry, including re-entry after falling back from a
        // higher stage.
        stateData.bApplyBonusVolume = true;

        currentStage = stateData.data;
        // Damage and hit conditions are refreshed from the stage on each entry, restoring damage
        // that GetDamage had zeroed.
        currentDamage = currentStage.impactDamage;
        currentHitConditions = currentStage.hitConditions;

        // Rolled once per entry, and only when bBurstOnStageTransition is set. Listeners see the
        // result before the burst state starts.
        bool bShouldBurst = bBurstOnStageTransition && ShouldBurst(currentStage.burstChance);

        // endState is used here as the state being left, and there is none on the first entry.
        string oldStageName = (endState == null) ? "none" : endState.Name;

        if (OnStageUpdate != null)
        {
            OnStageUpdate(this, currentStage.name, oldStageName, bShouldBurst);
        }

        if(bShouldBurst)
        {
            GotoState("burst");
        }
    }

    protected void StageEnd(State beginState, State endState) { }

    protected void StageUpdate(State currentState)
    {
        StateData_Stage stateData_Stage = GetData_Stage(currentState);
        if(stateData_Stage != null && stateData_Stage.data != null)
        {
            // The first update after entry adds the bonus through the Volume setter, so a bonus
            // can move the balloon straight into the next stage and roll for burst. Example: in a
            // band ending at 10, volume 9 plus a bonus of 2 gives 11, which is the next stage.
            if (stateData_Stage.bApplyBonusVolume)
            {
                stateData_Stage.bApplyBonusVolume = false;
                Volume += stateData_Stage.data.volumeBonus;
            }
        }
    }
    #endregion


    #region Burst
    public StateData_Burst GetData_Burst(State state)
    {
        return (StateData_Burst)state.data;
    }

    protected bool Burst_IsTransitionInAllowed(State oldState)
    {
        return true;
    }

    protected bool Burst_IsTransitionOutAllowed(State newState)
    {
        return true;
    }

    protected void BurstBegin(State beginState, State endState)
    {
        // Raised first, with the stage the balloon burst in.
        OnBurst(this, currentStage.name);

        GameObject globalsGO = GameObject.Find("StaticGlobals");
        if (globalsGO != null)
        {
            VibrationManager vibrationManager = globalsGO.GetComponent<VibrationManager>();
            vibrationManager.Vibrate();
        }
        else
        {
            Debug.LogWarning("Balloon:BurstBegin: StaticGlobals is null.");
        }

        GetComponent<Rigidbody>().isKinematic = true;

        StateData_Burst stateData = GetData_Burst(beginState);

        // Set when the balloon should vanish.
        stateData.destroy_time = Time.timeSinceLevelLoad + stateData.destroy_cooldown;

		// Handle sprite animation
		if (dropletGenerator)
		{
            // Uses the velocity recorded in the last physics step as the droplet offset.
            Vector3 hackyBurstOffsets = velocityHistory;

            /// Make distinction between explosion damage/range and explosion droplets.
            dropletGenerator.Generate((int)(volume * burstVolumeModifier), hackyBurstOffsets, currentStage.explosionDamage);
		}

        if (currentStage.burstPrefab != null)
        {
            // Placed slightly in front of the balloon on z, with the balloon recorded as its
            // creator.
            GameObject burstPrefabInstance = Instantiate(currentStage.burstPrefab, transform.position, Quaternion.identity);
            burstPrefabInstance.transform.parent = transform;
            burstPrefabInstance.transform.localPosition = new Vector3(0f, 0f, -.1f);
            burstPrefabInstance.GetComponent<Explosion>().Creator = gameObject;
        }

        BalloonEvent_Burst burstEvent = new BalloonEvent_Burst(Time.time, levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, BalloonID, volume, levelController.CurrentLevelInstanceID, levelController.TimeInGameplay);
        if (logger != null)
        {
            logger.QueueMessage(burstEvent);
            if(locLogTracker != null)
            {
                locLogTracker.SendLog();
            }
        }

        levelController.notifyBalloonBurst();

        BurstEncouragement();
    }

    protected void BurstEnd(State beginState, State endState) { }
    protected void BurstUpdate(State currentState)
    {
        StateData_Burst stateData = GetData_Burst(currentState);
        // Once the cooldown has passed the object is destroyed, 0.9 seconds after the burst with
        // the default cooldown.
        if (stateData.destroy_time < Time.timeSinceLevelLoad)
        {
            Destroy(gameObject, .01f);
        }
    }
    #endregion

    private StateData_Explode GetData_Explode(State state)
    {
        return (StateData_Explode)state.data;
    }
    protected bool Explode_IsTransitionInAllowed(State oldState)
    {
        return true;
    }

    protected bool Explode_IsTransitionOutAllowed(State newState)
    {
        // Explode is final except for a return to reset.
        return newState.Name == "reset";
    }
    protected void ExplodeBegin(State beginState, State endState)
    {
        OnExplode(this, currentStage.name);
		
        // Captured before the rigidbody velocity is zeroed, so the droplets and the log get the
        // motion from just before the explosion.
        Vector3 hackyExplodeOffset = velocityHistory;
        // Non-kinematic with zero velocity, no gravity and fixed rotation, so the balloon stays in
        // place while still taking part in physics.
        GetComponent<Rigidbody>().isKinematic = false;
        
        GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().freezeRotation = true;

        StateData_Explode stateData = GetData_Explode(beginState);
        stateData.settled_time = 0f;

        // Set when the balloon should vanish.
        stateData.destroy_time = Time.timeSinceLevelLoad + stateData.destroy_cooldown;

        // Handle sprite animation
        if (dropletGenerator)
        {
            /// Make distinction between explosion damage/range and explosion droplets.
            dropletGenerator.Generate((int)(volume * explodeVolumeModifier), hackyExplodeOffset, currentStage.explosionDamage);
        }

        // Set the radius of the explosion collider.
        if (triggerCollider != null)
        {
            // Widens the trigger, which was enabled at flight, to the stage's blast radius.
            triggerCollider.radius = currentStage.explosionRadius;
        }

        // Example another explosion.
        if (currentStage.explosionPrefab != null)
        {
            GameObject explosionPrefabInstance = Instantiate(currentStage.explosionPrefab, transform.position, Quaternion.identity);
            explosionPrefabInstance.transform.parent = transform;
            explosionPrefabInstance.transform.localPosition = new Vector3(0f, 0f, -.1f);

            explosionPrefabInstance.GetComponent<Explosion>().Creator = gameObject;
        }

        // Volume is truncated to int for this event.
        BalloonEvent_Explode explodeEvent = new BalloonEvent_Explode(Time.time, levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, BalloonID, GetComponent<Rigidbody>().position , hackyExplodeOffset, (int) volume, levelController.CurrentLevelInstanceID, levelController.TimeInGameplay);
        if (logger != null)
        {
            logger.QueueMessage(explodeEvent);
            if(locLogTracker != null)
            {
                locLogTracker.SendLog();
            }
        }
    }

    protected void ExplodeEnd(State beginState, State endState) { }
    protected void ExplodeUpdate(State currentState)
    {
		StateData_Explode stateData = GetData_Explode(currentState);
		// Time spent below 5 units per second counts toward settling.
		if (GetComponent<Rigidbody>().velocity.magnitude < 5f)
		{
			stateData.settled_time += Time.deltaTime;
		}

		// With the defaults, 0.3 seconds pass long before 2 seconds of settling can add up, so
		// this branch normally fires first.
		if (stateData.destroy_time < Time.timeSinceLevelLoad)
		{
			Destroy(gameObject, .1f);
		}
		// Wait a little extra for it to bounce around before destroying it.
        else if (stateData.settled_time > stateData.settled_cooldown)
        {
            Destroy(gameObject, 2f);
        }
    }
        #endregion States

    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnResume()
    {
        base.OnResume();
    }

}
