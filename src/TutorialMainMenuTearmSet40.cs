/*
 * Final reward step. Entry records tearmSet_42 without showing anything, and each
 * TutorialRewardRefreshEvent builds a dialog that highlights a task row in the TaskMenu grid.
 * ToTutorialNextEvent returns to TutorialIdleState, and exit destroys the dialog.
 */
using UnityEngine;

public class TutorialMainMenuTearmSet40 : StateChart.IState<TutorialStateMachine>
{
    public TutorialMainMenuTearmSet40(StateChart.IState<TutorialStateMachine> outer) : base (outer)
    {
        Bind(typeof(UpdateEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));

        Bind(typeof(ToTutorialNextEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));

		Bind(typeof(TutorialRewardRefreshEvent),
			new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
	    GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_42;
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
        return fsm.Transit (typeof(TutorialIdleState));
    }

	StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {

		// GetComponentInChildren looks only at active objects under MainMenu.instance. If no
		// TaskMenu is active there, menu is null and the next line throws.
		TaskMenu menu = MainMenu.instance.GetComponentInChildren<TaskMenu>();
		
		// The fallback target is the grid's first child; GetChild(0) throws if the grid has no
		// children.
		GameObject target = menu.GetTaskGrid().transform.GetChild(0).gameObject;
		TaskItemUI[] tasks = menu.GetTaskGrid().GetComponentsInChildren<TaskItemUI>();
		// The loop does not stop at a match, so the last row whose task reports IsFirstDailyTask
		// wins. With rows A, B, C where B and C match, C is highlighted; with no match, the first
		// child stays.
		for (int i = 0; i < tasks.Length; i++)
		{
			TaskProgress taskProgress = tasks[i].GetTask();
			if (taskProgress.IsFirstDailyTask())
			{
				target = tasks[i].gameObject;
			}
		}
		
        TutorialTemplate tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tutorialTemplate.SetDialog("赶紧点击领取吧！");
        tutorialTemplate.ConinueOnAnywhereClick(false);
        tutorialTemplate.ToggleTargetOn(target, false);
        tutorialTemplate.setPos(TutorialTemplate.position.bottom);

        return StateChart.EResult.Forward;
    }
}
