/*
 * On entry it empties the word label, resets the plane's local transform and hides the plane. It
 * then posts a WordAnimIdleEvent, which its own binding handles by transiting to
 * WordAnimIdleState.
 */
using UnityEngine;
using StateChart;

public class WordAnimUnloadState : IState<WordAnimStateMachine>
{

    public WordAnimUnloadState(IState<WordAnimStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<WordAnimStateMachine, IEvent>(Update));
        Bind(typeof(WordAnimIdleEvent), new Reaction<WordAnimStateMachine, IEvent>(GotoIdleState));
    }

    protected override void OnEntry(WordAnimStateMachine fsm)
    {
        GameObject wordPlane = fsm.wordAnimController.wordPlane;

        fsm.wordAnimController.wordLabel.text = string.Empty;
        wordPlane.transform.localRotation = Quaternion.identity;
        wordPlane.transform.localPosition = Vector3.zero;
        wordPlane.transform.localScale = Vector3.one;
        wordPlane.SetActive(false);

        fsm.PostEvent(new WordAnimIdleEvent());
    }

    protected override void OnExit(WordAnimStateMachine fsm)
    {
    }

    public EResult Update(WordAnimStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }

    public EResult GotoIdleState(WordAnimStateMachine fsm, IEvent evt)
    {
        return fsm.Transit(typeof(WordAnimIdleState));
    }

}
