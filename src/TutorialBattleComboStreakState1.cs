/*
 * First of two combo-streak steps in the first-battle branch. Entering it shows a dialog at the
 * top of the screen that any click can dismiss, and leaving it destroys that dialog.
 * ToTutorialNextEvent moves on to TutorialBattleComboStreakState2, while TutorialSpecialCaseEvent
 * only logs and stays put.
 */
using UnityEngine;

using Mp3Lib;

public class TutorialBattleComboStreakState1 : StateChart.IState<TutorialStateMachine>
{
    public TutorialBattleComboStreakState1(StateChart.IState<TutorialStateMachine> outer) : base (outer)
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
        // The template is not kept in a field. OnExit reaches it through
        // TutorialSystem.DestroyTutorialTemplate, which acts on the most recently created
        // template.
        TutorialTemplate tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tutorialTemplate.SetDialog("真棒！您发现了气势的秘诀！您每回答一个问题，气势就会积累。当您正确答对5道题的时候，我方就能够因为压倒性气势展开特殊攻击！");
        tutorialTemplate.ConinueOnAnywhereClick(true);
        tutorialTemplate.ToggleTargetOn(string.Empty, false);
        tutorialTemplate.setPos(TutorialTemplate.position.middleTop);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;

        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        // The second combo step creates its own template on entry.
        return fsm.Transit (typeof(TutorialBattleComboStreakState2));
    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
	    return StateChart.EResult.Forward;
    }
}
