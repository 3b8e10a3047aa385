/*
 * Reward-prompt step of the main-menu tutorial, plus the event it uses to defer its own setup.
 * Entering posts TutorialMainMenuDelayEvent to the machine. When that event is handled, OnDelay
 * records tearmSet_41 and shows a fixed-screen dialog highlighting the Reward shortcut button.
 * ToTutorialNextEvent moves to TutorialMainMenuTearmSet40, and exit resets the elapsed-time
 * counter and destroys the dialog.
 */
using UnityEngine;

/// <summary>
/// Carries no data; only its type matters, because the state binds its handler by type.
/// </summary>
public class TutorialMainMenuDelayEvent : StateChart.IEvent
{

}

public class TutorialMainMenuTearmSet39 : StateChart.IState<TutorialStateMachine>
{
    /// <summary>
    /// Seconds added from Time.deltaTime on each UpdateEvent while this state is active. OnExit
    /// resets it to 0, so a later re-entry starts from zero.
    /// </summary>
    private float timeEslapse = 0;

   
    public TutorialMainMenuTearmSet39(StateChart.IState<TutorialStateMachine> outer) : base (outer)
    {
        Bind(typeof(UpdateEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));

        Bind(typeof(ToTutorialNextEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));

        Bind(typeof(TutorialSpecialCaseEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));

        Bind(typeof(TutorialMainMenuDelayEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OnDelay));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        // The dialog is built in OnDelay when this posted event is processed, not directly inside
        // OnEntry.
        fsm.PostEvent(new TutorialMainMenuDelayEvent());
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        timeEslapse = 0;
		TutorialSystem.DestroyTutorialTemplate();
    }
    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        timeEslapse += Time.deltaTime;

        return StateChart.EResult.Forward;
    }

    StateChart.EResult OnDelay(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {

        Debug.Log("OnDelay to do....");
	    GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_41;
	    TutorialTemplate tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tutorialTemplate.SetDialog("太棒了！您完成了今日学习进度！让我们来领取今日的学习奖励吧！");
        tutorialTemplate.ConinueOnAnywhereClick(false);
	    ShowStageShortcutUI button = MainMenu.instance.GetComponent<MainWindowUI>().GetShowStageShortcutUI();
        tutorialTemplate.ToggleTargetOn(button.GetShortcutButton(EShortcutButton.Reward), false);
        tutorialTemplate.setPos(TutorialTemplate.position.bottom);
	    tutorialTemplate.ForceFixScreen();
        return StateChart.EResult.Forward;
    }
	
    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit (typeof(TutorialMainMenuTearmSet40));

    }

    StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return StateChart.EResult.Forward;
    }
}
