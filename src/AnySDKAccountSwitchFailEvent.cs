/// <summary>
/// Failed account-switch event; passes its code and message to the base constructor.
/// </summary>
public class AnySDKAccountSwitchFailEvent : AnySDKEventBase
{
    public AnySDKAccountSwitchFailEvent(int code_, string msg_) : base(code_, msg_)
    {
    }
}
