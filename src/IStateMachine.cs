/// <summary>
/// Contract for a string-keyed state machine: add or override states, switch to and query them,
/// read state data and subscribe to state-begin notifications.
/// </summary>
internal interface IStateMachine
{
    bool GotoState(string stateName);

    bool IsInState(string desiredState);

    bool IsStateAvailable(string stateName);

    void AddState(StateMachine.State newState);

    void OverrideState(StateMachine.State overrideState);

    void Register_OnStateBegan(StateMachine.StateBegan notify);

    void Unregister_OnStateBegan(StateMachine.StateBegan notify);

    StateMachine.StateData GetStateData(string stateName);

    StateMachine.StateData GetStateData();

    string GetCurrentStateName();
}
