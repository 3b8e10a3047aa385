/*
 * Links the story step to hero choice in the first-battle tutorial: entry and exit do nothing, and
 * ToTutorialNextEvent transits to TutorialFirstBattleHeroChoiceState. Unlike its neighbours, this
 * state writes no tutorial step and creates no overlay.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleStoryIntro3 : IState<TutorialStateMachine>
{
    public TutorialFirstBattleStoryIntro3(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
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
    /// <summary>
    /// The only handler here that changes state; the others return EResult.Forward.
    /// </summary>
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialFirstBattleHeroChoiceState));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
