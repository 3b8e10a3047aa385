/*
 * Battle-end state that, on entry, hides the result panel, shows the friend panel and opens the
 * curtain found under battleEndScript. Per-frame updates do nothing. A next-stage event does not
 * transit at once; it posts a delayed transition request toward BattleEndReturnState.
 */
using UnityEngine;
using StateChart;

public class BattleEndAddFriendState : IState<BattleEndStateMachine>
{
    public BattleEndAddFriendState(IState<BattleEndStateMachine> outer) : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<BattleEndStateMachine, IEvent>(Update));
        Bind(typeof(BattleEndNextStageEvent), new Reaction<BattleEndStateMachine, IEvent>(NextStage));
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    {
        fsm.battleEndScript.resultScript.SetVisible(false);
        fsm.battleEndScript.ShowFriend();

        // Precondition: a CurtainAnimation must exist somewhere under battleEndScript, or this
        // lookup yields null and Open throws.
        CurtainAnimation curtainAnimation = fsm.battleEndScript.GetComponentInChildren<CurtainAnimation>();
        curtainAnimation.Open();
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
        fsm.PostEvent(new BattleEndDelayTranEvent(typeof(BattleEndReturnState)));
        return EResult.Forward;
    }
}
