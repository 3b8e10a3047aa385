/*
 * Introduces the answer timer bar. The overlay is outlined around QuestionArea/TimerAnswerArea,
 * placed at the top and closes on any click, and entry logs E_TUT_TIMER_INTRO1. The tutorial step
 * is written only on exit, as TimerIntro3, after the overlay is destroyed. ToTutorialNextEvent
 * transits to TutorialFirstBattleComboIntro1.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleTimerIntro1 : IState<TutorialStateMachine>
{
    public TutorialFirstBattleTimerIntro1(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        obj.SetDialog("蓝条就是时间限制，蓝色时会能提升攻击效果，超出时间就算错咯！");
        obj.ConinueOnAnywhereClick(true);
        obj.ToggleTargetOn("QuestionArea/TimerAnswerArea");
        obj.TargetOutline(true);
        obj.setPos(TutorialTemplate.position.Top);

        // Logged after the overlay is configured, so an exception while building it skips the log.
        UserDataLogger.LogEvent("E_TUT_TIMER_INTRO1");
    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.TimerIntro3;
    }

    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        // Moves on to the combo-intro sequence.
        return fsm.Transit(typeof(TutorialFirstBattleComboIntro1));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
