/*
 * Waiting state of the SDK machine. On entry it posts an init event whenever the toolkit reports
 * no successful init, and that event moves the machine into AnySDKInitState. A launch-login event
 * moves it into AnySDKLoginState.
 */
using StateChart;

/// <summary>
/// airWar: AnySDK状态 的 Idle状态
/// </summary>
public class AnySDKIdleState : IState<AnySDKStateMachine>
{
    public AnySDKIdleState(IState<AnySDKStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);   //Bind 函数用于响应一个事件。
        Bind(typeof(AnySDKInitEvent), ToInit);  //初始化
        Bind(typeof(AnySDKLaunchLoginEvent), ToLogin);
    }

    protected override void OnEntry(AnySDKStateMachine fsm)
    {
        // Checked on every entry, including the return from AnySDKInitState, so the toolkit must
        // set this flag before that return or init starts again.
        if (fsm.anySDKToolKitScript.InitSuccess==false)
        {
            fsm.PostEvent(new AnySDKInitEvent());
        }
       
    }
    protected override void OnExit(AnySDKStateMachine fsm)
    { }

    EResult Update(AnySDKStateMachine fsm, IEvent ievt)
    { 
        return EResult.Forward;
    }
    //初始化
    EResult ToInit(AnySDKStateMachine fsm, IEvent ievt)
    {
        return fsm.Transit(typeof(AnySDKInitState));
    }
    //登录
    EResult ToLogin(AnySDKStateMachine fsm, IEvent ievt)
    {
        AnySDKLaunchLoginEvent loginEvent = ievt as AnySDKLaunchLoginEvent;
        return fsm.Transit(typeof(AnySDKLoginState));
    }
}
