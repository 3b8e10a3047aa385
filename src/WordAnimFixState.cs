/*
 * A pass-through state of the word animation chart: on entry it posts a WordAnimUnloadEvent to the
 * machine, and it returns each update event as Forward without acting on it.
 */
using UnityEngine;
using StateChart;

public class WordAnimFixState : IState<WordAnimStateMachine>
{

    public WordAnimFixState(IState<WordAnimStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<WordAnimStateMachine, IEvent>(Update));
    }


    protected override void OnEntry(WordAnimStateMachine fsm)
    {
        fsm.PostEvent(new WordAnimUnloadEvent());
    }

    protected override void OnExit(WordAnimStateMachine fsm)
    {
    }

    public EResult Update(WordAnimStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }
}
