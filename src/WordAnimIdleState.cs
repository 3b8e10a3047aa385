/*
 * Idle state of the word-animation machine. A WordAnimLoadEvent makes it copy the event's label
 * into the machine's wordAnimController as srcLabel, then transit to WordAnimLoadState. Updates
 * return Forward.
 */
using UnityEngine;
using StateChart;

public class WordAnimIdleState : IState<WordAnimStateMachine>
{
    public WordAnimIdleState(IState<WordAnimStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<WordAnimStateMachine, IEvent>(Update));
        Bind(typeof(WordAnimLoadEvent), new Reaction<WordAnimStateMachine, IEvent>(ToLoadState));
    }

    protected override void OnEntry(WordAnimStateMachine fsm)
    {
    }

    protected override void OnExit(WordAnimStateMachine fsm)
    {
    }

    public EResult ToLoadState(WordAnimStateMachine fsm, IEvent ievt)
    {
        WordAnimLoadEvent evt = ievt as WordAnimLoadEvent;
        // Requires fsm.wordAnimController to be set; the controller is given the label before the
        // transition is requested.
        fsm.wordAnimController.srcLabel = evt.GetLabel();
        return fsm.Transit(typeof(WordAnimLoadState));
    }

    public EResult Update(WordAnimStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }    
}
