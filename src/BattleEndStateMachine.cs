/*
 * Defines the events and states of the battle-end screen flow, using StateChart's state and event
 * types. The idle state waits for a win or fail event. The word-show state opens the curtain and,
 * on the next-stage event, moves to the result screen after a win or to saving after a loss. The
 * result state starts the experience and gold display, then leads through the hero reveal and
 * level-up toward saving. Timed switches are requested by posting BattleEndDelayTranEvent, which
 * BattleEndMainState handles by closing the curtain and transiting one second later.
 */
using UnityEngine;

// events.
public class BattleEndNextStageEvent    : StateChart.IEvent { }
public class BattleEndNetResultEvent    : StateChart.IEvent { }
public class BattleEndWinEvent          : StateChart.IEvent { }
public class BattleEndFailEvent         : StateChart.IEvent { }
public class BattleEndToGetHeroEvent    : StateChart.IEvent { }
public class BattleEndToLevelupEvent    : StateChart.IEvent { }
public class BattleEndToSaveEvent       : StateChart.IEvent { }
public class BattleEndLoginEvent        : StateChart.IEvent { }

// tutorial skip reward
public class TutorialSkipEndEvent       : StateChart.IEvent { }

/// <summary>
/// 延迟切换一下 
/// </summary>
public class BattleEndDelayTranEvent : StateChart.IEvent 
{
    /// <summary>
    /// The type of the state to enter once the delay ends; BattleEndMainState passes it to
    /// fsm.Transit.
    /// </summary>
    private System.Type mTargetState = null;

    public BattleEndDelayTranEvent( System.Type state_ )
    {
        mTargetState = state_;
    }
    public System.Type targetState { get { return mTargetState; } }
}

// state machine.
public class BattleEndStateMachine : StateChart.IStateMachine<BattleEndStateMachine>
{
    private BattleEnd       mBattleEndScript;
    public bool             bFightAgain = false;

    /// <summary>
    /// States reach the result panel, the curtain and the word-show screen through this component.
    /// </summary>
    public BattleEnd        battleEndScript { get { return mBattleEndScript; } set { mBattleEndScript = value; } }

    /// <summary>
    /// True when the player's stored experience plus this battle's experience reaches the next
    /// level's threshold. For example, level 5 with 900 stored, 150 gained and a next level at 1000
    /// gives 1050 &gt;= 1000, so true. This needs a current player.
    /// </summary>
    public bool CouldlLevelUp()
    {
        GameManager manager = GameManager.GetInstance();
        int ilevel  = manager.CurrentPlayer.Level;
        int iexp    = manager.CurrentPlayer.Exp;

        PlayerLevel levelinfo = manager.PlayerLevelContainer.NextLevel(ilevel);

        if (levelinfo.Exp <= iexp + manager.Exp) // need level up.
        {
            return true;
        }

        return false;
    }
}

public class BattleEndMainState : StateChart.IState<BattleEndStateMachine>
{
    /// <summary>
    /// The comparison below is a strict greater-than, so the switch happens on the first update
    /// after more than one second.
    /// </summary>
    private float   DELAY_TRAN_TIME = 1f; // 延迟切换时间
    private float   delayTranTime;
    private bool    beginTran;
   
    private System.Type targetState;

    /// <summary>
    /// Of the states here, only this one binds BattleEndDelayTranEvent, so every delayed switch
    /// posted by other states is handled by DelayTran.
    /// </summary>
    public BattleEndMainState(StateChart.IState<BattleEndStateMachine> outer) : base(outer) 
    {
        Bind(typeof(UpdateEvent),               new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(BattleEndDelayTranEvent),   new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(DelayTran));
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    {
        // Hides the fight-again area on entry; later states show it again through
        // SetFightAgainButtonVisible(true).
        fsm.battleEndScript.resultScript.SetFightAgainButtonVisible(false);
    }

    protected override void OnExit(BattleEndStateMachine fsm)
    {
        
    }

    /// <summary>
    /// Counts time only after a DelayTran request. Once past the delay it clears the flag and the
    /// timer and transits to the stored state; otherwise it forwards the update.
    /// </summary>
    private StateChart.EResult Update(BattleEndStateMachine fsm, StateChart.IEvent ievt)
    {
        if ( beginTran )
        {
            delayTranTime += Time.deltaTime;

            if( delayTranTime > DELAY_TRAN_TIME )
            {
                beginTran = false;
                delayTranTime = 0f;

                return fsm.Transit(targetState);
            }
        }
        return StateChart.EResult.Forward;
    }

    /// <summary>
    /// Stores the target and starts the timer while the curtain closes. The timer is not reset
    /// here, so a second request during a wait replaces the target but keeps the time already
    /// counted.
    /// </summary>
    private StateChart.EResult DelayTran(BattleEndStateMachine fsm, StateChart.IEvent ievt)
    {
        BattleEndDelayTranEvent evt = ievt as BattleEndDelayTranEvent;
        targetState = evt.targetState;

        beginTran = true;

        // Requires a CurtainAnimation somewhere under the BattleEnd object.
        CurtainAnimation ca = fsm.battleEndScript.GetComponentInChildren<CurtainAnimation>();
        ca.Close();

        return StateChart.EResult.Forward;
    }
}























/// <summary>
/// battle result state.
/// </summary>
public class BattleEndIdleState : StateChart.IState<BattleEndStateMachine>
{
    /// <summary>
    /// Waits for the battle outcome and moves on at once, without the curtain delay, to the win or
    /// fail state.
    /// </summary>
    public BattleEndIdleState(StateChart.IState<BattleEndStateMachine> outer) : base(outer) 
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(BattleEndWinEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(GotoWin));
        Bind(typeof(BattleEndFailEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(GotoFail));
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    { 

    }

    protected override void OnExit(BattleEndStateMachine fsm)
    { 
    
    }

    private StateChart.EResult Update(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        return StateChart.EResult.Forward;
    }

    private StateChart.EResult GotoWin(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        return fsm.Transit(typeof(BattleEndWinState));
    }

    private StateChart.EResult GotoFail(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        return fsm.Transit(typeof(BattleEndFailState));
    }
}








/// <summary>
/// Fail state.
/// </summary>
public class BattleEndFailState : StateChart.IState<BattleEndStateMachine>
{
    /// <summary>
    /// Does nothing beyond forwarding updates.
    /// </summary>
    public BattleEndFailState(StateChart.IState<BattleEndStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(Update));
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    { 
    
    }

    protected override void OnExit(BattleEndStateMachine fsm)
    { }

    private StateChart.EResult Update(BattleEndStateMachine fsm, StateChart.IEvent evt)
    { 
    return StateChart.EResult.Forward;
    }

}











/// <summary>
/// Win state.
/// </summary>
public class BattleEndWinState : StateChart.IState<BattleEndStateMachine>
{
    /// <summary>
    /// Does nothing beyond forwarding updates.
    /// </summary>
    public BattleEndWinState(StateChart.IState<BattleEndStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(Update));
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    { 
    
    }

    protected override void OnExit(BattleEndStateMachine fsm)
    { }

    private StateChart.EResult Update(BattleEndStateMachine fsm, StateChart.IEvent evt)
    { 
    return StateChart.EResult.Forward;
    }
}










// battle end screen.
public class BattleEndWordShowState : StateChart.IState<BattleEndStateMachine>
{
    /// <summary>
    /// The first screen after the battle. The next-stage event chooses where to go from the last
    /// battle's outcome, and a tutorial skip always goes to saving.
    /// </summary>
    public BattleEndWordShowState(StateChart.IState<BattleEndStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(BattleEndNextStageEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(NextStage));
        Bind(typeof(TutorialSkipEndEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(tutorialRewardSkip));
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    {
        // open screen.
        fsm.battleEndScript.wordSchdeduleScript.Prepare();
        fsm.battleEndScript.warFlag.SetActive(false);
        // Prepares the word-schedule screen, hides the war flag, shows the book label's parent and
        // opens the curtain; OnExit hides both screens again and restores the war flag.
        fsm.battleEndScript.wordSchdeduleScript.bookLabel.parent.gameObject.SetActive(true);

        CurtainAnimation ca = fsm.battleEndScript.GetComponentInChildren<CurtainAnimation>();
        ca.Open();
    }
    protected override void OnExit(BattleEndStateMachine fsm)
    {
        fsm.battleEndScript.wordSchdeduleScript.SetVisible(false);
        fsm.battleEndScript.warFlag.SetActive(true);
        fsm.battleEndScript.wordSchdeduleScript.bookLabel.parent.gameObject.SetActive(false);
    }

    private StateChart.EResult Update(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        return StateChart.EResult.Forward;
    }

    private StateChart.EResult tutorialRewardSkip(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        // This route and both routes in NextStage use the delayed switch, so the curtain closes
        // for one second first.
        fsm.PostEvent(new BattleEndDelayTranEvent(typeof(BattleEndSaveState)));

        return StateChart.EResult.Forward;
    }

    private StateChart.EResult NextStage(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        // A lost battle skips the result screen and goes straight to saving.
        if (!GameManager.GetInstance().IsLastBattleWin)
        {
            fsm.PostEvent(new BattleEndDelayTranEvent(typeof(BattleEndSaveState)));
        }
        else
        {
            fsm.PostEvent(new BattleEndDelayTranEvent(typeof(BattleEndResultState)));
        }
        
        return StateChart.EResult.Forward;
    }
}








// result screen.
public class BattleEndResultState : StateChart.IState<BattleEndStateMachine>
{
    public BattleEndResultState(StateChart.IState<BattleEndStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(BattleEndNextStageEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(NextStage));
        Bind(typeof(BattleEndToGetHeroEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(ToGetHero));
        Bind(typeof(BattleEndToLevelupEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(ToLevelup));
    }

    /// <summary>
    /// Shows the panel, starts the experience and gold counters and opens the curtain, then picks
    /// the next step. Any drops lead to the hero reveal; otherwise a pending level-up leads to that
    /// state. With neither, no event is posted and the state stays as it is.
    /// </summary>
    protected override void OnEntry(BattleEndStateMachine fsm)
    {
        BattleEndResultUI resultscreen = fsm.battleEndScript.resultScript;
        resultscreen.SetVisible(true);

        // animation.
        resultscreen.ShowExpAndGoldInfo();

        CurtainAnimation ca = fsm.battleEndScript.GetComponentInChildren<CurtainAnimation>();
        ca.Open();

        // Items.Count counts every drop, including heroes the player already has;
        // DisplayItemsYield filters those out itself.
        if (GameManager.GetInstance().Items.Count > 0)
        {
            fsm.PostEvent(new BattleEndToGetHeroEvent());
        }
        else if (fsm.CouldlLevelUp())
        {
            fsm.PostEvent(new BattleEndToLevelupEvent());
        }
    }

    protected override void OnExit(BattleEndStateMachine fsm)
    { }

    private StateChart.EResult Update(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        return StateChart.EResult.Forward;
    }

    private StateChart.EResult NextStage(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        return StateChart.EResult.Forward;
    }

    private StateChart.EResult ToGetHero(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        // ToGetHero and ToLevelup transit at once, without the curtain delay.
        return fsm.Transit(typeof(BattleEndGetHeroState));
    }

    private StateChart.EResult ToLevelup(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        return fsm.Transit(typeof(BattleEndLevelupState));
    }
}








/// <summary>
/// exp gold screen.
/// </summary>
public class BattleEndExpGoldState : StateChart.IState<BattleEndStateMachine>
{
    public BattleEndExpGoldState(StateChart.IState<BattleEndStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(BattleEndNextStageEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(NextStage));
    }
    protected override void OnEntry(BattleEndStateMachine fsm)
    { }
    protected override void OnExit(BattleEndStateMachine fsm)
    { }

    /// <summary>
    /// Passes through on its first update: it shows the fight-again button, which stays hidden at
    /// level 6 or below, and transits to BattleEndBeforeSavingState.
    /// </summary>
    private StateChart.EResult Update(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        fsm.battleEndScript.resultScript.SetFightAgainButtonVisible(true);
        return fsm.Transit(typeof(BattleEndBeforeSavingState));
    }

    private StateChart.EResult NextStage(BattleEndStateMachine fsm, StateChart.IEvent evt)
    { return StateChart.EResult.Forward; }
}










/// <summary>
/// get hero state.
/// </summary>
public class BattleEndGetHeroState : StateChart.IState<BattleEndStateMachine>
{
    public BattleEndGetHeroState(StateChart.IState<BattleEndStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(Update));
        Bind(typeof(BattleEndNextStageEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(NextStage));
        Bind(typeof(BattleEndToLevelupEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(ToLevelup));
        Bind(typeof(BattleEndToSaveEvent), new StateChart.Reaction<BattleEndStateMachine, StateChart.IEvent>(ToSave));
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    {
        // Starts the drop-card display on the result panel; Update polls for its end every frame.
        fsm.battleEndScript.resultScript.DisplayItems();
    }
    protected override void OnExit(BattleEndStateMachine fsm)
    {
        fsm.battleEndScript.StopCoroutine("GetHeroAnimation");
    }

    private StateChart.EResult Update(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        // Keeps forwarding until DisplayItemsYield sets IsDisplayHeroOver.
        if (!fsm.battleEndScript.resultScript.IsDisplayHeroOver)
        {
            Debug.Log("get hero animating...");
            return StateChart.EResult.Forward;
        }

        Debug.Log("get hero animating over");

        GameManager manager = GameManager.GetInstance();

        int ilevel = manager.CurrentPlayer.Level;
        int iexp = manager.CurrentPlayer.Exp;
        PlayerLevel levelinfo = manager.PlayerLevelContainer.NextLevel(ilevel);

        // After the reveal, a pending level-up goes through the one-second curtain delay, while
        // saving is entered at once through ToSave.
        if (fsm.CouldlLevelUp())
        {
            fsm.PostEvent(new BattleEndToLevelupEvent());
        }
        else
        {
            fsm.PostEvent(new BattleEndToSaveEvent());
        }

        return StateChart.EResult.Forward;
    }

    private StateChart.EResult NextStage(BattleEndStateMachine fsm, StateChart.IEvent evt)
    { return StateChart.EResult.Forward; }

    private StateChart.EResult ToLevelup(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        fsm.PostEvent(new BattleEndDelayTranEvent(typeof(BattleEndLevelupState)));

        return StateChart.EResult.Forward;
    }

    private StateChart.EResult ToSave(BattleEndStateMachine fsm, StateChart.IEvent evt)
    {
        Debug.Log("BattleEndGetHeroState.ToSave");
        // Shows the fight-again button, which stays hidden at level 6 or below, before moving on.
        fsm.battleEndScript.resultScript.SetFightAgainButtonVisible(true);

        return fsm.Transit(typeof(BattleEndBeforeSavingState));
    }
}
