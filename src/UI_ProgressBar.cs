/*
 * Animates a bar's shown value toward a target value with a two-state machine. Setting Value
 * switches to the "interp" state when it differs from VisibleValue; each InterpUpdate moves
 * VisibleValue a fraction of the remaining gap, then snaps and returns to "idle" once the gap is
 * under 0.001. Start finds the child "background" and "foreground" AnimControllers.
 */
using UnityEngine;
using State = StateMachine.State;
using StateData = StateMachine.StateData;

public class UI_ProgressBar : StateMachineObject
{
    #region members
    private float _value = 0.0f;
    public float Value
    {
        get { return _value; }
        // Setting the same value as the one shown makes no state change, so the bar stays idle.
        set
        {
            _value = value;
            if (Value != VisibleValue)
            {
                GotoState("interp");
            }
        }
    }

    /// <summary>
    /// The value the bar currently shows; only InterpUpdate changes it, so it trails Value.
    /// </summary>
    private float _visibleValue = 0.0f;
    public float VisibleValue
    {
        get { return _visibleValue; }
        private set { _visibleValue = value; }
    }

    private float _minimum = 0.0f;
    public float Minimum
    {
        get { return _minimum; }
        set { _minimum = value; }
    }

    private float _maximum = 0.0f;
    public float Maximum
    {
        get { return _maximum; }
        set { _maximum = value; }
    }

    private float _barWidth = 0.0f;
    public float BarWidth
    {
        get { return _barWidth; }
        set { _barWidth = value; }
    }
    public bool bUseBackgroundWidth = false;
    #endregion
	
    AnimController background = null;
    AnimController foreground = null;
    #region MonoBehaviours
    protected override void Start()
    {	
        base.Start();
		
        // Looks the children up by name, so they must be named "background" and "foreground".
        background = transform.Find("background").GetComponent<AnimController>();
        if (background == null)
        {
            Debug.LogError(gameObject + ":Start: Unable to find background.");
        }
		
        foreground = transform.Find("foreground").GetComponent<AnimController>();
        if (foreground == null)
        {
            Debug.LogError(gameObject + ":Start: Unable to find foreground.");
        }
    }
    #endregion
	
    #region state initilizations
    /// <summary>
    /// Registers both states with their update, begin and end callbacks; "interp" is entered by
    /// name from the Value setter.
    /// </summary>
    protected override void InitStates()
    {
        base.InitStates();

        AddState(new State("idle", new StateData_Idle(), IdleUpdate, IdleBegin, IdleEnd));
        AddState(new State("interp", new StateData_Interp(), InterpUpdate, InterpBegin, InterpEnd));
    }
	
    private class StateData_Idle : StateData { }
    public float interpSpeed = 4.0f;
    private class StateData_Interp : StateData { }
    #endregion
    private StateData_Idle GetData_Idle(State state)
    {
        return (StateData_Idle)state.data;
    }
	
    protected bool Idle_IsTransitionAllowed(State newState)
    {
        return true;
    }
    protected void IdleBegin(State beginState, State endState)
    {
		
    }
    protected void IdleEnd(State beginState, State endState)
    {

    }
    protected void IdleUpdate(State currentState)
    {

    }
	
    private StateData_Interp GetData_Interp(State state)
    {
        return (StateData_Interp)state.data;
    }
	
    protected bool Interp_IsTransitionAllowed(State newState)
    {
        return true;
    }
    protected void InterpBegin(State beginState, State endState)
    {

    }
    protected void InterpEnd(State beginState, State endState)
    {

    }
    protected void InterpUpdate(State currentState)
    {
        float EPSILON = 0.001f;
		
        float delta = Value - VisibleValue;
        // Within 0.001, the shown value snaps to the target and the state switches to idle.
        if (delta < EPSILON && delta > -EPSILON)
        {
            VisibleValue = Value;
            GotoState("idle");
            return;
        }
		
        // Each frame covers the same share of the remaining gap, so motion slows as it nears the
        // target; with a gap of 10, interpSpeed 4 and a 0.02 s frame, the step is 0.8.
        float step = delta * interpSpeed * Time.deltaTime;
		
        VisibleValue = VisibleValue + step;
    }
}
