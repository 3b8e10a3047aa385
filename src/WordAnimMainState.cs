/*
 * Main state of the word-animation machine. A WordAnimUnloadEvent transits it to
 * WordAnimUnloadState, and updates simply return Forward. GotoIdleState is public but not bound to
 * any event in this constructor; when called, it transits to WordAnimIdleState.
 */
using UnityEngine;
using StateChart;

public class WordAnimMainState : IState<WordAnimStateMachine>
{
    public WordAnimMainState(IState<WordAnimStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<WordAnimStateMachine, IEvent>(Update));
        Bind(typeof(WordAnimUnloadEvent), new Reaction<WordAnimStateMachine, IEvent>(GotoUnloadState));
    }

    protected override void OnEntry(WordAnimStateMachine fsm)
    {
    }

    protected override void OnExit(WordAnimStateMachine fsm)
    {

    }

    public EResult Update(WordAnimStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }
    
    public EResult GotoUnloadState(WordAnimStateMachine fsm, IEvent evt)
    {
        return fsm.Transit(typeof(WordAnimUnloadState));
    }

    public EResult GotoIdleState(WordAnimStateMachine fsm, IEvent evt)
    {
        return fsm.Transit(typeof(WordAnimIdleState));
    }
}
