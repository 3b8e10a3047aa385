/*
 * Outer state whose bindings cover account-wide SDK notifications: logout results, anti-addiction,
 * real-name checks and account-switch results. Every handler only prints the event's name through
 * GameApplication and returns Forward, so none of these events changes the current state or calls
 * into the SDK. Update likewise just returns Forward.
 */
using StateChart;

/// <summary>
/// function: Sdk状态机的Main状态
/// describe: 所有的状态机分结构，其中只有一种状态为Main状态，别的状态都是Main状态的子状态，都继承于Main，
///             Main的所有事件响应都会被所分解的子状态继承
/// </summary>
public class AnySDKMainState : IState<AnySDKStateMachine>
{
    public AnySDKMainState(IState<AnySDKStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);   //Bind 函数用于响应一个事件。
        //anysdk
        Bind(typeof(AnySDKLoginOutSuccessEvent), LoginOutSuccess);
        Bind(typeof(AnySDKLoginOutFailEvent), LoginOutFail);
        Bind(typeof(AnySDKAntiAddictionEvent), AntiAddiction);
        Bind(typeof(AnySDKRealNameEvent), RealName);

        //切换 
        Bind(typeof(AnySDKAccountSwitchSuccessEvent), AccountSwitchSuccess);
        Bind(typeof(AnySDKAccountSwitchFailEvent), AccountSwitchFail);
    }

    protected override void OnEntry(AnySDKStateMachine fsm)
    { }
    protected override void OnExit(AnySDKStateMachine fsm)
    { }

    /// <summary>
    /// Does no work per update and returns Forward, matching the idle state's Update.
    /// </summary>
    EResult Update(AnySDKStateMachine fsm, IEvent ievt)
    {
        return EResult.Forward;
    }
    //登出 --成功
    EResult LoginOutSuccess(AnySDKStateMachine fsm, IEvent ievt)
    {
        // Relies on being called only with events of the bound type; any other type makes the
        // as-cast null and the Print call below throw.
        AnySDKLoginOutSuccessEvent loginOutSuccessEvent = ievt as AnySDKLoginOutSuccessEvent;
        GameApplication.Instance.Print(loginOutSuccessEvent.name, false);
        return EResult.Forward;
    }
    //登出 --失败
    EResult LoginOutFail(AnySDKStateMachine fsm, IEvent ievt)
    {
        AnySDKLoginOutFailEvent loginOutFailEvent = ievt as AnySDKLoginOutFailEvent;
        GameApplication.Instance.Print(loginOutFailEvent.name, false);
        return EResult.Forward;
    }
    //防沉迷
    EResult AntiAddiction(AnySDKStateMachine fsm, IEvent ievt)
    {
        AnySDKAntiAddictionEvent antiAddictiondEvent = ievt as AnySDKAntiAddictionEvent;
        GameApplication.Instance.Print(antiAddictiondEvent.name, false);
        return EResult.Forward;
    }
    //实名制
    EResult RealName(AnySDKStateMachine fsm, IEvent ievt)
    {
        // Real-name and anti-addiction notices get no reply to the SDK here; they are only
        // printed.
        AnySDKRealNameEvent realNamed = ievt as AnySDKRealNameEvent;
        GameApplication.Instance.Print(realNamed.name, false);
        return EResult.Forward;
    }
    //切换账号--成功
    EResult AccountSwitchSuccess(AnySDKStateMachine fsm, IEvent ievt)
    {
        AnySDKAccountSwitchSuccessEvent accSwitchSuccess = ievt as AnySDKAccountSwitchSuccessEvent;
        GameApplication.Instance.Print(accSwitchSuccess.name, false);
        return EResult.Forward;
    }
    //切换账号--失败
    EResult AccountSwitchFail(AnySDKStateMachine fsm, IEvent ievt)
    {
        AnySDKAccountSwitchFailEvent accSwitchFail = ievt as AnySDKAccountSwitchFailEvent;
        GameApplication.Instance.Print(accSwitchFail.name, false);
        return EResult.Forward;
    }
}
