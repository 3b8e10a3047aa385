/*
 * Defines the StateChart events that drive the tutorial and the states that react to them. Each
 * state binds event types to reaction methods in its constructor; a reaction either returns
 * Forward without changing state or calls fsm.Transit with the next state's type.
 * TutorialIdleState is the hub that sends each starting event to the first state of its own
 * sequence, and the first battle steps from Begin through Intro1 and Intro2 to Intro3, each step
 * advanced by ToTutorialNextEvent. Entry and exit hooks carry the side effects, such as granting
 * books or destroying the shared tutorial template.
 */
using System;
using StateChart;
using UnityEngine;

	//This file is only for Event and Tutorial Code

#region Events

public class TutorialActivedEvent : StateChart.IEvent
{
	/// <summary>
	/// Events carry no data: a state picks its reaction by the event's type alone, so a new event
	/// needs only a class and a Bind call.
	/// </summary>
	public TutorialActivedEvent()
	{
	}
}

public class TimerTutorialEvent : StateChart.IEvent
{

	public TimerTutorialEvent()
	{
	}
}

public class TutorialClearMask : StateChart.IEvent
{
	
	public TutorialClearMask()
	{
	}
}

public class TutorialLevelUpLoadEvent : StateChart.IEvent
{
	
	public TutorialLevelUpLoadEvent()
	{
		// Logging in the constructor traces every creation of this event with the tutEVENT prefix,
		// whether or not a state reacts to it.
		Debug.Log ("tutEVENT: TutorialLevelUpLoadEvent");
	}
}


/// <summary>
/// Bound by the shop state and by every first-battle state shown; only Begin, Intro1 and Intro2
/// change state on it, the others just log.
/// </summary>
public class ToTutorialNextEvent : StateChart.IEvent
{
	public ToTutorialNextEvent()
	{
	}
}

/// <summary>
/// Every state that binds this event only logs and returns Forward.
/// </summary>
public class TutorialSpecialCaseEvent : StateChart.IEvent
{
	public TutorialSpecialCaseEvent()
	{
	}
}

public class TutorialMyInnerEvent : StateChart.IEvent
{
	public TutorialMyInnerEvent()
	{
	}
}


/// <summary>
/// TutorialIdleState reacts to this event by jumping to TutorialMainMenuTearmSet38.
/// </summary>
public class TutorialWordReachedRequestEvent : StateChart.IEvent
{
	public TutorialWordReachedRequestEvent()
	{
		Debug.Log ("tutEVENT: TutorialWordReachedRequestEvent");
	}
}

/// <summary>
/// Handled in TutorialIdleState, which transits to TutorialMainMenuMain.
/// </summary>
public class TutorialMainMenuEvent : StateChart.IEvent
{
	public TutorialMainMenuEvent()
	{
		Debug.Log ("tutEVENT: TutorialMainMenuEvent");
	}
}

/// <summary>
/// Handled in TutorialIdleState, which resumes the main menu tutorial at
/// TutorialMainMenuTearmSet21.
/// </summary>
public class TutorialMainMenu2Event : StateChart.IEvent
{
	public TutorialMainMenu2Event()
	{
	}
}

public class MainMenuLoadEvent : StateChart.IEvent
{
	
	public MainMenuLoadEvent()
	{
		Debug.Log ("tutEVENT: MainMenuLoadEvent");
	}
}

public class TutorialOnMyTeamEvent : StateChart.IEvent
{
	public TutorialOnMyTeamEvent()
	{
	}
}


public class TutorialMsgDialogClickEvent : StateChart.IEvent
{
	public TutorialMsgDialogClickEvent()
	{
	}
}

public class TutorialLevelListLoadEvent : StateChart.IEvent
{
	public TutorialLevelListLoadEvent()
	{
	}
}

public class TutorialNewCardEvent : StateChart.IEvent
{
	public TutorialNewCardEvent()
	{
	}
}

/// <summary>
/// Handled in TutorialIdleState, which starts TutorialBattleComboStreakState1.
/// </summary>
public class TutorialComboStreak : StateChart.IEvent
{
	public TutorialComboStreak()
	{
	}
}

public class TutorialSelectFriend : StateChart.IEvent
{
	public TutorialSelectFriend()
	{
	}
}

public class TutorialRewardRefreshEvent : StateChart.IEvent
{
	public TutorialRewardRefreshEvent()
	{
	}
}

#endregion

/// <summary>
/// Adds nothing to IStateMachine; states receive it in each reaction and call Transit on it to
/// change state.
/// </summary>
public class TutorialStateMachine : StateChart.IStateMachine<TutorialStateMachine>
{
	public TutorialStateMachine()
	{
	}
}

public class TutorialMainState : StateChart.IState<TutorialStateMachine>
{
	public  TutorialMainState( StateChart.IState<TutorialStateMachine> outer ) : base(outer)
	{
		// Binds UpdateEvent alone; the reaction casts the event, uses nothing from it and returns
		// Forward.
		Bind (typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));    
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		
	}
	
	protected override void OnExit(TutorialStateMachine fsm)
	{
		
	}
	
	StateChart.EResult Update( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		UpdateEvent evt = ievt as UpdateEvent;
		return StateChart.EResult.Forward;
	}
}

/// <summary>
/// Entry point for tutorials: each bound start event maps to the first state of one sequence, while
/// UpdateEvent is answered with Forward.
/// </summary>
public class TutorialIdleState : StateChart.IState<TutorialStateMachine>
{
	public  TutorialIdleState( StateChart.IState<TutorialStateMachine> outer ) : base(outer)
	{
		Bind (typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
		Bind (typeof(TutorialActivedEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ActivedTutoral));      
		Bind (typeof(TutorialMainMenuEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(MainMenuTutorial));  
		Bind (typeof(TutorialMainMenu2Event), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(MainMenuTutorialContinue));
		Bind (typeof(TutorialComboStreak), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ComboStreakTutorial));
		Bind (typeof(TutorialWordReachedRequestEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(WordLevelUp));
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{
	}
	
	protected override void OnExit(TutorialStateMachine fsm)
	{
	}
	
	StateChart.EResult Update( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		UpdateEvent evt = ievt as UpdateEvent;
		
		return StateChart.EResult.Forward;
	}
	
	/// <summary>
	/// Returning Transit's result hands the transition outcome back to the StateChart framework.
	/// </summary>
	StateChart.EResult ActivedTutoral( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		return fsm.Transit(typeof(TutorialFirstBattleMainState));
	}
	StateChart.EResult MainMenuTutorial( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		return fsm.Transit(typeof(TutorialMainMenuMain));
	}
	StateChart.EResult MainMenuTutorialContinue( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		return fsm.Transit(typeof(TutorialMainMenuTearmSet21));
	}
	StateChart.EResult ComboStreakTutorial( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		return fsm.Transit(typeof(TutorialBattleComboStreakState1));
	}	
	StateChart.EResult WordLevelUp( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		return fsm.Transit(typeof(TutorialMainMenuTearmSet38));
	}
}

public class TutorialMainMenuShowShopState : StateChart.IState<TutorialStateMachine>
{
	public  TutorialMainMenuShowShopState( StateChart.IState<TutorialStateMachine> outer ) : base(outer)
	{
		Bind (typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
		Bind (typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind (typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}
	
	/// <summary>
	/// Builds a fresh tutorial template with a fixed dialog line, lets a click anywhere continue,
	/// and toggles on the target named newarea.
	/// </summary>
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		TutorialTemplate tutorialTemp = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
		tutorialTemp.SetDialog("Tutorial Main Menu Show Shop State");
		tutorialTemp.ConinueOnAnywhereClick(true);
		tutorialTemp.ToggleTargetOn("newarea", false);
	}
	
	/// <summary>
	/// Leaving clears wordLevelUpTut and tutorialActive and destroys the template created on entry,
	/// so the next tutorial starts without it.
	/// </summary>
	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.wordLevelUpTut = false;

		TutorialSystem.tutorialActive = false;
		TutorialSystem.DestroyTutorialTemplate();


	}

	StateChart.EResult Update( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		UpdateEvent evt = ievt as UpdateEvent;
		return StateChart.EResult.Forward;
	}
	
	/// <summary>
	/// Logs only; this reaction leaves the machine in this state.
	/// </summary>
	StateChart.EResult ToNextTutorial( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		Debug.Log ("jump to next tutorial");
		
	
		return StateChart.EResult.Forward;
	}
	
	StateChart.EResult OurSpecialCase( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		
		Debug.Log ("some special case to do....");
		
		
		
		return StateChart.EResult.Forward;
	}
}

public class TutorialFirstBattleMainState : StateChart.IState<TutorialStateMachine>
{
	public  TutorialFirstBattleMainState( StateChart.IState<TutorialStateMachine> outer ) : base(outer)
	{
		Bind (typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
		Bind (typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind (typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{

	}
	
	/// <summary>
	/// Destroys whichever tutorial template TutorialSystem holds when this state is left, although
	/// OnEntry here creates none.
	/// </summary>
	protected override void OnExit(TutorialStateMachine fsm)
	{
		TutorialSystem.DestroyTutorialTemplate();
	}
	
	
	
	StateChart.EResult Update( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		UpdateEvent evt = ievt as UpdateEvent;
		return StateChart.EResult.Forward;
	}
	
	StateChart.EResult ToNextTutorial( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		Debug.Log ("jump to next tutorial");
		
		
		return StateChart.EResult.Forward;
	}
	
	StateChart.EResult OurSpecialCase( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		
		Debug.Log ("some special case to do....");
		
		
		
		return StateChart.EResult.Forward;
	}

}

public class TutorialFirstBattleBeginState : StateChart.IState<TutorialStateMachine>
{
	public  TutorialFirstBattleBeginState( StateChart.IState<TutorialStateMachine> outer ) : base(outer)
	{
		Bind (typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
		Bind (typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind (typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}
	
	/// <summary>
	/// Unlocks books 0, 1, 2, 3 and 6 both on the player and in BookShelf, selects book 0, then
	/// opens SelectBookPopup under the scene's UICamera and fills it.
	/// </summary>
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		//give the player 5 books
		Player player = GameManager.GetInstance().CurrentPlayer;
		// This id list and the array saved below name the same books and must be changed together.
		player.UnlockedBookIds = "0,1,2,3,6";
		
		BookShelf.Instance.SaveUnlockedBookIds(new int[] { 0, 1, 2 ,3,6}  );
		BookShelf.Instance.SaveActiveBookId(0);

		// The popup is parented to the first UICamera found; LoadUIPrefab is given that camera's
		// GameObject.
		UICamera ui = UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera;
		
		GameObject gameObject = UISystem.Instance.LoadUIPrefab("SelectBookPopup", ui.gameObject, "UIPrefabs/SelectBookPopup");
		SelectBookPopup popup = gameObject.GetComponent<SelectBookPopup>();
		// CreateItems runs only after the books are saved and the active book is chosen.
		popup.CreateItems();

	}
	
	protected override void OnExit(TutorialStateMachine fsm)
	{
	}
	
	
	
	StateChart.EResult Update( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		UpdateEvent evt = ievt as UpdateEvent;
		return StateChart.EResult.Forward;
	}
	
	/// <summary>
	/// Moves to the first story intro; the chain continues to Intro2 and then Intro3 on each
	/// further ToTutorialNextEvent.
	/// </summary>
	StateChart.EResult ToNextTutorial( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		
		Debug.Log ("jump to next tutorial");
		return fsm.Transit(typeof(TutorialFirstBattleStoryIntro1));
	}
	
	StateChart.EResult OurSpecialCase( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		
		Debug.Log ("some special case to do....");
		
		
		
		return StateChart.EResult.Forward;
	}

}



public class TutorialFirstBattleStoryIntro1 : StateChart.IState<TutorialStateMachine>
{
	public  TutorialFirstBattleStoryIntro1( StateChart.IState<TutorialStateMachine> outer ) : base(outer)
	{
		Bind (typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
		Bind (typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind (typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		
	}
	
	protected override void OnExit(TutorialStateMachine fsm)
	{
	}
	
	
	
	StateChart.EResult Update( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		UpdateEvent evt = ievt as UpdateEvent;
		return StateChart.EResult.Forward;
	}
	
	StateChart.EResult ToNextTutorial( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		Debug.Log ("jump to next tutorial");
		return fsm.Transit(typeof(TutorialFirstBattleStoryIntro2));
	}
	
	StateChart.EResult OurSpecialCase( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		
		Debug.Log ("some special case to do....");
		
		
		
		return StateChart.EResult.Forward;
	}
	
}

public class TutorialFirstBattleStoryIntro2 : StateChart.IState<TutorialStateMachine>
{
	public  TutorialFirstBattleStoryIntro2( StateChart.IState<TutorialStateMachine> outer ) : base(outer)
	{
		Bind (typeof(UpdateEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));
		Bind (typeof(ToTutorialNextEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));
		Bind (typeof(TutorialSpecialCaseEvent), new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(OurSpecialCase));
	}
	
	protected override void OnEntry(TutorialStateMachine fsm)
	{
		
	}
	
	protected override void OnExit(TutorialStateMachine fsm)
	{
	}

	StateChart.EResult Update( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		UpdateEvent evt = ievt as UpdateEvent;
		return StateChart.EResult.Forward;
	}
	
	/// <summary>
	/// Last step of the chain shown here, handing over to TutorialFirstBattleStoryIntro3.
	/// </summary>
	StateChart.EResult ToNextTutorial( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		Debug.Log ("jump to next tutorial");
		return fsm.Transit(typeof(TutorialFirstBattleStoryIntro3));
	}
	
	StateChart.EResult OurSpecialCase( TutorialStateMachine fsm, StateChart.IEvent ievt )
	{
		
		Debug.Log ("some special case to do....");
		
		
		
		return StateChart.EResult.Forward;
	}

}
