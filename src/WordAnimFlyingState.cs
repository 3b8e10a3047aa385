/*
 * Runs the word's flight. On entry it splits the machine's flyingDelayTime into 70% flight and 30%
 * stay and sets both tween durations. Each UpdateEvent first counts down a wait, then starts the
 * path move and the scale and rotation tweens. It then counts down the flight and transits to
 * WordAnimUnloadState. OnExit disables the tweens and resets bWaiting and the timers, so the next
 * entry starts by waiting again.
 */
using UnityEngine;
using StateChart;

public class WordAnimFlyingState : IState<WordAnimStateMachine>
{
    float flyingTime;
    float delayTime;
    float stayTime;
    bool bWaiting = true;
    public WordAnimFlyingState(IState<WordAnimStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<WordAnimStateMachine, IEvent>(Update));
    }

    protected override void OnEntry(WordAnimStateMachine fsm)
    {
        delayTime = fsm.flyingDelayTime;
        flyingTime = delayTime * 0.7f;
        stayTime = delayTime * 0.3f;

        GameObject wordPlane = fsm.wordAnimController.wordPlane;

        TweenScale twnScale = wordPlane.GetComponent<TweenScale>();
        twnScale.duration = flyingTime;

        TweenRotation twnRotation = wordPlane.GetComponent<TweenRotation>();
        twnRotation.duration = flyingTime;
    }

    protected override void OnExit(WordAnimStateMachine fsm)
    {
        GameObject wordPlane = fsm.wordAnimController.wordPlane;
        TweenScale twnScale = wordPlane.GetComponent<TweenScale>();
        twnScale.enabled = false;
        
        TweenRotation twnRotation = wordPlane.GetComponent<TweenRotation>();
        twnRotation.enabled = false;

        bWaiting = true;
        delayTime = 0f;
        stayTime = 0f;
    }

    void ReadlyToFlying(WordAnimStateMachine fsm)
    {
        GameObject wordPlane = fsm.wordAnimController.wordPlane;
        wordPlane.SetActive(true);

        // The path runs through the plane's own transform, then the cache node, then the target
        // node, as the controller's list holds them.
        Transform[] path = fsm.wordAnimController.GetPathNodeList().ToArray();
        iTween.MoveTo(wordPlane, iTween.Hash("path", path, "movetopath", true, "time", flyingTime, "easetype", iTween.EaseType.linear));
        
        TweenScale twnScale = wordPlane.GetComponent<TweenScale>();
        twnScale.enabled = true;
        twnScale.PlayForward();
        
        TweenRotation twnRotation = wordPlane.GetComponent<TweenRotation>();
        twnRotation.enabled = true;
        twnRotation.PlayForward();
    }

    public EResult Update(WordAnimStateMachine fsm, IEvent ievt)
    {
        // Only UpdateEvent is bound to this handler, so the cast matches.
        UpdateEvent evt = ievt as UpdateEvent;

        if (bWaiting)
        {
            delayTime = delayTime - evt.Elapse;

            // The wait ends once the remaining delay is 0.1 below flyingTime. With a delay of 1.0,
            // flyingTime is 0.7, so flight starts when delayTime drops under 0.6, after about 0.4
            // seconds.
            if (delayTime - flyingTime + 0.1f < 0f)
            {
                ReadlyToFlying(fsm);
                bWaiting = false;
            }
        }
        else
        {
            flyingTime = flyingTime - evt.Elapse;

            // delayTime is frozen after the wait, so with the numbers above the state leaves when
            // flyingTime falls below about -0.18, about 0.88 seconds after flight starts.
            if (flyingTime + delayTime * 0.3f < 0f)
            {
                return fsm.Transit(typeof(WordAnimUnloadState));
            }
        }

        return EResult.Forward;
    }

    
}
