/*
 * Passes through the hero-choice point of the first-battle tutorial without showing anything.
 * Entry does nothing, and exit stores QuestionIntro as the player's tutorial step.
 * ToTutorialNextEvent transits to TutorialFirstBattleBattleIntroState. Update and the special-case
 * handler only return EResult.Forward, the latter after a debug log.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleHeroChoiceState : IState<TutorialStateMachine>
{
    public TutorialFirstBattleHeroChoiceState(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {

    }


    /// <summary>
    /// The only place in this state that writes the tutorial step.
    /// </summary>
    protected override void OnExit(TutorialStateMachine fsm)
    {
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.QuestionIntro;
    }

    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialFirstBattleBattleIntroState));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
