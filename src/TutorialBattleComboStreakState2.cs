/*
 * Second combo-streak step. Its dialog can be dismissed by any click, and ToTutorialNextEvent
 * hands control back to TutorialIdleState. Leaving the state removes the dialog and sets
 * timerActive on the scene's BattleLogic, so that flag is switched on exactly when this
 * explanation ends.
 */
using UnityEngine;

using Mp3Lib;

public class TutorialBattleComboStreakState2 : StateChart.IState<TutorialStateMachine>
{
    public TutorialBattleComboStreakState2(StateChart.IState<TutorialStateMachine> outer) : base (outer)
    {
        Bind(typeof(UpdateEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));

        Bind(typeof(ToTutorialNextEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));

        Bind(typeof(TutorialSpecialCaseEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));

    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        TutorialTemplate tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tutorialTemplate.SetDialog("特殊攻击开始后，您有10秒钟时间来发动进攻。答对题目越多，我方进攻次数就越多！我们开始吧！");
        tutorialTemplate.ConinueOnAnywhereClick(true);
        tutorialTemplate.ToggleTargetOn(string.Empty, false);
        tutorialTemplate.setPos(TutorialTemplate.position.middleTop);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
        // FindObjectOfType returns an active BattleLogic in the scene, or null if there is none,
        // in which case this line throws. The state therefore has to be left while a battle scene
        // is loaded.
        GameObject.FindObjectOfType<BattleLogic>().timerActive = true;
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;

        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit (typeof(TutorialIdleState));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
	    return StateChart.EResult.Forward;
    }
}
