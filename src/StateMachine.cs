using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named states with optional update, begin and end callbacks and transition checks. A machine
/// starts in no state; its owner enters the first one with GotoState.
/// </summary>
public class StateMachine
{
    public delegate void StateBegan(State newState, State oldState);

    public class StateData
    {
    }

    public class State
    {
        public delegate void StateUpdate(State currentState);
        public delegate void StateBegin(State beginState, State endState);
        public delegate void StateEnd(State beginState, State endState);
        public delegate bool TransitionInAllowed(State oldState);
        public delegate bool TransitionOutAllowed(State newState);

        private string name;
        public StateData data;
        public StateUpdate update;
        public StateBegin begin;
        public StateEnd end;
        public TransitionInAllowed transitionIn;
        public TransitionOutAllowed transitionOut;

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Every callback may be null: no update, begin or end, and every transition allowed.
        /// </summary>
        public State(string name, StateData data = null, StateUpdate update = null, StateBegin begin = null, StateEnd end = null, TransitionInAllowed transitionIn = null, TransitionOutAllowed transitionOut = null)
        {
            this.name = name;
            this.data = data;
            this.update = update;
            this.begin = begin;
            this.end = end;
            this.transitionIn = transitionIn;
            this.transitionOut = transitionOut;
        }
    }

    private GameObject owner;
    private Dictionary<string, State> states = new Dictionary<string, State>();
    private State current = null;
    private StateBegan onStateBegan;

    private bool transitioning = false;
    private string pendingState = null;

    public StateMachine(GameObject owner)
    {
        this.owner = owner;
    }

    public void Update()
    {
        if (current != null && current.update != null)
        {
            current.update(current);
        }
    }

    /// <summary>
    /// Returns false for an unknown name or when the current state's transition-out check or the
    /// new state's transition-in check refuses. The current state's own name changes nothing. A
    /// request made while a transition runs (from a Begin, End or StateBegan listener) is run right
    /// after it; the last such request wins.
    /// </summary>
    public bool GotoState(string stateName)
    {
        State next;
        if (stateName == null || !states.TryGetValue(stateName, out next))
        {
            return false;
        }

        if (transitioning)
        {
            pendingState = stateName;
            return true;
        }

        if (current != null && current.Name == stateName)
        {
            return true;
        }

        if (current != null && current.transitionOut != null && !current.transitionOut(next))
        {
            return false;
        }

        if (next.transitionIn != null && !next.transitionIn(current))
        {
            return false;
        }

        State old = current;
        transitioning = true;
        try
        {
            if (old != null && old.end != null)
            {
                old.end(next, old);
            }

            current = next;

            if (next.begin != null)
            {
                next.begin(next, old);
            }

            if (onStateBegan != null)
            {
                onStateBegan(next, old);
            }
        }
        finally
        {
            transitioning = false;
        }

        if (pendingState != null)
        {
            string queued = pendingState;
            pendingState = null;
            GotoState(queued);
        }

        return true;
    }

    public bool IsInState(string desiredState)
    {
        return current != null && current.Name == desiredState;
    }

    public bool IsStateAvailable(string stateName)
    {
        return states.ContainsKey(stateName);
    }

    public void AddState(State newState)
    {
        if (states.ContainsKey(newState.Name))
        {
            Debug.LogWarning(owner.name + ": state " + newState.Name + " added twice; the last one is kept.");
        }

        states[newState.Name] = newState;
    }

    public void OverrideState(State overrideState)
    {
        states[overrideState.Name] = overrideState;
    }

    public void Register_OnStateBegan(StateBegan notify)
    {
        onStateBegan += notify;
    }

    public void Unregister_OnStateBegan(StateBegan notify)
    {
        onStateBegan -= notify;
    }

    public StateData GetStateData(string stateName)
    {
        State state;
        return states.TryGetValue(stateName, out state) ? state.data : null;
    }

    public StateData GetStateData()
    {
        return current != null ? current.data : null;
    }

    public string GetCurrentStateName()
    {
        return current != null ? current.Name : string.Empty;
    }
}
