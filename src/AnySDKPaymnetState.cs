/*
 * Payment state shell: it binds no events and its entry and exit hooks are empty, so being in it
 * triggers no SDK call.
 */
using StateChart;
using UIAnimationFramework;

/// <summary>
/// function: 支付状态
/// </summary>
public class AnySDKPaymnetState : IState<AnySDKStateMachine>
{
    public AnySDKPaymnetState(IState<AnySDKStateMachine> outer) : base(outer)
    {
    }

    protected override void OnEntry(AnySDKStateMachine fsm)
    {
    }

    protected override void OnExit(AnySDKStateMachine fsm)
    {
    }
  
}
