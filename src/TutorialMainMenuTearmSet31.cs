/*
 * Declares the confirm and server-response events and a tutorial state that highlights the levelup
 * screen's confirm button. TutorialLevelupServerResponseEvent only sets the template's mask alpha
 * to zero and leaves the state as it is. TutorialLevelupConfirmEvent transits to
 * TutorialMainMenuTearmSet32. The template kept in a field links OnEntry, the response reaction
 * and OnExit.
 */
using UnityEngine;

public class TutorialLevelupConfirmEvent : StateChart.IEvent
{
	public TutorialLevelupConfirmEvent()
	{
	}
}

public class TutorialLevelupServerResponseEvent : StateChart.IEvent
{
	public TutorialLevelupServerResponseEvent()
	{
	}
}

public class TutorialMainMenuTearmSet31 : StateChart.IState<TutorialStateMachine>
{
	UnityEngine.GameObject confirmButton;
	TutorialTemplate tutorialTemplate;
	public TutorialMainMenuTearmSet31(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialLevelupConfirmEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind(typeof(TutorialLevelupServerResponseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ServerResponese));
	}
	

	protected override void OnEntry(TutorialStateMachine fsm)
	{
		// FindChild looks for a child of the led screen's transform by the name ComfirmButton.
		GameObject gObject = MainMenu.instance.screen[(int)MainMenu.MainScreen.led].transform.FindChild("ComfirmButton").gameObject;
		tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		tutorialTemplate.SetDialog("选好要升级的英雄和被消耗的卡牌后点击确认升级吧！");
		tutorialTemplate.ConinueOnAnywhereClick(false);
		tutorialTemplate.ToggleTargetOn(gObject, false);
		// Uses the numeric setPos overload with -320 instead of a named position.
		tutorialTemplate.setPos(-320);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
		// Exit also calls destroyLevelupBtn, as well as destroying the template.
		TutorialSystem.destroyLevelupBtn();
		// Cleared after destruction. ServerResponese reads this field, so that reaction relies on
		// OnEntry having set it.
		tutorialTemplate = null;
	}

	private StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		Debug.Log("ToNextTutorial");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet32));
	}

	private StateChart.EResult ServerResponese(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		// destroy mask
		tutorialTemplate.setMaskAlpha(0);
		// Returns Forward without Transit, so the state changes only on
		// TutorialLevelupConfirmEvent.
		return StateChart.EResult.Forward;
	}
}
