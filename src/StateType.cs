/// <summary>
/// 好友请求的状态
/// </summary>
public enum StateType
{
    /// <summary>
    /// Values are explicit, 0 through 3, matching their order.
    /// </summary>
    SentRequest = 0,

    Accepted = 1,

    Rejected = 2,

    Blocked = 3
}
