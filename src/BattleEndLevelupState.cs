/*
 * Holds two battle-end states and an event. BattleEndLevelupState starts the level-up display on
 * entry and checks on every UpdateEvent whether its animation has ended. Once resultScript reports
 * it over, the state shows the fight-again button and transits straight to
 * BattleEndBeforeSavingState. That state only logs on entry; a next-stage or fight-again event
 * makes it post a delayed transition request toward BattleEndSaveState. BattleEndFightAgainEvent
 * carries no data, so only its type picks the reaction.
 */
using UnityEngine;
using Newtonsoft.Json;
using StateChart;

// 游戏结束后,升级状态,副本结束不会过这个状态
public class BattleEndLevelupState : IState<BattleEndStateMachine>
{
    public BattleEndLevelupState(IState<BattleEndStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<BattleEndStateMachine, IEvent>(Update));
        Bind(typeof(BattleEndNextStageEvent), new Reaction<BattleEndStateMachine, IEvent>(NextStage));
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    {
        //升级动画
        BattleEndResultUI resultScript = fsm.battleEndScript.resultScript;
        resultScript.ShowLevelUpInfo();
    }

    protected override void OnExit(BattleEndStateMachine fsm)
    {
    }

    EResult Update(BattleEndStateMachine fsm, IEvent evt)
    {
        // While the animation runs, each update returns Forward and no transition happens, so the
        // fight-again button is only made visible after the animation.
        if (!fsm.battleEndScript.resultScript.IsLevelupAnimationOver)
            return EResult.Forward;

        fsm.battleEndScript.resultScript.SetFightAgainButtonVisible(true);
        return fsm.Transit(typeof(BattleEndBeforeSavingState));
    }

    /// <summary>
    /// Next-stage events are not acted on here; leaving this state depends only on the animation
    /// finishing.
    /// </summary>
    EResult NextStage(BattleEndStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }
}

public class BattleEndFightAgainEvent : IEvent
{
    public BattleEndFightAgainEvent()
    {
    }
}

public class BattleEndBeforeSavingState : IState<BattleEndStateMachine>
{
    public BattleEndBeforeSavingState(IState<BattleEndStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<BattleEndStateMachine, IEvent>(Update));
        Bind(typeof(BattleEndNextStageEvent), new Reaction<BattleEndStateMachine, IEvent>(NextStage));
        // Fight-again is bound to the same NextStage reaction, so both events lead to the same
        // delayed request.
        Bind(typeof(BattleEndFightAgainEvent), new Reaction<BattleEndStateMachine, IEvent>(NextStage));
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    {
        Debug.Log("BattleEndBeforeSavingState");
    }

    protected override void OnExit(BattleEndStateMachine fsm)
    {
    }

    EResult Update(BattleEndStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }

    EResult NextStage(BattleEndStateMachine fsm, IEvent evt)
    {
        fsm.PostEvent(new BattleEndDelayTranEvent(typeof(BattleEndSaveState)));
        return EResult.Forward;
    }

    EResult FightAgain(BattleEndStateMachine fsm, IEvent evt)
    {
        fsm.PostEvent(new BattleEndDelayTranEvent(typeof(BattleEndSaveState)));
        return EResult.Forward;
    }
}
