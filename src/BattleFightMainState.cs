/*
 * Battle-fight state binding only UpdateEvent, whose reaction always returns EResult.Forward.
 * Entering or leaving the state runs no code.
 */
using UnityEngine;
using StateChart;

public class BattleFightMainState : IState<BattleFightStateMachine> {
    public BattleFightMainState (IState<BattleFightStateMachine> outer) : base (outer) {
        Bind (typeof(UpdateEvent), new Reaction<BattleFightStateMachine, IEvent> (Update));    
    }

    protected override void OnEntry (BattleFightStateMachine fsm) {
    }

    protected override void OnExit (BattleFightStateMachine fsm) {
    }

    EResult Update(BattleFightStateMachine fsm,IEvent evt) {
        return EResult.Forward;
    }
}
