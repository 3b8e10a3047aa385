using StateChart;
using anysdk;

/// <summary>
/// function: anysdk的状态机
/// </summary>
public class AnySDKStateMachine : IStateMachine<AnySDKStateMachine>
{ 
    public AnySDKStateMachine()
    {

    }

    /// <summary>
    /// 工具箱
    /// </summary>
    public AnySDKToolKit anySDKToolKitScript
    {
        get;
        set;
    }
}
