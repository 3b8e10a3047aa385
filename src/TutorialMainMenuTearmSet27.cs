/**
 * 
 * 返回上个界面,选择其他卡牌
 * */
using UnityEngine;

/// <summary>
/// An event with no data, bound by TutorialMainMenuTearmSet27 to move on to
/// TutorialMainMenuTearmSet28.
/// </summary>
public class TutorialLevelupReturnEvent : StateChart.IEvent
{
	public TutorialLevelupReturnEvent()
	{
	}
}

public class TutorialMainMenuTearmSet27 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet27(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialLevelupReturnEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ReturnToLevelup));
	}
	
	TutorialTemplate tutorialTemplate;
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		// The saved step becomes tearmSet_28, one ahead again, following
		// TutorialMainMenuTearmSet26, which saved tearmSet_27.
		GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_28;
		tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		tutorialTemplate.SetDialog("点击选取升级的英雄。");
		tutorialTemplate.ConinueOnAnywhereClick(false);
		// Picks a card whose character id is 9, 25 or 41. Which match comes back when there are
		// several depends on GetCardByCharacterId. TutorialMainMenuTearmSet35 uses the same test.
		CardItemUI card = PocketUI.Instance.GetCardByCharacterId(p=>{return p.GetCard().CharacterId == 9 || p.GetCard().CharacterId == 25 || p.GetCard().CharacterId == 41;});
		// A miss is only logged, and the tutorial carries on with a fallback target.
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
			// The fallback is the PocketUI card at grid index 1.
			gObject = PocketUI.Instance.GetCardByGridIndex(1).gameObject;
		}
		tutorialTemplate.ToggleTargetOn(gObject, false);
		// The arrow goes above the target, with offset 8.
		tutorialTemplate.TargetArrow(true, PointerArrow.AboveBellow.above, 8);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		tutorialTemplate = null;
		TutorialSystem.DestroyTutorialTemplate();
	}


	private StateChart.EResult ReturnToLevelup(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		Debug.Log("ReturnToLevelup");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet28));
	}
}
