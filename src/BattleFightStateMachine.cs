/*
 * State machine type for the battle-fight states. It holds references to a CardControl, a
 * BattleControl and a BattleLogic behind private get/set properties, so only code inside this
 * class can read or replace them.
 */
using UnityEngine;
using StateChart;

public class BattleFightStateMachine : IStateMachine<BattleFightStateMachine>
{
    private CardControl mCardControl;
    private BattleControl mBattleControl;
    private BattleLogic mBattleLogic;
    
    public BattleFightStateMachine()
    {
        
    }

    private CardControl cardControl
    {
        get { return mCardControl; }
        set { mCardControl = value; }
    }
    private BattleControl battleControl
    {
        get { return mBattleControl;}
        set { mBattleControl = value;}
    }

    private BattleLogic battleLogic
    {
        get { return mBattleLogic; }
        set { mBattleLogic = value; }
    }
}
