/*
 * Balloon pump run by a state machine. Attaching a balloon enters attach, and pumping then fills
 * the balloon by fillRate each frame while a looping sound plays. Detaching clears the balloon and
 * passes through detach or burst back to idle. Pump's entry guard accepts only idle or attach as
 * the previous state, and only while a balloon is attached. NotifyAttach and NotifyDetach inform
 * listeners, and the detach event says whether the balloon burst. PrepareAttach and FinishAttach
 * move in and out of a prepare state that does nothing by itself.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Objects/Pump")]
public class Pump : StateMachineObject
{
	public delegate void DetachDelegate(bool burst);
    public event DetachDelegate NotifyDetach;

	public delegate void AttachDelegate();
	public event AttachDelegate NotifyAttach;

    public SoundManager_BB.SoundType pumpSound = SoundManager_BB.SoundType.CON_Fill;

    //	public vars
    public float fillRate = 40.0f;

    //	private vars
    protected Balloon balloon_attached;

    //	Propterties


    public Balloon Balloon_attached
    {
        get { return balloon_attached; }
    }

    //  State Object for details of the idle state
    private class StateData_Idle : StateMachine.StateData
    {
    };

    protected override void InitStates ()
    {
        base.InitStates();

        //  Define all possible states and how to execute and transition in and out of them
        AddState( new StateMachine.State("idle", new StateData_Idle(), IdleUpdate, IdleBegin, IdleEnd, null, Idle_IsTransitionOutAllowed) );


		// Pump is the only state with an entry guard.
		AddState ( new StateMachine.State ("pump", null, PumpUpdate, PumpBegin, PumpEnd, Pump_IsTransitionInAllowed, Pump_IsTransitionOutAllowed) );


		// On entry, pumpFail detaches the balloon without a burst.
		AddState ( new StateMachine.State ("pumpFail", null, PumpFailUpdate, PumpFailBegin, PumpFailEnd) );

		AddState ( new StateMachine.State ("detach", null, DetachUpdate, DetachBegin, DetachEnd) );
		AddState ( new StateMachine.State ("attach", null, AttachUpdate, AttachBegin, AttachEnd) );

		AddState ( new StateMachine.State ("prepare", null, PrepareUpdate, PrepareBegin, PrepareEnd) );

		AddState ( new StateMachine.State ("burst", null, BurstUpdate, BurstBegin, BurstEnd) );
    }

    protected override void Awake ()
    {
        base.Awake();
    }

    protected override void Start ()
    {
        base.Start();
    }

    protected override void Update ()
    {
        base.Update();
    }

    /// <summary>
    /// The request passes through Pump_IsTransitionInAllowed, which needs idle or attach as the
    /// current state and an attached balloon.
    /// </summary>
    public virtual void StartPump ()
    {
        GotoState("pump");
    }

    public virtual void StopPump ()
    {
        GotoState("idle");
    }

    protected bool IsBalloonAttached ()
    {
        return balloon_attached != null;
    }

	public void PrepareAttach()
	{
		GotoState ("prepare");
	}

	public void FinishAttach()
	{
		GotoState ("idle");
	}

	public void AttachBalloon ( Balloon newBalloon )
	{
        // A null balloon is ignored, while a new balloon replaces any attached one without a
        // detach notification.
        if (newBalloon == null)
		{
            return;
		}

        balloon_attached = newBalloon;

        GotoState( "attach" );

		// NotifyAttach fires after the switch to attach is requested.
		if ( NotifyAttach != null )
		{
			NotifyAttach ();
		}
	}

    public void DetachBalloon ( bool balloonBurst = false )
    {
        // Does nothing when no balloon is attached, so repeated calls never raise NotifyDetach
        // twice.
        if (balloon_attached == null)
        {
            return;
        }

        // The balloon is cleared before listeners are notified, so they already see no attached
        // balloon.
        balloon_attached = null;

		// Burst and plain detach differ only in the flag sent and the state entered, and both
		// states return to idle on their next update.
		if ( balloonBurst == true )
		{
	        if ( NotifyDetach != null )
	        {
	            NotifyDetach ( true );
	        }

	        GotoState( "burst" );
		}
		else
		{
			if ( NotifyDetach != null )
	        {
	            NotifyDetach ( false );
	        }
			
			GotoState( "detach" );
		}
    }

    //  IDLE -----------------------------------------------------------------------------
    private StateData_Idle GetData_Idle ( StateMachine.State state )
    {
        return ( StateData_Idle ) state.data;
    }

	protected bool Idle_IsTransitionOutAllowed ( StateMachine.State newState )
	{
		return true;
	}
  
    protected void IdleBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void IdleEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void IdleUpdate ( StateMachine.State currentState )
    {
    }

    //  PUMP -----------------------------------------------------------------------------

	protected bool Pump_IsTransitionInAllowed ( StateMachine.State oldState )
	{
		// A null old state, meaning no current state, is refused.
		if ( ( oldState != null ) && ( ( oldState.Name == "idle" ) || ( oldState.Name == "attach" ) ) )
        {
            if ( IsBalloonAttached() )
            {
                return true;
            }
        }
        return false;
    }

	protected bool Pump_IsTransitionOutAllowed ( StateMachine.State newState )
    {
        return true;
    }

    protected void PumpBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
        if ( SoundManager_BB != null )
        {
            SoundManager_BB.PlayLoop( pumpSound );
        }
    }

    protected void PumpEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
        if ( SoundManager_BB != null )
        {
            SoundManager_BB.StopLoop( pumpSound, false );
        }
    }

    protected void PumpUpdate ( StateMachine.State currentState )
    {
        // Nothing is filled while no balloon is attached.
        if ( balloon_attached != null )
        {
            balloon_attached.FillBalloon( fillRate, Time.deltaTime );
        }
    }

    //  PUMP FAIL --------------------------------------------------------------------------

    protected void PumpFailBegin ( StateMachine.State beginState, StateMachine.State endState  )
    {
        // This sends NotifyDetach(false) and moves on to detach, or does nothing if no balloon is
        // attached.
        DetachBalloon();
    }

    protected void PumpFailEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void PumpFailUpdate ( StateMachine.State currentState )
    {
    }

    //  BURST --------------------------------------------------------------------------

    protected void BurstBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void BurstEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void BurstUpdate( StateMachine.State currentState )
	{
		// Burst lasts a single update before returning to idle.
		GotoState( "idle" );
	}

    //  DETACH --------------------------------------------------------------------------

    protected void DetachBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void DetachEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void DetachUpdate( StateMachine.State currentState )
    {
        // Detach lasts a single update before returning to idle.
        GotoState( "idle" );
    }

    //  PREPARE --------------------------------------------------------------------------

    protected void PrepareBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void PrepareEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    /// <summary>
    /// Prepare has no exit of its own; FinishAttach or AttachBalloon moves the pump on.
    /// </summary>
    protected void PrepareUpdate ( StateMachine.State currentState )
    {
    }

    //  ATTACH --------------------------------------------------------------------------

    protected void AttachBegin ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void AttachEnd ( StateMachine.State beginState, StateMachine.State endState )
    {
    }

    protected void AttachUpdate ( StateMachine.State currentState )
    {
    }
}
