/*
 * A tutorial state that shows nothing on entry and waits for TutorialRewardRefreshEvent. The
 * reaction to that event builds the template and highlights one item in the task menu's grid.
 * ToTutorialNextEvent transits to TutorialMainMenuTearmSet24. On exit the template is destroyed,
 * whichever reaction created it.
 */
using UnityEngine;

public class TutorialMainMenuTearmSet23 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet23(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
		Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		// Unlike the two states before it, this one binds its special-case reaction to
		// TutorialRewardRefreshEvent rather than TutorialSpecialCaseEvent.
		Bind(typeof(TutorialRewardRefreshEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}
	
	/// <summary>
	/// Left empty because the template is created in OurSpecialCase instead.
	/// </summary>
	protected override void OnEntry(TutorialStateMachine fsm)
	{
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}


	private StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		UpdateEvent evt = ievt as UpdateEvent;
		return StateChart.EResult.Forward;
	}

	private StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		UnityEngine.Debug.Log("jump to next tutorial");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet24));
	}

	/// <summary>
	/// 作战奖励界面,出现领取作战奖励按钮
	/// </summary>
	/// <param name="fsm">Fsm.</param>
	/// <param name="ievt">Ievt.</param>
	private StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		TaskMenu taskMenu = MainMenu.instance.GetComponentInChildren<TaskMenu>();
		// The default target is the grid's first child, which is used when no item has task id 3.
		GameObject targetObj = taskMenu.GetTaskGrid().transform.GetChild(0).gameObject;
		TaskItemUI[] list = taskMenu.GetTaskGrid().GetComponentsInChildren<TaskItemUI>();
		// Later matches overwrite earlier ones, so the last item with TaskId 3 wins. For example,
		// items with ids 1, 3 and 5 select the second item.
		for(int i = 0; i < list.Length; ++i)
		{
			TaskProgress progress = list[i].GetTask();
			if(progress.TaskId == 3)
				targetObj = list[i].gameObject;
		}
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("赶紧点击领取吧！");
		template.ConinueOnAnywhereClick(false);
		template.ToggleTargetOn(targetObj, false);
		template.setPos(TutorialTemplate.position.bottom);

		// Returns Forward without calling Transit, so the state changes only on
		// ToTutorialNextEvent.
		return StateChart.EResult.Forward;
	}
}
