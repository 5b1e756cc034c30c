/*
 * A MonoBehaviour base that owns a StateMachine built in Awake and forwards every IStateMachine
 * call to it, so subclasses get state handling by overriding InitStates and Notify_StateBegan.
 * Awake must run before any forwarding member is used, since the machine field is null until then.
 * Update ticks the machine each frame unless paused, and OnPause and OnResume toggle that flag.
 * Lazy properties find shared scene objects by name on first use and cache them for later calls.
 */
using UnityEngine;

public class StateMachineObject : MonoBehaviour, IStateMachine
{
    private GameObject staticGlobals = null;
    /// <summary>
    /// Cached after the first successful lookup; while it stays null, each get repeats
    /// GameObject.Find and logs the warning again.
    /// </summary>
    public GameObject StaticGlobals
    {
        get
        {
            if (staticGlobals == null)
            {
                staticGlobals = GameObject.Find("StaticGlobals");
                if (staticGlobals == null)
                {
                    Debug.LogWarning("StaticGlobals does not exist.");
                }
            }
            
            return staticGlobals;
        }
    }

    private GameObject levelGlobals = null;
    public GameObject LevelGlobals
    {
        get
        {
            if (levelGlobals == null)
            {
                levelGlobals = GameObject.Find("LevelGlobals");
                if (levelGlobals == null)
                {
                    Debug.LogWarning("LevelGlobals does not exist.");
                }
            }
            return levelGlobals;
        }
    }

    private SoundManager_WW soundManager_WW = null;
    /// <summary>
    /// Finds the object by name, then takes its SoundManager_WW component; a warning is logged if
    /// either step yields nothing, and the lookup repeats on the next get.
    /// </summary>
    public SoundManager_WW SoundManager_WW
    {
        get
        {
            if (soundManager_WW == null)
            {
                GameObject go = GameObject.Find("SoundManager_WW");
                if (go != null)
                {
                    soundManager_WW = go.GetComponent<SoundManager_WW>();
                }

                if (soundManager_WW == null)
                {
                    Debug.LogWarning("SoundManager_WW does not exist. Check your StaticGlobals.");
                }
            }

            return soundManager_WW;
        }
    }

    private SoundManager_BB soundManager_BB = null;
    public SoundManager_BB SoundManager_BB
    {
        get
        {
            if (soundManager_BB == null)
            {
                GameObject go = GameObject.Find("SoundManager_BB");
                if (go != null)
                {
                    soundManager_BB = go.GetComponent<SoundManager_BB>();
                }
                else if (soundManager_BB == null)
                {
                    Debug.LogWarning("SoundManager_BB does not exist. Check your StaticGlobals.");
                }
            }

            return soundManager_BB;
        }
    }

    private GameDataManager gameDataManager = null;
    /// <summary>
    /// Reads the component from the StaticGlobals object, so it relies on that lookup having found
    /// the object.
    /// </summary>
    public GameDataManager GameDataManager
    {
        get
        {
            if (gameDataManager == null)
            {
                gameDataManager = StaticGlobals.GetComponent<GameDataManager>();
                if (gameDataManager == null)
                {
                    Debug.LogWarning("GameDataManager does not exist. Check your StaticGlobals.");
                }
            }

            return gameDataManager;
        }
    }

    private StateMachine stateMachine;

    /// <summary>
    /// Hook for subclasses to add their states; Awake calls it after the machine exists and before
    /// the begin notification is registered.
    /// </summary>
    protected virtual void InitStates() { }

    protected virtual void Awake()
    {
        // Must come first, because InitStates and Register_OnStateBegan both use this machine.
        this.stateMachine = new StateMachine(this.gameObject);

        InitStates();

        // Subclasses that override Awake should call the base version so that the machine and this
        // subscription exist.
        Register_OnStateBegan(Notify_StateBegan);
    }

    protected virtual void OnDestroy()
    {
        // Undoes the registration made in Awake.
        Unregister_OnStateBegan(Notify_StateBegan);
    }

    protected virtual void Start()
    { }

    protected virtual void Update()
    {
        // While paused, the machine is not ticked at all.
        if (!paused)
        {
            this.stateMachine.Update();
        }
    }

    /// <summary>
    /// Receives the new and old state each time a state begins; it is empty by default, for
    /// subclasses to override.
    /// </summary>
    public virtual void Notify_StateBegan(StateMachine.State newState, StateMachine.State oldState)
    {
    }

    public bool GotoState(string stateName)
    {
        return this.stateMachine.GotoState(stateName);
    }

    public bool IsInState(string desiredState)
    {
        return this.stateMachine.IsInState(desiredState);
    }

    public bool IsStateAvailable(string stateName)
    {
        return this.stateMachine.IsStateAvailable(stateName);
    }

    public void AddState(StateMachine.State newState)
    {
        this.stateMachine.AddState(newState);
    }

    public void OverrideState(StateMachine.State overrideState)
    {
        this.stateMachine.OverrideState(overrideState);
    }

    public void Register_OnStateBegan(StateMachine.StateBegan notify)
    {
        this.stateMachine.Register_OnStateBegan(notify);
    }

    public void Unregister_OnStateBegan(StateMachine.StateBegan notify)
    {
        this.stateMachine.Unregister_OnStateBegan(notify);
    }

    public StateMachine.StateData GetStateData(string stateName)
    {
        return this.stateMachine.GetStateData(stateName);
    }

    public StateMachine.StateData GetStateData()
    {
        return this.stateMachine.GetStateData();
    }

    public string GetCurrentStateName()
    {
        return this.stateMachine.GetCurrentStateName();
    }

    /// <summary>
    /// When false, OnPause has no effect; changing it does not clear a pause already in force.
    /// </summary>
    private bool pausable = true;
    protected bool paused = false;

    public bool Pausable
    {
        get { return pausable; }
        set { pausable = value; }
    }

    public virtual void OnPause()
    {
        if (pausable)
        {
            paused = true;
        }
    }

    /// <summary>
    /// Clears the pause regardless of Pausable.
    /// </summary>
    public virtual void OnResume()
    {
        paused = false;
    }
}
