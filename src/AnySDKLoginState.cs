/*
 * Login state: entering it starts the SDK user login, and the outcome events are handled here.
 * Success is only printed and leaves the machine in this state. A network error, failure or cancel
 * is printed and turned into a ShoppingFailEvent posted on the machine. No handler here transits
 * to another state.
 */
using StateChart;


/// <summary>
/// function: anysdk的登陆状态
/// </summary>
public class AnySDKLoginState : IState<AnySDKStateMachine>
{
    public AnySDKLoginState(IState<AnySDKStateMachine> outer) : base(outer)
    {
        Bind(typeof(AnySDKLoginSuccessEvent), ReactForLoginSuccess);
        Bind(typeof(AnySDKLoginNetErrorEvent), ReactForLoginNetError);
        Bind(typeof(AnySDKLoginFailEvent), ReactForLoginFail);
        Bind(typeof(AnySDKLoginCancelEvent), ReactForLoginCancel);
    }

    protected override void OnEntry(AnySDKStateMachine fsm)
    {
        GameApplication.Instance.Print("AnySDKLoginState", false);
        // Called on every entry, so re-entering this state starts a fresh login request.
        anysdk.AnySDKUser.getInstance().login();
    }

    protected override void OnExit(AnySDKStateMachine fsm)
    {

    }
    EResult ReactForLoginSuccess(AnySDKStateMachine fsm, IEvent ievt)
    {
        AnySDKLoginSuccessEvent loginSuccessEvent = ievt as AnySDKLoginSuccessEvent;
        GameApplication.Instance.Print(loginSuccessEvent.name, false);
        return EResult.Forward;
    }
    EResult ReactForLoginNetError(AnySDKStateMachine fsm, IEvent ievt)
    {
        AnySDKLoginNetErrorEvent netError = ievt as AnySDKLoginNetErrorEvent;
        GameApplication.Instance.Print(netError.name, false);
        // Net error, failure and cancel all post the same ShoppingFailEvent, so whatever handles
        // it cannot tell the three apart.
        fsm.PostEvent(new ShoppingFailEvent());
        return EResult.Forward;
    }
    EResult ReactForLoginFail(AnySDKStateMachine fsm, IEvent ievt)
    {
        AnySDKLoginFailEvent loginFailEvent = ievt as AnySDKLoginFailEvent;
        GameApplication.Instance.Print(loginFailEvent.name, false);
        fsm.PostEvent(new ShoppingFailEvent());
        return EResult.Forward;
    }
    EResult ReactForLoginCancel(AnySDKStateMachine fsm, IEvent ievt)
    {
        AnySDKLoginCancelEvent loginCancelEvent = ievt as AnySDKLoginCancelEvent;
        GameApplication.Instance.Print(loginCancelEvent.name, false);
        fsm.PostEvent(new ShoppingFailEvent());
        return EResult.Forward;
    }
}
