/**
 * 进入升级选择界面
 * */
using UnityEngine;

/// <summary>
/// An event with no data. TutorialMainMenuTearmSet25 binds it to move on to
/// TutorialMainMenuTearmSet26.
/// </summary>
public class TutorialToLevelupMenuEvent : StateChart.IEvent
{
	public TutorialToLevelupMenuEvent()
	{
	}
}

public class TutorialMainMenuTearmSet25 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet25(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialToLevelupMenuEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToLevelupMennu));
	}
	
	/// <summary>
	/// Opens the template at the middleTop position and highlights the Upgrate shortcut button.
	/// TutorialMainMenuTearmSet33 later targets this same button.
	/// </summary>
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		Debug.Log("TutorialMainMenuTearmSet25 enter");
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("点击进入升级界面试试吧！");
		template.ConinueOnAnywhereClick(false);
		// GetComponent looks only on MainMenu's own GameObject, not on its children, for
		// MainWindowUI.
		ShowStageShortcutUI ui = MainMenu.instance.GetComponent<MainWindowUI>().GetShowStageShortcutUI();
		template.ToggleTargetOn(ui.GetShortcutButton(EShortcutButton.Upgrate), false);
		template.setPos(TutorialTemplate.position.middleTop);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}


	/// <summary>
	/// 点击升级按钮
	/// </summary>
	/// <returns>The levelup mennu.</returns>
	/// <param name="fsm">Fsm.</param>
	/// <param name="ievt">Ievt.</param>
	private StateChart.EResult ToLevelupMennu(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		// Transit is the only way out bound in this state.
		return fsm.Transit(typeof(TutorialMainMenuTearmSet26));
	}
}
