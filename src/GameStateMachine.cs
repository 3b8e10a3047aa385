/*
 * Declares the login flow: three data-free Login* events, an empty LoginStateMachine, and five
 * states built on StateChart.IState. Each state registers handlers in its constructor with Bind,
 * pairing an event type with a method, and every handler here returns EResult.Forward without
 * calling Transit. Only GameLoginIdleState binds the Login* events; the others bind UpdateEvent
 * alone. GameLoginState also reads the stored local player id from GameManager on entry.
 */
using UnityEngine;

public class LoginToEmailEvent : StateChart.IEvent
{
}

public class LoginToContinueEvent : StateChart.IEvent
{
}

public class LoginToCreateEvent : StateChart.IEvent
{
}

/// <summary>
/// Adds nothing; all machine behaviour comes from StateChart.IStateMachine, and it serves as the
/// type parameter tying the login states together.
/// </summary>
public class LoginStateMachine : StateChart.IStateMachine<LoginStateMachine>
{
}

// Define State Logic Class

// GameLoginState
public class GameLoginState : StateChart.IState<LoginStateMachine>
{
    /// <summary>
    /// The outer state is passed to the base constructor; the body only registers the UpdateEvent
    /// handler.
    /// </summary>
    public GameLoginState(StateChart.IState<LoginStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
    }

    protected override void OnEntry(LoginStateMachine fsm)
    {
        GameApplication.Instance.Print("Game GameLoginState");

		if(GameManager.GetInstance().LoadLocalPlayerId() != 0)
		{
		
		}
		
    }

    protected override void OnExit(LoginStateMachine fsm)
    {
    }

    /// <summary>
    /// Casts the event and returns Forward, the same result every handler in this file gives.
    /// </summary>
    StateChart.EResult Update(LoginStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }
}

// GameLoginStateIdle
public class GameLoginIdleState : StateChart.IState<LoginStateMachine>
{
    public GameLoginIdleState(StateChart.IState<LoginStateMachine> outer)
        : base(outer)
    {
        // Each Bind maps one event type to one handler; the three Login* events reach no other
        // state in this file.
        Bind(typeof(UpdateEvent), Update);
        Bind(typeof(LoginToEmailEvent), ToEmailState);
        Bind(typeof(LoginToContinueEvent), ToContinueState);
        Bind(typeof(LoginToCreateEvent), ToCreateState);
    }

    protected override void OnEntry(LoginStateMachine fsm)
    {
        GameApplication.Instance.Print("Game GameLoginState");
    }

    protected override void OnExit(LoginStateMachine fsm)
    {
    }

    StateChart.EResult Update(LoginStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    /// <summary>
    /// Returns Forward without a Transit, as do the two handlers below it.
    /// </summary>
    StateChart.EResult ToEmailState(LoginStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToContinueState(LoginStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToCreateState(LoginStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }
}

// GameLoginEmailState
public class GameLoginEmailState : StateChart.IState<LoginStateMachine>
{
    /// <summary>
    /// Same layout as GameLoginState: only UpdateEvent is bound, and entry only prints the state
    /// name.
    /// </summary>
    public GameLoginEmailState(StateChart.IState<LoginStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
    }

    protected override void OnEntry(LoginStateMachine fsm)
    {
        GameApplication.Instance.Print("Game GameLoginEmailState");
    }

    protected override void OnExit(LoginStateMachine fsm)
    {
    }

    StateChart.EResult Update(LoginStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }
}

// GameLoginContinueState
public class GameLoginContinueState : StateChart.IState<LoginStateMachine>
{
    public GameLoginContinueState(StateChart.IState<LoginStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
    }

    protected override void OnEntry(LoginStateMachine fsm)
    {
        GameApplication.Instance.Print("Game GameLoginContinueState");
    }

    protected override void OnExit(LoginStateMachine fsm)
    {
    }

    StateChart.EResult Update(LoginStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }
}

// GameLoginCreateState
public class GameLoginCreateState : StateChart.IState<LoginStateMachine>
{
    /// <summary>
    /// Binds only UpdateEvent, like the email and continue states.
    /// </summary>
    public GameLoginCreateState(StateChart.IState<LoginStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
    }

    protected override void OnEntry(LoginStateMachine fsm)
    {
        GameApplication.Instance.Print("Game GameLoginNewPlayerState");
    }

    protected override void OnExit(LoginStateMachine fsm)
    {
    }

    StateChart.EResult Update(LoginStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }
}
