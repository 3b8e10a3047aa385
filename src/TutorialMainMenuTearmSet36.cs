/*
 * Evolution-confirm step of the main-menu tutorial. On entry it records tearmSet_37, takes the
 * confirm button from the evolution menu on screen 9, highlights it in a dialog and enables it. A
 * server-response event clears the dialog mask, and TutorialEvolutionConfirmEvent moves on to
 * TutorialMainMenuTearmSet37. Exit disables the button again and destroys the dialog.
 */
using UnityEngine;

public class TutorialMainMenuTearmSet36 : StateChart.IState<TutorialStateMachine>
{
    /// <summary>
    /// Set in OnEntry and read in OnExit, so exit assumes entry has already run.
    /// </summary>
    GameObject target;
    TutorialTemplate tutorialTemplate;

    public TutorialMainMenuTearmSet36(StateChart.IState<TutorialStateMachine> outer) : base(outer)
        {
            Bind(typeof(TutorialEvolutionConfirmEvent),
                new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));

            Bind(typeof(TutorialEvoluteServerResponseEvent),
                new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ServerResponese));
        }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        target = MainMenu.instance.screen[9].GetComponent<EvolutionMenu>().ConfrimEvolutionButton.gameObject;
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_37;
        tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent <TutorialTemplate>();
        tutorialTemplate.SetDialog("点击这里，开始进化。");
		tutorialTemplate.ConinueOnAnywhereClick(false);
		tutorialTemplate.ToggleTargetOn(target, false);
		target.GetComponent<UIButton>().isEnabled = true;
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
		target.GetComponent<UIButton>().isEnabled = false;
	    TutorialSystem.DestroyTutorialTemplate();
        tutorialTemplate = null;
    }

	StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("TutorialEvolutionConfirmEvent");
        return fsm.Transit (typeof(TutorialMainMenuTearmSet37));
	}

    StateChart.EResult ServerResponese(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        // Uses the template kept from OnEntry; once OnExit has set the field to null, this handler
        // would throw.
        tutorialTemplate.setMaskAlpha(0.0f);
		return StateChart.EResult.Forward;
    }
}
