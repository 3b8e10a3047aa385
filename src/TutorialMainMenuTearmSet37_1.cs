/*
 * Main-menu step that points the player at the Battle shortcut button, taken from MainWindowUI's
 * stage shortcut panel. The dialog sits at the bottom and is not dismissed by clicks elsewhere.
 * ToTutorialNextEvent returns to TutorialIdleState, TutorialSpecialCaseEvent only logs, and exit
 * destroys the dialog.
 */
using UnityEngine;
using Mp3Lib;

public class TutorialMainMenuTearmSet37_1 : StateChart.IState<TutorialStateMachine>
{
    TutorialTemplate tutorialTemplate;
    public TutorialMainMenuTearmSet37_1(StateChart.IState<TutorialStateMachine> outer) : base (outer)
    {
        Bind(typeof(ToTutorialNextEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));

        Bind(typeof(TutorialSpecialCaseEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));

    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
	    tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		tutorialTemplate.SetDialog("继续冒险吧！");
        tutorialTemplate.ConinueOnAnywhereClick(false);
		// GetComponent searches only MainMenu.instance's own GameObject, not its children. If
		// MainWindowUI is not on it, this line throws.
		ShowStageShortcutUI button = MainMenu.instance.GetComponent<MainWindowUI>().GetShowStageShortcutUI();
		tutorialTemplate.ToggleTargetOn(button.GetShortcutButton (EShortcutButton.Battle), false);
		tutorialTemplate.setPos(TutorialTemplate.position.bottom);
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
		TutorialSystem.DestroyTutorialTemplate();
        tutorialTemplate = null;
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
