/*
 * Battle-fight state that reacts to UpdateEvent alone by returning EResult.Forward. Its entry and
 * exit hooks are empty, so it triggers no transitions.
 */
using UnityEngine;
using StateChart;

public class BattleFightMovingState : IState<BattleFightStateMachine> {
    public BattleFightMovingState (IState<BattleFightStateMachine> outer) : base (outer) {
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
