/*
 * Step shown after evolution: it records tearmSet_39 on entry and shows a click-to-continue
 * dialog. ToTutorialNextEvent opens select screen 0 and moves to TutorialMainMenuTearmSet37_1.
 * Leaving the state starts a save of the current player and destroys the dialog.
 */
using UnityEngine;

public class TutorialMainMenuTearmSet37 : StateChart.IState<TutorialStateMachine>
{
    TutorialTemplate tutorialTemplate;
    public TutorialMainMenuTearmSet37(StateChart.IState<TutorialStateMachine> outer) : base (outer)
    {
        Bind(typeof(ToTutorialNextEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));

        Bind(typeof(TutorialEvoluteServerResponseEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ServerResponese));
       
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_39;
        tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tutorialTemplate.SetDialog("恭喜您，获得了更加强大的英雄。让我们继续战斗吧！");
        tutorialTemplate.ConinueOnAnywhereClick(true);

    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        // The save runs as a coroutine on MainMenu.instance, so it keeps running after this state
        // is gone, with emptyFun as its callback.
        MainMenu.instance.StartCoroutine(GameManager.GetInstance().SavePlayer((GameManager.GetInstance().CurrentPlayer),false, MainMenu.instance.emptyFun));
	    TutorialSystem.DestroyTutorialTemplate();
	    tutorialTemplate = null;
    }
	

	
	StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        // Screen 0 is requested before Transit, so the switch is already under way when the next
        // step's OnEntry looks up the battle shortcut button.
        MainMenu.instance.ShowSelectScreen(0);
	return fsm.Transit (typeof(TutorialMainMenuTearmSet37_1));
    }

    StateChart.EResult ServerResponese(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        tutorialTemplate.setMaskAlpha(0.0f);
        return StateChart.EResult.Forward;
    }
}
