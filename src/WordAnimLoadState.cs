/*
 * Prepares the word plane for a flight. On entry it copies the source label's text and places the
 * plane at that label's world position and rotation. It sets up scale and rotation tweens from the
 * controller's settings, adding them if missing, but leaves them disabled and hides the plane. A
 * WordAnimFlyingEvent then sets the target and the delay and transits to WordAnimFlyingState,
 * which enables and plays the tweens.
 */
using UnityEngine;
using StateChart;

public class WordAnimLoadState : IState<WordAnimStateMachine>
{

    public WordAnimLoadState(IState<WordAnimStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<WordAnimStateMachine, IEvent>(Update));
        Bind(typeof(WordAnimFlyingEvent), new Reaction<WordAnimStateMachine, IEvent>(ToFlyingState));
    }

    protected override void OnEntry(WordAnimStateMachine fsm)
    {

        GameObject wordPlane = fsm.wordAnimController.wordPlane;
        fsm.wordAnimController.wordLabel.text = fsm.wordAnimController.srcLabel.text;
        // Local rotation, position and scale are reset before the world pose is copied, so the
        // scale from an earlier flight is cleared.
        wordPlane.transform.localRotation = Quaternion.identity;
        wordPlane.transform.localPosition = Vector3.zero;
        wordPlane.transform.localScale = Vector3.one;
        wordPlane.transform.position = fsm.wordAnimController.srcLabel.transform.position;
        wordPlane.transform.rotation = fsm.wordAnimController.srcLabel.transform.rotation;

        TweenScale twnScale = wordPlane.GetComponent<TweenScale>();
        if (twnScale == null)
        {
            twnScale = wordPlane.AddComponent<TweenScale>();
        }
        // Rewinds the tween before its new from, to and curve are set.
        twnScale.ResetToBeginning();
        twnScale.from = fsm.wordAnimController.scale_flying_from;
        twnScale.to = fsm.wordAnimController.scale_flying_to;
        twnScale.animationCurve = fsm.wordAnimController.scale_flying_curve;
        twnScale.enabled = false;

        TweenRotation twnRotation = wordPlane.GetComponent<TweenRotation>();
        if (twnRotation == null)
        {
            twnRotation = wordPlane.AddComponent<TweenRotation>();
        }
        twnRotation.ResetToBeginning();
        twnRotation.from = fsm.wordAnimController.rotate_flying_from;

        // Each circle adds 180 degrees about Z. The default of 2 adds 360 degrees to
        // rotate_flying_to.
        float fAngleZ = fsm.wordAnimController.rotate_flying_circle * 180f;
        Vector3 v3To = new Vector3(0f, 0f, fAngleZ) + fsm.wordAnimController.rotate_flying_to;
        twnRotation.to = v3To;
        twnRotation.animationCurve = fsm.wordAnimController.rotate_flying_curve;
        
        twnRotation.enabled = false;

        wordPlane.SetActive(false);
    }

    protected override void OnExit(WordAnimStateMachine fsm)
    {
    }

    public EResult Update(WordAnimStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }

    public EResult ToFlyingState(WordAnimStateMachine fsm, IEvent ievt)
    {
        WordAnimFlyingEvent evt = ievt as WordAnimFlyingEvent;
        // The target node is moved before the transit, because the flight path reads it.
        fsm.wordAnimController.SetTargetTransform(evt.targetTransfrom);
        // FlyingState reads this value in its OnEntry, so it must be stored before Transit.
        fsm.flyingDelayTime = evt.delayTime;
        return fsm.Transit(typeof(WordAnimFlyingState));
    }
}
