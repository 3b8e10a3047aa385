/*
 * Follows the special move with a dialog that aims the overlay at BattleArea and closes on any
 * click. Entry logs a user-data event and stores BattleReward as the tutorial step. Exit stores it
 * again after destroying the overlay, so the saved step is BattleReward however the state is left.
 * ToTutorialNextEvent transits to TutorialFirstBattleBattleReward.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleComboIntro4 : IState<TutorialStateMachine>
{
    public TutorialFirstBattleComboIntro4(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        obj.SetDialog("刚刚您的英雄使出了大绝招。如您所见，大绝招会极大地提高战斗效率哦！");
        obj.ConinueOnAnywhereClick(true);
        // No setPos call follows, so the template keeps whatever position it starts with.
        obj.ToggleTargetOn("BattleArea");
        UserDataLogger.LogEvent("E_TUT_COMBO_INTRO2");
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.BattleReward;

    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.BattleReward;
    }


    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialFirstBattleBattleReward));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
