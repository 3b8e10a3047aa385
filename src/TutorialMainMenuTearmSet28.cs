/**
 * 选择消耗材料
 * */
using UnityEngine;

/// <summary>
/// An event with no data. It moves TutorialMainMenuTearmSet28 on to TutorialMainMenuTearmSet29.
/// </summary>
public class TutorialLevelupMaterialEvent : StateChart.IEvent
{
	public TutorialLevelupMaterialEvent()
	{
	}
}

public class TutorialMainMenuTearmSet28 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet28(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialLevelupMaterialEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToMaterialMenu));
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		// The saved step becomes tearmSet_29, keeping the one-ahead pattern of the previous two
		// states.
		GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_29;
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("英雄升级需要消耗其他卡牌，升级后，被消耗的卡牌将会消失哦！点击选择卡牌。");
		template.ConinueOnAnywhereClick(false);
		// The target is found by hierarchy path and ends at the HeroGrid child named 0.
		template.ToggleTargetOn("LevelupScreen/HeroElementList/HeroGrid/0", false);
		// The arrow goes above the target with offset 8, the same as in
		// TutorialMainMenuTearmSet27.
		template.TargetArrow(true, PointerArrow.AboveBellow.above, 8);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}

	private StateChart.EResult ToMaterialMenu(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		Debug.Log("ToMaterialMenu");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet29));
	}
}
