/**
 * 选择消耗经验卡,同时弹出一卡片外观引导
 * */
using UnityEngine;

/// <summary>
/// An event with no data. It moves TutorialMainMenuTearmSet29 on to TutorialMainMenuTearmSet30.
/// </summary>
public class TutorialLevelupSelectMaterialEvent : StateChart.IEvent
{
	public TutorialLevelupSelectMaterialEvent()
	{
	}
}

public class TutorialMainMenuTearmSet29 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet29(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialLevelupSelectMaterialEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(SelectMaterial));
	}
	
	bool selected;
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		selected = false;
		// Looks for the card with character id 241. If it is not found, only an error is logged
		// and this state shows no template.
		CardItemUI card = PocketUI.Instance.GetCardByCharacterId(p=>{return p.GetCard().CharacterId == 241;});
		if(card == null)
		{
			Debug.LogError("not found card");
		}
		if(card != null)
		{
			// Destroys any template still present before a new one is created.
			TutorialSystem.DestroyTutorialTemplate();
			GameObject gObject = card.gameObject;
			// Sets the saved step back to tearmSet_27, lower than the tearmSet_29 written by
			// TutorialMainMenuTearmSet28. This happens only when the card is found.
			GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_27;
			TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
			template.SetDialog("英雄升级需要消耗其他卡牌，升级后，被消耗的卡牌将会消失哦！点击选择卡牌。");
			template.ConinueOnAnywhereClick(false);
			template.ToggleTargetOn(gObject, false);
			template.TargetArrow(true, PointerArrow.AboveBellow.above, 8);

		}

	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		// Also runs when OnEntry created no template because card 241 was not found.
		TutorialSystem.DestroyTutorialTemplate();
	}

	private StateChart.EResult SelectMaterial(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		Debug.Log("SelectMaterial");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet30));
	}
}
