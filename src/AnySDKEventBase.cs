/// <summary>
/// An AnySDK callback turned into a state-machine event: the SDK's result code and message.
/// </summary>
public class AnySDKEventBase : StateChart.IEvent
{
    private int code;
    private string msg;

    public AnySDKEventBase(int code_, string msg_)
    {
        code = code_;
        msg = msg_;
    }

    public string Msg
    {
        get { return msg; }
    }
}
