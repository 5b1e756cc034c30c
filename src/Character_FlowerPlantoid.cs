/*
 * Runs a flower character through a state machine. It idles until its water reaches waterMax, then
 * grows. After growing it runs (or dances, then runs) until GetTrackAlpha reaches 1, is saved, and
 * is destroyed two seconds later. Health below zero sends it through dying to dead. Water changes
 * arrive through handleWaterChanged, which feeds an optional progress bar and requests grow. Each
 * state's Begin method raises its Notify event and plays sounds through SoundManager_BB when
 * present. Burning is one Condition_Burning copied from burningConditionToApply; balloon
 * explosions remove it, and burning falls back to idle once none is attached.
 */
using UnityEngine;
using System.Collections;

public class Character_FlowerPlantoid : Character
{
    /// <summary>
    /// When true, a grown flower runs straight away. When false it dances first, and DanceDelay
    /// moves it to run two seconds later.
    /// </summary>
    public bool bRunToSafety = true;
    /// <summary>
    /// Template whose Condition_Burning component is copied onto this flower by BurnBegin and
    /// ApplyCondition, so it must be set before the flower can burn.
    /// </summary>
    public Condition_Burning burningConditionToApply = null;
    /// <summary>
    /// Seconds the flower must stay idle before it may enter burning, unless a Condition_Burning is
    /// already attached. IdleBegin loads this value into idleLockoutTimer.
    /// </summary>
    public float burningCooldown = 1.0f;

    /// <summary>
    /// Set only by GrowEnd and read through IsGrown.
    /// </summary>
    bool hasGrown = false;

    private ProgressBar progressBar = null;

    /// <summary>
    /// BurnUpdate re-reads this every frame and uses null as the signal to leave burning.
    /// </summary>
    private Condition_Burning activeBurnCondition = null;

    private AudioSource runSound;
    private AudioSource burnSound;

    /// <summary>
    /// Counts down from burningCooldown while idle. Once it reaches zero, idleExitAllowed latches
    /// true until the next IdleBegin.
    /// </summary>
    float idleLockoutTimer = 0.0f;
    bool idleExitAllowed = false;

    float growTimer = 0.0f;
    /// <summary>
    /// Grow lasts this many seconds before run or dance.
    /// </summary>
    float growLength = 0.33f;

    /// <summary>
    /// Time spent in dying; after dyingLength seconds the flower goes to dead, which destroys it.
    /// </summary>
    float dyingTimer = 0.0f;
    float dyingLength = 2.0f;

    /// <summary>
    /// Time spent in saved; after savedLength seconds the flower goes to dead.
    /// </summary>
    float savedTimer = 0.0f;
    float savedLength = 2.0f;

    public delegate void IdleDelegate();
    public delegate void WaterAddedDelegate();
    public delegate void GrowthDelegate();
    public delegate void RunDelegate();
    public delegate void BurningDelegate();
    public delegate void DeathDelegate();
    public delegate void SavedDelegate();
    public delegate void DanceDelegate();
    /// <summary>
    /// Each event is raised from its state's Begin method, except NotifyWaterAdded, which comes
    /// from handleWaterChanged. All are null-checked, so having no listener is fine.
    /// </summary>
    public event IdleDelegate NotifyIdle;
    public event WaterAddedDelegate NotifyWaterAdded;
    public event GrowthDelegate NotifyGrowth;
    public event RunDelegate NotifyRun;
    public event BurningDelegate NotifyBurning;
    public event DeathDelegate NotifyDeath;
    public event SavedDelegate NotifySaved;
    public event DanceDelegate NotifyDance;

    protected override void Start()
    {
        base.Start();

        // The progress bar is an optional child named ProgressBar. Without it, water changes only
        // drive state changes.
        Transform progressBarTransform = transform.Find("ProgressBar");
        if(progressBarTransform != null)
        {
            progressBar = progressBarTransform.GetComponent<ProgressBar>();
        }

        if(progressBar != null)
        {
            // The bar is set up with waterMax and 0, so it measures water against the amount that
            // triggers growth.
            progressBar.Initialize(attr_character.waterMax, 0.0f, null);
        }

        if(burningConditionToApply == null)
        {
            Debug.LogError("FlowerPlantoid has no burning condition attached: " + gameObject.name);
        }

        // This is just a cheap clean-up call so that the game doesn't think
        // that the flower is already in the idle state. Right now I'm moving
        // the flowers into their Idle state, pre-placing them in the scene,
        // toggling the gameObject to inactive, and then toggling them to 
        // active when the level spawns. The issue is that pre-placing them 
        // in the idle state causes them to skip through all the build-up animations.
        StartCoroutine(PostStartInit());
    }

    /// <summary>
    /// Entering idle one frame after Start runs IdleBegin on the spawned flower: it holds ground,
    /// turns AI on, raises NotifyIdle and starts the burning lockout.
    /// </summary>
    IEnumerator PostStartInit()
    {
        // Wait one frame
        yield return null;

        GotoState("idle");
    }

    /// <summary>
    /// Registers the eight flower states. Idle refuses burning during the lockout; dying and saved
    /// accept only dead; dance accepts only run; dead accepts nothing. Burning, run and grow carry
    /// no exit check.
    /// </summary>
    protected override void InitStates()
    {
        base.InitStates();

        AddState(new StateMachine.State("idle",
                                        null,
                                        IdleUpdate,
                                        IdleBegin,
                                        IdleEnd,
                                        null,
                                        IdleTransitionOutAllowed));

        AddState(new StateMachine.State("burning",
                                        null,
                                        BurnUpdate,
                                        BurnBegin,
                                        BurnEnd));

        AddState(new StateMachine.State("run",
                                        null,
                                        RunUpdate,
                                        RunBegin,
                                        RunEnd));

        AddState(new StateMachine.State("grow",
                                        null,
                                        GrowUpdate,
                                        GrowBegin,
                                        GrowEnd));

        AddState(new StateMachine.State("dying",
                                        null,
                                        DyingUpdate,
                                        DyingBegin,
                                        DyingEnd,
                                        null,
                                        DyingTransitionOutAllowed));

        AddState(new StateMachine.State("dead",
                                        null,
                                        DeadUpdate,
                                        DeadBegin,
                                        DeadEnd,
                                        null,
                                        DeadTransitionOutAllowed));

        AddState(new StateMachine.State("saved",
                                        null,
                                        SavedUpdate,
                                        SavedBegin,
                                        SavedEnd,
                                        null,
                                        SavedTransitionOutAllowed));

        AddState(new StateMachine.State("dance",
                                        null,
                                        DanceUpdate,
                                        DanceBegin,
                                        DanceEnd,
                                        null,
                                        DanceTransitionOutAllowed));
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Runs on every water change. Positive deltas raise NotifyWaterAdded, the bar shows the new
    /// total, and any total at or above waterMax requests grow again. Whether that request takes
    /// effect depends on the current state's exit check; for example, saved, dying and dead refuse
    /// it.
    /// </summary>
    protected override void handleWaterChanged(Attribute_Basic sender, int water, int deltaWater)
    {
        base.handleWaterChanged(sender, water, deltaWater);

        if(deltaWater > 0 && null != NotifyWaterAdded)
        {
            NotifyWaterAdded();
        }

        if(progressBar != null)
        {
            progressBar.CurrentValue = water;
        }

        if(water >= attr_character.waterMax)
        {
            GotoState("grow");
        }
    }

    /// <summary>
    /// Only health strictly below zero starts dying; exactly zero changes nothing. Once dying, the
    /// flower can only go on to dead.
    /// </summary>
    protected override void handleHealthChanged(Attribute_Basic sender, float health, float deltaHealth)
    {
        // we do not need to destroy ourself here... this should be idled out by the burning phase
        if(health < 0.0f)
        {
            GotoState("dying");
        }
    }

    /// <summary>
    /// Leaves dance for run after two seconds; run is the one state DanceTransitionOutAllowed lets
    /// dance go to.
    /// </summary>
    IEnumerator DanceDelay()
    {
        Debug.Log("dance delay begin");
        yield return new WaitForSeconds(2.0f);
        Debug.Log("dance delay done waiting");
        GotoState("run");
    }



	// Externally exposed methods

	public bool IsGrown()
	{
		return hasGrown;
	}



    // State transition management methods
    protected bool IdleTransitionOutAllowed(StateMachine.State newState)
    {
        // Every target other than burning is allowed. For example, with burningCooldown 1.0, a
        // burn request half a second after IdleBegin fails unless a Condition_Burning is already
        // attached.
        if("burning" == newState.Name)
        {
            return idleExitAllowed || GetComponent<Condition_Burning>() != null;
        }

        return true;
    }

    /// <summary>
    /// Resets the lockout on every entry to idle, including the return from burning. A freshly
    /// extinguished flower therefore waits burningCooldown seconds before it can ignite again.
    /// </summary>
    protected virtual void IdleBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        movementController.HoldGround();
        AIEnabled = true;

        if(null != NotifyIdle)
        {
            NotifyIdle();
        }

        idleExitAllowed = false;
        idleLockoutTimer = burningCooldown;
    }

    protected virtual void IdleEnd(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected virtual void IdleUpdate(StateMachine.State currentState)
    {
        // Stops counting once idleExitAllowed is set, so the timer does not keep falling below
        // zero.
        if(!idleExitAllowed)
        {
            idleLockoutTimer -= Time.deltaTime;
            if(idleLockoutTimer <= 0.0f)
            {
                idleExitAllowed = true;
            }
        }
    }

    protected virtual void BurnBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        movementController.HoldGround();
        AIEnabled = false;

        // Copies the template only when no Condition_Burning is attached, so a burn already added
        // through ApplyCondition is not doubled. In that case activeBurnCondition is filled on the
        // next BurnUpdate.
        Condition_Burning burnCond = GetComponent<Condition_Burning>();
        if(burnCond == null)
        {
            activeBurnCondition = copyComponent<Condition_Burning>(burningConditionToApply.gameObject);
        }

        if(null != NotifyBurning)
        {
            NotifyBurning();
        }

        if(SoundManager_BB != null)
        {
            SoundManager_BB.PlaySound(SoundManager_BB.SoundType.TF_Ignite);
        }

        if(SoundManager_BB != null)
        {
            SoundManager_BB.PlayLoop(SoundManager_BB.SoundType.TF_BurningLoop);
        }
    }

    /// <summary>
    /// Stops the loop started in BurnBegin, whichever state follows, then plays CI_Spawn.
    /// </summary>
    protected virtual void BurnEnd(StateMachine.State beginState, StateMachine.State endState)
    {
		if(SoundManager_BB != null)
		{
			SoundManager_BB.StopLoop (SoundManager_BB.SoundType.TF_BurningLoop, false);
		}

        if(SoundManager_BB != null)
        {
            SoundManager_BB.PlaySound (SoundManager_BB.SoundType.CI_Spawn);
        }
    }

    protected virtual void BurnUpdate(StateMachine.State currentState)
    {
        // When no Condition_Burning remains, for example after RemoveBurningConditions, the flower
        // returns to idle. Destroy takes effect later in the frame, so the switch happens on a
        // later update.
        activeBurnCondition = GetComponent<Condition_Burning>();
        if(activeBurnCondition == null)
        {
            GotoState("idle");
        }
    }

    protected virtual void RunBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        // Moves forward with AI off. The TF_RunAway loop plays until RunEnd stops it.
        movementController.MoveForward();
        AIEnabled = false;

        if(null != NotifyRun)
        {
            NotifyRun();
        }

        if(SoundManager_BB != null)
        {
            SoundManager_BB.PlayLoop(SoundManager_BB.SoundType.TF_RunAway);
        }
    }

    protected virtual void RunEnd(StateMachine.State beginState, StateMachine.State endState)
    {
        if(SoundManager_BB != null)
        {
            SoundManager_BB.StopLoop(SoundManager_BB.SoundType.TF_RunAway, false);
        }
    }

    protected virtual void RunUpdate(StateMachine.State currentState)
    {
        // A track alpha of 1 or more ends the run in saved.
        if(GetTrackAlpha() >= 1.0f)
        {
            GotoState("saved");
        }
    }

    protected virtual void GrowBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        movementController.HoldGround();
        AIEnabled = false;

        growTimer = 0.0f;

        if(null != NotifyGrowth)
        {
            NotifyGrowth();
        }

        // Awards pointValue as a bonus each time grow is entered. handleVictory can add it once
        // more if victory arrives while still growing.
        IncreaseScore(pointValue, LevelController.ScoreType.BONUS);

        if(SoundManager_BB != null)
        {
            SoundManager_BB.PlaySound(SoundManager_BB.SoundType.TF_Cheer);
        }
    }

    protected virtual void GrowEnd(StateMachine.State beginState, StateMachine.State endState)
    {
        // Marks the flower grown and switches its colliders off as it leaves grow.
        hasGrown = true;

        EnableColliders(false);
    }

    protected virtual void GrowUpdate(StateMachine.State currentState)
    {
        // Time since GrowBegin. For example, with growLength 0.33 at 60 fps, the 20th frame (0.333
        // s) chooses run or dance from bRunToSafety.
        growTimer += Time.deltaTime;
        if(growTimer >= growLength)
        {
            if(bRunToSafety)
            {
                GotoState("run");
            }
            else
            {
                GotoState("dance");
            }
        }
    }

    protected virtual void DyingBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        movementController.HoldGround();
        AIEnabled = false;

        // NotifyDeath fires here, dyingLength seconds before DeadBegin destroys the object.
        dyingTimer = 0.0f;

        if(null != NotifyDeath)
        {
            NotifyDeath();
        }

        if(SoundManager_BB != null)
        {
            SoundManager_BB.PlaySound(SoundManager_BB.SoundType.TF_Dying);
        }
    }

    protected virtual void DyingEnd(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected virtual void DyingUpdate(StateMachine.State currentState)
    {
        dyingTimer += Time.deltaTime;
        if(dyingTimer >= dyingLength)
        {
            GotoState("dead");
        }
    }

    protected bool DyingTransitionOutAllowed(StateMachine.State newState)
    {
        // Once dying, only dead is accepted, so grow or burn requests can no longer interrupt it.
        return "dead" == newState.Name;
    }

    protected virtual void DeadBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        movementController.HoldGround();
        AIEnabled = false;

        // Destroys the whole game object; dead accepts no exit, so this is the last state.
        Destroy(gameObject);
    }

    protected virtual void DeadEnd(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected virtual void DeadUpdate(StateMachine.State currentState)
    {
    }

    protected bool DeadTransitionOutAllowed(StateMachine.State newState)
    {
        return false;
    }


    protected virtual void SavedBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        movementController.HoldGround();
        AIEnabled = false;

        savedTimer = 0.0f;

        if(null != NotifySaved)
        {
            NotifySaved();
        }
    }

    protected virtual void SavedEnd(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected virtual void SavedUpdate(StateMachine.State currentState)
    {
        // Saved lasts savedLength seconds, then dead destroys the flower.
        savedTimer += Time.deltaTime;
        if(savedTimer >= savedLength)
        {
            GotoState("dead");
        }
    }

    protected bool SavedTransitionOutAllowed(StateMachine.State newState)
    {
        // Only dead is allowed, so a saved flower ignores further grow requests.
        return "dead" == newState.Name;
    }

    protected virtual void DanceBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        movementController.HoldGround();
        AIEnabled = false;
        Debug.Log("dance delay");
        // DanceDelay starts before NotifyDance is raised and calls GotoState("run") two seconds
        // later.
        StartCoroutine(DanceDelay());

        if(null != NotifyDance)
        {
            NotifyDance();
        }

        if(SoundManager_BB != null)
        {
            SoundManager_BB.PlaySound(SoundManager_BB.SoundType.TF_Dance);
        }
    }

    protected virtual void DanceEnd(StateMachine.State beginState, StateMachine.State endState)
    {
    }

    protected virtual void DanceUpdate(StateMachine.State currentState)
    {
    }

    protected bool DanceTransitionOutAllowed(StateMachine.State newState)
    {
        return "run" == newState.Name;
    }



    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    // Override our application mechanism to treat conditions a bit differently than most
    public override T ApplyCondition<T>(GameObject condition)
    {
        // Special case - we want to have conditions only layer one atom. So if you already have one
        // and this is a new condition, then ignore it
        if(condition.GetComponent<Condition_Burning>() != null)
        {
            // Burning conditions are not copied from the passed object. The flower's own
            // burningConditionToApply is copied instead, and only when none is attached. If a burn
            // already exists the method returns null; the as-cast also gives null when T does not
            // match Condition_Burning.
            Condition_Burning burnCond = GetComponent<Condition_Burning>();
            if(burnCond == null)
                return copyComponent<Condition_Burning>(burningConditionToApply.gameObject) as T;
        }
        else
            return base.ApplyCondition<T>(condition);

        // Reached only when a burning condition is offered while one is already attached.
        return null;
    }

    protected override void handleVictory()
    {
        base.handleVictory();

        // A flower still idle or growing at victory scores pointValue as a bonus. One caught in
        // grow has already scored in GrowBegin, so it scores twice in total.
        if(IsInState("idle") || IsInState("grow"))
        {
            IncreaseScore(pointValue, LevelController.ScoreType.BONUS);
        }
    }

    public override void ProcessExplosion(Explosion explosion)
    {
        // Only explosions whose Creator has a Balloon component do anything here: they put the
        // flower out. Other explosions leave it untouched.
        if(explosion.Creator != null)
        {
            Balloon explodingBalloon = explosion.Creator.GetComponent<Balloon>();
            if(explodingBalloon != null)
            {
                RemoveBurningConditions();
            }
        }
    }

    void RemoveBurningConditions()
    {
        // Removes every attached Condition_Burning, not just the first, so BurnUpdate finds none
        // and returns to idle.
        Condition_Burning[] conds = GetComponents<Condition_Burning>();
        for(int i = 0; i < conds.Length; ++i)
        {
            Destroy(conds[i]);
        }
    }
}
