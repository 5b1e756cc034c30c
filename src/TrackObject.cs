/*
 * Places an object on a track, keeps its world position in step with its track position plus a
 * per-lane perspective offset, and reports its life (creation, health changes, position samples)
 * to a logger and location tracker. Awake finds the level controller and location tracker; Start
 * finds the logger, subscribes to the character's water and health events, runs Init if nothing
 * has yet, and switches Update to MainUpdate. Init copies spawn data, registers with the spatial
 * query manager, sets up the track component and takes a depth offset from a per-lane table shared
 * by all instances. OnPause and OnResume swap the update routine, and OnDestroy unregisters from
 * the spatial query manager.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Reflection;
using System.Collections.Generic;

public class TrackObject : LayerObject
{
    /// <summary>
    /// Shared by every instance: each Awake takes the current value and increments it, so IDs count
    /// up from 0 in creation order across all track objects.
    /// </summary>
    public static int nextObjectID = 0;
    private int objectID = -1;
    public int ObjectID
    {
        get { return objectID; }
        set { objectID = value; }
    }
    public bool snapToTrack = false;

    public bool enableDebugLabel = false;
    public KeyCode toggleDebugLabelKey = KeyCode.F1;
    protected Logger logger;

    /// <summary>
    /// Seconds left until the next position sample; MainUpdate counts it down, and Start sets it to
    /// positionLogTickTime so the first sample comes one tick after Start.
    /// </summary>
    private float positionLogCounter = 0.0f;
    private float positionLogTickTime = 1.0f;
    /// <summary>
    /// Starts far from any likely position, so the first sample is logged unless the object sits
    /// within 0.01 of this point.
    /// </summary>
    Vector3 lastLoggedPosition = new Vector3(1000.0f, 1000.0f, 1000.0f);

    /// <summary>
    /// These flags are set back to true by every TrackPosition assignment, so code that caches
    /// minEdge and maxEdge knows when to recompute them.
    /// </summary>
    public bool minEdgeDirty = true;
    public bool maxEdgeDirty = true;
    public float minEdge = 0.0f;
    public float maxEdge = 0.0f;

    protected LocationLogTracker locLogTracker;

    protected float zOffset;
    /// <summary>
    /// One running depth offset per lane, shared by all instances; Init indexes it by
    /// Attr_character.Lane, so lanes must fall in 0..5.
    /// </summary>
    private static float[] zOffsetTable = new float[6];

    // Shakes
    Tweener shakeTweener;
    /// <summary>
    /// Length in seconds of the shake that ProcessHit and ProcessExplosion start through
    /// ImpactShake.
    /// </summary>
    public float shakeDuration = 0.3f;
    public SoundManager_BB.SoundType impactSound;
    public SoundManager_BB.SoundType waterAbsorbSound;

    // attributes
    [System.Serializable] public class SpawnAttributes
    {
        public SpawnAttributes() { }

        private GameObject trackDataObject;
        /// <summary>
        /// Resolves the object by trackDataObjectPath only while the cache is null, then keeps
        /// returning the cached object; a set value overrides the path lookup.
        /// </summary>
        public GameObject TrackDataObject
        {
            get
            {
                if (trackDataObject == null)
                {
                    trackDataObject = GameObject.Find(trackDataObjectPath);
                }

                return trackDataObject;
            }
            set { trackDataObject = value; }
        }
        public string trackDataObjectPath = "Terrain_L_R";

        public float initialAlphaValue;
        public bool bAscending;
        public int lane;

        /// <summary>
        /// Copies the path, alpha, direction and lane but not a cached track data object, so the
        /// TrackDataObject getter here still returns its own cache if it has one.
        /// </summary>
        public void Copy(SpawnAttributes toCopy)
        {
            this.trackDataObjectPath = toCopy.trackDataObjectPath;
            this.initialAlphaValue = toCopy.initialAlphaValue;
            this.bAscending = toCopy.bAscending;
            this.lane = toCopy.lane;
        }
    }

    [System.Serializable] public class TrackAttributes
    {
        internal Track track;
        public SpawnAttributes spawnAttributes;

        public float speed = 1.0f;

        public TrackAttributes() { }

        /// <summary>
        /// Needs track to be assigned first, as Init does with the Segmented_Track_Position
        /// component; it sets the track's alpha to the spawn's initial alpha after the track is
        /// built.
        /// </summary>
        public void InitTrack()
        {
            track.InitTrack(spawnAttributes.TrackDataObject);
            track.trackAlpha = spawnAttributes.initialAlphaValue;
        }
    }

	/// <summary>
	/// Shift added to trackPosition to get transform.position; it depends on the lane and on
	/// zOffset, so it is only right after Init and calculatePerspectiveOffset have run.
	/// </summary>
	protected Vector3 perspectiveOffset;

    /// <summary>
    /// Every assignment marks both edges dirty and moves the transform at once, so writing
    /// trackPosition directly skips both and leaves the transform stale.
    /// </summary>
    public Vector3 TrackPosition
    {
        set
        {
            minEdgeDirty = true;
            maxEdgeDirty = true;
            trackPosition = value;
            transform.position = TrackPosition + perspectiveOffset;
        }

        get { return trackPosition; }
    }

    protected Vector3 trackPosition;

    public TrackAttributes trackAttributes;
    public ScoreLabel scoreLabelTemplate;

    protected SpatialQueryManager spatialQueryManager;

    protected string debugText;
    protected DebugLabel debugLabel;
    protected DebugManager debugManager;
    bool initialized;

    protected LevelController levelController;

    // Member Variables
	protected int dropletAOEBalloonID = -1;

    #region attributes
    protected Attribute_Character attr_character;
    public Attribute_Character Attr_character
    {
        get { return attr_character; }
    }
    #endregion attributes

	/// <summary>
	/// Runs before Start, so ObjectID and levelController are ready when Init logs the creation
	/// event; the location tracker is added to the level controller if it has none, so all objects
	/// share one.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

        ObjectID = nextObjectID++;

        debugLabel = GetComponentInChildren<DebugLabel>();
        debugText = string.Empty;

        attr_character = GetComponent<Attribute_Character>();

        GameObject localController = GameObject.Find("LevelController");
        levelController = localController != null ? localController.GetComponent<LevelController>() : null;
        if (levelController == null)
        {
            Debug.LogError("No Level Controller found!");
            // Without the controller there is no victory to hear of and no location logging.
            return;
        }

        levelController.NotifyVictory += handleVictory;

		// Keep track of when objects log their locations
        locLogTracker = levelController.GetComponent<LocationLogTracker>();
        if (locLogTracker == null)
        {
            locLogTracker = levelController.gameObject.AddComponent<LocationLogTracker>();
        }

        if (locLogTracker == null)
        {
            Debug.LogError("No location log tracker was able to be created on level controller");
        }
	}

    /// <summary>
    /// Subscribes to Attr_character's events, which assumes Awake found an Attribute_Character on
    /// this object.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        GameObject globalsObj = GameObject.Find("StaticGlobals");
        if (globalsObj != null)
        {
            logger = globalsObj.GetComponent<Logger>();

            debugManager = globalsObj.GetComponent<DebugManager>();
        }

        if (logger == null)
        {
            Debug.LogWarning("No Logger Found! TrackObject::Start");
        }

        if (debugManager == null)
        {
            Debug.LogWarning("No Debug Manager found!");
        }

        attr_character.NotifyWaterUpdate += handleWaterChanged;
        attr_character.NotifyWaterAbsorbed += handleWaterAbsorbed;
        attr_character.NotifyHealthUpdate += handleHealthChanged;

        positionLogCounter = positionLogTickTime;

        // An object already set up by an outside Init call before Start is not initialized a
        // second time.
        if (!initialized)
        {
            this.Init();
        }

        // Update calls through ActiveUpdate, so this assignment is what starts position logging;
        // OnPause and OnResume later swap it.
        ActiveUpdate = MainUpdate;

		// Runs after Init because it reads the lane and the zOffset that Init assigns.
		calculatePerspectiveOffset();

        StartCoroutine(PostStartInitialization());
    }

	/// <summary>
	/// Each lane shifts x and y by the track's perspective slope, and z is lane minus 14 minus
	/// zOffset; for lane 2, slope (0.5, 0.25) and zOffset 0.04 the offset is (1, 0.5, -12.04).
	/// </summary>
	protected virtual void calculatePerspectiveOffset()
	{
		perspectiveOffset = new Vector3(Attr_character.Lane * trackAttributes.track.PerspectiveSlope.x, Attr_character.Lane * trackAttributes.track.PerspectiveSlope.y, Attr_character.Lane - 14.0f - zOffset);
	}

    /// <summary>
    /// Waits one frame, then reassigns the track position to itself so the setter places the
    /// transform with the offset computed at the end of Start.
    /// </summary>
    IEnumerator PostStartInitialization()
    {
        yield return null;

        TrackPosition = trackPosition;
    }

    protected override void Update()
    {
        ActiveUpdate();
    }

    /// <summary>
    /// Looks up the spatial query manager again rather than reusing the one from Init, and
    /// unregisters only when it is found.
    /// </summary>
    protected override void OnDestroy()
    {
        GameObject staticGlobalsObject = GameObject.Find("StaticGlobals");
        spatialQueryManager = staticGlobalsObject != null ? staticGlobalsObject.GetComponent<SpatialQueryManager>() : null;

        if (spatialQueryManager != null)
        {
            spatialQueryManager.unregisterTrackObject(this);
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Called to manually initilize or re-initialize a game object.  Should be able to be called many times.
    /// </summary>
    /// <param name="spawnData">The spawn information for this TrackObject.</param>
    public virtual void Init(SpawnAttributes spawnData)
    {
        // Writes into this object's own spawn attributes; when called from Init() the source and
        // destination are the same object, so the copy changes nothing.
        trackAttributes.spawnAttributes.Copy(spawnData);

        Attr_character.Lane = spawnData.lane;

        GameObject staticGlobalsObject = GameObject.Find("StaticGlobals");
        spatialQueryManager = staticGlobalsObject != null ? staticGlobalsObject.GetComponent<SpatialQueryManager>() : null;
        // The logger is looked up again here because Init can run from outside before Start has
        // found it.
        logger = staticGlobalsObject != null ? staticGlobalsObject.GetComponent<Logger>() : null;

        if (spatialQueryManager != null)
        {
            spatialQueryManager.registerTrackObject(this);
        }
        else
        {
            Debug.LogError(name + ":TrackObject:Init: Unable to find SpatialQueryManager to register with.");
        }

        if (logger == null && staticGlobalsObject != null)
        {
            // Retries the lookup where the globals object exists.
            logger = staticGlobalsObject.GetComponent<Logger>();
        }

        // The track component is replaced on every call, so re-initializing rebuilds the track
        // from the current spawn data and resets its alpha to initialAlphaValue.
        trackAttributes.track = GetComponent<Segmented_Track_Position>();
        if (trackAttributes.track == null)
        {
            Debug.LogError(gameObject.name + ":TrackObject:Awake: Track mode requires Segmented_Track_Position component");
        }
        else
        {
            trackAttributes.InitTrack();
        }

        // The creation event needs both the logger and the level controller, since it carries the
        // level's time, name, IDs and gameplay time.
        if (logger != null && levelController != null)
        {
            ObjectEvent_Created objEvent = new ObjectEvent_Created(Time.time, ObjectID, transform.position, GetTrackAlpha(), attr_character.Health, GetTypeInfo(),
                                                        levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, levelController.CurrentLevelInstanceID, levelController.TimeInGameplay);
            logger.QueueMessage(objEvent);
        }
        else
        {
            Debug.LogWarning("Trying to send the object created event for: " + this.gameObject.name + " but its logger is null");
        }

        // Objects in a lane get 0, 0.02, 0.04 and so on as depth offsets, and the lane's running
        // value returns to 0 once it passes 0.9, so the series starts again.
        zOffset = zOffsetTable[Attr_character.Lane];
        zOffsetTable[Attr_character.Lane] += 0.02f;
        if (zOffsetTable[Attr_character.Lane] > 0.9f)
            zOffsetTable[Attr_character.Lane] = 0.0f;

        initialized = true;
    }

    /// <summary>
    /// With snapToTrack the object keeps its placed position and its starting alpha is derived from
    /// it; otherwise it starts at the configured initialAlphaValue.
    /// </summary>
    public virtual void Init()
    {
        // If true: then game object initial position will be maintained and initial track alpha will be set to closest position on track
        if (this.snapToTrack == true)
        {
            Vector3 startPosition = this.transform.position;
            this.Init(trackAttributes.spawnAttributes);

            SegmentedTrackData segtrackData = trackAttributes.spawnAttributes.TrackDataObject.GetComponent<SegmentedTrackData>();
            // The lane's perspective x shift is removed from the start x before asking the track
            // data where axis 1 crosses it, so the match is made against the unshifted track.
            float alpha = segtrackData.GetAxisIntersections(1, startPosition.x - ((Attr_character.Lane) * trackAttributes.track.PerspectiveSlope.x));

            // A NaN result falls back to alpha 0, the track's start.
            float newTrackAlphaValue = 0.0f;
            if (!float.IsNaN(alpha))
            {
                newTrackAlphaValue = alpha;
            }

            trackAttributes.spawnAttributes.initialAlphaValue = newTrackAlphaValue;

            trackAttributes.track.trackAlpha = trackAttributes.spawnAttributes.initialAlphaValue;
        }
        else
        {
            this.Init(trackAttributes.spawnAttributes);
        }

    }

    public float GetTrackAlpha()
    {
        return trackAttributes.track.trackAlpha;
    }

    public void SetInitialTrackAlpha(float initialAlpha)
    {
        trackAttributes.spawnAttributes.initialAlphaValue = initialAlpha;
    }

    public GameObject GetTrackDataObject()
    {
        return trackAttributes.spawnAttributes.TrackDataObject;
    }

    public void SetTrackDataObject(GameObject go)
    {
        trackAttributes.spawnAttributes.TrackDataObject = go;
    }

    public bool GetAscending()
    {
        return trackAttributes.spawnAttributes.bAscending;
    }

    public void SetAscending(bool toAscend)
    {
        trackAttributes.spawnAttributes.bAscending = toAscend;
    }

    public virtual void NotifyNewCondition(Condition newCondition)
    {
    }

    /// <summary>
    /// For an ascending object, a smaller alpha is in front; for example with own alpha 0.5, alpha
    /// 0.3 returns true when ascending and false when descending.
    /// </summary>
    public bool isInFrontOf(float alpha)
    {
        if (trackAttributes.spawnAttributes.bAscending)
        {
            return (alpha < trackAttributes.track.trackAlpha);
        }
        else
        {
            return (alpha > trackAttributes.track.trackAlpha);
        }
    }

    //Actions we want to do in derrived functions.
    protected virtual ArrayList GetTypeInfo()
    {
        Debug.Log("Virtual Version of GetTypeInfo Called");
        return null;
    }

    /// <summary>
    /// GetComponentsInChildren without arguments skips inactive children, so colliders on inactive
    /// children keep their state.
    /// </summary>
    protected void EnableColliders(bool toEnable)
    {
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();

        for (int i = 0; i < colliders.Length; ++i)
        {
            colliders[i].enabled = toEnable;
        }
    }

    protected virtual void handleWaterChanged(Attribute_Basic sender, int water, int deltaWater)
    {
    }

    protected virtual void handleWaterAbsorbed(int waterAmount, Droplet droplet)
    {
        if (SoundManager_BB != null)
        {
            SoundManager_BB.PlaySound(waterAbsorbSound);
        }
    }

    public int DropletAOEBalloonID
    {
        get { return dropletAOEBalloonID; }
    }

    /// <summary>
    /// Stores the balloon ID before applying damage, so callers can read DropletAOEBalloonID to see
    /// which area-of-effect stage this object last took.
    /// </summary>
    public virtual void ProcessDropletAOE(Droplet_AOEStage droplet)
    {
        dropletAOEBalloonID = droplet.BalloonID; // remember that we did something with the current aoe id

        Attr_character.Health -= droplet.AOEDamage;
    }

    /// <summary>
    /// A shake still running is finished first, so the new one starts from the resting local
    /// position rather than a displaced one.
    /// </summary>
    public virtual void ImpactShake(float duration, Vector3 offset)
    {
        // Shake
        if (shakeTweener != null && !shakeTweener.isComplete)
            shakeTweener.Complete();

        // Tweens localPosition from a point displaced by offset back to its current value; the
        // last argument makes offset relative to the current position.
        shakeTweener = HOTween.From(gameObject.transform, duration, "localPosition", offset, true);

        if (SoundManager_BB != null)
        {
            SoundManager_BB.PlaySound(impactSound);
        }
    }

    /// <summary>
    /// Subtracts the full damage from health, then shakes 0.3 units along x for shakeDuration.
    /// </summary>
    public virtual void ProcessHit(GameObject attacker, float damage)
    {
        Attr_character.Health -= damage;
        ImpactShake(shakeDuration, new Vector3(0.3f, 0, 0));
    }

    public virtual void ProcessExplosion(Explosion explosion)
    {
        Attr_character.Health -= explosion.damage;
        ImpactShake(shakeDuration,  new Vector3(0.3f, 0, 0));
    }

    /// <summary>
    /// Queues an HP event on every change, using levelController and logger from Awake and Init.
    /// </summary>
    protected virtual void handleHealthChanged(Attribute_Basic sender, float health, float healthDelta)
    {
        ObjectEvent_HP objEvent = new ObjectEvent_HP(Time.time, ObjectID, healthDelta, health,
                                                    levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, levelController.CurrentLevelInstanceID, levelController.TimeInGameplay);
        logger.QueueMessage(objEvent);

        // Only a strictly negative health counts as destroyed, so health of exactly 0 queues the
        // HP event alone.
        if (health < 0)
        {
            ObjectEvent_Destroyed objEvent_Destroyed = new ObjectEvent_Destroyed(Time.time, ObjectID, transform.position, GetTrackAlpha(),
                                                            levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, levelController.CurrentLevelInstanceID, levelController.TimeInGameplay);
            logger.QueueMessage(objEvent_Destroyed);
        }
    }

    /// <summary>
    /// A BoxCollider's world bounds win over the sprite; with neither, the result is an empty
    /// Bounds at the origin.
    /// </summary>
    public Bounds GetBounds()
    {
        BoxCollider col = GetComponent<BoxCollider>();
        tk2dSprite sprite = GetComponent<tk2dSprite>();

        Bounds b;
        b = new Bounds();

        if (col != null)
        {
            b = col.bounds;
        }
        else if (sprite != null)
        {
            b = sprite.GetBounds();
            // Sprite bounds are scaled by localScale on each axis; for extents (1, 2, 0) and scale
            // (2, 2, 1) the result is (2, 4, 0), and the center is left as the sprite reports it.
            b.extents = new Vector3(b.extents.x * transform.localScale.x, b.extents.y * transform.localScale.y, b.extents.z * transform.localScale.z);
        }
        else
        {
            Debug.LogWarning("getBounds called on: " + gameObject.name + " but no box collider or sprite found");
        }


        return b;
    }

    /// <summary>
    /// Notification that this track object "collided" with another track object.
    /// </summary>
    /// <param name="bumpedTrackObject">The object colliding with this track object</param>
    public virtual void OnBump(TrackObject bumpedTrackObject)
    {

    }

    /// <summary>
    /// Adds a component of the source's runtime type to this object and copies its public fields by
    /// reflection; properties and non-public fields keep their defaults.
    /// </summary>
    public T copyComponent<T>(GameObject container) where T : Component
    {
        if (container == null)
        {
            return null; // was failing here when container is null
        }

        T original = container.GetComponent<T>();
        T result = gameObject.AddComponent(original.GetType()) as T;
        foreach (FieldInfo fi in original.GetType().GetFields())
        {
            fi.SetValue(result, fi.GetValue(original));
        }
        return result;
    }

    /// <summary>
    /// Same reflection copy as the generic version, starting from a component directly, and it
    /// returns nothing.
    /// </summary>
    public void copyComponent(Component source)
    {
        if (source == null)
        {
            return; // was failing here when container is null
        }

        Component result = gameObject.AddComponent(source.GetType());
        foreach (FieldInfo fi in source.GetType().GetFields())
        {
            fi.SetValue(result, fi.GetValue(source));
        }
    }

    public virtual void AppendDebugText(string text, DebugManager.DebugMode mode = DebugManager.DebugMode.MISC)
    {
        if (debugLabel) debugLabel.AppendDebugText(text, mode);
    }

    /// <summary>
    /// The three comparisons read team and size from Attr_character, so both objects need that
    /// component set up.
    /// </summary>
    public static bool DifferentTeamCompare(TrackObject a, TrackObject b)
    {
        return a.Attr_character.team != b.Attr_character.team;
    }

    /// <summary>
    /// True only when sizes are equal and teams match.
    /// </summary>
    public static bool SameSizeSameTeamCompare(TrackObject a, TrackObject b)
    {
        return a.Attr_character.size == b.Attr_character.size && !DifferentTeamCompare(a, b);
    }

    /// <summary>
    /// Order matters: true when teams differ and b, not a, is the larger.
    /// </summary>
    public static bool DifferentTeamAndBiggerCompare(TrackObject a, TrackObject b)
    {
        return DifferentTeamCompare(a, b) && b.Attr_character.size > a.Attr_character.size;
    }

    /// <summary>
    /// PausedUpdate still runs the base update, so only position logging stops while paused.
    /// </summary>
    public override void OnPause()
    {
        base.OnPause();

        ActiveUpdate = PausedUpdate;
    }

    public override void OnResume()
    {
        base.OnResume();

        ActiveUpdate = MainUpdate;
    }

    /// <summary>
    /// Samples position once per positionLogTickTime seconds instead of every frame.
    /// </summary>
    void MainUpdate()
    {
        base.Update();

        positionLogCounter -= Time.deltaTime;

        if (positionLogCounter <= 0)
        {
            // Adds the tick rather than resetting, so overshoot carries over; a counter at -0.02
            // becomes 0.98.
            positionLogCounter += positionLogTickTime;

            // A log is only sent with a tracker, and if the object moved more than 0.01 since the
            // last logged position.
            if (locLogTracker != null && Vector3.Distance(lastLoggedPosition, transform.position) > 0.01f)
            {
                locLogTracker.UpdateLocation(ObjectID, transform.position);
                lastLoggedPosition = transform.position;
            }
        }
    }

    void PausedUpdate()
    {
        base.Update();

        // Do nothing
    }
    /// <summary>
    /// Zero or negative points are ignored, so no score change or label appears.
    /// </summary>
    public void IncreaseScore(int points, LevelController.ScoreType reason)
    {
        
        if (points <= 0)
        {
            return;
        }

        levelController.AddScore(points, reason);

        // Score Label
        if (scoreLabelTemplate)
        {
            // The label is parented to this object so it follows it, and shows text such as "+
            // 50".
            ScoreLabel tempLabel = Instantiate(scoreLabelTemplate, transform.position, transform.rotation);
            tempLabel.gameObject.transform.parent = gameObject.transform;
            tempLabel.SetText("+ " + points);
        }
    }

    protected virtual void handleVictory()
    {
        
    }

    /// <summary>
    /// Holds MainUpdate or PausedUpdate; it is empty until Start assigns it.
    /// </summary>
    private delegate void UpdateDelegate();
    private UpdateDelegate ActiveUpdate;

    /// <summary>
    /// Applies a condition by adding a copy of its T component to this object and returns the copy.
    /// </summary>
    public virtual T ApplyCondition<T>(GameObject condition) where T : Component
    {
        return this.copyComponent<T>(condition);
    }

}
