/**
 * 选材料界面的确认按钮
 * */
using UnityEngine;

/// <summary>
/// An event with no data. It moves TutorialMainMenuTearmSet30 on to TutorialMainMenuTearmSet31.
/// </summary>
public class TutorialLevelupConfirmMaterialEvent : StateChart.IEvent
{
	public TutorialLevelupConfirmMaterialEvent()
	{
	}
}

public class TutorialMainMenuTearmSet30 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet30(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialLevelupConfirmMaterialEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ConfirmMaterial));
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		// Writes no saved tutorial step, unlike TutorialMainMenuTearmSet26 through
		// TutorialMainMenuTearmSet28.
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("选择经验卡，并且确认。");
		template.ConinueOnAnywhereClick(false);
		// The target is PocketUI's materialConfirmButton, with an arrow above it at offset -17.
		template.ToggleTargetOn(PocketUI.Instance.materialConfirmButton.gameObject, false);
		template.TargetArrow(true, PointerArrow.AboveBellow.above, -17);
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}


	/// <summary>
	/// 确认选择的材料
	/// </summary>
	/// <returns>The material.</returns>
	/// <param name="fsm">Fsm.</param>
	/// <param name="ievt">Ievt.</param>
	private StateChart.EResult ConfirmMaterial(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		Debug.Log("ConfirmMaterial");
		// The only bound event moves on to the state that highlights the levelup confirm button.
		return fsm.Transit(typeof(TutorialMainMenuTearmSet31));
	}
}
