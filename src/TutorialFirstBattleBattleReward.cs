/*
 * Closes the first-battle tutorial. On entry it shows the battle's quit button, logs completion,
 * calls BattleLogic.tutorialWin, and then sends a ToTutorialNextEvent to the tutorial system
 * itself. ToNextTutorial handles that event by transiting to TutorialIdleState, so no click is
 * needed to leave. On exit BattleLogic.tutorialBattleEnd runs before any leftover overlay is
 * destroyed.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleBattleReward : IState<TutorialStateMachine>
{
    public TutorialFirstBattleBattleReward(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        BattleLogic.instance.quitButton.SetActive(true);

        UserDataLogger.LogEvent("E_TUT_FIRST_BATTLE_DONE");
        BattleLogic.instance.tutorialWin();

        // Sent last, after the quit button is shown and the win has been applied.
        TutorialSystem.Instance.ProcessEvent(new ToTutorialNextEvent());
    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        BattleLogic.instance.tutorialBattleEnd();
        TutorialSystem.DestroyTutorialTemplate();

    }

    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialIdleState));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;
    }
}
