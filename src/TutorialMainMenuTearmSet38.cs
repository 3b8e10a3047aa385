/*
 * Waiting step with no dialog of its own. When MainMenuLoadEvent arrives, it records tearmSet_40
 * on the current player and stays in this state. ToTutorialNextEvent moves on to
 * TutorialMainMenuTearmSet39.
 */
using UnityEngine;

public class TutorialMainMenuTearmSet38 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenuTearmSet38(StateChart.IState<TutorialStateMachine> outer) : base (outer)
    {
        Bind(typeof(UpdateEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));

        Bind(typeof(ToTutorialNextEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));

        Bind(typeof(MainMenuLoadEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
    }
    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        return fsm.Transit (typeof(TutorialMainMenuTearmSet39));
    }

    /// <summary>
    /// Bound to MainMenuLoadEvent, so the step is written each time the main menu reports loading;
    /// repeated events just write the same value again.
    /// </summary>
    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_40;
        return StateChart.EResult.Forward;
    }
}
