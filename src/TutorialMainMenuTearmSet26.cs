/**
 * 点击要升级的对象
 */
using UnityEngine;

/// <summary>
/// An event with no data. When it arrives, TutorialMainMenuTearmSet26 moves on to
/// TutorialMainMenuTearmSet27.
/// </summary>
public class TutorialLevelupTargetButtonEvent : StateChart.IEvent
{
	public TutorialLevelupTargetButtonEvent()
	{
	}
}

public class TutorialMainMenuTearmSet26 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet26(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialLevelupTargetButtonEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ClickTargetButton));
	}
	
	/// <summary>
	/// Holds the template created in OnEntry. OnExit clears it before calling
	/// DestroyTutorialTemplate.
	/// </summary>
	TutorialTemplate tutorialTemplate;
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		Debug.Log("TutorialMainMenuTearmSet26 enter");
		// The saved step is set to tearmSet_27, one ahead of this state's number, before the
		// template is built.
		GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_27;
		tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		tutorialTemplate.SetDialog("在这里可以升级你的英雄哦！");
		tutorialTemplate.ConinueOnAnywhereClick(false);
		// The target is the targetHero of the LevelUpMenu on the screen at index MainScreen.led of
		// MainMenu.screen.
		tutorialTemplate.ToggleTargetOn(MainMenu.instance.screen[(int)MainMenu.MainScreen.led].GetComponent<LevelUpMenu>().targetHero, false);
		// Passes no offset and makes no setPos call, unlike most of the neighbouring states.
		tutorialTemplate.TargetArrow(true, PointerArrow.AboveBellow.below);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		tutorialTemplate = null;
		TutorialSystem.DestroyTutorialTemplate();
	}


	private StateChart.EResult ClickTargetButton(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		Debug.Log("ClickTargetButton");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet27));
	}
}
