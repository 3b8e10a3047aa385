/*
 * A tutorial state whose entry clears TutorialSystem.isMainMenu2 and opens a tutorial template
 * with a dialog, no highlighted target and a bottom position. Exit destroys that template.
 * ToTutorialNextEvent transits to TutorialMainMenuTearmSet22. The Update and
 * TutorialSpecialCaseEvent reactions only log or return Forward, so they never change the state.
 */
using UnityEngine;

public class TutorialMainMenuTearmSet21 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet21(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		// Each Bind pairs an event type with a reaction. This state binds no reaction for any
		// other event type.
		Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
		Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		// The flag is cleared before the template is built, and nothing else in this state reads
		// it or sets it back.
		TutorialSystem.isMainMenu2 = false;
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("看看努力战斗后可以获得什么奖励吧！");
		// This passes true, unlike the later states that highlight one control and pass false.
		// Here no target is chosen, because the next call gets an empty string.
		template.ConinueOnAnywhereClick(true);
		template.ToggleTargetOn(string.Empty, false);
		template.setPos(TutorialTemplate.position.bottom);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		// This pairs with CreateTutorialTemplate in OnEntry, so the template this state opened is
		// removed when the state is left.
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
		return fsm.Transit(typeof(TutorialMainMenuTearmSet22));
	}

	private StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		UnityEngine.Debug.Log("some special case to do....");
		return StateChart.EResult.Forward;
	}

}
