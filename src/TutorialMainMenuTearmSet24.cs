/*
 * Declares TutorialLevelupShortcutEvent and a tutorial state that highlights the TabController's
 * reactionButton, with an arrow below it. Receiving that event transits to
 * TutorialMainMenuTearmSet25, and exit destroys the template.
 */
using UnityEngine;

/// <summary>
/// An event with no data. This is the only event type the state below binds a reaction for.
/// </summary>
public class TutorialLevelupShortcutEvent : StateChart.IEvent
{
	public TutorialLevelupShortcutEvent()
	{
	}
}

public class TutorialMainMenuTearmSet24 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet24(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialLevelupShortcutEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ClickLevelupShortcut));
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("恭喜你获得了珍贵的腐女经验卡！这张卡可以极大地提升玩家英雄的等级哦！让我们来试试吧！");
		template.ConinueOnAnywhereClick(false);
		TabController tabController = MainMenu.instance.gameObject.GetComponentInChildren<TabController>();
		// The button is reached through the first TabController found on MainMenu's GameObject or
		// its children.
		template.ToggleTargetOn(tabController.reactionButton.gameObject, false);
		// The arrow goes below the target, and the offset -13 is passed to TargetArrow as it is.
		template.TargetArrow(true, PointerArrow.AboveBellow.below, -13);
		template.setPos(TutorialTemplate.position.bottom);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}


	private StateChart.EResult ClickLevelupShortcut(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		Debug.Log("ToLevelupUI");
		// Returns Transit's result. No other event moves this state on.
		return fsm.Transit(typeof(TutorialMainMenuTearmSet25));
	}
}
