/**
 * 进入进化界面后
 * */
using UnityEngine;

/// <summary>
/// An event with no data. It moves TutorialMainMenuTearmSet35 on to TutorialMainMenuTearmSet36.
/// </summary>
public class TutorialEvolutionSelectTargetEvent : StateChart.IEvent
{
	public TutorialEvolutionSelectTargetEvent()
	{
	}
}
public class TutorialMainMenuTearmSet35 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet35(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialEvolutionSelectTargetEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
	}

	CardItemUI card;
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		// Uses the same dialog text as TutorialMainMenuTearmSet34.
		template.SetDialog("点击这里，开始选择需要进化的英雄。");
		template.ConinueOnAnywhereClick(false);
		// Uses the same card test as TutorialMainMenuTearmSet27: character id 9, 25 or 41,
		// searched in PocketUI.
		CardItemUI card = PocketUI.Instance.GetCardByCharacterId(p=>{return p.GetCard().CharacterId == 9 || p.GetCard().CharacterId == 25 || p.GetCard().CharacterId == 41;});
		if(card == null)
		{
			Debug.LogError("not found card");
		}
		GameObject gObject = null;
		if(card != null)
		{
			gObject = card.gameObject;
		}
		else
		{
			// Falls back to the PocketUI card at grid index 1 when no such card exists, and the
			// miss is only logged.
			gObject = PocketUI.Instance.GetCardByGridIndex(1).gameObject;
		}
		template.ToggleTargetOn(gObject, false);
		// The arrow goes above the target at offset 8, the same as in TutorialMainMenuTearmSet27.
		template.TargetArrow(true, PointerArrow.AboveBellow.above, 8);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}


	private StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		UnityEngine.Debug.Log("TutorialEvolutionSelectTargetEvent");
		// Transit is the only way forward bound in this state.
		return fsm.Transit(typeof(TutorialMainMenuTearmSet36));
	}
}
