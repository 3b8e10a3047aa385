/*
 * Battle-fight state that binds only UpdateEvent. Its entry and exit hooks are empty, and every
 * update returns EResult.Forward, so it adds no behaviour of its own.
 */
using UnityEngine;
using StateChart;

public class BattleFightAttackState : IState<BattleFightStateMachine> {
    public BattleFightAttackState (IState<BattleFightStateMachine> outer) : base (outer) {
        Bind (typeof(UpdateEvent), new Reaction<BattleFightStateMachine, IEvent> (Update));    
    }
    protected override void OnEntry (BattleFightStateMachine fsm) {
    }

    protected override void OnExit (BattleFightStateMachine fsm) {
    }

    private EResult Update(BattleFightStateMachine fsm,IEvent evt) {
        return EResult.Forward;
    }
}
