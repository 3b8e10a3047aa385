/*
 * A tutorial state that opens a template with a dialog and highlights the object at the path
 * ShowStageShortcutUI/ShortcutArea/ButtonReward, and removes it on exit. ToTutorialNextEvent
 * transits to TutorialMainMenuTearmSet23. Update and TutorialSpecialCaseEvent only log or return
 * Forward.
 */
using UnityEngine;

public class TutorialMainMenuTearmSet22 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet22(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
		Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind(typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("点击领取作战奖励吧！");
		// This passes false because a specific control is targeted, unlike
		// TutorialMainMenuTearmSet21, which passes true and has no target.
		template.ConinueOnAnywhereClick(false);
		// The target is given as a hierarchy path string. The second argument is false in every
		// ToggleTargetOn call in these states.
		template.ToggleTargetOn("ShowStageShortcutUI/ShortcutArea/ButtonReward", false);
		template.setPos(TutorialTemplate.position.bottom);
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
		// Moves on to TutorialMainMenuTearmSet23, whose entry builds no template until a reward
		// refresh event arrives.
		return fsm.Transit(typeof(TutorialMainMenuTearmSet23));
	}

	private StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		UnityEngine.Debug.Log("some special case to do....");
		return StateChart.EResult.Forward;
	}
}
