/*
 * Main-menu tutorial state that does nothing: entry and exit are empty and only UpdateEvent is
 * bound, answering EResult.Forward, so no handler here moves the machine out of it.
 */
using StateChart;
using UnityEngine;

public class TutorialMainMenuMain : IState<TutorialStateMachine>
{
    public TutorialMainMenuMain(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {

    }

    protected override void OnExit(TutorialStateMachine fsm)
    {

    }

    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
}
