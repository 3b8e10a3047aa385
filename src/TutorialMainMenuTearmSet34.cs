/*
 * Declares TutorialEvolutionToTargetEvent and a tutorial state that highlights the EvolutionMenu's
 * sourceCardTemplate on the evo screen. On entry it also makes sure the player's MyCharacter list
 * holds character 216. If it is missing, one is built from CharacterContainer.GetCharacter(216, 1)
 * and wrapped in a TeamCharacter. The event transits to TutorialMainMenuTearmSet35.
 */
using UnityEngine;

public class TutorialEvolutionToTargetEvent : StateChart.IEvent
{
	public TutorialEvolutionToTargetEvent()
	{
	}
}

public class TutorialMainMenuTearmSet34 : StateChart.IState<TutorialStateMachine>
{
	public TutorialMainMenuTearmSet34(StateChart.IState<TutorialStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(TutorialEvolutionToTargetEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
	}

	protected override void OnEntry(TutorialStateMachine fsm)
	{
		TutorialTemplate template = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		template.SetDialog("点击这里，开始选择需要进化的英雄。");
		template.ConinueOnAnywhereClick(false);
		// The dialog text matches TutorialMainMenuTearmSet35's.
		template.ToggleTargetOn(MainMenu.instance.screen[(int)MainMenu.MainScreen.evo].GetComponent<EvolutionMenu>().sourceCardTemplate.gameObject, false);

		#region 为了引导,保证进化主角一定在mylist,同时为了优化character,不入库
		GameManager gManager = GameManager.GetInstance();
		Player player = gManager.CurrentPlayer;
		// The Find guard means repeated entries add the character only once. A player who already
		// has character 216 is left unchanged.
		if(player.MyCharacter.Find(p=>{return p.CharacterId == 216;}) == null)	// 如果没有这个主角,则为进化主角准备好
		{
			Character source = gManager.CharacterContainer.GetCharacter(216, 1);
			TeamCharacter myCharacter = new TeamCharacter(source);
			// Only the player's MyCharacter list is changed here.
			player.MyCharacter.Add(myCharacter);
		}

		#endregion
	}

	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}


	private StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
	{
		UnityEngine.Debug.Log("ToNextTutorial");
		return fsm.Transit(typeof(TutorialMainMenuTearmSet35));
	}
}
