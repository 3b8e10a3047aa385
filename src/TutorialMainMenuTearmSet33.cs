/*
 * Declares two events with no data and a tutorial state that shows nothing on entry. When
 * TutorialOnMyTeamEvent arrives, it builds a template pointing at the Upgrate shortcut button.
 * TutorialMainMenuTearmSet33_ToNextEvent transits to TutorialMainMenuTearmSet33_1, and the
 * template is destroyed on exit.
 */
using UnityEngine;

/// <summary>
/// Declared without an access modifier, so it is internal to its assembly. The state below binds it
/// as its way forward.
/// </summary>
class TutorialMainMenuTearmSet33_ToNextEvent : StateChart.IEvent
{
	public TutorialMainMenuTearmSet33_ToNextEvent()
	{
	}
}

/// <summary>
/// Declared here, but this state binds no reaction to it.
/// </summary>
public class TutorialEvoluteServerResponseEvent : StateChart.IEvent
{
	public TutorialEvoluteServerResponseEvent()
	{
	}
}


public class TutorialMainMenuTearmSet33 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet33(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialMainMenuTearmSet33_ToNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind(typeof(TutorialOnMyTeamEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}

	/// <summary>
	/// Left empty because the template appears only after TutorialOnMyTeamEvent.
	/// </summary>
	protected override void OnEntry(TutorialStateMachine fsm)
	{
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}



	private StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		UnityEngine.Debug.Log("TutorialMainMenuTearmSet33 jump to next tutorial");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet33_1));
	}

	private StateChart.EResult OurSpecialCase(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("点击进入进化界面。");
		template.ConinueOnAnywhereClick(false);
		ShowStageShortcutUI ui = MainMenu.instance.GetComponent<MainWindowUI>().GetShowStageShortcutUI();
		// Uses the same button and middleTop position as TutorialMainMenuTearmSet25, with a
		// different dialog.
		template.ToggleTargetOn(ui.GetShortcutButton(EShortcutButton.Upgrate), false);
		template.setPos(TutorialTemplate.position.middleTop);

		// Forward keeps the state, so only the ToNext event transits.
		return StateChart.EResult.Forward;
	}
}
