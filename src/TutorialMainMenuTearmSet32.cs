/*
 * A tutorial state that shows a dialog with no target, which continues on a click anywhere. Like
 * TutorialMainMenuTearmSet31, it reacts to TutorialLevelupServerResponseEvent by setting the mask
 * alpha to zero. On exit it sends OnMyTeam to the MainMenu GameObject and then destroys the
 * template. ToTutorialNextEvent transits to TutorialMainMenuTearmSet33.
 */
using UnityEngine;

public class TutorialMainMenuTearmSet32 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet32(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind(typeof(TutorialLevelupServerResponseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ServerResponese));
	}
	

	/// <summary>
	/// Set in OnEntry and read by ServerResponese, then cleared in OnExit.
	/// </summary>
	TutorialTemplate tutorialTemplate;
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		tutorialTemplate.SetDialog("升级后英雄所有属性都会提升，能使战斗轻松很多！再让我们看看进化吧！");
		tutorialTemplate.ConinueOnAnywhereClick(true);
		tutorialTemplate.ToggleTargetOn(string.Empty, false);
		tutorialTemplate.setPos(TutorialTemplate.position.bottom);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		// Unity's SendMessage calls methods named OnMyTeam on the components of MainMenu's
		// GameObject. This runs before the template is destroyed.
		MainMenu.instance.SendMessage("OnMyTeam");
		TutorialSystem.DestroyTutorialTemplate();
		tutorialTemplate = null;
	}


	private StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		UnityEngine.Debug.Log("jump to next tutorial");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet33));
	}

	private StateChart.EResult ServerResponese(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		// destroy mask
		tutorialTemplate.setMaskAlpha(0);
		return StateChart.EResult.Forward;
	}
}
