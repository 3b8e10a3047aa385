/*
 * Runs the toolkit's Init on entry and waits for its result event. Success returns the machine to
 * AnySDKIdleState, while failure calls Init again and stays in this state.
 */
using StateChart;
using UIAnimationFramework;

public class AnySDKInitState : IState<AnySDKStateMachine>
{
    public AnySDKInitState(IState<AnySDKStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(AnySDKInitSuccessEvent), InitSuccess);
        Bind(typeof(AnySDKInitFailEvent), InitFail);
    }

    protected override void OnEntry(AnySDKStateMachine fsm)
    {
        GameApplication.Instance.Log("AnySDKInitState");
        fsm.anySDKToolKitScript.Init();
    }
    protected override void OnExit(AnySDKStateMachine fsm)
    {

    }
    EResult InitSuccess(AnySDKStateMachine fsm, IEvent ievt)
    {
        GameApplication.Instance.Log("AnySDKInitState.InitSuccess");
        return fsm.Transit(typeof(AnySDKIdleState));
    }
    EResult InitFail(AnySDKStateMachine fsm, IEvent ievt)
    {
        GameApplication.Instance.Log("AnySDKInitState.InitFail");
        //SDK初始化失败就继续初始化  SDK假设初始化失败之后会卡死，再次初始化才可以回去
        fsm.anySDKToolKitScript.Init();
        return EResult.Forward;
    }
}
