/*
 * Tests StateMachine with states whose update, begin and end callbacks append to calls, so each
 * test can check the exact order of callbacks. xUnit builds a new instance per test, so every test
 * starts with an empty calls list and a fresh machine that has no states.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = StateMachine.State;

public class StateMachineTests
{
    private readonly List<string> calls = new List<string>();
    private readonly StateMachine machine = new StateMachine(new GameObject("owner"));

    private State add(string name, StateMachine.State.TransitionInAllowed transitionIn = null, StateMachine.State.TransitionOutAllowed transitionOut = null)
    {
        // Arguments as used here: name, a null, update, begin, end, then the in and out checks.
        // Begin and end both get (new state, old state). Begin logs "begin new<old", with null
        // when there was no state, and end logs "end old>new".
        State state = new State(name, null,
            s => calls.Add("update " + s.Name),
            (begin, end) => calls.Add("begin " + begin.Name + "<" + (end == null ? "null" : end.Name)),
            (begin, end) => calls.Add("end " + end.Name + ">" + begin.Name),
            transitionIn, transitionOut);
        machine.AddState(state);
        return state;
    }

    [Fact]
    public void StartsInNoStateAndRefusesUnknownNames()
    {
        add("a");
        // With no state entered, the name is string.Empty. GotoState on an unknown name returns
        // false, and Update calls nothing.
        Assert.Equal(string.Empty, machine.GetCurrentStateName());
        Assert.False(machine.IsInState("a"));
        Assert.False(machine.GotoState("missing"));
        machine.Update();
        Assert.Empty(calls);
    }

    [Fact]
    public void RunsEndThenBeginThenListenersAndTicksTheCurrentState()
    {
        add("a");
        add("b");
        machine.Register_OnStateBegan((newState, oldState) => calls.Add("began " + newState.Name + "<" + (oldState == null ? "null" : oldState.Name) + " current " + machine.GetCurrentStateName()));
        Assert.True(machine.GotoState("a"));
        Assert.True(machine.GotoState("b"));
        machine.Update();
        // On a change, the old state's end runs first, then the new state's begin, then the
        // OnStateBegan listeners, which already see the new state as current. Update ticks only
        // the current state.
        Assert.Equal(new[] { "begin a<null", "began a<null current a", "end a>b", "begin b<a", "began b<a current b", "update b" }, calls);
    }

    [Fact]
    public void TheCurrentStateNameChangesNothing()
    {
        add("a");
        machine.GotoState("a");
        calls.Clear();
        // Going to the current state returns true and runs no callbacks.
        Assert.True(machine.GotoState("a"));
        Assert.Empty(calls);
    }

    [Fact]
    public void TransitionChecksGetTheOtherStateAndCanRefuse()
    {
        State seenByIn = null;
        State seenByOut = null;
        add("a", null, next => { seenByOut = next; return next.Name != "locked"; });
        add("b", old => { seenByIn = old; return old != null; });
        add("locked");
        // The in check gets the state being left (null from no state), and the out check gets the
        // state being entered. Either returning false refuses the move, and the machine stays put.
        Assert.False(machine.GotoState("b"));
        Assert.Null(seenByIn);
        machine.GotoState("a");
        Assert.False(machine.GotoState("locked"));
        Assert.Equal("locked", seenByOut.Name);
        Assert.True(machine.IsInState("a"));
        Assert.True(machine.GotoState("b"));
        Assert.Equal("a", seenByIn.Name);
    }

    [Fact]
    public void AGotoFromBeginOrEndRunsAfterTheTransition()
    {
        // A GotoState made inside a begin or end callback takes effect only after the current
        // change completes. That is why b's begin runs before c's, and c sees b as the state
        // before.
        machine.AddState(new State("a", null, null, null, (begin, end) => machine.GotoState("c")));
        machine.AddState(new State("b", null, null, (begin, end) => calls.Add("begin b")));
        machine.AddState(new State("c", null, null, (begin, end) => calls.Add("begin c<" + end.Name)));
        machine.AddState(new State("again", null, null, (begin, end) => { calls.Add("begin again"); machine.GotoState("again"); }));
        machine.GotoState("a");
        Assert.True(machine.GotoState("b"));
        Assert.True(machine.IsInState("c"));
        Assert.True(machine.GotoState("again"));
        // again's own GotoState("again") runs once again is current, so it changes nothing, and
        // "begin again" is logged once.
        Assert.Equal(new[] { "begin b", "begin c<b", "begin again" }, calls);
    }
}
