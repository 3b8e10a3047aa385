/*
 * A tutorial state whose entry posts its own SpecialEvent to the state machine. The reaction to
 * that event opens a template that highlights the tab at index 1 of the TabController under
 * MainMenu. ToNextEvent transits to TutorialMainMenuTearmSet34, and exit destroys the template.
 * Both event classes here are internal and carry no data.
 */
using UnityEngine;

class TutorialMainMenuTearmSet33_1_SpecialEvent : StateChart.IEvent
{
	public TutorialMainMenuTearmSet33_1_SpecialEvent()
	{
	}
}

class TutorialMainMenuTearmSet33_1_ToNextEvent : StateChart.IEvent
{
	public TutorialMainMenuTearmSet33_1_ToNextEvent()
	{
	}
}

public class TutorialMainMenuTearmSet33_1 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet33_1(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialMainMenuTearmSet33_1_ToNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind(typeof(TutorialMainMenuTearmSet33_1_SpecialEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}

	protected override void OnEntry(TutorialStateMachine fsm)
	{
		// The template is built by the reaction to this posted event, not directly in OnEntry.
		// When that reaction runs depends on how PostEvent delivers events.
		fsm.PostEvent(new TutorialMainMenuTearmSet33_1_SpecialEvent());
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}


	private StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		UnityEngine.Debug.Log("jump to next tutorial");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet34));
	}

	private StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		Debug.Log("TutorialMainMenuTearmSet33_1 OurSpecialCase");
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("点击进化标签条。");
		template.ConinueOnAnywhereClick(false);
		TabController tabController = MainMenu.instance.gameObject.GetComponentInChildren<TabController>();
		// The tab is reached through the first TabController found on MainMenu's GameObject or its
		// children.
		template.ToggleTargetOn(tabController.GetTabByIndex(1).gameObject, false);
		// The arrow goes above the tab at offset -20, and the dialog is placed at middleBottom.
		template.TargetArrow(true, PointerArrow.AboveBellow.above, -20);
		template.setPos(TutorialTemplate.position.middleBottom);

		// Returns Forward, so the state changes only through
		// TutorialMainMenuTearmSet33_1_ToNextEvent.
		return StateChart.EResult.Forward;
	}
}
