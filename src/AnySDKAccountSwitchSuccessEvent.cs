/// <summary>
/// Successful account-switch event; passes its code and message to the base constructor.
/// </summary>
public class AnySDKAccountSwitchSuccessEvent : AnySDKEventBase
{
    public AnySDKAccountSwitchSuccessEvent(int code_, string msg_) : base(code_, msg_)
    {
    }
}
