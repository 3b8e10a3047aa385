/*
 * Shows the opening battle-tutorial dialog at the top of the screen, and lets any click advance
 * because continue-anywhere is on. ToTutorialNextEvent transits to
 * TutorialFirstBattleAnswerIntro1. On exit the overlay is destroyed and the player's tutorial step
 * becomes AnswerIntro1, so the step is written only when this state is actually left.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleBattleIntroState : IState<TutorialStateMachine>
{
    public TutorialFirstBattleBattleIntroState(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        // No target is toggled, so the dialog stands alone without an outline.
        obj.SetDialog("现在由在下介绍一下如何开始吧！");
        obj.setPos(TutorialTemplate.position.Top);
        obj.ConinueOnAnywhereClick(true);
    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.AnswerIntro1;
    }

    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialFirstBattleAnswerIntro1));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
