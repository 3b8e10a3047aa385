/*
 * Declares the events and states of a task schedule state chart built on the StateChart types.
 * Each state passes its outer state to the base constructor and binds event types to handler
 * methods. The main and idle states react only to UpdateEvent, while the process state also reacts
 * to the level-up, dungeon pass, word mastered and card collected events. Every handler returns
 * EResult.Forward without touching the machine, and all entry and exit hooks are empty.
 */
using StateChart;
/// <summary>
/// Carries no data: Bind is keyed by typeof the event, so the event's type alone picks the handler.
/// </summary>
public class TaskScheduleLevelupEvent : IEvent
{
    public TaskScheduleLevelupEvent()
    {
    }
};

public class TaskSchedulePassDungeonEvent : IEvent
{
    public TaskSchedulePassDungeonEvent()
    {
    }
};

public class TaskScheduleWordMasteredEvent : IEvent
{
    public TaskScheduleWordMasteredEvent()
    {
    }
}

public class TaskScheduleCardCollectedEvent : IEvent
{
    public TaskScheduleCardCollectedEvent()
    {
    }
}

/// <summary>
/// Adds no members of its own and serves as the type argument that ties the three states below to
/// this machine.
/// </summary>
public class TaskScheduleStateMachine : IStateMachine<TaskScheduleStateMachine>
{
	public TaskScheduleStateMachine()
    {
    }
}

public class TaskScheduleMainState : IState<TaskScheduleStateMachine>
{
    public TaskScheduleMainState(IState<TaskScheduleStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<TaskScheduleStateMachine, IEvent>(Update));
    }

    protected override void OnEntry(TaskScheduleStateMachine fsm)
    {
    }

    protected override void OnExit(TaskScheduleStateMachine fsm)
    {
    }

#region
    private EResult Update(TaskScheduleStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    #endregion
}

public class TaskScheduleIdleState : IState<TaskScheduleStateMachine>
{
    public TaskScheduleIdleState(IState<TaskScheduleStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<TaskScheduleStateMachine, IEvent>(Update));
    }

    protected override void OnEntry(TaskScheduleStateMachine fsm)
    {
    }

    protected override void OnExit(TaskScheduleStateMachine fsm)
    {
    }

	#region
    private EResult Update(TaskScheduleStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    #endregion
}

public class TaskScheduleProcessState : IState<TaskScheduleStateMachine>
{
    public TaskScheduleProcessState(IState<TaskScheduleStateMachine> outer)
        : base(outer)
    {
        // Besides UpdateEvent, which the main and idle states bind alone, this state binds the
        // four task events.
        Bind(typeof(UpdateEvent), new Reaction<TaskScheduleStateMachine, IEvent>(Update));
        Bind(typeof(TaskScheduleLevelupEvent), new Reaction<TaskScheduleStateMachine, IEvent>(Levelup));
    
        Bind(typeof(TaskSchedulePassDungeonEvent), new Reaction<TaskScheduleStateMachine, IEvent>(PassDungeon));
    
        Bind(typeof(TaskScheduleWordMasteredEvent), new Reaction<TaskScheduleStateMachine, IEvent>(WordMastered));
    
        Bind(typeof(TaskScheduleCardCollectedEvent), new Reaction<TaskScheduleStateMachine, IEvent>(CardCollected));
    }

    protected override void OnEntry(TaskScheduleStateMachine fsm)
    {
    }

    protected override void OnExit(TaskScheduleStateMachine fsm)
    {
    }

#region
    private EResult Update(TaskScheduleStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }

    /// <summary>
    /// Reads neither fsm nor ievt; like the other handlers below, it only returns EResult.Forward.
    /// </summary>
    private EResult Levelup(TaskScheduleStateMachine fsm, IEvent ievt)
    {

        return EResult.Forward;
    }

    private EResult PassDungeon(TaskScheduleStateMachine fsm, IEvent ievt)
    {

        return EResult.Forward;
    }

    private EResult WordMastered(TaskScheduleStateMachine fsm, IEvent ievt)
    {

        return EResult.Forward;
    }
    private EResult CardCollected(TaskScheduleStateMachine fsm, IEvent ievt)
    {

        return EResult.Forward;
    }
    //End Event handlers
    #endregion
}
