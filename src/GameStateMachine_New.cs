/*
 * Defines the top-level game flow for GameStateMachine. GameGlobalState, the outer state of all
 * others, turns GotoLevelEvent into an async scene load. GameInitState loads tables and systems
 * and moves to GameCheckVersionState, which asks the server for the version; on success it counts
 * launches in PlayerPrefs, may show a rating popup, and moves to GameLoadServerTimeState. That
 * state requests server time and, unless the PlayerPrefs key isPopup is 1, posts GotoLevelEvent
 * for the splash scene; when that load completes it moves to GameSplashState, and the next
 * completed load moves to GameMainMenuState.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds the target scene name; GameGlobalState handles it by starting the load.
/// </summary>
public class GotoLevelEvent : StateChart.IEvent 
{
    private string mLevelName = string.Empty;

    public GotoLevelEvent(string levelName_)
	{
	    mLevelName = levelName_;
	}
	public string levelName
    {
        get { return mLevelName; }
    }
}

/// <summary>
/// Posted by GameApplication.YieldLoadLevelAsync after the scene load completes.
/// </summary>
public class LoadingLevelSuccessEvent : StateChart.IEvent
{
    private string mLevelName = string.Empty;

    public LoadingLevelSuccessEvent(string levelName_)
    {
        mLevelName = levelName_;
    }
    public string levelName
    {
        get { return mLevelName; }
    }
}

public class GotoCheckVersionEvent : StateChart.IEvent 
{
}

public class GotoSplashEvent : StateChart.IEvent
{
}

public class GotoMainMenuEvent : StateChart.IEvent 
{
}

public class GotoBattleEvent : StateChart.IEvent
{
}

public class GotoBattleEndEvent : StateChart.IEvent
{
}

/// <summary>
/// Also sent when the player dismisses a version-check network error box with a button other than
/// Confirm.
/// </summary>
public class CheckVersionSuccessEvent : StateChart.IEvent
{
}

public class CheckVersionNetErrorEvent : StateChart.IEvent
{
}

public class CheckVersionNeedUpgrateEvent : StateChart.IEvent
{
}

public class LoadServerTimeSuccessEvent : StateChart.IEvent
{
}

public class LoadServerTimeNetErrorEvent : StateChart.IEvent
{
}

/// <summary>
/// No members of its own; transitions and event dispatch come from the StateChart base.
/// </summary>
public class GameStateMachine : StateChart.IStateMachine<GameStateMachine>
{
}


/// <summary>
/// Root state, built with a null outer state in GameApplication.InitMainLogic.
/// </summary>
public class GameGlobalState : StateChart.IState<GameStateMachine>
{
    public GameGlobalState(StateChart.IState<GameStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
        Bind(typeof(GotoLevelEvent), GotoLevel);
    }

    protected override void OnEntry(GameStateMachine fsm)
    {
        GameApplication.Instance.Print("Game GameGlobalState");
    }

    protected override void OnExit(GameStateMachine fsm)
    {
    }

    StateChart.EResult Update(GameStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    /// <summary>
    /// Logs the name and starts the async load; completion arrives later as
    /// LoadingLevelSuccessEvent, handled by whichever state is current then.
    /// </summary>
    StateChart.EResult GotoLevel(GameStateMachine fsm, StateChart.IEvent ievt)
    {
        GotoLevelEvent evt = ievt as GotoLevelEvent;
        Debug.Log("Loading level:" + evt.levelName);
        GameApplication.Instance.LoadLevelAsync(evt.levelName);
        return StateChart.EResult.Forward;
    }
}

// GameInitState
public class GameInitState : StateChart.IState<GameStateMachine>
{
    /// <summary>
    /// Running sum of UpdateEvent.Elapse received by this state.
    /// </summary>
    private float time = 0.0f;
    public GameInitState(StateChart.IState<GameStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
        Bind(typeof(GotoCheckVersionEvent), CheckVersion);
    }

    /// <summary>
    /// Initializes the logger, tables, shop and guild systems in that order, then leaves by posting
    /// GotoCheckVersionEvent, which CheckVersion turns into the transition.
    /// </summary>
    protected override void OnEntry(GameStateMachine fsm)
    {
		UserDataLogger.Init();
        
		// Load Table
		IdStringTable.Instance.LoadIdStringTable();
		RewardConfigTable.Instance.LoadRewardTable();

		//shopsystem
		ShopSystem.Instance.Init();

		//GuildSysterm
		GuildSystem.Instance.Init();

		Debug.Log("Game Init Over");
		fsm.PostEvent(new GotoCheckVersionEvent());
    }

    protected override void OnExit(GameStateMachine fsm)
    {
    }

    StateChart.EResult Update(GameStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        time += evt.Elapse;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult CheckVersion(GameStateMachine fsm, StateChart.IEvent ievt)
    {
		return fsm.Transit(typeof(GameCheckVersionState));
	}

}

// GameSplash
public class GameSplashState : StateChart.IState<GameStateMachine>
{
    public GameSplashState(StateChart.IState<GameStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
        Bind(typeof(LoadingLevelSuccessEvent), OnLoadLevelSuccessd);
    }

    /// <summary>
    /// Expects the loaded scene to contain a Splash component; FindObjectOfType returns null
    /// otherwise and the Init call would throw.
    /// </summary>
    protected override void OnEntry(GameStateMachine fsm)
    {
        GameApplication.Instance.Print("Game GameSplashState");
        Splash splash = UnityEngine.Object.FindObjectOfType<Splash>();
        splash.Init();
    }

    protected override void OnExit(GameStateMachine fsm)
    {
    }

    StateChart.EResult Update(GameStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    /// <summary>
    /// Any completed level load, whatever its name, moves this state to the main menu.
    /// </summary>
    StateChart.EResult OnLoadLevelSuccessd(GameStateMachine fsm, StateChart.IEvent ievt)
    {
        LoadingLevelSuccessEvent evt = ievt as LoadingLevelSuccessEvent;
        return fsm.Transit(typeof(GameMainMenuState));
    }
}

// GameCheckVersionState
public class GameCheckVersionState : StateChart.IState<GameStateMachine>
{
	public GameCheckVersionState(StateChart.IState<GameStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(UpdateEvent), Update);
		Bind(typeof(CheckVersionSuccessEvent), CheckVersionSuccess);
		Bind(typeof(CheckVersionNetErrorEvent), CheckVersionNetError);
		Bind(typeof(CheckVersionNeedUpgrateEvent), CheckVersionNeedUpgrate);
	}
	
	/// <summary>
	/// The loading popup shown here is hidden again on exit and in the failure callback.
	/// </summary>
	protected override void OnEntry(GameStateMachine fsm)
	{
		GameApplication.Instance.Print("Game GameCheckVersionState");
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		GameApplication.Instance.CheckVersionByServer();
	}
	
	protected override void OnExit(GameStateMachine fsm)
	{
		GameLoadingPopupManager.Instance.HideLoadingPopup();
	}
	
	StateChart.EResult Update(GameStateMachine fsm, StateChart.IEvent ievt)
	{
		UpdateEvent evt = ievt as UpdateEvent;		
		return StateChart.EResult.Forward;
	}

	/// <summary>
	/// Both branches save the incremented launch count and move to server-time loading.
	/// NeedPopupMarking sees the count before it is saved: the stored values 0, 1, 2 give launches
	/// one to three, so the rating popup shows on the fourth successful check, when the stored
	/// count is 3, then the count becomes 4 and never matches again. isPopup is set to 1 only in
	/// that case.
	/// </summary>
	StateChart.EResult CheckVersionSuccess(GameStateMachine fsm, StateChart.IEvent ievt)
	{
		GameLoadingPopupManager.Instance.HideLoadingPopup();
		PlayerPrefs.SetInt ("isPopup", 0);
		if(NeedPopupMarking())
		{
			PlayerPrefs.SetInt ("isPopup", 1);
			PopupMarking();
			SaveEnterCount();
			return fsm.Transit(typeof(GameLoadServerTimeState));
		}
		else
		{
			PlayerPrefs.SetInt ("isPopup", 0);
			SaveEnterCount();
			return fsm.Transit(typeof(GameLoadServerTimeState));
		}
	}
	
	/// <summary>
	/// Asks the server again while staying in this state.
	/// </summary>
	StateChart.EResult CheckVersionNetError(GameStateMachine fsm, StateChart.IEvent ievt)
	{
		GameApplication.Instance.CheckVersionByServer();
		return StateChart.EResult.Forward;
	}
	
	/// <summary>
	/// Stays in this state after showing the version tip.
	/// </summary>
	StateChart.EResult CheckVersionNeedUpgrate(GameStateMachine fsm, StateChart.IEvent ievt)
	{
		GameLoadingPopupManager.Instance.ShowTip( LocalizationX.instance.Get("VERSION_NO_MATCH")
		                            , OnUpgrateVersion, null, GameLoadingPopup.ButtonStyle.OK);
		return StateChart.EResult.Forward;
	}
	
	void OnUpgrateVersion()
	{ 
	}
	
	/// <summary>
	/// Called before SaveEnterCount, so its own NeedPopupMarking check still sees 3. OK opens the
	/// comment page and cancel continues the game.
	/// </summary>
	void PopupMarking()
	{
		int enter_count = this.GetEnterCount();
		if(NeedPopupMarking())
		{
			Debug.Log ("PopupMarking");
			GameLoadingPopupManager.Instance.ShowTipAlone( LocalizationX.instance.Get("MARKING_GAME_PLEASE")
			                                 ,OnMarkingOpenUrl, OnMarkingCancel, GameLoadingPopup.ButtonStyle.OKCANCEL);
		}
	}
	
	/// <summary>
	/// True only when the stored count is exactly 3.
	/// </summary>
	bool NeedPopupMarking()
	{
		int enter_count = this.GetEnterCount();
		Debug.Log ("enter_count "+enter_count);
		if(enter_count == 3)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns 0 when the key has never been saved.
	/// </summary>
	int GetEnterCount()
	{
		int enter_count = 0;
		enter_count = PlayerPrefs.GetInt ("Game_Enter_Count", enter_count);
		return enter_count;
	}
	
	/// <summary>
	/// Read, add one, write back; the first save stores 1.
	/// </summary>
	void SaveEnterCount()
	{
		int enter_count = GetEnterCount ();
		enter_count++;
		PlayerPrefs.SetInt ("Game_Enter_Count", enter_count);
	}
	
	void OnMarkingOpenUrl()
	{
		Application.Quit();
		Application.OpenURL(PlatformDefine.GetCommentUrl());
	}
	
	/// <summary>
	/// Clears isPopup and posts the splash GotoLevelEvent that LoadServerTimeSuccess skipped
	/// because isPopup was 1.
	/// </summary>
	void OnMarkingCancel()
	{
		PlayerPrefs.SetInt ("isPopup", 0);
		GameApplication.Instance.IGameFsm.PostEvent(new GotoLevelEvent(Constants.SPLASH_SCREEN));
	}
	
}

public class GameLoadServerTimeState : StateChart.IState<GameStateMachine>
{
	public GameLoadServerTimeState(StateChart.IState<GameStateMachine> outer)
		: base(outer)
	{
		Bind(typeof(UpdateEvent), Update);
		Bind(typeof(LoadingLevelSuccessEvent), OnLoadLevelSuccessd);
		Bind(typeof(LoadServerTimeSuccessEvent), LoadServerTimeSuccess);
		Bind(typeof(LoadServerTimeNetErrorEvent), LoadServerTimeNetError);
	}
	
	/// <summary>
	/// Requests server time; the reply arrives as LoadServerTimeSuccessEvent or
	/// LoadServerTimeNetErrorEvent.
	/// </summary>
	protected override void OnEntry(GameStateMachine fsm)
	{
		GameApplication.Instance.Print("Game GameCheckServerTimeState");
		GameApplication.Instance.LoadServerTime();
	}
	
	protected override void OnExit(GameStateMachine fsm)
	{
	}
	
	StateChart.EResult Update(GameStateMachine fsm, StateChart.IEvent ievt)
	{
		UpdateEvent evt = ievt as UpdateEvent;		
		return StateChart.EResult.Forward;
	}

	/// <summary>
	/// A finished level load in this state requests server time again and moves to the splash
	/// state.
	/// </summary>
	StateChart.EResult OnLoadLevelSuccessd(GameStateMachine fsm, StateChart.IEvent ievt)
	{
        LoadingLevelSuccessEvent evt = ievt as LoadingLevelSuccessEvent;
		GameApplication.Instance.LoadServerTime();	
		return fsm.Transit(typeof(GameSplashState));
	}
		
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so the splash level loads unless the rating
	/// popup set isPopup to 1; in that case the popup's cancel button loads it instead. The log
	/// line runs in both cases.
	/// </summary>
	StateChart.EResult LoadServerTimeSuccess(GameStateMachine fsm, StateChart.IEvent ievt)
	{
		int res = PlayerPrefs.GetInt ("isPopup");
		if(res != 1)
		{
			fsm.PostEvent(new GotoLevelEvent(Constants.SPLASH_SCREEN));
		}
		
		Debug.Log ("Goto "+Constants.SPLASH_SCREEN);
		return StateChart.EResult.Forward;
	}
	
	/// <summary>
	/// Returns Forward and starts no new request.
	/// </summary>
	StateChart.EResult LoadServerTimeNetError(GameStateMachine fsm, StateChart.IEvent ievt)
	{
		return StateChart.EResult.Forward;
	}
}


/// <summary>
/// Reached from GameSplashState; it binds only UpdateEvent and does nothing on entry or exit.
/// </summary>
public class GameMainMenuState : StateChart.IState<GameStateMachine>
{
    public GameMainMenuState(StateChart.IState<GameStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
    }

    protected override void OnEntry(GameStateMachine fsm)
    {
    }

    protected override void OnExit(GameStateMachine fsm)
    {
    }

    StateChart.EResult Update(GameStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }
}

/// <summary>
/// Binds only UpdateEvent, with empty entry and exit.
/// </summary>
public class GameBattleState : StateChart.IState<GameStateMachine>
{
    public GameBattleState(StateChart.IState<GameStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
    }

    protected override void OnEntry(GameStateMachine fsm)
    {
    }

    protected override void OnExit(GameStateMachine fsm)
    {
    }

    StateChart.EResult Update(GameStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }
}

/// <summary>
/// Same layout as GameBattleState: UpdateEvent only, with empty entry and exit.
/// </summary>
public class GameBattleEndState : StateChart.IState<GameStateMachine>
{
    public GameBattleEndState(StateChart.IState<GameStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
    }

    protected override void OnEntry(GameStateMachine fsm)
    {
    }

    protected override void OnExit(GameStateMachine fsm)
    {
    }

    StateChart.EResult Update(GameStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }
}
