/*
 * Starts the battle timer for the combo phase without showing any overlay. Entry sets
 * BattleLogic.timerActive, records the current local time in startTimer, and stores ComboIntro2 as
 * the tutorial step. Exit writes that step again after destroying any overlay. ToTutorialNextEvent
 * transits to TutorialFirstBattleComboIntro4.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleComboIntro3 : IState<TutorialStateMachine>
{
    public TutorialFirstBattleComboIntro3(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        UserDataLogger.LogEvent("E_TUT_COMBO_INTRO3");
        BattleLogic.instance.timerActive = true;
        Debug.Log("timerActive is true in onNextTutorial");
        // Stamped in the same step that turns timerActive on, so both are set together before the
        // tutorial step is written.
        BattleLogic.instance.startTimer = System.DateTime.Now;
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.ComboIntro2;

    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.ComboIntro2;
    }


    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialFirstBattleComboIntro4));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
