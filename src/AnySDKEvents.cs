/// <summary>
/// Events AnySDKToolKit raises from the SDK's user callbacks, and the two the idle state posts.
/// </summary>
public class AnySDKInitEvent : StateChart.IEvent { }

/// <summary>
/// Like AnySDKInitEvent, this event carries no code or message; a state tells events apart only by
/// their runtime type, which IState.React looks up among its bound reactions.
/// </summary>
public class AnySDKLaunchLoginEvent : StateChart.IEvent { }

/// <summary>
/// Each outcome below is its own type so that a state can bind a reaction to just that outcome; the
/// constructor only hands the code and message to AnySDKEventBase, and a reaction reads the message
/// through Msg.
/// </summary>
public class AnySDKInitSuccessEvent : AnySDKEventBase
{
    public AnySDKInitSuccessEvent(int code_, string msg_) : base(code_, msg_) { }
}

public class AnySDKInitFailEvent : AnySDKEventBase
{
    public AnySDKInitFailEvent(int code_, string msg_) : base(code_, msg_) { }
}

public class AnySDKLoginSuccessEvent : AnySDKEventBase
{
    public AnySDKLoginSuccessEvent(int code_, string msg_) : base(code_, msg_) { }
}

public class AnySDKLoginFailEvent : AnySDKEventBase
{
    public AnySDKLoginFailEvent(int code_, string msg_) : base(code_, msg_) { }
}

/// <summary>
/// If a state has bound no reaction for an outcome, the event is forwarded to its outer state.
/// </summary>
public class AnySDKLoginCancelEvent : AnySDKEventBase
{
    public AnySDKLoginCancelEvent(int code_, string msg_) : base(code_, msg_) { }
}

public class AnySDKLoginNetErrorEvent : AnySDKEventBase
{
    public AnySDKLoginNetErrorEvent(int code_, string msg_) : base(code_, msg_) { }
}

public class AnySDKLoginOutSuccessEvent : AnySDKEventBase
{
    public AnySDKLoginOutSuccessEvent(int code_, string msg_) : base(code_, msg_) { }
}

public class AnySDKLoginOutFailEvent : AnySDKEventBase
{
    public AnySDKLoginOutFailEvent(int code_, string msg_) : base(code_, msg_) { }
}

public class AnySDKRealNameEvent : AnySDKEventBase
{
    public AnySDKRealNameEvent(int code_, string msg_) : base(code_, msg_) { }
}

public class AnySDKAntiAddictionEvent : AnySDKEventBase
{
    public AnySDKAntiAddictionEvent(int code_, string msg_) : base(code_, msg_) { }
}
